/*
 * Each test writes a table of displays to a temporary file, points XR_RUNTIME_DISPLAYS at it and
 * then drives the shared plugin instance. xUnit builds a new class instance for each test, so the
 * constructor and Dispose rewrite and remove the file around every fact. The tests check the
 * device lists, multi and single sessions with their per-index mode, version, state and
 * performance flag, and how a system error edited into the file shows up.
 */
using System;
using System.IO;
using System.Linq;
using SRDisplayXRSettingTool;
using Xunit;

namespace SRDisplayMultiSettingTool.Tests
{
    /// <summary>
    /// Runs the wrapper against the runtime's stand-in, on a display file written here.
    /// </summary>
    public class SRDisplayXRCorePluginTests : IDisposable
    {
        /// <summary>
        /// Fields as the assertions use them: product id, serial, left, top, right and bottom of
        /// the monitor rectangle, display version, performance-priority flag, system error.
        /// </summary>
        private const string Displays =
            "ELF-SR2 B200 1920 0 3840 1080 2.0.0 0 0\n" +
            "ELF-SR1 A100 0 1080 1920 2160 1.0.0 0 0\n" +
            "ELF-SR2 C300 0 0 1920 1080 2.1.0 1 0\n";

        private readonly string _displayFile = Path.GetTempFileName();

        /// <summary>
        /// Every test gets the same singleton.
        /// </summary>
        private readonly SRDisplayXRCorePlugin _plugin = SRDisplayXRCorePlugin.Instance;

        public SRDisplayXRCorePluginTests()
        {
            File.WriteAllText(_displayFile, Displays);
            Environment.SetEnvironmentVariable("XR_RUNTIME_DISPLAYS", _displayFile);
        }

        public void Dispose()
        {
            File.Delete(_displayFile);
        }

        [Fact]
        public void DeviceLists_HoldTheConnectedDisplaysThenAClosingEntry()
        {
            var devices = _plugin.GetDeviceList();
            // Connected displays keep the file's order, and Deviceless comes last.
            Assert.Equal(new[] { "ELF-SR2", "ELF-SR1", "ELF-SR2", "Deviceless" }, devices.Select(d => d.product_id));
            Assert.Equal("A100", devices[1].device_serial_number);

            var multi = _plugin.GetMultiDisplayDeviceList();
            // Only the two ELF-SR2 lines, B200 and C300, appear; the last element is the closing
            // entry and is dropped before comparing.
            Assert.Equal(new[] { "B200", "C300" }, multi.Take(multi.Length - 1).Select(d => d.device_info.device_serial_number));
            Assert.Equal(1920, multi[0].device_info.target_monitor_rectangle.left);
        }

        [Fact]
        public void MultiSession_OpensOneSessionPerSR2WithItsOwnModeAndVersion()
        {
            var multi = _plugin.GetMultiDisplayDeviceList();
            // The closing entry is left out again, so the session opens over B200 and C300 only.
            var sessions = _plugin.BeginXrRuntimeMultiSession(multi.Take(multi.Length - 1).Select(d => d.device_info).ToArray());

            Assert.Equal(new[] { 0, 1 }, sessions.Select(s => s.sessionIndex));
            Assert.Equal(new[] { "B200", "C300" }, sessions.Select(s => s.info.device_serial_number));
            Assert.Equal(SonyOzSessionState.kSessionStateRunning, _plugin.GetSessionState(1));
            // Index 2 lies past the two open sessions and reports stopping.
            Assert.Equal(SonyOzSessionState.kSessionStateStopping, _plugin.GetSessionState(2));

            // Each session index keeps its own mode.
            _plugin.SetMultiDisplayMode(SonyOzMultiDisplayMode.kModeGridUniformSRDisplays, 0);
            _plugin.SetMultiDisplayMode(SonyOzMultiDisplayMode.kModeMultiOutput, 1);
            Assert.Equal(SonyOzMultiDisplayMode.kModeGridUniformSRDisplays, _plugin.GetMultiDisplayMode(0));
            Assert.Equal(SonyOzMultiDisplayMode.kModeMultiOutput, _plugin.GetMultiDisplayMode(1));

            Assert.Equal("2.0.0", _plugin.GetDisplayVersionString(0));
            Assert.Equal("2.1.0", _plugin.GetDisplayVersionString(1));
            Assert.False(_plugin.GetIsPerformancePriorityInProgress(0));
            // C300's flag of 1 shows up at index 1, its session index.
            Assert.True(_plugin.GetIsPerformancePriorityInProgress(1));
        }

        [Fact]
        public void SingleSession_OnSR1UsesIndexZeroAndEndsTheMultiSession()
        {
            var sr1 = _plugin.GetDeviceList().First(d => d.product_id == "ELF-SR1");

            // A single session uses index 0 even though SR1 is the second line of the file.
            Assert.True(_plugin.BeginXrRuntimeSingleSession(sr1));
            Assert.Equal("1.0.0", _plugin.GetDisplayVersionString(0));
            Assert.Equal(SonyOzSessionState.kSessionStateRunning, _plugin.GetSessionState(0));
            // Only index 0 runs once the single session has begun.
            Assert.Equal(SonyOzSessionState.kSessionStateStopping, _plugin.GetSessionState(1));
        }

        [Fact]
        public void SystemError_FromTheFileReachesGetXrSystemError()
        {
            var sr2 = _plugin.GetDeviceList().Where(d => d.product_id == "ELF-SR2").ToArray();
            // GetDeviceList yields B200 and C300 as ELF-SR2, so two sessions open.
            Assert.Equal(2, _plugin.BeginXrRuntimeMultiSession(sr2).Count);
            Assert.Equal(SonyOzXrSystemError.kXrSystemErrorNone, _plugin.GetXrSystemError(1));

            // An error while the session runs is seen by polling.
            File.WriteAllText(_displayFile, Displays.Replace("2.1.0 1 0", "2.1.0 1 7"));
            Assert.Equal(7, (int)_plugin.GetXrSystemError(1));

            // With an error at the start no session opens, and index 0 reports why.
            Assert.Empty(_plugin.BeginXrRuntimeMultiSession(sr2));
            Assert.Equal(7, (int)_plugin.GetXrSystemError(0));
        }
    }
}
