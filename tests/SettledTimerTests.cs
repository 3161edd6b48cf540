/*
 * Checks that SettledTimer, called twice 200 ms apart, runs only the first callback, once, after a
 * wait restarted by the second call.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Windows.Threading;
using SRDisplayXRSettingTool.ViewModel;
using Xunit;

namespace SRDisplayMultiSettingTool.Tests
{
    public class SettledTimerTests
    {
        [Fact]
        public void RunWhenSettled_RunsTheFirstCallbackOnceAfterTheLastCall()
        {
            var settledTimer = new SettledTimer();
            var runs = new List<string>();
            var clock = Stopwatch.StartNew();
            long firstRanAt = 0;

            settledTimer.RunWhenSettled(() => { runs.Add("first"); firstRanAt = clock.ElapsedMilliseconds; });
            Pump(200);
            settledTimer.RunWhenSettled(() => runs.Add("second"));
            Pump(800);

            Assert.Equal(new[] { "first" }, runs);
            // The second call pushed the 300 ms deadline back from about 200 ms to about 500 ms.
            Assert.InRange(firstRanAt, 480, 900);
        }

        /// <summary>
        /// Runs the dispatcher's message loop on the test thread for the given time through a
        /// nested frame, so that DispatcherTimer ticks can fire; Thread.Sleep would block them.
        /// </summary>
        private static void Pump(int milliseconds)
        {
            var frame = new DispatcherFrame();
            var stop = new DispatcherTimer { Interval = TimeSpan.FromMilliseconds(milliseconds) };
            stop.Tick += (s, e) => { stop.Stop(); frame.Continue = false; };
            stop.Start();
            Dispatcher.PushFrame(frame);
        }
    }
}
