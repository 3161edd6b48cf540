/*
 * Code-behind for a user control whose constructor only loads its XAML-defined content.
 */
using System.Windows.Controls;

namespace SRDisplayMultiSettingTool
{
    public partial class DisplaySettings_multi : UserControl
    {
        public DisplaySettings_multi()
        {
            InitializeComponent();
        }
    }
}
