/*
 * Shows an exception's text, including its whole chain of inner exceptions, in a modal window when
 * the debug-on-error setting is on. The window is dragged by its header: mouse down captures the
 * mouse and records where the pointer sits inside the window, mouse move repositions the window
 * with edge snapping, and mouse up releases the capture. It can switch itself to software
 * rendering when it loads.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Media;

namespace SRTM
{
    /// <summary>
    /// Interaction logic for ExceptionWindow.xaml
    /// </summary>
    public partial class ExceptionWindow : Window
    {
        private bool _movingWindow;
        private Point _movingOffset;
        /// <summary>
        /// Both a null exception and a string that is empty after trimming end up as "Unknown
        /// error.", so the detail box is never blank.
        /// </summary>
        public ExceptionWindow(Exception ex)
        {
            InitializeComponent();
            string exString = string.Empty;
            if (ex != null)
            {
                exString = BuildExceptionString(ex);
            }
            if (exString == null)
            {
                exString = string.Empty;
            }
            exString = exString.Trim();
            if (exString.Length <= 0)
            {
                exString = "Unknown error.";
            }
            txtDetail.Text = exString;
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// Produces the outer message, a blank line and its stack trace. Each inner exception
        /// follows after two blank lines in the same shape, walking InnerException until null. A
        /// missing stack trace formats as empty text.
        /// </summary>
        private string BuildExceptionString(Exception ex)
        {
            if (ex == null)
            {
                return string.Empty;
            }
            string retVal = string.Format("{0}{1}{1}{2}",
                ex.Message, Environment.NewLine,
                ex.StackTrace);

            Exception inner = ex.InnerException;
            while (inner != null)
            {
                retVal += string.Format("{0}{0}{0}{1}{0}{0}{2}",
                    Environment.NewLine, inner.Message, inner.StackTrace);
                inner = inner.InnerException;
            }
            return retVal;
        }

        private void tbHeader_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (e.ChangedButton != System.Windows.Input.MouseButton.Left)
            {
                return;
            }
            // If capture fails, dragging is not started, so moves that reach the header alone are
            // ignored.
            if (!tbHeader.CaptureMouse())
            {
                return;
            }
            _movingWindow = true;
            // The pointer offset inside the window is kept so the window keeps the same spot under
            // the pointer while it moves.
            _movingOffset = e.GetPosition(this);
        }

        private void tbHeader_MouseMove(object sender, MouseEventArgs e)
        {
            if (!_movingWindow)
            {
                return;
            }
            Point mousePos = this.GetMousePosition();
            mousePos.X -= _movingOffset.X;
            mousePos.Y -= _movingOffset.Y;
            // The screen-space pointer minus that offset gives the new top-left corner, which
            // SnapToScreenEdge may adjust using 20. The window is moved only when the result
            // differs from its current position.
            Point pt = this.SnapToScreenEdge(20, mousePos);
            if (pt.X != this.Left || pt.Y != this.Top)
            {
                this.Left = pt.X;
                this.Top = pt.Y;
            }
        }

        private void tbHeader_MouseUp(object sender, MouseButtonEventArgs e)
        {
            _movingWindow = false;
            tbHeader.ReleaseMouseCapture();
            // After a drag, the border's height limit follows the space available at the window's
            // new place.
            brdMain.MaxHeight = this.GetAvailableScreenHeight();
        }

        private void Window_Loaded(object sender, RoutedEventArgs args)
        {
            // Nothing happens unless the software-graphics setting is on; the render mode is then
            // set for this window's own target.
            if (Settings.SoftwareGraphicsOverride == false)
            {
                return;
            }
            HwndSource source = PresentationSource.FromVisual(this) as HwndSource;
            HwndTarget target = source.CompositionTarget;
            target.RenderMode = RenderMode.SoftwareOnly;
        }

        /// <summary>
        /// Does nothing when the setting is off; otherwise the call blocks until the dialog is
        /// closed.
        /// </summary>
        public static void ShowExceptionDialog(Exception ex)
        {
            if (Settings.ShowDebugWindowOnError)
            {                
                ExceptionWindow win = new ExceptionWindow(ex);
                win.ShowDialog();
            }
        }
    }
}
