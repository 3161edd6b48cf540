/*
 * Finds the monitor a WPF window is on through user32's MonitorFromWindow and GetMonitorInfo, and
 * gives back that monitor's full rectangle as a corner and a size. Both outputs stay at (0, 0)
 * when the lookup fails.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Interop;

namespace SRDisplayXRSettingTool
{
    public static class MonitorInfo
    {
        /// <summary>
        /// The top-left corner and the size of the monitor the window is on; false when they
        /// can't be read.
        /// </summary>
        public static bool GetWindowCoordinates(Window window, out Point coordinate, out Point resolution)
        {
            coordinate = new Point();
            resolution = new Point();
            // GetMonitorInfo reads cbSize to tell which structure it was given, so it has to be
            // set before the call.
            var info = new MONITORINFO { cbSize = Marshal.SizeOf(typeof(MONITORINFO)) };
            // The window's native handle picks the monitor; MONITOR_DEFAULTTONEAREST makes a
            // window that lies on no monitor still get the closest one.
            IntPtr monitor = MonitorFromWindow(new WindowInteropHelper(window).Handle, MONITOR_DEFAULTTONEAREST);
            if (monitor == IntPtr.Zero || !GetMonitorInfo(monitor, ref info))
            {
                return false;
            }
            coordinate = new Point(info.rcMonitor.left, info.rcMonitor.top);
            // Size is edge minus edge: a monitor from left 1920 to right 3840 and from top 0 to
            // bottom 1080 gives (1920, 1080).
            resolution = new Point(info.rcMonitor.right - info.rcMonitor.left, info.rcMonitor.bottom - info.rcMonitor.top);
            return true;
        }

        private const uint MONITOR_DEFAULTTONEAREST = 2;

        [StructLayout(LayoutKind.Sequential)]
        private struct MONITORINFO
        {
            public int cbSize;
            public SonyOzRect rcMonitor;
            public SonyOzRect rcWork;
            public uint dwFlags;
        }

        [DllImport("user32.dll")]
        private static extern IntPtr MonitorFromWindow(IntPtr hwnd, uint dwFlags);

        [DllImport("user32.dll")]
        private static extern bool GetMonitorInfo(IntPtr hMonitor, ref MONITORINFO lpmi);
    }
}
