/*
 * Holds one setting's appSettings key, value type, optional validator and default, which
 * AbstractApplicationSettings uses to parse, serialize and check values. No argument is checked,
 * and a null validator turns validation off.
 */
using System;
using com.aldalin.brasalordriver.ApplicationCommons.Settings.Validators;

namespace com.aldalin.brasalordriver.ApplicationCommons.Settings
{
	public sealed class SettingDescription
	{
		#region Properties

		#region Key

		public string Key { get; private set; }

		#endregion

		#region Type

		public Type Type { get; private set; }

		#endregion

		#region Validator

		public ISettingValueValidator Validator { get; private set; }

		#endregion

		#region Default

		public object Default { get; private set; }

		#endregion

		#endregion

		public SettingDescription(string settingKey, Type valueType, ISettingValueValidator valueValidator, object defaultValue)
		{
			Key = settingKey;
			Type = valueType;
			Validator = valueValidator;
			Default = defaultValue;
		}
	}
}
