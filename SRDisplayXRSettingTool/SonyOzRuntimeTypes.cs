using System.Runtime.InteropServices;

namespace SRDisplayXRSettingTool
{
    // Types of the display runtime's API, laid out as the native library passes them.

    [StructLayout(LayoutKind.Sequential)]
    public struct SonyOzRect
    {
        public int left;
        public int top;
        public int right;
        public int bottom;
    }

    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
    public struct SonyOzDeviceInfo
    {
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)]
        public string product_id;

        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)]
        public string device_serial_number;

        public SonyOzRect target_monitor_rectangle;
    }

    /// <summary>
    /// Element of the runtime's list of displays that can join a multi session.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct SonyOzMultiDisplayDeviceInfo
    {
        public SonyOzDeviceInfo device_info;
    }

    public enum SonyOzMultiDisplayMode
    {
        kModeSingleSRDisplay,
        kModeVerticalUniformSRDisplays,
        kModeHorizontalUniformSRDisplays,
        kModeGridUniformSRDisplays,
        kModeMultiOutput
    }

    public enum SonyOzSessionState
    {
        kSessionStateRunning,
        kSessionStateStopping
    }

    public enum SonyOzResult
    {
        kXrResultSuccess = 0,
        kXrErrorNoHardware = -18
    }

    /// <summary>
    /// System error of a session's display; any value but kXrSystemErrorNone is an error code.
    /// </summary>
    public enum SonyOzXrSystemError
    {
        kXrSystemErrorNone = 0
    }
}
