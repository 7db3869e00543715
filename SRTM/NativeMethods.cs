/*
 * Two user32 imports for window longs, and extension methods that convert screen measures from
 * device pixels into a WPF window's units. FromDevice supplies the transform. WorkArea converts
 * the working area of the monitor under the window's top-left corner. The public methods use these
 * for the mouse position, edge snapping and the available height.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Forms;
using System.Windows.Media;

namespace SRTM
{
    internal static class NativeMethods
    {
        /// <summary>
        /// The entry points are the 32-bit GetWindowLong and SetWindowLong, so values pass as int.
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "GetWindowLong")]
        internal static extern int GetWindowLongPtr(IntPtr hWnd, int nIndex);

        [DllImport("user32.dll", EntryPoint = "SetWindowLong")]
        internal static extern int SetWindowLongPtr(IntPtr hWnd, int nIndex, int dwNewLong);
    }

    /// <summary>Screen positions of a window, in its own device-independent units.</summary>
    public static class WindowExtensions
    {
        private static Matrix FromDevice(Window window)
        {
            PresentationSource source = PresentationSource.FromVisual(window);
            // Before the window has a presentation source, the identity matrix passes pixels
            // through unchanged. At 150% scaling the transform divides by 1.5, so pixel (300,150)
            // becomes (200,100).
            return source != null ? source.CompositionTarget.TransformFromDevice : Matrix.Identity;
        }

        public static Point GetMousePosition(this Window window)
        {
            System.Drawing.Point mouse = Control.MousePosition;
            return FromDevice(window).Transform(new Point(mouse.X, mouse.Y));
        }

        /// <summary>
        /// The position, moved onto an edge of the working area of the window's screen when it
        /// is within snap units of that edge.
        /// </summary>
        public static Point SnapToScreenEdge(this Window window, int snap, Point position)
        {
            Rect area = WorkArea(window);
            // Each edge is tested separately. Later tests win, so when the window is nearly as
            // wide or tall as the area, the right or bottom rule overrides the left or top one.
            if (Math.Abs(position.X - area.Left) < snap) position.X = area.Left;
            if (Math.Abs(position.Y - area.Top) < snap) position.Y = area.Top;
            // Example: snap 10, area right 1000, width 300, X 695. Then |695+300-1000| = 5 < 10,
            // so X becomes 700 and the window's right edge meets the area's edge.
            if (Math.Abs(position.X + window.ActualWidth - area.Right) < snap) position.X = area.Right - window.ActualWidth;
            if (Math.Abs(position.Y + window.ActualHeight - area.Bottom) < snap) position.Y = area.Bottom - window.ActualHeight;
            return position;
        }

        public static double GetAvailableScreenHeight(this Window window)
        {
            return WorkArea(window).Height;
        }

        private static Rect WorkArea(Window window)
        {
            Matrix fromDevice = FromDevice(window);
            // Window.Left and Top are truncated to int to pick the monitor that contains that
            // point.
            System.Drawing.Rectangle area = Screen.FromPoint(new System.Drawing.Point((int)window.Left, (int)window.Top)).WorkingArea;
            return new Rect(fromDevice.Transform(new Point(area.Left, area.Top)), fromDevice.Transform(new Point(area.Right, area.Bottom)));
        }
    }
}
