using System;
using System.ComponentModel;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace Alvovio.Widgets
{
    /// <summary>
    /// A text box that refuses text its rules forbid: text that RegularExpression (when set) does
    /// not match, or non-ASCII characters when IsOnlyASCIIAllowed. A refused change is undone, with
    /// a beep when Beep is on. Empty text is always allowed.
    /// </summary>
    public class ConstrainedTextBox : TextBox
    {
        private string lastAllowed = "";

        [DefaultValue(false)]
        public bool Beep { get; set; }

        [DefaultValue(false)]
        public bool IsOnlyASCIIAllowed { get; set; }

        [DefaultValue("")]
        public string RegularExpression { get; set; } = "";

        public bool IsAllowed(string text)
        {
            if (String.IsNullOrEmpty(text))
                return true;
            if (IsOnlyASCIIAllowed)
                foreach (char c in text)
                    if (c > 127)
                        return false;
            return String.IsNullOrEmpty(RegularExpression) || Regex.IsMatch(text, RegularExpression);
        }

        protected override void OnTextChanged(EventArgs e)
        {
            if (IsAllowed(Text))
            {
                lastAllowed = Text;
                base.OnTextChanged(e);
                return;
            }
            int caret = Math.Max(0, SelectionStart - (Text.Length - lastAllowed.Length));
            Text = lastAllowed;
            SelectionStart = Math.Min(caret, Text.Length);
            if (Beep)
                System.Media.SystemSounds.Beep.Play();
        }
    }
}
