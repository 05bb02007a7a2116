/*
 * Task list window that only builds its designer layout, a page header docked at the top.
 */
using DrabeNex.DccShare;

namespace DrabeNex.DccApp.Views.Settings.CLCTLWorkTaskLib
{
    public partial class CTLWorkTaskFrm : AntdUI.Window
    {
        public CTLWorkTaskFrm(WorkTaskConfig config)
        {
            InitializeComponent();
        }
    }
}
