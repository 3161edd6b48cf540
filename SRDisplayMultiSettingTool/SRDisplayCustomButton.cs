/*
 * Button subclass whose static constructor makes WPF look up its default style by this type rather
 * than Button's.
 */
using System.Windows;
using System.Windows.Controls;

namespace SRDisplayMultiSettingTool
{
    public class SRDisplayCustomButton : Button
    {
        static SRDisplayCustomButton()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(SRDisplayCustomButton), new FrameworkPropertyMetadata(typeof(SRDisplayCustomButton)));
        }
    }
}
