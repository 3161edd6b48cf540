/*
 * Wraps the display runtime's exported C functions as P/Invoke calls and turns their raw ints,
 * buffers and out structs into enums, strings, arrays and session lists. Device lists are read
 * into fixed buffers of 16 and cut to the count the runtime returns. A session is opened either
 * over several displays, whose indices 0 to count-1 then address the per-session calls, or over
 * one display at index 0. Most getters and setters take a session index and pass it straight
 * through, so the caller keeps track of which indices exist.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;

namespace SRDisplayXRSettingTool
{
    /// <summary>
    /// The program's wrapper around the display runtime, a native library. A multi session holds
    /// one session per display, indexed from 0; a single session uses index 0.
    /// </summary>
    public class SRDisplayXRCorePlugin
    {
        /// <summary>
        /// One shared wrapper; it holds no fields, so each call goes straight to the native
        /// library.
        /// </summary>
        public static SRDisplayXRCorePlugin Instance { get; } = new SRDisplayXRCorePlugin();

        /// <summary>
        /// Pairs a session index with the display the runtime reports for that index.
        /// </summary>
        public class SRDisplaySessionData
        {
            public int sessionIndex;
            public SonyOzDeviceInfo info;
        }

        private const string RuntimeLibrary = "xr_runtime";

        /// <summary>
        /// Capacity handed to the runtime with each device-list buffer; Take also never returns
        /// more than this many entries.
        /// </summary>
        private const int MaxDevices = 16;

        /// <summary>
        /// Buffer size, in characters, for version strings; it is passed along with each buffer so
        /// the runtime is told how much room there is.
        /// </summary>
        private const int MaxVersionLength = 64;

        /// <summary>
        /// False when the runtime library can't be loaded.
        /// </summary>
        public bool CheckDLLLoad()
        {
            // Any first call into the library makes the runtime load it, and this getter takes no
            // arguments. Only a missing library returns false; other failures, such as a missing
            // export, still throw.
            try
            {
                xr_get_show_camera_window();
                return true;
            }
            catch (DllNotFoundException)
            {
                return false;
            }
        }

        /// <summary>
        /// Every connected display, then the runtime's "Deviceless" entry.
        /// </summary>
        public SonyOzDeviceInfo[] GetDeviceList()
        {
            var devices = new SonyOzDeviceInfo[MaxDevices];
            // The runtime returns how many entries it filled. With three connected displays plus
            // Deviceless it returns 4, and Take(4) drops the 12 empty slots; a negative count
            // makes Take return an empty array.
            return devices.Take(xr_get_device_list(devices, MaxDevices)).ToArray();
        }

        /// <summary>
        /// The displays that can join a multi session, then one closing entry.
        /// </summary>
        public SonyOzMultiDisplayDeviceInfo[] GetMultiDisplayDeviceList()
        {
            var devices = new SonyOzMultiDisplayDeviceInfo[MaxDevices];
            // Same buffer-and-trim scheme as GetDeviceList; the closing entry is kept, so callers
            // drop the last element themselves.
            return devices.Take(xr_get_multi_display_device_list(devices, MaxDevices)).ToArray();
        }

        /// <summary>
        /// Opens a multi session over the given displays; the list is empty when none opens.
        /// </summary>
        public List<SRDisplaySessionData> BeginXrRuntimeMultiSession(SonyOzDeviceInfo[] deviceInfos)
        {
            var sessions = new List<SRDisplaySessionData>();
            // The runtime returns how many sessions opened; a count of zero or less leaves the
            // loop unrun and the list empty.
            int count = xr_begin_multi_session(deviceInfos, deviceInfos.Length);
            for (int i = 0; i < count; i++)
            {
                var session = new SRDisplaySessionData { sessionIndex = i };
                // Each index is asked for its own display, so every entry's info is what the
                // runtime reports for that index.
                xr_get_session_device(i, out session.info);
                sessions.Add(session);
            }
            return sessions;
        }

        public bool BeginXrRuntimeSingleSession(SonyOzDeviceInfo deviceInfo)
        {
            // deviceInfo is already a copy, so anything the runtime writes through ref never
            // reaches the caller's struct.
            return xr_begin_single_session(ref deviceInfo);
        }

        public SonyOzMultiDisplayMode GetMultiDisplayMode(int sessionIndex)
        {
            // A plain cast: a number outside the enum's members passes through unchanged instead
            // of failing.
            return (SonyOzMultiDisplayMode)xr_get_multi_display_mode(sessionIndex);
        }

        public void SetMultiDisplayMode(SonyOzMultiDisplayMode mode, int sessionIndex)
        {
            xr_set_multi_display_mode((int)mode, sessionIndex);
        }

        public SonyOzSessionState GetSessionState(int sessionIndex)
        {
            return (SonyOzSessionState)xr_get_session_state(sessionIndex);
        }

        public SonyOzXrSystemError GetXrSystemError(int sessionIndex)
        {
            // Any int the runtime returns survives the cast, which is how error codes other than
            // kXrSystemErrorNone come through.
            return (SonyOzXrSystemError)xr_get_system_error(sessionIndex);
        }

        public string GetRuntimeVersionString()
        {
            var version = new StringBuilder(MaxVersionLength);
            xr_get_runtime_version(version, MaxVersionLength);
            return version.ToString();
        }

        public string GetDisplayVersionString(int sessionIndex)
        {
            var version = new StringBuilder(MaxVersionLength);
            xr_get_display_version(sessionIndex, version, MaxVersionLength);
            return version.ToString();
        }

        public void SetShowCameraWindow(bool show, int sessionIndex)
        {
            xr_set_show_camera_window(show, sessionIndex);
        }

        /// <summary>
        /// Unlike the setter, this asks without a session index.
        /// </summary>
        public bool GetShowCameraWindow()
        {
            return xr_get_show_camera_window();
        }

        public void HideCameraWindow(bool hide, int sessionIndex)
        {
            xr_hide_camera_window(hide, sessionIndex);
        }

        public bool GetIsPerformancePriorityInProgress(int sessionIndex)
        {
            return xr_get_performance_priority(sessionIndex);
        }

        #region Native
        /// <summary>
        /// Without a MarshalAs, bool returns and arguments travel as 4-byte Win32 BOOL values.
        /// </summary>
        [DllImport(RuntimeLibrary)]
        private static extern int xr_get_device_list([In, Out] SonyOzDeviceInfo[] devices, int capacity);

        [DllImport(RuntimeLibrary)]
        private static extern int xr_get_multi_display_device_list([In, Out] SonyOzMultiDisplayDeviceInfo[] devices, int capacity);

        [DllImport(RuntimeLibrary)]
        private static extern int xr_begin_multi_session(SonyOzDeviceInfo[] devices, int count);

        /// <summary>
        /// out lets the runtime fill the whole struct, strings included, and that struct lands in
        /// the session's info field.
        /// </summary>
        [DllImport(RuntimeLibrary)]
        private static extern void xr_get_session_device(int sessionIndex, out SonyOzDeviceInfo device);

        [DllImport(RuntimeLibrary)]
        private static extern bool xr_begin_single_session(ref SonyOzDeviceInfo device);

        [DllImport(RuntimeLibrary)]
        private static extern int xr_get_multi_display_mode(int sessionIndex);

        [DllImport(RuntimeLibrary)]
        private static extern void xr_set_multi_display_mode(int mode, int sessionIndex);

        [DllImport(RuntimeLibrary)]
        private static extern int xr_get_session_state(int sessionIndex);

        [DllImport(RuntimeLibrary)]
        private static extern int xr_get_system_error(int sessionIndex);

        /// <summary>
        /// CharSet.Ansi marshals the StringBuilder as a single-byte character buffer of its
        /// capacity.
        /// </summary>
        [DllImport(RuntimeLibrary, CharSet = CharSet.Ansi)]
        private static extern void xr_get_runtime_version(StringBuilder version, int capacity);

        [DllImport(RuntimeLibrary, CharSet = CharSet.Ansi)]
        private static extern void xr_get_display_version(int sessionIndex, StringBuilder version, int capacity);

        [DllImport(RuntimeLibrary)]
        private static extern void xr_set_show_camera_window(bool show, int sessionIndex);

        [DllImport(RuntimeLibrary)]
        private static extern bool xr_get_show_camera_window();

        [DllImport(RuntimeLibrary)]
        private static extern void xr_hide_camera_window(bool hide, int sessionIndex);

        [DllImport(RuntimeLibrary)]
        private static extern bool xr_get_performance_priority(int sessionIndex);
        #endregion
    }
}
