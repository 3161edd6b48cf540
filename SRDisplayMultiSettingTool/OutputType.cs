/*
 * Chooses which panel MainWindow.RefreshDisplayPanel builds; values run 0 to 2 in order.
 */
namespace SRDisplayMultiSettingTool
{
    public enum OutputType
    {
        SingleDisplay,
        MultiDisplay,
        MultiOutput
    }
}
