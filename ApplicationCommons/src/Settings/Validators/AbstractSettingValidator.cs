/*
 * Bridges typed and untyped validation: the object overload casts to T, so a value of another type
 * throws InvalidCastException.
 */
namespace com.aldalin.brasalordriver.ApplicationCommons.Settings.Validators
{
	public abstract class AbstractSettingValidator<T> : ITSettingValueValidator<T>, ISettingValueValidator
	{
		#region Abstract <T> Members

		public abstract bool IsValid(T source);

		#endregion

		#region ISettingValueValidator Members

		public bool IsValid(object source)
		{
			return IsValid((T) source);
		}

		#endregion
	}
}
