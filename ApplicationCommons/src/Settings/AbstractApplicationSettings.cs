/*
 * Base for typed settings kept in the appSettings section of a System.Configuration Configuration.
 * Subclasses register each key with AddDescription, which records its type, validator and default
 * and wraps ReadValue for that key in a DataCache. GetValue and SetValue work only through that
 * cache. The configuration is written only by WriteValue, which Flush calls for every registered
 * key before saving and calling Dirty on each cache.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Globalization;
using com.aldalin.brasalor.Commons.DataCache;
using com.aldalin.brasalor.Commons.Helpers.Collections.Generic;
using com.aldalin.brasalordriver.ApplicationCommons.Settings.Validators;

namespace com.aldalin.brasalordriver.ApplicationCommons.Settings
{
	public abstract class AbstractApplicationSettings
	{
		protected AbstractApplicationSettings(Configuration configuration)
		{
			Configuration = configuration;
			SettingsMap = new Dictionary<string, SettingDescription>();
			ValuesCache = new Dictionary<string, IDataCache<object>>();
		}

		protected Dictionary<string, SettingDescription> SettingsMap;
		protected Dictionary<string, IDataCache<object>> ValuesCache;
		
		#region Configuration

		protected Configuration Configuration { get; set; }

		#endregion

		#region Methods

		#region Protected

		protected void AddDescription<T>(string settingKey, ITSettingValueValidator<T> valueValidator, T defaultValue)
		{
			// Registering a key twice makes Dictionary.Add throw ArgumentException. The default is
			// stored as given and never checked by the validator.
			SettingsMap.Add(settingKey, new SettingDescription(settingKey, typeof(T), valueValidator, defaultValue));
			// The delegate captures settingKey, so each cache reads only its own key.
			ValuesCache.Add(settingKey, new DataCache<object>(delegate { return ReadValue(settingKey); } ));
		}

		protected object GetValue(string settingKey)
		{
			if (!ValuesCache.ContainsKey(settingKey))
			{
				throw new NotSupportedException();
			}

			return ValuesCache[settingKey].Value;
		}

		protected void SetValue(string settingKey, object value)
		{
			if (!ValuesCache.ContainsKey(settingKey))
			{
				throw new NotSupportedException();
			}

			ValuesCache[settingKey].SetValue(value);
		}

		protected object ReadValue(string settingKey)
		{
			if (!SettingsMap.ContainsKey(settingKey))
			{
				throw new NotSupportedException();
			}

			var settingDescription = SettingsMap[settingKey];

			var appSettings = Configuration.AppSettings.Settings;
			var element = appSettings[settingDescription.Key];
			// A missing key yields the default. A value that fails to parse also yields the
			// default, through ParseSerializedValue, and so does a parsed value the validator
			// rejects.
			if (element == null)
			{
				return settingDescription.Default;
			}

			var elementValue = element.Value;
			var parsed = ParseSerializedValue(settingDescription, elementValue);
			if (settingDescription.Validator != null && !settingDescription.Validator.IsValid(parsed))
			{
				return settingDescription.Default;
			}

			return parsed;
		}

		protected void WriteValue(string settingKey, object value)
		{
			if (!SettingsMap.ContainsKey(settingKey))
			{
				throw new NotSupportedException();
			}

			var settingDescription = SettingsMap[settingKey];
			// A value the validator rejects is dropped without notice, and the stored element is
			// left unchanged.
			if (settingDescription.Validator != null && !settingDescription.Validator.IsValid(value))
			{
				return;
			}

			var elementValue = SerializeValue(settingDescription, value);

			var appSettings = Configuration.AppSettings.Settings;
			var element = appSettings[settingDescription.Key];
			if (element == null)
			{
				appSettings.Add(settingDescription.Key, elementValue);
			}
			else
			{
				element.Value = elementValue;
			}
		}

		#endregion

		#region Virtual

		/// <summary>
		/// Only string, int and bool are handled, and any other type throws NotSupportedException.
		/// To add a type, override both this method and SerializeValue so that reading and writing
		/// agree.
		/// </summary>
		protected virtual object ParseSerializedValue(SettingDescription settingDescription, string configurationElementValue)
		{
			if (settingDescription.Type == typeof(string))
			{
				return configurationElementValue;
			}

			if (settingDescription.Type == typeof(int))
			{
				int parsed;
				if (!int.TryParse(configurationElementValue, out parsed))
				{
					return settingDescription.Default;
				}

				return parsed;
			}

			if (settingDescription.Type == typeof(bool))
			{
				bool parsed;
				if (!bool.TryParse(configurationElementValue, out parsed))
				{
					return settingDescription.Default;
				}

				return parsed;
			}

			throw new NotSupportedException();
		}

		protected virtual string SerializeValue(SettingDescription settingDescription, object value)
		{
			if (settingDescription.Type == typeof(string))
			{
				return (string) value;
			}

			if (settingDescription.Type == typeof(int))
			{
				// Invariant culture gives the same text on every machine: 1234 is written as
				// '1234' and true as 'True', which bool.TryParse reads back.
				return ((int) value).ToString(CultureInfo.InvariantCulture);
			}

			if (settingDescription.Type == typeof(bool))
			{
				return ((bool) value).ToString(CultureInfo.InvariantCulture);
			}

			throw new NotSupportedException();
		}

		protected virtual void Flush()
		{
			foreach(string settingKey in SettingsMap.Keys)
			{
				// Every registered key is written, so whatever each cache returns is persisted,
				// including a default read for a missing key.
				WriteValue(settingKey, ValuesCache[settingKey].Value);
			}

			Configuration.Save();

			ValuesCache.Values.Each(x => x.Dirty());
		}

		#endregion

		#endregion
	}
}
