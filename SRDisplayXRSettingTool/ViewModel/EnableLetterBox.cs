/*
 * A two-value On/Off switch for the letter-box setting.
 */
namespace SRDisplayXRSettingTool.ViewModel
{
    internal enum EnableLetterBox
    {
        On,
        Off
    }
}
