/*
 * Validators report whether a setting value is valid, untyped or typed as T.
 */
namespace com.aldalin.brasalordriver.ApplicationCommons.Settings.Validators
{
    public interface ISettingValueValidator
    {
        bool IsValid(object source);
    }

    public interface ITSettingValueValidator<in T> : ISettingValueValidator
    {
        bool IsValid(T source);
    }
}
