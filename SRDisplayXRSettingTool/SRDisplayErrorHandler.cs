using System.Windows;

namespace SRDisplayXRSettingTool
{
    public static class SRDisplayErrorHandler
    {
        /// <summary>
        /// True when there is no error; otherwise the error is shown and false is returned.
        /// </summary>
        public static bool HandleXrSystemError(SonyOzXrSystemError error)
        {
            if (error == SonyOzXrSystemError.kXrSystemErrorNone)
            {
                return true;
            }
            MessageBox.Show("The display reports system error " + (int)error + ".", "Error", MessageBoxButton.OK, MessageBoxImage.Error);
            return false;
        }

        public static void HandleXRRuntimeResult(SonyOzResult result)
        {
            MessageBox.Show("The display runtime failed: " + result + ".", "Error", MessageBoxButton.OK, MessageBoxImage.Error);
        }
    }
}
