/*
 * Accepts a baud rate only if it equals one of the ten listed rates from 2400 to 921600; any other
 * value, such as 14400 or 0, is invalid.
 */
using System.Linq;
using com.aldalin.brasalordriver.ApplicationCommons.Settings.Validators;

namespace com.aldalin.brasalordriver.COMPortSniffer.Classes.Settings.Validators
{
    public class BaudRateValueValidator : AbstractSettingValidator<int>
    {
        #region Implementation of ITSettingValueValidator<int>

        public override bool IsValid(int source)
        {
            return (new[] { 2400, 4800, 9600, 19200, 38400, 57600, 115200, 230400, 460800, 921600 }).Contains(source);
        }
        #endregion
    }
}
