/*
 * PasswordBox.Password is not a dependency property, so the attached value is mirrored by hand: a
 * change to the bound value writes into the box, and the box's PasswordChanged writes back into
 * the attached value.
 */
using System.Windows;
using System.Windows.Controls;

namespace SRTM.Controls
{
    /// <summary>
    /// The attached BoundPassword property: a bindable copy of a PasswordBox's password, kept in
    /// step both ways.
    /// </summary>
    public static class BoundPasswordBox
    {
        public static readonly DependencyProperty BoundPasswordProperty =
            DependencyProperty.RegisterAttached("BoundPassword", typeof(string), typeof(BoundPasswordBox),
                new FrameworkPropertyMetadata(string.Empty, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnBoundPasswordChanged));

        public static string GetBoundPassword(DependencyObject d)
        {
            return (string)d.GetValue(BoundPasswordProperty);
        }

        public static void SetBoundPassword(DependencyObject d, string value)
        {
            d.SetValue(BoundPasswordProperty, value);
        }

        private static void OnBoundPasswordChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            PasswordBox box = d as PasswordBox;
            if (box == null)
                return;
            // The handler is detached while Password is set so the write is not echoed back. The
            // -= followed by += also leaves exactly one subscription. The box only starts
            // reporting typing after the attached value has changed at least once.
            box.PasswordChanged -= OnPasswordChanged;
            if (box.Password != (string)e.NewValue)
                box.Password = (string)e.NewValue ?? string.Empty;
            box.PasswordChanged += OnPasswordChanged;
        }

        private static void OnPasswordChanged(object sender, RoutedEventArgs e)
        {
            PasswordBox box = (PasswordBox)sender;
            // Setting the attached value runs OnBoundPasswordChanged again, which finds Password
            // already equal and so does not write it a second time.
            SetBoundPassword(box, box.Password);
        }
    }
}
