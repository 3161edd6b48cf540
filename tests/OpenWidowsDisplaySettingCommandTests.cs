/*
 * Checks that the command starts a program found through PATH with "/name Microsoft.Display" as
 * its arguments, by putting the stubs folder first on PATH and reading the log file named in
 * CONTROL_STUB_LOG.
 */
using System;
using System.IO;
using System.Threading;
using SRDisplayMultiSettingTool;
using Xunit;

namespace SRDisplayMultiSettingTool.Tests
{
    public class OpenWidowsDisplaySettingCommandTests
    {
        [Fact]
        public void Execute_OpensTheDisplayPageOfTheControlPanel()
        {
            string log = Path.GetTempFileName();
            // Only the name is kept, so the file appearing shows the program ran.
            File.Delete(log);
            string stubs = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../../stubs"));
            Environment.SetEnvironmentVariable("PATH", stubs + Path.PathSeparator + Environment.GetEnvironmentVariable("PATH"));
            Environment.SetEnvironmentVariable("CONTROL_STUB_LOG", log);

            new OpenWidowsDisplaySettingCommand().Execute(null);

            // Waits up to 50 × 100 ms, about 5 s, because Execute can return before the started
            // process writes the log.
            for (int i = 0; i < 50 && !File.Exists(log); i++)
            {
                Thread.Sleep(100);
            }
            string arguments = File.ReadAllText(log).Trim();
            File.Delete(log);
            Assert.Equal("/name Microsoft.Display", arguments);
        }
    }
}
