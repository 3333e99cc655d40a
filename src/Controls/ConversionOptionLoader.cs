/*
 * Builds the vendor-specific list of checkboxes on the start option panel and copies the user's
 * choices back onto that panel. A caller uses one loader per vendor. It first calls
 * FillOptionsToPanel, which clears tableLayoutPanel4, creates the checkboxes and keeps them in
 * public fields. Later SetValueOfOptions writes each box's Checked state into the matching
 * StartOptionPanel property. GoToMore and BackFromMore move state to and from the larger
 * ConversionFullOptionPanel, and only the Cisco and CheckPoint loaders override either of them.
 * The checkbox fields are set only by FillOptionsToPanel, so it must run before any other override
 * on the same loader instance.
 */
using DevComponents.DotNetBar.Controls;
using DalneTec.Model;
using System;
using System.Windows.Forms;
namespace DalneTec.Controls
{
    /// <summary>
    /// Base loader: its fill step only clears the table and its other virtual methods are empty, so
    /// any step a derived loader does not override does nothing.
    /// </summary>
    class ConversionOptionLoader
	{    
        /// <summary>
        /// Creates a checkbox with the given text and starting state, sizes it (332 by 24 unless
        /// told otherwise) and appends it to tableLayoutPanel4. It returns the box so the caller
        /// can keep it and read Checked later. Controls added without a cell position fill the
        /// table in call order, so the order of AddOption calls sets the order of the options on
        /// screen.
        /// </summary>
        protected CheckBoxX AddOption(StartOptionPanel panel, string OptionText, bool IsChecked, int chkWidth = 332, int chkHeight = 24)
        {
            CheckBoxX chk = new CheckBoxX();
            chk.Size = new System.Drawing.Size(chkWidth, chkHeight);
            chk.Text = OptionText;
            chk.Checked = IsChecked;
            panel.tableLayoutPanel4.Controls.Add(chk);
            return chk;
        }
        public virtual void FillOptionsToPanel(StartOptionPanel panel)
        {
            // Clearing also removes btnMore and the checkboxes of any earlier fill. A loader that
            // wants the More button must add it again after its options.
            panel.tableLayoutPanel4.Controls.Clear();
        }
        public virtual void SetValueOfOptions(StartOptionPanel panel)
        {
        }
        public virtual void BackFromMore(ConversionFullOptionPanel panel)
        {
        }
        public virtual void GoToMore(ConversionFullOptionPanel fullpanel, StartOptionPanel startpanel)
        {
        }

        /// <summary>
        /// These ...String values hold the wording with quotation marks, while the matching values
        /// without the suffix use &lt;i&gt; and &lt;br/&gt; tags; the loaders here use only the
        /// tagged forms.
        /// </summary>
        public static string OptStrIgnoreAllString = "Ignore firewall policies with \"all\" or \"any\" addresses when processing NAT rules";
        public static string OptStrHostBehindZoneString = "Enable \"host behind zone\" attribute";
        public static string OptStrIntraPartitionString = "Enable \"intra-partition zone\" rule set merge";
        public static string OptStrAdministrativeZoneString = "Convert \"Administrative Zone\" zone rule set";
        public static string OptStrDiscardUnreferenced = "Discard unreferenced firewall objects";
        public static string OptStrIncludeConfigLines = "Include input configuration lines for each output policy";
        public static string OptStrCopyNATMergePolicy = "Copy NAT merge policies to a separate text file";
        /// <summary>
        /// Loaders add this label with a height of 32 rather than the default 24, which leaves room
        /// for the second line that &lt;br/&gt; starts.
        /// </summary>
        public static string OptStrIgnoreAll = "Ignore firewall policies with <i>all</i> or <i>any</i> addresses when<br/>processing NAT rules";
        public static string OptStrAutoGenerateIntf = "Auto generate policy interfaces";
        public static string OptStrHostBehindZone = "Enable <i>host behind zone</i> attribute";
        public static string OptStrIntraPartition = "Enable <i>intra-partition</i> zone rule set merge";
        public static string OptStrAdministrativeZone = "Convert <i>Administrative Zone</i> zone rule set";
        public static string OptStrCentralNATMerge = "Enable central NAT merge";
        public static string OptStrSplitVDOMs = "Split VDOMs";
        public static string OptStrCreateRestorable = "Create a restorable config";
        public static string OptStrTableSize1200DAbove = "Adjust table sizes";
	}

    /// <summary>
    /// Base for every vendor except Garleto. It always adds the discard-unreferenced option first,
    /// ticked by default, so it takes the first cell of the table.
    /// </summary>
    class NonGarletoOptionLoader : ConversionOptionLoader {
        /// <summary>
        /// Created by FillOptionsToPanel and read or set by SetValueOfOptions and by the CheckPoint
        /// loader's GoToMore and BackFromMore; it is null until the first fill.
        /// </summary>
        public CheckBoxX ckbDiscard;

        public override void FillOptionsToPanel(StartOptionPanel panel)
        {
            base.FillOptionsToPanel(panel);
            ckbDiscard = AddOption(panel, OptStrDiscardUnreferenced, true);
        }
        public override void SetValueOfOptions(StartOptionPanel panel)
        {
            // Each derived loader calls this first, so DiscardUnreferencedObj is written before
            // that vendor's own values.
            panel.DiscardUnreferencedObj = ckbDiscard.Checked;
        }
    }

	/// <summary>
	/// Adds four options after the discard box, and its GoToMore prepares the full panel according
	/// to which Cisco model is selected.
	/// </summary>
	class CiscoOptionLoader : NonGarletoOptionLoader
	{
        public CheckBoxX ckbComment;
        public CheckBoxX ckbMergeMemo;
        public CheckBoxX ckbRestrict;
        public CheckBoxX ckbTableSize;

        public override void FillOptionsToPanel(StartOptionPanel panel)
        {
            base.FillOptionsToPanel(panel);
            ckbComment = AddOption(panel, OptStrIncludeConfigLines, true);
            ckbMergeMemo = AddOption(panel, OptStrCopyNATMergePolicy, false, 332, 32);
            ckbRestrict = AddOption(panel, OptStrIgnoreAll, false, 332, 32);
            ckbTableSize = AddOption(panel, OptStrTableSize1200DAbove, false);
            // Re-adds the More button removed by the clear, at column 1, row 2, after five option
            // boxes (the discard box plus four here); the Juniper loader uses the same cell.
            panel.tableLayoutPanel4.Controls.Add(panel.btnMore, 1, 2);
        }

        public override void SetValueOfOptions(StartOptionPanel panel)
        {
            base.SetValueOfOptions(panel);
            panel.SetSourceComment = ckbComment.Checked;
            panel.EnableCiscoPolicyReviewMemo = ckbMergeMemo.Checked;
            panel.RestrictedAddressMatch = ckbRestrict.Checked;
            panel.UseTableSizeFor1200DAndAbove = ckbTableSize.Checked;
            // Always set to true; no checkbox controls it, and the Juniper loader does the same.
            panel.EnableVPNQuickSelector = true;
        }
        /// <summary>
        /// BackFromMore is not overridden, so the base no-op runs and nothing set on the full panel
        /// flows back into these checkboxes.
        /// </summary>
        public override void GoToMore(ConversionFullOptionPanel fullpanel, StartOptionPanel startpanel)
        {
            bool bIsASA = startpanel.VendorModel == VendorModels.ASA;
            bool bIsIOS = startpanel.VendorModel == VendorModels.IOS;
            bool bIsPIX = startpanel.VendorModel == VendorModels.PIX;
            bool bIsFWSM = startpanel.VendorModel == VendorModels.FWSM;
            // The ASA option set depends on this radio choice; for the other models the value is
            // read but not passed on.
            bool bIsAfter83 = fullpanel.rbAfter83.Checked;

            // The version radio row shows only for ASA, so it is hidden for IOS, PIX and FWSM.
            fullpanel.labelX5.Visible = bIsASA;
            fullpanel.rbBefore83.Visible = bIsASA;
            fullpanel.rbAfter83.Visible = bIsASA;

            // If the model is none of the four, no option set is loaded and only the radio row is
            // hidden.
            if (bIsASA)
            {
                fullpanel.SetCiscoASAOptions(bIsAfter83);
            } else if (bIsIOS)
            {
                fullpanel.SetCiscoIOSOptions();
            }
            else if (bIsPIX || bIsFWSM)
            {
                fullpanel.SetCiscoPIXOptions();
            }
        }
    }

	/// <summary>
	/// Its three checkbox values make a round trip with the full panel: GoToMore copies them out
	/// and BackFromMore copies them back.
	/// </summary>
	class CheckPointOptionLoader : NonGarletoOptionLoader
	{
        public CheckBoxX ckbAutoGen;
        public CheckBoxX ckbRestrict;

        public override void FillOptionsToPanel(StartOptionPanel panel)
        {
            base.FillOptionsToPanel(panel);            
            ckbAutoGen = AddOption(panel, OptStrAutoGenerateIntf, true);
            ckbRestrict = AddOption(panel, OptStrIgnoreAll, false, 332, 32);
            // With three boxes (discard, auto-generate, ignore-all), the More button goes at
            // column 1, row 1.
            panel.tableLayoutPanel4.Controls.Add(panel.btnMore, 1, 1);
        }

        public override void SetValueOfOptions(StartOptionPanel panel)
        {
            base.SetValueOfOptions(panel);
            panel.AutoGenPolicyIntf = ckbAutoGen.Checked;
            panel.RestrictedAddressMatch = ckbRestrict.Checked;
        }
        /// <summary>
        /// Pulls the three values back from the full panel, so changes made there appear on the
        /// start panel and are picked up by SetValueOfOptions.
        /// </summary>
        public override void BackFromMore(ConversionFullOptionPanel pnlFullOption)
        {
            ckbDiscard.Checked = pnlFullOption.DiscardUnrefFwObj;
            ckbAutoGen.Checked = pnlFullOption.AutoGenPolicyInterface;
            ckbRestrict.Checked = pnlFullOption.IgnoreAllAddr4NAT; 
        }

        /// <summary>
        /// Makes the same three assignments as BackFromMore and can be called directly on a
        /// CheckPointOptionLoader.
        /// </summary>
        public void SyncStartOptionWithFullOptionBox(ConversionFullOptionPanel pnlFullOption)
        {
            ckbDiscard.Checked = pnlFullOption.DiscardUnrefFwObj;
            ckbAutoGen.Checked = pnlFullOption.AutoGenPolicyInterface;
            ckbRestrict.Checked = pnlFullOption.IgnoreAllAddr4NAT; 
        }

        public override void GoToMore(ConversionFullOptionPanel fullpanel, StartOptionPanel startpanel)
        {
            // Copies the start panel's current choices onto the full panel before it is shown, so
            // both panels begin with the same values.
            fullpanel.DiscardUnrefFwObj = ckbDiscard.Checked;
            fullpanel.AutoGenPolicyInterface = ckbAutoGen.Checked;
            fullpanel.IgnoreAllAddr4NAT = ckbRestrict.Checked;
            fullpanel.ckbAutoCal.Enabled = ckbAutoGen.Enabled;
        }
    }

	/// <summary>
	/// Adds five options after the discard box. No More button is re-added and the full-panel steps
	/// are not overridden.
	/// </summary>
	class LucentOptionLoader : NonGarletoOptionLoader
	{
        public CheckBoxX ckbComment;
        public CheckBoxX ckbBehindZone;
        public CheckBoxX ckbIntraPartition;
        public CheckBoxX ckbAdminZone;
        public CheckBoxX ckbTableSize;

        public override void FillOptionsToPanel(StartOptionPanel panel)
        {
            base.FillOptionsToPanel(panel);
            ckbComment = AddOption(panel, OptStrIncludeConfigLines, true);
            ckbBehindZone = AddOption(panel, OptStrHostBehindZone, false, 332, 24);
            ckbIntraPartition = AddOption(panel, OptStrIntraPartition, false, 332, 24);
            ckbAdminZone = AddOption(panel, OptStrAdministrativeZone, false, 332, 24);
            ckbTableSize = AddOption(panel, OptStrTableSize1200DAbove, false, 332, 24);
            // AddOption first sizes these four boxes at 332 by 24, and then their heights are cut
            // to 18. ckbComment keeps the default height of 24.
            ckbBehindZone.Height = 18;
            ckbAdminZone.Height = 18;
            ckbTableSize.Height = 18;
            ckbIntraPartition.Height = 18;
        }

        public override void SetValueOfOptions(StartOptionPanel panel)
        {
            base.SetValueOfOptions(panel);
            panel.SetSourceComment = ckbComment.Checked;
            panel.EnableLucentHostBehindZone = ckbBehindZone.Checked;
            panel.EnableLucentZoneRuleSetMerge = ckbIntraPartition.Checked;
            panel.EnableLucentAdministrativeZone = ckbAdminZone.Checked;
            panel.UseTableSizeFor1200DAndAbove = ckbTableSize.Checked;
        }
    }

	class JuniperOptionLoader : NonGarletoOptionLoader
	{
        public CheckBoxX ckbComment;
        public CheckBoxX ckbMergeMemo;
        public CheckBoxX ckbRestrict;
        public CheckBoxX ckbTableSize;

        public override void FillOptionsToPanel(StartOptionPanel panel)
        {
            base.FillOptionsToPanel(panel);
            ckbComment = AddOption(panel, OptStrIncludeConfigLines, true);
            ckbMergeMemo = AddOption(panel, OptStrCopyNATMergePolicy, false, 332, 32);
            ckbRestrict = AddOption(panel, OptStrIgnoreAll, false, 332, 32);
            ckbTableSize = AddOption(panel, OptStrTableSize1200DAbove, false);
            panel.tableLayoutPanel4.Controls.Add(panel.btnMore, 1, 2);
        }

        public override void SetValueOfOptions(StartOptionPanel panel)
        {
            base.SetValueOfOptions(panel);
            panel.SetSourceComment = ckbComment.Checked;
            panel.EnableJuniperPolicyReviewMemo = ckbMergeMemo.Checked;
            panel.RestrictedAddressMatch = ckbRestrict.Checked;
            panel.UseTableSizeFor1200DAndAbove = ckbTableSize.Checked;
            panel.EnableVPNQuickSelector = true;
        }
    }

	/// <summary>
	/// Derives from the base directly, so it gets no discard box and sets neither
	/// DiscardUnreferencedObj nor SetSourceComment.
	/// </summary>
	class GarletoOptionLoader : ConversionOptionLoader
	{
        public CheckBoxX ckbSplit;
        public CheckBoxX ckbRestorable;

        public override void FillOptionsToPanel(StartOptionPanel panel)
        {
            // Clears the table itself instead of calling the base, which does the same clear. The
            // split box comes first and the restorable box, ticked by default, comes second.
            panel.tableLayoutPanel4.Controls.Clear();
            ckbSplit = AddOption(panel, OptStrSplitVDOMs, false);
            ckbRestorable = AddOption(panel, OptStrCreateRestorable, true);
        }
        /// <summary>
        /// Does not call the base method, which does nothing, and sets only the two LORNELIO values.
        /// </summary>
        public override void SetValueOfOptions(StartOptionPanel panel)
        {
            panel.LORNELIOSplitVdoms = ckbSplit.Checked;
            panel.LORNELIORestorableConfig = ckbRestorable.Checked;
        }
    }

	class SonicWallOptionLoader : NonGarletoOptionLoader
	{
        public CheckBoxX ckbComment;
        public CheckBoxX ckbRestrict;
        public CheckBoxX ckbTableSize;

        public override void FillOptionsToPanel(StartOptionPanel panel)
        {
            base.FillOptionsToPanel(panel);
            ckbComment = AddOption(panel, OptStrIncludeConfigLines, true);
            ckbRestrict = AddOption(panel, OptStrIgnoreAll, false, 332, 32);
            // No More button is re-added after the clear, and the full-panel steps are not
            // overridden, so all of this vendor's options are on the start panel.
            ckbTableSize = AddOption(panel, OptStrTableSize1200DAbove, false, 332, 32);                        
        }

        public override void SetValueOfOptions(StartOptionPanel panel)
        {
            base.SetValueOfOptions(panel);
            panel.SetSourceComment = ckbComment.Checked;
            panel.RestrictedAddressMatch = ckbRestrict.Checked;
            panel.UseTableSizeFor1200DAndAbove = ckbTableSize.Checked;
        }
    }

	class PaloAltoOptionLoader : NonGarletoOptionLoader
	{
        public CheckBoxX ckbComment;
        public CheckBoxX ckbRestrict;
        public CheckBoxX ckbTableSize;

        public override void FillOptionsToPanel(StartOptionPanel panel)
        {
            // Same three options and defaults as the SonicWall and McAfee loaders, added after the
            // discard box.
            base.FillOptionsToPanel(panel);
            ckbComment = AddOption(panel, OptStrIncludeConfigLines, true);
            ckbRestrict = AddOption(panel, OptStrIgnoreAll, false, 332, 32);
            ckbTableSize = AddOption(panel, OptStrTableSize1200DAbove, false, 332, 32);
        }

        public override void SetValueOfOptions(StartOptionPanel panel)
        {
            base.SetValueOfOptions(panel);
            panel.SetSourceComment = ckbComment.Checked;
            panel.RestrictedAddressMatch = ckbRestrict.Checked;
            panel.UseTableSizeFor1200DAndAbove = ckbTableSize.Checked;
        }
    }

	class McAfeeOptionLoader : NonGarletoOptionLoader
	{
        public CheckBoxX ckbComment;
        public CheckBoxX ckbRestrict;
        public CheckBoxX ckbTableSize;

        public override void FillOptionsToPanel(StartOptionPanel panel)
        {
            base.FillOptionsToPanel(panel);
            // The include-config-lines box starts ticked, and the two boxes after it start
            // unticked at a height of 32.
            ckbComment = AddOption(panel, OptStrIncludeConfigLines, true);
            ckbRestrict = AddOption(panel, OptStrIgnoreAll, false, 332, 32);
            ckbTableSize = AddOption(panel, OptStrTableSize1200DAbove, false, 332, 32);
        }

        public override void SetValueOfOptions(StartOptionPanel panel)
        {
            base.SetValueOfOptions(panel);
            panel.SetSourceComment = ckbComment.Checked;
            panel.RestrictedAddressMatch = ckbRestrict.Checked;
            panel.UseTableSizeFor1200DAndAbove = ckbTableSize.Checked;
        }
    }

	class TippingPointOptionLoader : NonGarletoOptionLoader
	{
        public CheckBoxX ckbComment;
        public CheckBoxX ckbTableSize;

        public override void FillOptionsToPanel(StartOptionPanel panel)
        {
            base.FillOptionsToPanel(panel);
            // Only two options of its own. The ignore-all box is not offered, so this loader never
            // writes RestrictedAddressMatch.
            ckbComment = AddOption(panel, OptStrIncludeConfigLines, true);
            ckbTableSize = AddOption(panel, OptStrTableSize1200DAbove, false, 332, 32);
        }

        public override void SetValueOfOptions(StartOptionPanel panel)
        {
            base.SetValueOfOptions(panel);
            panel.SetSourceComment = ckbComment.Checked;
            panel.UseTableSizeFor1200DAndAbove = ckbTableSize.Checked;
        }
    }
}
