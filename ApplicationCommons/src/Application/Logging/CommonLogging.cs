/*
 * Logs startup, shutdown and mutex-failure messages for the application identified by T, along
 * with the full text of its application and NLog configuration files, through the shared Log
 * facade. Every message passes through the private Log helper, which picks Info or Debug from the
 * static LogLevel. LogLevel starts as Info and can be changed by callers at any time.
 * LogApplicationStart logs the name and both paths, then dumps both configuration files.
 */
using System.IO;

namespace com.aldalin.brasalordriver.ApplicationCommons.Application.Logging
{
	using System;
	using System.Windows.Forms;

	using NLog;

	public static class CommonLogging<T>
	{
		#region LogLevel

		public static LogLevel LogLevel { get; set; }

		#endregion

		#region Constructors

		#region Static

		static CommonLogging()
		{
			LogLevel = LogLevel.Info;
		}

		#endregion

		#endregion

		#region ApplicationName

		public static string ApplicationName
		{
			get
			{
				return AppDomain.CurrentDomain.FriendlyName;
			}
		}

		#endregion

		#region ApplicationStartupPath

		public static string ApplicationStartupPath
		{
			get
			{
				return Application.StartupPath;
			}
		}

		#endregion

		#region ApplicationLocation

		public static string ApplicationLocation
		{
			get
			{
				return ApplicationInfo<T>.ApplicationAssembly.Location;
			}
		}

		#endregion

		#region ApplicationConfiguration

		public static string ApplicationConfiguration
		{
			get
			{
				// Built from the AppDomain friendly name, so 'App.exe' becomes 'App.exe.config'.
				// The name carries no directory, so File.Exists resolves it against the current
				// working directory.
				return ApplicationName +".config";
			}
		}

		#endregion

		#region LoggingConfiguration

		public static string LoggingConfiguration
		{
			get
			{
				return @"NLog.config";
			}
		}

		#endregion

		#region Methods

		#region Static

		public static void LogApplicationStart()
		{
			Log("Запускается приложение: {0}", ApplicationName);
			Log("Путь по которому находится приложение: {0}", ApplicationStartupPath);
			Log("Путь запуска приложения: {0}", ApplicationLocation);

			LogConfigurations(ApplicationConfiguration, LoggingConfiguration);
		}

		public static void MutexObtainFailed()
		{
			Log("Не смогли получить MUTEX для приложения: {0} ({1})", ApplicationName, ApplicationLocation);
		}

		public static void LogApplicationStop()
		{
			Log("Останавливается приложение: {0}", ApplicationName);
		}

		public static void LogConfigurations(params string[] fileNames)
		{
			foreach(string fileName in fileNames)
			{
				LogConfiguration(fileName);
			}
		}

		public static void LogConfiguration(string fileName)
		{
			Log("Записываем содержимое конфигурационного файла {0}:\r\n######################\r\n{1}\r\n######################", fileName, GetFileContents(fileName));
		}

		#region Helpers

		/// <summary>
		/// A missing file does not throw. A not-found message is returned and logged in place of
		/// the contents.
		/// </summary>
		private static string GetFileContents(string fileName)
		{
			if (File.Exists(fileName))
			{
				return File.ReadAllText(fileName);
			}

			return "Файл "+ fileName +" не найден";
		}

		private static void Log(string format, params object[] parameters)
		{
			// Only Info and Debug are accepted. Setting LogLevel to any other level makes every
			// logging call here throw NotSupportedException.
			if (LogLevel == LogLevel.Info)
			{
				com.aldalin.brasalor.Commons.Logging.Log.Info(format, parameters);
			}
			else
			{
				if (LogLevel == LogLevel.Debug)
				{
					com.aldalin.brasalor.Commons.Logging.Log.Debug(format, parameters);
				}
				else
				{
					throw new NotSupportedException();
				}
			}
		}

		#endregion

		#endregion

		#endregion
	}
}
