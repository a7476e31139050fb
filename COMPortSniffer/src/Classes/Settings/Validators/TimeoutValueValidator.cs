/*
 * Accepts a timeout in milliseconds only if it is above zero and no more than ten minutes.
 */
namespace com.aldalin.brasalordriver.COMPortSniffer.Classes.Settings.Validators
{
    public class TimeoutValueValidator : ApplicationCommons.Settings.Validators.AbstractSettingValidator<int>
    {
        public override bool IsValid(int source)
        {
            const int minTimeout = 0;
            const int maxTimeout = 10 * 60 * 1000;

            // The lower bound is exclusive, so 0 fails, while 600000 passes and 600001 fails.
            return minTimeout < source && source <= maxTimeout;
        }
    }
}
