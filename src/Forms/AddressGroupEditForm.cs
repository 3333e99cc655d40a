using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DalneTec.Model.Tuning;

namespace DalneTec.Forms
{
    /// <summary>
    /// Edits the members of an address group: the addresses and the other groups are listed, the
    /// group's members checked.
    /// </summary>
    public class AddressGroupEditForm : DevComponents.DotNetBar.Metro.MetroForm
    {
        internal CheckedListBox lstMembers = new CheckedListBox() { Name = "lstMembers", CheckOnClick = true };

        public AddressGroupEditForm()
        {
            EditFormLayout.Build(this, "Address Group Members", lstMembers, new Size(360, 420));
        }

        public void BindAddressData(Dictionary<string, Address> AddressesIP, Dictionary<string, AddressDomain> AddressesDomain,
            Dictionary<string, AddressRange> AddressesRange, List<AddressGroup> AddressGroups, AddressGroup group)
        {
            // The group being edited is never offered as a member of itself.
            IEnumerable<string> names = AddressesIP.Keys.Concat(AddressesRange.Keys).Concat(AddressesDomain.Keys)
                .Concat(AddressGroups.Where(g => group == null || g.Name != group.Name).Select(g => g.Name));
            EditFormLayout.Fill(lstMembers, names, group == null ? null : group.MemberList);
        }

        public List<string> CollectChedckedGroupMemberList()
        {
            return EditFormLayout.Checked(lstMembers);
        }
    }
}
