/*
 * Three layout choices, numbered 0 to 2: vertical, horizontal, grid.
 */
namespace SRDisplayMultiSettingTool
{
    public enum LinkedType
    {
        Vertical,
        Horizontal,
        Grid
    }
}
