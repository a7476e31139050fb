/*
 * Accepts a COM port name only when it is neither null nor empty; whitespace-only names still
 * pass.
 */
using com.aldalin.brasalordriver.ApplicationCommons.Settings.Validators;

namespace com.aldalin.brasalordriver.COMPortSniffer.Classes.Settings.Validators
{
    public class COMPortNameValidator : AbstractSettingValidator<string>
    {
        public override bool IsValid(string source)
        {
            return !string.IsNullOrEmpty(source);
        }
    }
}
