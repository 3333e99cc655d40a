using System.Collections.Generic;
using System.Drawing;
using DalneTec.Controls;
using DalneTec.Model.Tuning;

namespace DalneTec.Forms
{
    /// <summary>
    /// Edits the interfaces of a zone in an InterfaceTreePanel.
    /// </summary>
    public class ZoneEditForm : DevComponents.DotNetBar.Metro.MetroForm
    {
        internal InterfaceTreePanel treeInterface = new InterfaceTreePanel() { Name = "treeInterface" };

        public ZoneEditForm()
        {
            EditFormLayout.Build(this, "Zone Interfaces", treeInterface, new Size(480, 400));
        }

        public void BindInterfaceData(List<FInterface> Interfaces, Zone zone)
        {
            treeInterface.BindInterface(Interfaces);
            treeInterface.SetCheckForZone(zone);
        }

        public List<string> CollectChedckedGroupMemberList()
        {
            return treeInterface.CollectCheckForZone();
        }
    }
}
