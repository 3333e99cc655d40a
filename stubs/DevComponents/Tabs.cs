// Stand-in for the DotNetBar control suite: the tab controls; a strip of tab buttons over the page of the selected tab.
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace DevComponents.DotNetBar
{
    public class TabItem : Component
    {
        private string _text;
        private bool _visible = true;

        public TabItem() { }
        public TabItem(IContainer container) { container?.Add(this); }

        public event EventHandler Click;
        public Control AttachedControl { get; set; }
        public string Name { get; set; }
        public bool IsSelected { get { return Parent != null && Parent.SelectedTab == this; } }
        public string Text { get { return _text; } set { _text = value; Parent?.RefreshStrip(); } }
        public bool Visible { get { return _visible; } set { _visible = value; Parent?.RefreshStrip(); } }
        internal TabControl Parent { get; set; }

        internal void RaiseClick() { Click?.Invoke(this, EventArgs.Empty); }
    }

    public class TabsCollection : Collection<TabItem>
    {
        private readonly TabControl _owner;
        internal TabsCollection(TabControl owner) { _owner = owner; }

        protected override void InsertItem(int index, TabItem item) { base.InsertItem(index, item); item.Parent = _owner; _owner.TabsChanged(); }
        protected override void SetItem(int index, TabItem item) { base.SetItem(index, item); item.Parent = _owner; _owner.TabsChanged(); }
        protected override void RemoveItem(int index) { base.RemoveItem(index); _owner.TabsChanged(); }
        protected override void ClearItems() { base.ClearItems(); _owner.TabsChanged(); }
    }

    public class TabControlPanel : PanelEx
    {
        public TabItem TabItem { get; set; }
    }

    internal static class TabStrip
    {
        /// <summary>The strip of tab buttons docked at the top of a tab control.</summary>
        internal static FlowLayoutPanel Create()
        {
            return new FlowLayoutPanel { Dock = DockStyle.Top, Height = 26, WrapContents = false, Margin = Padding.Empty };
        }

        internal static Button Header(object tab, string text, EventHandler click)
        {
            var b = new Button { Tag = tab, Text = text, AutoSize = true, FlatStyle = FlatStyle.Flat, Margin = new Padding(0, 2, 1, 0), Height = 24, ForeColor = SystemColors.ControlText };
            b.Click += click;
            return b;
        }

        /// <summary>Marks the selected tab's button, shows its page and hides every other page.</summary>
        internal static void Select(Control owner, Control strip, object selected, Control page, Font selectedFont, Font tabFont)
        {
            foreach (Control b in strip.Controls)
            {
                b.BackColor = b.Tag == selected ? SystemColors.Window : SystemColors.Control;
                Font f = b.Tag == selected ? selectedFont : tabFont;
                if (f != null) b.Font = f;
            }
            foreach (Control c in owner.Controls)
                if (c != strip) c.Visible = c == page;
            page?.BringToFront();
        }
    }

    public class TabControl : Control, ISupportInitialize
    {
        private readonly FlowLayoutPanel _strip = TabStrip.Create();
        private TabItem _selected;
        private int _selectedIndex;

        public TabControl()
        {
            Tabs = new TabsCollection(this);
            Controls.Add(_strip);
        }

        public TabsCollection Tabs { get; }
        /// <summary>
        /// Only stored; this stub draws each tab as a plain button that cannot be dragged, unlike
        /// DotNetBar, where setting this lets the user drag tabs into a new order.
        /// </summary>
        public bool CanReorderTabs { get; set; }
        public Font SelectedTabFont { get; set; }
        /// <summary>
        /// Style, TabLayoutType and ThemeAware are only stored and never read, so the strip always
        /// looks the same, unlike DotNetBar, where they change how the tabs are drawn.
        /// </summary>
        public eTabStripStyle Style { get; set; }
        public eTabLayoutType TabLayoutType { get; set; }
        public bool ThemeAware { get; set; }

        public void BeginInit() { }
        public void EndInit() { TabsChanged(); }

        public TabItem SelectedTab
        {
            get { return _selected; }
            set { _selected = value; TabStrip.Select(this, _strip, _selected, _selected?.AttachedControl, SelectedTabFont, Font); }
        }

        public int SelectedTabIndex
        {
            get { return _selected == null ? -1 : Tabs.IndexOf(_selected); }
            set { _selectedIndex = value; if (value >= 0 && value < Tabs.Count) SelectedTab = Tabs[value]; }
        }

        internal void TabsChanged()
        {
            if (_selected == null || !Tabs.Contains(_selected))
                _selected = Tabs.Count == 0 ? null : Tabs[Math.Max(0, Math.Min(_selectedIndex, Tabs.Count - 1))];
            RefreshStrip();
        }

        internal void RefreshStrip()
        {
            _strip.SuspendLayout();
            while (_strip.Controls.Count > 0) _strip.Controls[0].Dispose();
            foreach (TabItem t in Tabs)
            {
                TabItem tab = t;
                if (tab.Visible)
                    _strip.Controls.Add(TabStrip.Header(tab, tab.Text, (s, e) => { SelectedTab = tab; tab.RaiseClick(); }));
            }
            _strip.ResumeLayout();
            SelectedTab = _selected;
        }

        protected override void OnHandleCreated(EventArgs e)
        {
            base.OnHandleCreated(e);
            RefreshStrip();
        }

        protected override void OnControlAdded(ControlEventArgs e)
        {
            base.OnControlAdded(e);
            if (e.Control != _strip)
            {
                _strip.SendToBack();
                e.Control.Visible = _selected != null && e.Control == _selected.AttachedControl;
            }
        }
    }

    public class SuperTabItem : BaseItem
    {
        public Control AttachedControl { get; set; }
        public Size FixedTabSize { get; set; }
        public bool GlobalItem { get; set; }
        public eItemAlignment TextAlignment { get; set; }
        public bool IsSelected { get { return Parent != null && Parent.SelectedTab == this; } }
        internal SuperTabControl Parent { get; set; }

        protected override void UpdateView()
        {
            base.UpdateView();
            if (Parent != null && Parent.IsHandleCreated) Parent.RefreshStrip();
        }
    }

    public class SuperTabControlPanel : Panel
    {
        public SuperTabItem TabItem { get; set; }
    }

    /// <summary>The close and menu boxes at the end of a SuperTabControl strip.</summary>
    public class SuperTabControlBox : BaseItem
    {
        public BaseItem CloseBox { get; } = new BaseItem();
        public BaseItem MenuBox { get; } = new BaseItem();
    }

    public class SuperTabStripSelectedTabChangedEventArgs : EventArgs
    {
        public SuperTabStripSelectedTabChangedEventArgs(BaseItem oldValue, BaseItem newValue) { OldValue = oldValue; NewValue = newValue; }
        public BaseItem OldValue { get; }
        public BaseItem NewValue { get; }
    }

    public class SuperTabControl : Control, ISupportInitialize
    {
        public void BeginInit() { }
        public void EndInit() { }
        private readonly FlowLayoutPanel _strip = TabStrip.Create();
        private SuperTabItem _selected;
        private int _selectedIndex;

        public SuperTabControl()
        {
            Tabs = new SubItemsCollection(TabsChanged);
            Controls.Add(_strip);
        }

        public SubItemsCollection Tabs { get; }
        public SuperTabControlBox ControlBox { get; } = new SuperTabControlBox();
        /// <summary>
        /// Only stored; tabs here cannot be reordered by dragging, unlike DotNetBar's
        /// SuperTabControl, where setting this allows it.
        /// </summary>
        public bool ReorderTabsEnabled { get; set; }
        public Font SelectedTabFont { get; set; }
        public Font TabFont { get; set; }
        public eSuperTabStyle TabStyle { get; set; }
        public event EventHandler<SuperTabStripSelectedTabChangedEventArgs> SelectedTabChanged;

        public SuperTabItem SelectedTab
        {
            get { return _selected; }
            set
            {
                if (value == _selected) return;
                SuperTabItem old = _selected;
                _selected = value;
                TabStrip.Select(this, _strip, _selected, _selected?.AttachedControl, SelectedTabFont, TabFont);
                SelectedTabChanged?.Invoke(this, new SuperTabStripSelectedTabChangedEventArgs(old, value));
            }
        }

        public int SelectedTabIndex
        {
            get { return _selected == null ? -1 : Tabs.IndexOf(_selected); }
            set { _selectedIndex = value; if (value >= 0 && value < Tabs.Count) SelectedTab = Tabs[value] as SuperTabItem; }
        }

        private void TabsChanged()
        {
            foreach (BaseItem i in Tabs)
                if (i is SuperTabItem) ((SuperTabItem)i).Parent = this;
            if (_selected == null || !Tabs.Contains(_selected))
                _selected = Tabs.Count == 0 ? null : Tabs[Math.Max(0, Math.Min(_selectedIndex, Tabs.Count - 1))] as SuperTabItem;
            RefreshStrip();
        }

        internal void RefreshStrip()
        {
            _strip.SuspendLayout();
            while (_strip.Controls.Count > 0) _strip.Controls[0].Dispose();
            foreach (BaseItem i in Tabs)
            {
                var tab = i as SuperTabItem;
                if (tab != null && tab.Visible)
                    _strip.Controls.Add(TabStrip.Header(tab, MarkupText.Strip(tab.Text), (s, e) => { SelectedTab = tab; tab.RaiseClick(); }));
            }
            _strip.ResumeLayout();
            TabStrip.Select(this, _strip, _selected, _selected?.AttachedControl, SelectedTabFont, TabFont);
        }

        protected override void OnHandleCreated(EventArgs e)
        {
            base.OnHandleCreated(e);
            RefreshStrip();
        }

        protected override void OnControlAdded(ControlEventArgs e)
        {
            base.OnControlAdded(e);
            if (e.Control != _strip)
            {
                _strip.SendToBack();
                e.Control.Visible = _selected != null && e.Control == _selected.AttachedControl;
            }
        }
    }
}
