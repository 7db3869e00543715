/*
 * Checks the warning and error thresholds held in SettingsInfo.Instance, not the value passed in,
 * and accepts everything while IsActive is false.
 */
using System.Windows;
using System.Windows.Controls;
using SRTM.Controls;

namespace SRTM.Controls
{
    public class ThresholdsValidationRule : ValidationRule
    {
        public string Type { get; set; }
        public bool IsActive { get; set; }

        public override ValidationResult Validate(object value, System.Globalization.CultureInfo cultureInfo)
        {
            if(!IsActive) return new ValidationResult(true, null);

            int warn = 0;
            int err = 0;
            string message = null;

            bool warnNum = int.TryParse(SettingsInfo.Instance.Warning, out warn);
            bool errNum = int.TryParse(SettingsInfo.Instance.Error, out err);

            if (Type == "Warning")
            {
                // A warning that fails to parse leaves warn at 0 and gets the greater-than-0
                // message. With Warning 50 and Error 40, the message asks for a value less than
                // 40.
                if (errNum)
                    if (warn == 0)
                        message = "Please enter an value greater than 0";
                    else if (warn >= err)
                        message = "Please enter an value less than " + err;
            }
            else if (Type == "Error")
            {
                // Error is flagged only when it fails to parse while Warning parses.
                if (warnNum && !errNum)
                    message = "Please enter an value greater than " + warn;
            }

            return new ValidationResult(message == null, message);
        }
    }
}
