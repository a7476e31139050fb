using System;
using NLog;

namespace com.aldalin.brasalor.Commons.Logging
{
	/// <summary>
	/// Static entry point to the application log; every call goes to one NLog logger, and the
	/// targets and levels come from NLog.config.
	/// </summary>
	public static class Log
	{
		private static readonly Logger Logger = LogManager.GetLogger("Log");

		public static void Info(string format, params object[] parameters)
		{
			Logger.Info(format, parameters);
		}

		public static void Debug(string format, params object[] parameters)
		{
			Logger.Debug(format, parameters);
		}

		public static void Error(Exception exception)
		{
			Logger.Error(exception, exception.Message);
		}

		public static void Error(string format, params object[] parameters)
		{
			Logger.Error(format, parameters);
		}
	}
}
