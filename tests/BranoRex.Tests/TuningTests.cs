/*
 * Tests the tuning stage of a conversion from end to end: each test builds a small Cisco IOS
 * configuration through the ConverterManager singleton, turns it into the current TuningJob and
 * then drives it. Some tests raise view events on FakeTuningView so that a TuningPresenter edits
 * the job, and read back what the presenter pushed into the view's UpdateView methods. Others
 * build a real TuningPanel and call its private handlers by reflection, so they exercise the grid
 * and menu code that the presenter does not cover. The NewConversion helper must run first in each
 * test, because the presenter and panel read the manager's current job.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using DalneTec.Controls;
using DalneTec.Forms;
using DalneTec.Model;
using DalneTec.Model.Tuning;
using DalneTec.Presenter;
using DalneTec.View;
using Xunit;

namespace DalneTec.Tests
{
    /// <summary>
    /// Tuning: the view's events go through TuningPresenter to the TuningJob of the
    /// current domain, and the presenter answers through the view's UpdateView methods.
    /// </summary>
    [Collection("ConverterManager")]
    public class TuningTests
    {
        /// <summary>
        /// Every test replaces the jobs held by the ConverterManager singleton, so the class sits
        /// in the "ConverterManager" xunit collection, and tests in one collection are not run in
        /// parallel. The setting below is static and must be made before the first control is
        /// created.
        /// </summary>
        public TuningTests()
        {
            // Controls made on the test thread must not swap xunit's synchronization context for
            // one that needs a message loop to finish the test.
            System.Windows.Forms.WindowsFormsSynchronizationContext.AutoInstall = false;
        }

        /// <summary>
        /// A converted Cisco IOS configuration of domain "root": interfaces port1/port2, a zone,
        /// hosts h1/h2, group g1 = {h1}, a recurring schedule and two policies (h1 -> all, h2 -> all).
        /// </summary>
        private static TuningJob NewConversion()
        {
            // Starting a new conversion job replaces the manager's current convert and tuning
            // state, so nothing from an earlier test leaks into this one.
            ConverterManager.Instance.MakeANewConversionJob(Vendors.Cisco);
            ConverterManager.Instance.CurrentConvertJob.VenderSeries = VendorModels.IOS;
            ConfigurationCollection cc = new ConfigurationCollection();
            cc.strProduct = "Cisco IOS";
            cc.CurrVDOM = "root";
            // Two interfaces give the policies a source and a destination interface; the zone
            // below names only port1, which the zone test extends with port2.
            cc.Interfaces.Add(new FInterface(0, "port1", "10.0.0.254", "255.255.255.0", "physical", "up", "", ""));
            cc.Interfaces.Add(new FInterface(1, "port2", "10.0.1.254", "255.255.255.0", "physical", "up", "", ""));
            cc.Zones["inside"] = new Zone("inside", "deny") { InterfaceList = new List<string>() { "port1" } };
            cc.AddressesIP["h1"] = new Address("10.0.0.1", "255.255.255.255", "any") { Name = "h1" };
            cc.AddressesIP["h2"] = new Address("10.0.0.2", "255.255.255.255", "any") { Name = "h2" };
            // The group holds only h1, so h1 is referenced by both a policy and a group, while h2
            // is referenced by a policy alone.
            cc.AddressGroups.Add(new AddressGroup(0, "g1") { MemberList = new List<string>() { "h1" } });
            cc.SchedulesRecur["work"] = new ScheduleRecur(new DateTime(2000, 1, 1, 8, 0, 0), new DateTime(2000, 1, 1, 18, 0, 0))
            { Name = "work", WeekdayList = new List<string>() { "monday" } };
            // Both policies go to the "root" package, the same domain as CurrVDOM; Middle() later
            // reads them from the Middle location of that package.
            cc.PolicyPackages["root"] = new List<PolicyOrg>() { NewPolicy("1", "h1"), NewPolicy("2", "h2") };
            // The tuning job is built from this collection; the tests then read it back from
            // CurrentTuningJob and do not use cc again.
            ConverterManager.Instance.SetTuningJob(cc);
            TuningJob job = (TuningJob)ConverterManager.Instance.CurrentTuningJob;
            // An empty NAT collection is set here; the NAT tests call SetNatTuningJob again with
            // their own rules.
            job.SetNatTuningJob(Vendors.Cisco, new NATConfigurationCollection());
            return job;
        }

        private static PolicyOrg NewPolicy(string name, string src)
        {
            // Every field the tests later compare is set explicitly. The name and the original
            // name are equal, and each policy goes from port1 to port2 for destination "all",
            // service "ALL" and schedule "always".
            return new PolicyOrg(0, GlobalLocationType.Middle)
            {
                strName = name, strOrigName = name, strOriginal = "firewall rule", strComment = "",
                listSrcIntf = new List<string>() { "port1" }, listDstIntf = new List<string>() { "port2" },
                listSrcAddr = new List<string>() { src }, listDstAddr = new List<string>() { "all" },
                listService = new List<string>() { "ALL" }, strSchedule = "always",
                strAction = "accept", strStatus = "enable", strLogTraffic = "disable", strLogTrafficStart = "disable"
            };
        }

        /// <summary>
        /// Returns the live list, not a copy, so assertions see changes the presenter or panel made
        /// after this call; throws if the job has no "root" package.
        /// </summary>
        private static List<PolicyOrg> Middle(TuningJob job)
        {
            return job.PolicyPackages["root"][GlobalLocationType.Middle];
        }

        [Fact]
        public void TuningScreenOpensOnTheConversionAndBrowsesObjects()
        {
            // The returned job is not needed; the panel and the presenter both find it through the
            // manager.
            NewConversion();
            TuningPanel panel = new TuningPanel(SlidePanels.MainWizard);

            // The panel's load events reached the presenter: the object grids hold the job's objects.
            var grid = (DevComponents.DotNetBar.SuperGrid.SuperGridControl)typeof(TuningPanel)
                .GetField("sgAddressIP", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(panel);
            // The IP address grid holds exactly h1 and h2, the two addresses NewConversion adds.
            Assert.Equal(2, grid.PrimaryGrid.Rows.Count);

            FakeTuningView view = new FakeTuningView();
            // The presenter is kept alive only by the handlers it attaches to the view's events;
            // the tests never need the instance itself.
            new TuningPresenter(view);
            // The event argument names the object kind, and the presenter answers by calling
            // UpdateViewAddressGroup, which the fake stores.
            view.Raise("FWObjectShowEvent", new ContentShowEventArgs("AddressGroup"));
            Assert.Equal("g1", view.AddressGroups.Single().Name);
        }

        [Fact]
        public void ObjectsAreAddedRenamedWithTheirReferencesAndDeleted()
        {
            TuningJob job = NewConversion();
            FakeTuningView view = new FakeTuningView();
            new TuningPresenter(view);

            // h3 is used by no policy or group, which the delete steps further down rely on.
            view.Raise("FWObjectAddEvent", new ContentAddEventArgs("h3", new Address("10.0.0.3", "255.255.255.255", "any"), "AddressIP"));
            Assert.True(job.AddressesIP.ContainsKey("h3"));

            // Renaming h1 to "web" must also update the policy that names h1 in its source and the
            // group g1 that holds it.
            view.Raise("FWObjectEditEvent", new ContentEditEventArgs("h1", "h1", "web", true, "AddressIP", "Name", false));
            Assert.True(job.AddressesIP.ContainsKey("web"));
            Assert.Equal(new List<string>() { "web" }, Middle(job)[0].listSrcAddr);
            Assert.Contains("web", job.AddressGroups.Single(g => g.Name == "g1").MemberList);

            // A rename onto an existing name is refused and reported.
            view.Raise("FWObjectEditEvent", new ContentEditEventArgs("h2", "h2", "web", true, "AddressIP", "Name", false));
            // The rename is refused because "web" already exists after the step above; the error
            // reaches the view through RaiseError.
            Assert.Equal("Duplicate entry exists.", view.Errors.Last());
            Assert.True(job.AddressesIP.ContainsKey("h2"));

            // An object that a policy uses stays; an unused one goes.
            view.Raise("FWObjectDeleteEvent", new ContentDeleteEventArgs("AddressIP", "h2", "h3"));
            Assert.True(job.AddressesIP.ContainsKey("h2"));
            view.Raise("FWObjectDeleteEvent", new ContentDeleteEventArgs("AddressIP", "h3", "h2"));
            Assert.False(job.AddressesIP.ContainsKey("h3"));

            // Here the value is a list rather than a name, and the field being edited is
            // WeekdayList, so the recurring schedule's weekdays are replaced wholesale.
            view.Raise("FWObjectEditEvent", new ContentEditEventArgs("work", null, new List<string>() { "friday" }, false, "ScheduleRecur", "WeekdayList", false));
            Assert.Equal(new List<string>() { "friday" }, job.SchedulesRecur["work"].WeekdayList);
        }

        /// <summary>
        /// Names over 63 characters are cut to 62 and "~"; a second name with the same cut form gets
        /// "_n" after 60 characters, numbered across cut forms that share those 60.
        /// </summary>
        [Fact]
        public void LongNamesSharingTheirLeadingCharactersAreTrimmedToDistinctNames()
        {
            TuningJob job = NewConversion();
            // Every test name is longer than 63 characters and shares these 60 leading characters.
            // For example, lead + "bb-web-1" has 68 characters and cuts to lead + "bb~". The
            // second bb name would cut to the same form, so it gets lead + "_0"; the second cc
            // name gets lead + "_1", because the numbering is shared across cut forms with the
            // same 60 characters.
            string lead = new string('a', 60);
            foreach (string name in new[] { lead + "bb-web-1", lead + "bb-web-2", lead + "cc-db-1", lead + "cc-db-2" })
            {
                // The names are added under the "AddressALL" kind, yet the assertion reads them
                // from AddressesIP.
                job.AddFWObject("AddressALL", name, new Address("10.0.0.9", "255.255.255.255", "any") { Name = name });
            }
            job.TrimObjectName();
            // Ordinal ordering puts "_" before "b" and "c", and all of those before "h1" and "h2",
            // whose short names trimming leaves unchanged.
            Assert.Equal(new[] { lead + "_0", lead + "_1", lead + "bb~", lead + "cc~", "h1", "h2" }, job.AddressesIP.Keys.OrderBy(k => k, StringComparer.Ordinal));
        }

        [Fact]
        public void GroupMembersAndZoneInterfacesAreEditedThroughTheirForms()
        {
            TuningJob job = NewConversion();
            FakeTuningView view = new FakeTuningView();
            new TuningPresenter(view);

            // The presenter reads the form through EditFormAddressGroup, so the form must be set
            // before the editing event is raised.
            view.AddressGroupForm = new AddressGroupEditForm();
            view.Raise("AddressGroupEditingEvent", new GroupEditEventArgs("g1"));
            // Between the editing and edited events the test stands in for the user by ticking h2
            // on the form the presenter filled.
            CheckedListBoxCheck(view.AddressGroupForm.lstMembers, "h2");
            view.Raise("AddressGroupEditedEvent", new GroupEditEventArgs("g1"));
            // Members keep their order: h1 was already there, and h2 is appended after it.
            Assert.Equal(new List<string>() { "h1", "h2" }, job.AddressGroups.Single(g => g.Name == "g1").MemberList);

            view.ZoneForm = new ZoneEditForm();
            view.Raise("ZoneEditingEvent", new GroupEditEventArgs("inside"));
            // A throwaway zone is used only to tick port2 in the interface tree; the presenter
            // then reads the ticked interfaces back into zone "inside".
            view.ZoneForm.treeInterface.SetCheckForZone(new Zone("x", "deny") { InterfaceList = new List<string>() { "port2" } });
            view.Raise("ZoneEditedEvent", new GroupEditEventArgs("inside"));
            Assert.Equal(new List<string>() { "port1", "port2" }, job.Zones["inside"].InterfaceList);
        }

        private static void CheckedListBoxCheck(System.Windows.Forms.CheckedListBox box, string name)
        {
            // Throws if the name is not among the items, so a missing member fails the test here.
            box.SetItemChecked(box.Items.IndexOf(name), true);
        }

        [Fact]
        public void ARecurringScheduleAddedInTheInsertRowKeepsItsStartAndIsOfferedToPoliciesByItsName()
        {
            TuningJob job = NewConversion();
            TuningPanel panel = new TuningPanel(SlidePanels.MainWizard);
            var grid = (DevComponents.DotNetBar.SuperGrid.SuperGridControl)typeof(TuningPanel)
                .GetField("sgScheduleRecur", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(panel);
            // The row carries a start time of 08:30, which the assertion at the end expects the
            // model to keep as "08:30".
            grid.PrimaryGrid.Rows.Add(new DevComponents.DotNetBar.SuperGrid.GridRow("vg-work", "", new DateTime(2000, 1, 1, 8, 30, 0), null, "0", 1));
            // Adding a row through the grid API does not run the panel's handler, so the handler
            // is invoked by hand with the index of the last row.
            typeof(TuningPanel).GetMethod("sgScheduleRecur_RowAdded", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(panel,
                new object[] { grid, new DevComponents.DotNetBar.SuperGrid.GridRowAddedEventArgs(grid.PrimaryGrid, grid.PrimaryGrid.Rows.Count - 1) });

            FakeTuningView view = new FakeTuningView() { SelectedPolicyPackage = "root", PolicyForm = new PolicyEditForm() };
            new TuningPresenter(view);
            view.Raise("PolicyEditingEvent", new PolicyEditEventArgs(0, ViewPolicyType.Policy, GlobalLocationType.Middle));
            var schedules = (ScheduleComboTree)typeof(PolicyEditForm).GetField("cbtSchedule", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(view.PolicyForm);
            // The schedule tree is searched one level down, among the children of the top-level
            // nodes; Single throws if "vg-work" is missing or listed twice.
            schedules.SelectedNode = schedules.Nodes.SelectMany(n => n.Nodes).Single(n => n.Text == "vg-work");
            view.Raise("PolicyEditedEvent", new PolicyEditEventArgs(0, ViewPolicyType.Policy, GlobalLocationType.Middle));
            Assert.Equal("vg-work", Middle(job)[0].strSchedule);
            // The schedule exists in the model under the name typed into the row, which is how the
            // policy form could offer it.
            Assert.Equal("08:30", job.SchedulesRecur["vg-work"].StartTime);
        }

        [Fact]
        public void PoliciesUsingAnObjectAreLocated()
        {
            NewConversion();
            FakeTuningView view = new FakeTuningView();
            view.SelectedPolicyPackage = "root";
            new TuningPresenter(view);

            // Only policy "2" names h2, and h2 is in no group, so exactly one policy is reported.
            view.Raise("PolicyLocateEvent", new PolicyLocateEventArgs("AddressIP", "h2"));
            Assert.Equal("2", view.Policies.Single().strName);
        }

        /// <summary>
        /// A policy names outer groups whose inner groups come after them: the inner groups are
        /// used by the policy too, and the conversion's cleanup of unused objects keeps them.
        /// </summary>
        [Fact]
        public void GroupsNestedInThePolicysGroupsAreUsedByItAndKept()
        {
            // Unlike NewConversion, this sets up only objects and groups, with each outer group
            // listed before the inner group it contains.
            ConverterManager.Instance.MakeANewConversionJob(Vendors.Cisco);
            ConfigurationCollection cc = new ConfigurationCollection();
            cc.CurrVDOM = "root";
            cc.AddressesIP["h1"] = new Address("10.0.0.1", "255.255.255.255", "any") { Name = "h1" };
            cc.AddressGroups.Add(new AddressGroup(0, "g-outer") { MemberList = new List<string>() { "g-inner" } });
            cc.AddressGroups.Add(new AddressGroup(1, "g-inner") { MemberList = new List<string>() { "h1" } });
            cc.ServicesTCPUDP["web"] = new ServiceTCPUDP("tcp", "80", "") { Name = "web" };
            cc.ServiceGroups.Add(new ServiceGroup(0, "s-outer") { MemberList = new List<string>() { "s-inner" } });
            cc.ServiceGroups.Add(new ServiceGroup(1, "s-inner") { MemberList = new List<string>() { "web" } });
            cc.VIPs["v1"] = new VIP() { Name = "v1", ExtInterface = "any", ExtIPStart = "192.0.2.5", ExtIPEnd = "192.0.2.5", MappedIPStart = "10.0.0.5" };
            cc.VIPGroups.Add(new VIPGroup("vg-outer") { MemberList = new List<string>() { "vg-inner" } });
            cc.VIPGroups.Add(new VIPGroup("vg-inner") { MemberList = new List<string>() { "v1" } });
            // The policy reaches every inner group only through an outer one: the source is
            // g-outer, the destination vg-outer and the service s-outer.
            PolicyOrg policy = NewPolicy("1", "g-outer");
            policy.listDstAddr = new List<string>() { "vg-outer" };
            policy.listService = new List<string>() { "s-outer" };
            cc.PolicyPackages["root"] = new List<PolicyOrg>() { policy };
            ConverterManager.Instance.SetTuningJob(cc);
            TuningJob job = (TuningJob)ConverterManager.Instance.CurrentTuningJob;
            FakeTuningView view = new FakeTuningView() { SelectedPolicyPackage = "root" };
            new TuningPresenter(view);

            // Locating by the inner group finds the policy through the outer group that holds it.
            view.Raise("PolicyLocateEvent", new PolicyLocateEventArgs("AddressGroup", "g-inner"));
            Assert.Equal("1", view.Policies.Single().strName);
            view.Raise("PolicyLocateEvent", new PolicyLocateEventArgs("ServiceGroup", "s-inner"));
            Assert.Equal("1", view.Policies.Single().strName);

            // Cleanup drops objects no policy uses; the assertions below check that each group
            // pair survives in its original order.
            job.CleanupByPolicyReference();
            Assert.Equal(new[] { "g-outer", "g-inner" }, job.AddressGroups.Select(g => g.Name));
            Assert.Equal(new[] { "s-outer", "s-inner" }, job.ServiceGroups.Select(g => g.Name));
            Assert.Equal(new[] { "vg-outer", "vg-inner" }, job.VIPGroups.Select(g => g.Name));
        }

        [Fact]
        public void PoliciesAreEditedAddedDeletedReorderedAndRenumbered()
        {
            TuningJob job = NewConversion();
            FakeTuningView view = new FakeTuningView();
            view.SelectedPolicyPackage = "root";
            new TuningPresenter(view);

            view.PolicyForm = new PolicyEditForm();
            view.Raise("PolicyEditingEvent", new PolicyEditEventArgs(0, ViewPolicyType.Policy, GlobalLocationType.Middle));
            // Only the name is changed; the next assertion checks that the other fields of the
            // policy are carried over unchanged from the form.
            view.PolicyForm.txtName.Text = "10";
            view.Raise("PolicyEditedEvent", new PolicyEditEventArgs(0, ViewPolicyType.Policy, GlobalLocationType.Middle));
            Assert.Equal("10", Middle(job)[0].strName);
            Assert.Equal(new List<string>() { "h1" }, Middle(job)[0].listSrcAddr);
            // The edited policy replaces the old one in its objects' references.
            view.Raise("PolicyLocateEvent", new PolicyLocateEventArgs("AddressIP", "h1"));
            Assert.Equal("10", view.Policies.Single().strName);

            view.PolicyForm = new PolicyEditForm();
            view.Raise("PolicyAddingEvent", new PolicyEvent(GlobalLocationType.Middle));
            // The placeholder holds only empty interface lists. The assertion checks only the
            // count, which grows from 2 to 3.
            PolicyOrg placeholder = new PolicyOrg() { listSrcIntf = new List<string>(), listDstIntf = new List<string>() };
            view.Raise("PolicyAddedEvent", new PolicyAddEventArgs(placeholder, ViewPolicyType.Policy, GlobalLocationType.Middle));
            Assert.Equal(3, Middle(job).Count);

            // The policy grid hands the policy's name (numeric) as the key of a delete; the
            // policies after it move up and keep their objects' references.
            view.Raise("PolicyDeleteEvent", new PolicyDeleteEventArgs(10, ViewPolicyType.Policy, GlobalLocationType.Middle));
            Assert.Equal(2, Middle(job).Count);
            view.Raise("PolicyLocateEvent", new PolicyLocateEventArgs("AddressIP", "h2"));
            Assert.Equal("2", view.Policies.Single().strName);

            // Policy 0 dropped after policy 1.
            view.Raise("PolicyReOrderEvent", new PolicyReOrderEventArgs(0, 1, ViewPolicyType.Policy, GlobalLocationType.Middle));
            Assert.Equal("1000002", Middle(job)[0].strName);

            // Renumbering from 100 gives the two remaining policies 100 and 101 in list order.
            view.Raise("PolicyConfigIndexEvent", new PolicyConfigIndexEventArgs(100, GlobalLocationType.Middle));
            Assert.Equal(new[] { "100", "101" }, Middle(job).Select(p => p.strName));
        }

        [Fact]
        public void NatTabsShowTheSourceNatAndThePoliciesOfOneRule()
        {
            TuningJob job = NewConversion();
            NATConfigurationCollection nat = new NATConfigurationCollection();
            CiscoIOSStaticNat rule = new CiscoIOSStaticNat()
            {
                nIndex = 7, Type = "source", LocalType = "host", LocalAddr = "10.0.0.1", GlobalType = "host",
                GlobalAddr = "192.0.2.1", Protocol = "", Netmask = "", Comment = ""
            };
            // The rule's list is keyed by the same domain name as the policy package the view
            // selects.
            nat.IOSStatic["root"] = new List<CiscoIOSStaticNat>() { rule };
            job.SetNatTuningJob(Vendors.Cisco, nat);
            FakeTuningView view = new FakeTuningView();
            view.SelectedPolicyPackage = "root";
            new TuningPresenter(view);

            // The fake stores the list it is given, so Assert.Same proves the view got the model's
            // own rule object.
            view.Raise("NatObjectLoadEvent", EventArgs.Empty);
            Assert.Same(rule, view.IOSStaticNat.Single());

            // The rule is looked up by its nIndex of 7; the view then receives the rule and two
            // policies, which here are the two policies NewConversion made.
            view.Raise("NATPolicyEvent", new NATPolicyEventArgs(NATType.CiscoIOSStatic, 7));
            Assert.Same(rule, view.SelectedNat);
            Assert.Equal(2, view.NatPolicies.Count);
        }

        /// <summary>
        /// The NAT tab's policy grid lists nIndex before the name; a delete there removes the
        /// policy of the row, which the model finds by its name.
        /// </summary>
        [Fact]
        public void DeleteInTheNatPolicyGridRemovesThePolicyOfItsRow()
        {
            TuningJob job = NewConversion();
            TuningPanel panel = new TuningPanel(SlidePanels.MainWizard);
            panel.SelectedPolicyPackage = "root";
            // The grid is filled directly with a copy of the middle list; the rows still hold the
            // model's policy objects.
            panel.UpdateViewNATPolicy(Middle(job).ToList(), null);
            var grid = (DevComponents.DotNetBar.SuperGrid.SuperGridControl)typeof(TuningPanel)
                .GetField("sgNATPolicy", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(panel);
            ((DevComponents.DotNetBar.SuperGrid.GridRow)grid.PrimaryGrid.Rows[1]).SetActive(true);
            typeof(TuningPanel).GetMethod("sgPolicy_RowDeleting", BindingFlags.NonPublic | BindingFlags.Instance)
                .Invoke(panel, new object[] { grid, new DevComponents.DotNetBar.SuperGrid.GridRowDeletingEventArgs(grid.PrimaryGrid) });
            Assert.Equal("1", Middle(job).Single().strName);
        }

        /// <summary>
        /// The Delete Policy item of the grids' menu, on the NAT tab, removes the policy of the
        /// NAT grid's row.
        /// </summary>
        [Fact]
        public void DeletePolicyMenuOnTheNatTabRemovesThePolicyOfTheNatGridRow()
        {
            TuningJob job = NewConversion();
            TuningPanel panel = new TuningPanel(SlidePanels.MainWizard);
            panel.SelectedPolicyPackage = "root";
            panel.UpdateViewNATPolicy(Middle(job).ToList(), null);
            Func<string, object> field = name => typeof(TuningPanel).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(panel);
            ((DevComponents.DotNetBar.TabControl)field("tabControl1")).SelectedTab = (DevComponents.DotNetBar.TabItem)field("tabNATConversion");
            var grid = (DevComponents.DotNetBar.SuperGrid.SuperGridControl)field("sgNATPolicy");
            ((DevComponents.DotNetBar.SuperGrid.GridRow)grid.PrimaryGrid.Rows[1]).SetActive(true);
            typeof(TuningPanel).GetMethod("deletePolicyToolStripMenuItem_Click", BindingFlags.NonPublic | BindingFlags.Instance)
                .Invoke(panel, new object[] { field("deletePolicyToolStripMenuItem"), EventArgs.Empty });
            Assert.Equal("1", Middle(job).Single().strName);
        }

        [Fact]
        public void TuningIsExportedToJsonAndImportedBack()
        {
            TuningJob job = NewConversion();
            FakeTuningView view = new FakeTuningView();
            new TuningPresenter(view);
            // The rename makes the export differ from a fresh conversion, so the import can be
            // seen to take effect.
            view.Raise("FWObjectEditEvent", new ContentEditEventArgs("h1", "h1", "web", true, "AddressIP", "Name", false));
            string json = new JSONImportExport().ExportToJSONString(job);

            // A fresh conversion restores h1; after the import, the loaded addresses must show
            // "web" instead.
            NewConversion();
            new JSONImportExport().ImportFromJSONString(json);
            // The presenter hands the view the current job's addresses, which shows what the
            // import left in place.
            view.Raise("FirewallObjectLoadEvent", EventArgs.Empty);
            Assert.Equal(new[] { "h2", "web" }, view.AddressesIP.Keys.OrderBy(k => k));
        }

        /// <summary>
        /// The Export button and the Back button's backup write the job so that the Import button
        /// reads back its accented text.
        /// </summary>
        [Fact]
        public void ExportedAndBackedUpTuningKeepsNonAsciiTextThroughTheImport()
        {
            TuningJob job = NewConversion();
            Middle(job)[0].strComment = "Zugang Büro";
            TuningPanel panel = new TuningPanel(SlidePanels.MainWizard);
            // A unique folder keeps runs apart, and the finally block removes it along with both
            // written files.
            string dir = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "tuningtests-" + Guid.NewGuid().ToString("N"));
            System.IO.Directory.CreateDirectory(dir);
            try
            {
                // Each pass writes with one of two private methods and reads back with the Import
                // button, so both save paths go through the same import.
                foreach (string export in new[] { "btnExport_Click", "SaveTuningChanges" })
                {
                    string file = System.IO.Path.Combine(dir, export + ".txt");
                    MethodInfo method = typeof(TuningPanel).GetMethod(export, BindingFlags.NonPublic | BindingFlags.Instance);
                    // The dialog blocks inside the call below, so the timer that fills it must be
                    // armed before the call.
                    ChooseFile(file, "Save");
                    // btnExport_Click takes sender and event arguments, while SaveTuningChanges
                    // takes none; the argument array is chosen by parameter count.
                    method.Invoke(panel, method.GetParameters().Length == 0 ? null : new object[] { null, EventArgs.Empty });
                    ChooseFile(file, "Open");
                    typeof(TuningPanel).GetMethod("btnImport_Click", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(panel, new object[] { null, EventArgs.Empty });
                    // The job is read again from the manager, not from the local variable, because
                    // after the import the manager's current job is the one that matters.
                    Assert.Equal("Zugang Büro", Middle((TuningJob)ConverterManager.Instance.CurrentTuningJob)[0].strComment);
                }
            }
            finally
            {
                System.IO.Directory.Delete(dir, true);
            }
        }

        /// <summary>
        /// Types the path into Mono's file dialog, which is a managed form, once it is shown: the
        /// second plain combo box holds the file name.
        /// </summary>
        private static void ChooseFile(string path, string button)
        {
            // A WinForms timer ticks only while a message loop runs; the modal dialog's own loop
            // drives it, so the tick runs while the dialog is open.
            var timer = new System.Windows.Forms.Timer { Interval = 50 };
            timer.Tick += (s, e) =>
            {
                System.Windows.Forms.Form dialog = System.Windows.Forms.Application.OpenForms.Cast<System.Windows.Forms.Form>().FirstOrDefault(f => f.Modal);
                // Until the dialog appears, each tick returns and the timer keeps polling every 50
                // ms.
                if (dialog == null)
                    return;
                timer.Stop();
                // The recursive lambda has to be declared before it is assigned, so that it can
                // call itself; it yields every descendant control, depth first.
                Func<System.Windows.Forms.Control, IEnumerable<System.Windows.Forms.Control>> all = null;
                all = c => c.Controls.Cast<System.Windows.Forms.Control>().SelectMany(x => new[] { x }.Concat(all(x)));
                // An exact type match skips ComboBox subclasses; ElementAt throws if fewer than
                // two plain combo boxes exist.
                all(dialog).Where(c => c.GetType() == typeof(System.Windows.Forms.ComboBox)).ElementAt(1).Text = path;
                all(dialog).OfType<System.Windows.Forms.Button>().First(b => b.Text == button).PerformClick();
            };
            timer.Start();
        }

        /// <summary>
        /// CSV export and import are shown only with an accepted licence; this test starts behind
        /// that check, at the code the buttons run.
        /// </summary>
        [Fact]
        public void CsvPolicyRoundTripAndUndefinedObjectsInTheImport()
        {
            TuningJob job = NewConversion();
            TuningPanel panel = new TuningPanel(SlidePanels.MainWizard);
            // Both private methods are called directly, so the licence check in front of the
            // buttons is not involved.
            MethodInfo export = typeof(TuningPanel).GetMethod("ExportPolicyToCSV", BindingFlags.NonPublic | BindingFlags.Instance);
            MethodInfo parse = typeof(TuningPanel).GetMethod("ParsePolicyFromCSVLine", BindingFlags.NonPublic | BindingFlags.Instance);

            PolicyOrg policy = Middle(job)[1];
            // "nosuch" is not defined in the job, so the import has to keep the name and report it
            // as undefined.
            policy.listDstAddr = new List<string>() { "nosuch" };
            string line = (string)export.Invoke(panel, new object[] { "root", "root", "Middle", policy });
            // The last three parameters are written back by the reflection call: index 1 receives
            // the domain and index 3 the parsed policy.
            object[] args = new object[] { line, null, null, null };
            parse.Invoke(panel, args);
            PolicyOrg parsed = (PolicyOrg)args[3];
            Assert.Equal("root", args[1]);
            Assert.Equal(new List<string>() { "nosuch" }, parsed.listDstAddr);
            Assert.Equal(new List<string>() { "h2" }, parsed.listSrcAddr);

            // The parsed policy replaces the policies of "root", so the unknown destination is now
            // in the job.
            job.RestoredomainPolicy(new Dictionary<string, List<PolicyOrg>>() { { "root", new List<PolicyOrg>() { parsed } } });
            var undefined = job.FindUndefinedObjects();
            // The result is keyed by domain and then by policy name; the missing names are
            // gathered from every list under that policy.
            Assert.Contains("nosuch", undefined["root"]["2"].Values.SelectMany(v => v));
        }

        /// <summary>
        /// Go to Report runs the third phase with the tuned job, which writes the output, and opens
        /// the report page in the main window.
        /// </summary>
        [Fact]
        public void GenerateWritesTheOutputAndOpensTheReport()
        {
            NewConversion();
            string dir = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "tuningtests-" + Guid.NewGuid().ToString("N"));
            ConverterManager.Instance.CurrentConvertJob.OutputDirBase = dir;
            ConverterManager.Instance.CurrentConvertJob.GaldaviaOutputModel = GaldaviaModels.LORNELIO;
            // The current context is saved so that the finally block can put it back whether or
            // not the test passes.
            var context = System.Threading.SynchronizationContext.Current;
            try
            {
                using (MainWindow window = new MainWindow())
                {
                    window.Show();
                    // This step puts a TuningPanel in the window, which the cast below requires as
                    // the first control.
                    window.FinishToTuningForm(SlidePanels.MainWizard);
                    // The worker reports back on this thread, as on the window's in the program.
                    LoopContext loop = new LoopContext();
                    System.Threading.SynchronizationContext.SetSynchronizationContext(loop);
                    TuningPanel panel = Assert.IsType<TuningPanel>(window.Controls[0]);
                    typeof(TuningPanel).GetMethod("tbGenerate_Click", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(panel, new object[] { null, EventArgs.Empty });
                    // The loop alternates between window messages and one queued callback per
                    // pass, and gives up after 60 seconds; the assertion below then fails if no
                    // ResultPanel appeared.
                    DateTime end = DateTime.Now.AddSeconds(60);
                    Action posted;
                    while (!(window.Controls[0] is ResultPanel) && DateTime.Now < end)
                    {
                        System.Windows.Forms.Application.DoEvents();
                        if (loop.Posted.TryDequeue(out posted))
                            posted();
                    }
                    Assert.IsType<ResultPanel>(window.Controls[0]);
                    // The output is written under the chosen base folder, then the domain, then
                    // the output model name.
                    Assert.Contains("edit \"h1\"", System.IO.File.ReadAllText(System.IO.Path.Combine(dir, "root", "LORNELIO", "converted.conf")));
                }
            }
            finally
            {
                System.Threading.SynchronizationContext.SetSynchronizationContext(context);
                if (System.IO.Directory.Exists(dir))
                    System.IO.Directory.Delete(dir, true);
            }
        }

        /// <summary>
        /// Only Post is overridden, so callbacks posted asynchronously are deferred to the test's
        /// loop.
        /// </summary>
        private class LoopContext : System.Threading.SynchronizationContext
        {
            public readonly System.Collections.Concurrent.ConcurrentQueue<Action> Posted = new System.Collections.Concurrent.ConcurrentQueue<Action>();
            public override void Post(System.Threading.SendOrPostCallback d, object state) { Posted.Enqueue(() => d(state)); }
        }

        /// <summary>
        /// Records what the presenter shows; its events are raised by name as TuningPanel raises them.
        /// </summary>
        private class FakeTuningView : ITuningView
        {
            /// <summary>
            /// Collects every message the presenter reports, in order, so tests can check the
            /// latest one.
            /// </summary>
            public List<string> Errors = new List<string>();
            /// <summary>
            /// These fields hold the last arguments the presenter passed to the matching UpdateView
            /// methods; they stay null until the first such call.
            /// </summary>
            public List<AddressGroup> AddressGroups;
            public Dictionary<string, Address> AddressesIP;
            public List<PolicyOrg> Policies;
            public List<PolicyOrg> NatPolicies;
            public BaseNAT SelectedNat;
            public List<CiscoIOSStaticNat> IOSStaticNat;
            public AddressGroupEditForm AddressGroupForm;
            public ZoneEditForm ZoneForm;
            public PolicyEditForm PolicyForm;

            /// <summary>
            /// An event declared without explicit accessors is stored in a private delegate field
            /// of the same name, which is read here by reflection. An event no handler subscribed
            /// to is null, so raising it throws.
            /// </summary>
            public void Raise(string eventName, object args)
            {
                FieldInfo field = typeof(FakeTuningView).GetField(eventName, BindingFlags.NonPublic | BindingFlags.Instance);
                ((Delegate)field.GetValue(this)).DynamicInvoke(this, args);
            }

            public bool IsInLongtimeWorkingStatus { get; set; }
            /// <summary>
            /// The edit forms are the ones the tests assign; service and schedule group forms are
            /// always null here.
            /// </summary>
            public AddressGroupEditForm EditFormAddressGroup { get { return AddressGroupForm; } }
            public ServiceGroupEditForm EditFormServiceGroup { get { return null; } }
            public ScheduleGroupEditForm EditFormScheduleGroup { get { return null; } }
            public ZoneEditForm EditFormZone { get { return ZoneForm; } }
            public PolicyEditForm EditFormPolicy { get { return PolicyForm; } }
            public void SetFWObjectOffset(string FWName, string PKStr) { }
            public void SetPolicyOffset(int index, ViewPolicyType tp, GlobalLocationType gType) { }
            public void RaiseError(string errMsg) { Errors.Add(errMsg); }
            public string SelectedPolicyPackage { get; set; }
            /// <summary>
            /// The selected object node is always the IP address kind.
            /// </summary>
            public string SelectedObjNode { get { return "AddressIP"; } }
            public SlidePanels _preWizard { get { return SlidePanels.MainWizard; } }
            public void UpdateViewInterface(List<FInterface> Interfaces) { }
            public void UpdateViewZone(Dictionary<string, Zone> Zones) { }
            /// <summary>
            /// The second list argument is ignored in every UpdateView method of this fake.
            /// </summary>
            public void UpdateViewAddressIP(Dictionary<string, Address> a, List<string> o) { AddressesIP = a; }
            public void UpdateViewAddressRange(Dictionary<string, AddressRange> a, List<string> o) { }
            public void UpdateViewAddressDomain(Dictionary<string, AddressDomain> a, List<string> o) { }
            public void UpdateViewAddressGroup(List<AddressGroup> a, List<string> o) { AddressGroups = a; }
            public void UpdateViewIPPool(Dictionary<string, IPPool> IPPools) { }
            public void UpdateViewVIP(Dictionary<string, VIP> VIPs) { }
            public void UpdateViewServiceTCPUDP(Dictionary<string, ServiceTCPUDP> s, List<string> o) { }
            public void UpdateViewServiceICMP(Dictionary<string, ServiceICMP> s, List<string> o) { }
            public void UpdateViewServiceProtocol(Dictionary<string, ServiceOther> s, List<string> o) { }
            public void UpdateViewServiceGroup(List<ServiceGroup> s, List<string> o) { }
            public void UpdateViewScheduleOnce(Dictionary<string, ScheduleOnce> s) { }
            public void UpdateViewScheduleRecur(Dictionary<string, ScheduleRecur> s) { }
            public void UpdateViewScheduleGroup(Dictionary<string, ScheduleGroup> s) { }
            public void UpdateViewPolicy(List<PolicyOrg> p, ViewPolicyType tp) { Policies = p; }
            public void UpdateViewPolicySpecific(List<PolicyOrg> p, ViewPolicyType tp) { }
            public void AddViewPolicySpecific(List<PolicyOrg> p, ViewPolicyType tp, int fullIndex) { }
            public void UpdateTraceableNatPanel(string currDomain, NATTuningBase NatTuning) { }
            public void UpdateViewNATPolicy(List<PolicyOrg> p, BaseNAT n) { NatPolicies = p; SelectedNat = n; }
            public void UpdateViewPIXSourceNat(List<CiscoPIXSourceNat> n) { }
            public void UpdateViewPIXDestinationNat(List<CiscoPIXDestinationNat> n) { }
            public void UpdateViewPIXStaticNat(List<CiscoPIXStaticNat> n) { }
            public void UpdateViewASADynamicNat(List<CiscoASADynamicNat> n) { }
            public void UpdateViewASAStaticNat(List<CiscoASAStaticNat> n) { }
            public void UpdateViewASATwiceNat(List<CiscoASATwiceNat> n) { }
            public void UpdateViewIOSDynamicNat(List<CiscoIOSDynamicNat> n) { }
            public void UpdateViewIOSStaticNat(List<CiscoIOSStaticNat> n) { IOSStaticNat = n; }
            public void UpdateViewCKPHostHideNat(List<CKPHideNat> n) { }
            public void UpdateViewCKPHostStaticNat(List<CKPStaticNat> n) { }
            public void UpdateViewCKPNetworkHideNat(List<CKPHideNat> n) { }
            public void UpdateViewCKPNetworkStaticNat(List<CKPStaticNat> n) { }
            public void UpdateViewCKPRuleNat(List<CKPRuleNat> n) { }
            public void UpdateViewSWRuleNat(List<SWRuleNat> n) { }
            public void UpdateViewPARuleNat(List<PARuleNat> n) { }
            public void UpdateViewPolicyPackage(List<string> packages) { }

            public event EventHandler<ContentShowEventArgs> FWObjectShowEvent;
            public event EventHandler<ContentEditEventArgs> FWObjectEditEvent;
            public event EventHandler<ContentAddEventArgs> FWObjectAddEvent;
            public event EventHandler<ContentDeleteEventArgs> FWObjectDeleteEvent;
            public event EventHandler<GroupEditEventArgs> AddressGroupEditingEvent;
            public event EventHandler<GroupEditEventArgs> AddressGroupEditedEvent;
            public event EventHandler<GroupEditEventArgs> ServiceGroupEditingEvent;
            public event EventHandler<GroupEditEventArgs> ServiceGroupEditedEvent;
            public event EventHandler<GroupEditEventArgs> ScheduleGroupEditingEvent;
            public event EventHandler<GroupEditEventArgs> ScheduleGroupEditedEvent;
            public event EventHandler<GroupEditEventArgs> ZoneEditingEvent;
            public event EventHandler<GroupEditEventArgs> ZoneEditedEvent;
            public event EventHandler<PolicyLocateEventArgs> PolicyLocateEvent;
            public event EventHandler<NATPolicyEventArgs> NATPolicyEvent;
            public event EventHandler<PolicyReOrderEventArgs> PolicyReOrderEvent;
            public event EventHandler<PolicyConfigIndexEventArgs> PolicyConfigIndexEvent;
            public event EventHandler<PolicyEditEventArgs> PolicyEditingEvent;
            public event EventHandler<PolicyEditEventArgs> PolicyEditedEvent;
            public event EventHandler<PolicyDeleteEventArgs> PolicyDeleteEvent;
            public event EventHandler<PolicyEvent> PolicyAddingEvent;
            public event EventHandler<PolicyAddEventArgs> PolicyAddedEvent;
            public event EventHandler<EventArgs> PolicyPackageLoadEvent;
            public event EventHandler<EventArgs> FirewallObjectLoadEvent;
            public event EventHandler<EventArgs> NatObjectLoadEvent;
            public event EventHandler<ADOMSelctionEventArgs> ADOMSelctionChangedEvent;
            public event EventHandler<EventArgs> DisableCKPNetworkHideNatEvent;
            public event EventHandler<EventArgs> CopyCKPNetworkHideNatEvent;
            public event EventHandler GoToReportEvent;
        }
    }
}
