/*
 * Delays a callback on the WPF dispatcher until calls stop: the first call starts a 300 ms timer,
 * and each later call while it runs restarts the countdown.
 */
using System;
using System.Windows.Threading;

namespace SRDisplayXRSettingTool.ViewModel
{
    public class SettledTimer
    {
        private DispatcherTimer settledTimer;

        public delegate void Callback();

        public SettledTimer()
        {
            settledTimer = null;
        }

        public void RunWhenSettled(Callback callback)
        {
            if (settledTimer == null)
            {
                settledTimer = new DispatcherTimer();
                settledTimer.Interval = new TimeSpan(0, 0, 0, 0, 300);
                settledTimer.Tick += delegate (object s, EventArgs a)
                {
                    settledTimer.Stop();
                    callback();
                    // The field is cleared after the callback so the next call starts a new timer;
                    // callbacks passed while one runs are ignored.
                    settledTimer = null;
                };
                settledTimer.Start();
            }
            else if (settledTimer.IsEnabled)
            {
                // Start alone leaves a running timer's deadline as it is; Stop first restarts it.
                settledTimer.Stop();
                settledTimer.Start();
            }
        }
    }
}
