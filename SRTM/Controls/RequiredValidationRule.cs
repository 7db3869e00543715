/*
 * A WPF validation rule that fails null, empty or non-string values with a message; any non-empty
 * string passes, including whitespace-only text.
 */
using System.Globalization;
using System.Windows.Controls;

namespace SRTM.Controls
{
    /// <summary>
    /// rule for required text box value
    /// </summary>
    public class RequiredValidationRule : ValidationRule
    {
        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            if (string.IsNullOrEmpty(value as string))
            {
                return new ValidationResult(false, "Field cannot be empty.");
            }
            return new ValidationResult(true, null);
        }
    }
}
