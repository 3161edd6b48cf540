using System;

namespace SRDisplayXRSettingTool
{
    /// <summary>
    /// Passes the program's casts on to the windows that subscribe. Casts also come from
    /// background tasks, so a handler that touches a window dispatches itself.
    /// </summary>
    public class SRDisplayMessenger
    {
        public static SRDisplayMessenger Instance { get; } = new SRDisplayMessenger();

        public event Action<bool> ShowOverlay;

        public event Action CloseOverlay;

        public event Action<int> ChangeUsedSessionHandleIndex;

        public event Action RefreshUI;

        public void CastShowOverlay(bool show)
        {
            ShowOverlay?.Invoke(show);
        }

        public void CastCloseOverlay()
        {
            CloseOverlay?.Invoke();
        }

        public void CastChangeUsedSessionHandleIndex(int sessionIndex)
        {
            ChangeUsedSessionHandleIndex?.Invoke(sessionIndex);
        }

        public void CastRefreshUI()
        {
            RefreshUI?.Invoke();
        }
    }
}
