// Stand-in for the DotNetBar control suite: the item system (non-control UI elements) and the hosts
// that show items as plain Windows Forms controls and forward their clicks.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace DevComponents.DotNetBar
{
    /// <summary>Items of a host or container; tells its owner when it changes.</summary>
    public class SubItemsCollection : Collection<BaseItem>
    {
        private readonly Action _changed;

        public SubItemsCollection() { }
        internal SubItemsCollection(Action changed) { _changed = changed; }

        public void AddRange(BaseItem[] items)
        {
            foreach (BaseItem i in items) Add(i);
        }

        protected override void InsertItem(int index, BaseItem item) { base.InsertItem(index, item); item.Owner = this; _changed?.Invoke(); }
        protected override void SetItem(int index, BaseItem item) { base.SetItem(index, item); item.Owner = this; _changed?.Invoke(); }
        protected override void RemoveItem(int index) { base.RemoveItem(index); _changed?.Invoke(); }
        protected override void ClearItems() { base.ClearItems(); _changed?.Invoke(); }
    }

    /// <summary>Base of the items; a host shows each item through the control from GetView.</summary>
    public class BaseItem : Component
    {
        private static readonly ToolTip Tips = new ToolTip();
        private string _text;
        private bool _enabled = true, _visible = true;
        private Control _view;

        public BaseItem() { SubItems = new SubItemsCollection(OnSubItemsChanged); }

        public string Name { get; set; }
        public object Tag { get; set; }
        public SubItemsCollection SubItems { get; }
        internal SubItemsCollection Owner { get; set; }
        public event EventHandler Click;

        public virtual string Text { get { return _text; } set { _text = value; UpdateView(); } }
        public bool Enabled { get { return _enabled; } set { _enabled = value; UpdateView(); } }
        public bool Visible { get { return _visible; } set { _visible = value; UpdateView(); } }
        public string Tooltip { get; set; }

        public void RaiseClick() { OnClick(EventArgs.Empty); }
        protected virtual void OnClick(EventArgs e) { Click?.Invoke(this, e); }

        /// <summary>The control that shows this item, made on first use.</summary>
        internal Control GetView()
        {
            if (_view == null)
            {
                // In this stub each item is shown by a WinForms control of its own, whereas
                // DotNetBar items own no window and are painted by the control that hosts them.
                _view = CreateView();
                if (!(this is ComboBoxItem)) _view.Click += (s, e) => RaiseClick();
                UpdateView();
            }
            return _view;
        }

        internal Control View { get { return _view; } }

        protected virtual Control CreateView() { return new Label { AutoSize = true, Margin = new Padding(3, 6, 3, 3) }; }

        protected virtual void UpdateView()
        {
            if (_view == null) return;
            if (!(this is ComboBoxItem)) _view.Text = MarkupText.Strip(_text);
            _view.Enabled = _enabled;
            _view.Visible = _visible;
            if (Tooltip != null) Tips.SetToolTip(_view, Tooltip);
        }

        protected virtual void OnSubItemsChanged() { }

        protected override void Dispose(bool disposing)
        {
            if (disposing && _view != null) _view.Dispose();
            base.Dispose(disposing);
        }

        /// <summary>Puts the views of items into a host control, replacing the views that were there.</summary>
        internal static void ShowItems(Control host, IEnumerable<BaseItem> items)
        {
            host.SuspendLayout();
            for (int i = host.Controls.Count - 1; i >= 0; i--)
                if (host.Controls[i].Tag is BaseItem) host.Controls.RemoveAt(i);
            foreach (BaseItem item in items)
            {
                Control v = item.GetView();
                v.Tag = item;
                host.Controls.Add(v);
            }
            host.ResumeLayout();
        }
    }

    public class ButtonItem : BaseItem
    {
        private bool _checked;
        private Image _image;
        private Color _foreColor;

        public bool BeginGroup { get; set; }
        public eButtonStyle ButtonStyle { get; set; }
        public eButtonColor ColorTable { get; set; }
        /// <summary>
        /// HoverImage and PressedImage are only stored in this stub and are never shown, whereas
        /// DotNetBar draws them while the pointer is over the button or pressing it.
        /// </summary>
        public Image HoverImage { get; set; }
        public Image PressedImage { get; set; }
        public Size ImageFixedSize { get; set; }
        public int SubItemsExpandWidth { get; set; }
        /// <summary>Buttons that share an option group check one at a time.</summary>
        public string OptionGroup { get; set; }

        public bool Checked { get { return _checked; } set { _checked = value; UpdateView(); if (value) UncheckGroup(); } }
        public Image Image { get { return _image; } set { _image = value; UpdateView(); } }
        public Color ForeColor { get { return _foreColor; } set { _foreColor = value; UpdateView(); } }

        protected override void OnClick(EventArgs e)
        {
            if (!string.IsNullOrEmpty(OptionGroup)) Checked = true;
            base.OnClick(e);
        }

        private void UncheckGroup()
        {
            if (Owner == null || string.IsNullOrEmpty(OptionGroup)) return;
            foreach (BaseItem i in Owner)
            {
                var b = i as ButtonItem;
                if (b != null && b != this && b.OptionGroup == OptionGroup && b.Checked) b.Checked = false;
            }
        }

        protected override Control CreateView()
        {
            var b = new Button { AutoSize = true, FlatStyle = FlatStyle.Flat, TextImageRelation = TextImageRelation.ImageBeforeText, Margin = new Padding(1) };
            b.FlatAppearance.BorderSize = 0;
            return b;
        }

        protected override void UpdateView()
        {
            base.UpdateView();
            var b = View as Button;
            if (b == null) return;
            b.Image = _image != null && !ImageFixedSize.IsEmpty ? new Bitmap(_image, ImageFixedSize) : _image;
            b.ForeColor = _foreColor.IsEmpty ? SystemColors.ControlText : _foreColor;
            b.BackColor = _checked ? SystemColors.GradientInactiveCaption : Color.Transparent;
        }
    }

    public class LabelItem : BaseItem
    {
        private Font _font;
        private Color _foreColor;

        public eBorderType BorderType { get; set; }
        public eItemAlignment ItemAlignment { get; set; }
        public StringAlignment TextAlignment { get; set; }
        public Font Font { get { return _font; } set { _font = value; UpdateView(); } }
        public Color ForeColor { get { return _foreColor; } set { _foreColor = value; UpdateView(); } }

        protected override void UpdateView()
        {
            base.UpdateView();
            if (View == null) return;
            if (_font != null) View.Font = _font;
            if (!_foreColor.IsEmpty) View.ForeColor = _foreColor;
        }
    }

    /// <summary>A drop-down list item; its list and selection live in the combo box that shows it.</summary>
    public class ComboBoxItem : BaseItem
    {
        private readonly ComboBox _combo = new ComboBox { Width = 110 };

        public ComboBoxItem()
        {
            _combo.SelectedIndexChanged += (s, e) => SelectedIndexChanged?.Invoke(this, e);
        }

        public event EventHandler SelectedIndexChanged;
        public int ComboWidth { get { return _combo.Width; } set { _combo.Width = value; } }
        public int DropDownHeight { get { return _combo.DropDownHeight; } set { _combo.DropDownHeight = value; } }
        public int DropDownWidth { get { return _combo.DropDownWidth; } set { _combo.DropDownWidth = value; } }
        public ComboBoxStyle DropDownStyle { get { return _combo.DropDownStyle; } set { _combo.DropDownStyle = value; } }
        public ComboBox.ObjectCollection Items { get { return _combo.Items; } }
        public object SelectedItem { get { return _combo.SelectedItem; } set { _combo.SelectedItem = value; } }
        public override string Text { get { return _combo.Text; } set { _combo.Text = value; } }

        protected override Control CreateView() { return _combo; }
    }

    /// <summary>Lays out its sub items in a row, wrapping when MultiLine.</summary>
    public class ItemContainer : BaseItem
    {
        public ElementStyle BackgroundStyle { get; } = new ElementStyle();
        public ElementStyle TitleStyle { get; } = new ElementStyle();
        public int ItemSpacing { get; set; }
        public Size MinimumSize { get; set; }
        public bool MultiLine { get; set; }
        public bool ResizeItemsToFit { get; set; }

        protected override Control CreateView()
        {
            var p = new FlowLayoutPanel { AutoSize = true, AutoSizeMode = AutoSizeMode.GrowAndShrink, WrapContents = MultiLine, MinimumSize = MinimumSize, Margin = new Padding(0) };
            if (MultiLine && MinimumSize.Width > 0) p.MaximumSize = new Size(MinimumSize.Width, 0);
            ShowItems(p, SubItems);
            foreach (Control c in p.Controls) c.Margin = new Padding(ItemSpacing / 2);
            return p;
        }

        protected override void OnSubItemsChanged()
        {
            if (View != null) ShowItems(View, SubItems);
        }
    }

    /// <summary>A tool bar: its items side by side.</summary>
    public class Bar : FlowLayoutPanel, System.ComponentModel.ISupportInitialize
    {
        public void BeginInit() { }
        public void EndInit() { }
        public Bar()
        {
            WrapContents = false;
            Items = new SubItemsCollection(() => { if (IsHandleCreated) BaseItem.ShowItems(this, Items); });
        }

        protected override void OnHandleCreated(EventArgs e)
        {
            base.OnHandleCreated(e);
            BaseItem.ShowItems(this, Items);
        }

        public SubItemsCollection Items { get; }
        /// <summary>
        /// The docking settings are only stored in this stub, and the bar is always laid out by its
        /// parent, whereas in DotNetBar they decide where the bar may dock and whether it may
        /// float.
        /// </summary>
        public bool CanAutoHide { get; set; }
        public bool CanDockBottom { get; set; }
        public bool CanDockLeft { get; set; }
        public bool CanDockRight { get; set; }
        public bool CanDockTab { get; set; }
        public bool CanDockTop { get; set; }
        public bool CanMove { get; set; }
        public bool CanReorderTabs { get; set; }
        public bool CanUndock { get; set; }
        public int DockLine { get; set; }
        public eDockSide DockSide { get; set; }
        public eTabStripAlignment DockTabAlignment { get; set; }
        public eGrabHandleStyle GrabHandleStyle { get; set; }
        public bool HideFloatingInactive { get; set; }
        public int ItemSpacing { get; set; }
        public bool Stretch { get; set; }
        public eDotNetBarStyle Style { get; set; }
    }

    /// <summary>A scrolling list of items, one under the other.</summary>
    public class ItemPanel : FlowLayoutPanel
    {
        public ItemPanel()
        {
            FlowDirection = FlowDirection.TopDown;
            WrapContents = false;
            AutoScroll = true;
            Items = new SubItemsCollection(() => { if (IsHandleCreated) BaseItem.ShowItems(this, Items); });
        }

        protected override void OnHandleCreated(EventArgs e)
        {
            base.OnHandleCreated(e);
            BaseItem.ShowItems(this, Items);
        }

        public SubItemsCollection Items { get; }
        public ElementStyle BackgroundStyle { get; } = new ElementStyle();
        public bool ContainerControlProcessDialogKey { get; set; }
        public string LicenseKey { get; set; }

        /// <summary>Adds a clickable item with the given text and returns it.</summary>
        public BaseItem AddItem(string text)
        {
            var item = new ButtonItem { Text = text };
            Items.Add(item);
            return item;
        }
    }

    /// <summary>Outlook-style pane: a title, the page of the checked button, and the buttons below.</summary>
    public class NavigationPane : Control
    {
        private readonly FlowLayoutPanel _buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.TopDown, WrapContents = false, AutoSize = true, AutoSizeMode = AutoSizeMode.GrowAndShrink };

        public NavigationPane()
        {
            TitlePanel = new PanelEx { Dock = DockStyle.Top, Height = 24 };
            Items = new SubItemsCollection(() => { if (IsHandleCreated) Fill(); });
            Controls.Add(TitlePanel);
            Controls.Add(_buttons);
        }

        public SubItemsCollection Items { get; }
        public PanelEx TitlePanel { get; }
        public bool ConfigureAddRemoveVisible { get; set; }
        public bool ConfigureItemVisible { get; set; }
        public bool ConfigureNavOptionsVisible { get; set; }
        public bool ConfigureShowHideVisible { get; set; }
        public int ItemPaddingBottom { get; set; }
        public int ItemPaddingTop { get; set; }
        public int NavigationBarHeight { get; set; }
        public eDotNetBarStyle Style { get; set; }

        protected override void OnHandleCreated(EventArgs e)
        {
            base.OnHandleCreated(e);
            Fill();
        }

        private void Fill()
        {
            BaseItem.ShowItems(_buttons, Items);
            foreach (BaseItem i in Items)
            {
                i.Click -= Item_Click;
                i.Click += Item_Click;
                Control v = i.View;
                if (v != null) { v.AutoSize = false; v.Height = 28; v.Width = Width - 4; }
            }
            ShowPage();
        }

        private void Item_Click(object sender, EventArgs e)
        {
            foreach (BaseItem i in Items)
            {
                var b = i as ButtonItem;
                if (b != null) b.Checked = b == sender;
            }
            ShowPage();
        }

        /// <summary>Shows the page whose ParentItem is the checked button (the first button if none is checked).</summary>
        private void ShowPage()
        {
            BaseItem current = null;
            foreach (BaseItem i in Items)
                if ((i as ButtonItem)?.Checked == true) { current = i; break; }
            if (current == null && Items.Count > 0) current = Items[0];
            foreach (Control c in Controls)
            {
                var p = c as NavigationPanePanel;
                if (p != null) p.Visible = p.ParentItem != null && p.ParentItem == current;
            }
        }

        protected override void OnControlAdded(ControlEventArgs e)
        {
            base.OnControlAdded(e);
            if (e.Control is NavigationPanePanel)
            {
                e.Control.BringToFront();
                ShowPage();
            }
        }

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            foreach (Control c in _buttons.Controls) c.Width = Width - 4;
        }
    }

    public class NavigationPanePanel : PanelEx
    {
        public BaseItem ParentItem { get; set; }
    }
}

namespace DevComponents.DotNetBar.Metro
{
    /// <summary>A large tile button with an image and a title.</summary>
    public class MetroTileItem : BaseItem
    {
        public int AutoRotateFramesInterval { get; set; }
        public Image Image { get; set; }
        public Color SymbolColor { get; set; }
        public eMetroTileColor TileColor { get; set; }
        public Size TileSize { get; set; } = new Size(150, 75);
        public ElementStyle TileStyle { get; } = new ElementStyle();
        public string TitleText { get; set; }
        public ContentAlignment TitleTextAlignment { get; set; } = ContentAlignment.BottomLeft;
        public Font TitleTextFont { get; set; }

        protected override Control CreateView()
        {
            // Image, size, colours and font are read only when the view is made, so later changes
            // to them do not show in this stub, whereas DotNetBar repaints the tile when they
            // change.
            var b = new Button { FlatStyle = FlatStyle.Flat, Size = TileSize, Image = Image, ImageAlign = ContentAlignment.MiddleCenter, TextAlign = TitleTextAlignment };
            b.FlatAppearance.BorderSize = 0;
            b.BackColor = TileStyle.BackColor.IsEmpty ? Color.SteelBlue : TileStyle.BackColor;
            b.ForeColor = TileStyle.TextColor.IsEmpty ? Color.White : TileStyle.TextColor;
            if (TitleTextFont != null) b.Font = TitleTextFont;
            return b;
        }

        protected override void UpdateView()
        {
            base.UpdateView();
            if (View != null && TitleText != null) View.Text = TitleText;
        }
    }
}
