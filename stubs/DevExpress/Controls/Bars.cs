// Stand-in for the DevExpress bars and menus (no registry serves DevExpress): a Bar is a ToolStrip shown in
// the top BarDockControl, a PopupMenu a ContextMenuStrip; their items are built from the item links and
// raise ItemClick. Only the members the project calls.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace DevExpress.XtraBars
{
    public enum BarDockStyle { None, Left, Top, Right, Bottom, Standalone }
    public enum MenuDrawMode { Default, LargeImagesText, SmallImagesText, TextOnly, LargeImagesTextRecent }
    public enum BarItemPaintStyle { Standard, Caption, CaptionInMenu, CaptionGlyph }
    public enum BarButtonStyle { Default, Check, DropDown, CheckDropDown }

    public delegate void ItemClickEventHandler(object sender, ItemClickEventArgs e);

    public class ItemClickEventArgs : EventArgs
    {
        public ItemClickEventArgs(BarItem item, BarItemLink link) { Item = item; Link = link; }
        public BarItem Item { get; }
        public BarItemLink Link { get; }
    }

    public class BarItemImageOptions
    {
        public Image Image { get; set; }
        public Image LargeImage { get; set; }
        public int ImageIndex { get; set; } = -1;
    }

    public class BarItem : Component
    {
        string caption = "";
        bool enabled = true;
        BarManager manager;

        public string Caption { get { return caption; } set { caption = value ?? ""; Changed(); } }
        public bool Enabled { get { return enabled; } set { enabled = value; Changed(); } }
        public string Name { get; set; }
        public int Id { get; set; }
        public object Tag { get; set; }
        public string Description { get; set; }
        public Image Glyph { get { return ImageOptions.Image; } set { ImageOptions.Image = value; Changed(); } }
        public int ImageIndex { get { return ImageOptions.ImageIndex; } set { ImageOptions.ImageIndex = value; } }
        public BarItemPaintStyle PaintStyle { get; set; }
        public BarItemImageOptions ImageOptions { get; } = new BarItemImageOptions();
        public List<BarItemLink> Links { get; } = new List<BarItemLink>();

        public BarManager Manager
        {
            get { return manager; }
            set { manager = value; if (value != null && !value.Items.Contains(this)) value.Items.Add(this); }
        }

        public event ItemClickEventHandler ItemClick;

        internal virtual void OnClick(BarItemLink link)
        {
            var e = new ItemClickEventArgs(this, link);
            ItemClick?.Invoke(Manager ?? (object)this, e);
            Manager?.RaiseItemClick(e);
        }

        internal void Changed() { foreach (var l in Links.ToList()) l.Container?.Rebuild(); }

        /// <summary>The WinForms item for one link; in a drop-down menu or on a tool strip.</summary>
        internal virtual ToolStripItem CreateStripItem(BarItemLink link, bool inMenu)
        {
            ToolStripItem t = inMenu ? (ToolStripItem)new ToolStripMenuItem() : new ToolStripButton();
            t.Text = Caption;
            t.Image = ImageOptions.Image ?? ImageOptions.LargeImage;
            t.Enabled = Enabled;
            t.ToolTipText = Description;
            if (!inMenu && t.Image != null) { t.DisplayStyle = ToolStripItemDisplayStyle.ImageAndText; t.TextImageRelation = TextImageRelation.ImageAboveText; }
            t.Click += (s, e) => OnClick(link);
            return t;
        }
    }

    public class BarButtonItem : BarItem
    {
        public BarButtonItem() { }
        public BarButtonItem(BarManager manager, string caption) { Caption = caption; Manager = manager; }
        public BarButtonStyle ButtonStyle { get; set; }
        public bool ActAsDropDown { get; set; }
        public PopupControl DropDownControl { get; set; }

        internal override ToolStripItem CreateStripItem(BarItemLink link, bool inMenu)
        {
            var menu = DropDownControl as PopupMenu;
            if (menu == null || inMenu) return base.CreateStripItem(link, inMenu);
            ToolStripDropDownItem t = ActAsDropDown ? (ToolStripDropDownItem)new ToolStripDropDownButton() : new ToolStripSplitButton();
            t.Text = Caption;
            t.Image = ImageOptions.Image ?? ImageOptions.LargeImage;
            t.Enabled = Enabled;
            if (t.Image != null) t.TextImageRelation = TextImageRelation.ImageAboveText;
            t.DropDown = menu.Strip;
            t.DropDownOpening += (s, e) => menu.Prepare();
            if (t is ToolStripSplitButton sb) sb.ButtonClick += (s, e) => OnClick(link);
            else t.Click += (s, e) => { if (Tag != null) OnClick(link); };
            return t;
        }
    }

    public class BarLargeButtonItem : BarButtonItem
    {
        public BarLargeButtonItem() { }
        public BarLargeButtonItem(BarManager manager, string caption) : base(manager, caption) { }
    }

    public class BarCheckItem : BarItem
    {
        bool isChecked;
        public bool Checked
        {
            get { return isChecked; }
            set { if (isChecked == value) return; isChecked = value; Changed(); CheckedChanged?.Invoke(Manager ?? (object)this, new ItemClickEventArgs(this, Links.FirstOrDefault())); }
        }
        public event ItemClickEventHandler CheckedChanged;

        internal override void OnClick(BarItemLink link) { Checked = !Checked; base.OnClick(link); }

        internal override ToolStripItem CreateStripItem(BarItemLink link, bool inMenu)
        {
            var t = base.CreateStripItem(link, inMenu);
            if (t is ToolStripMenuItem m) m.Checked = Checked; else ((ToolStripButton)t).Checked = Checked;
            return t;
        }
    }

    public class BarStaticItem : BarItem
    {
        internal override ToolStripItem CreateStripItem(BarItemLink link, bool inMenu) => new ToolStripLabel(Caption) { Enabled = Enabled };
    }

    public class BarHeaderItem : BarItem
    {
        internal override ToolStripItem CreateStripItem(BarItemLink link, bool inMenu) => new ToolStripLabel(Caption) { Font = new Font(Control.DefaultFont, FontStyle.Bold), BackColor = SystemColors.ControlLight };
    }

    /// <summary>An item holding links of other items (a sub-menu).</summary>
    public class BarLinkContainerItem : BarItem, ILinkContainer
    {
        public BarLinkContainerItem() { ItemLinks = new BarItemLinkCollection(this); LinksPersistInfo = new LinksInfo(this); }
        public BarItemLinkCollection ItemLinks { get; }
        public LinksInfo LinksPersistInfo { get; }
        public MenuDrawMode MenuDrawMode { get; set; }

        public BarItemLink AddItem(BarItem item) => ItemLinks.Add(item);
        public void ClearLinks() { ItemLinks.Clear(); }
        void ILinkContainer.Rebuild() { Changed(); }

        internal override ToolStripItem CreateStripItem(BarItemLink link, bool inMenu)
        {
            ToolStripDropDownItem t = inMenu ? (ToolStripDropDownItem)new ToolStripMenuItem() : new ToolStripDropDownButton();
            t.Text = Caption;
            t.Image = ImageOptions.Image;
            t.Enabled = Enabled;
            BarItemLinkCollection.Fill(t.DropDownItems, ItemLinks, true);
            return t;
        }
    }

    public class BarSubItem : BarLinkContainerItem
    {
        public BarSubItem() { }
        public BarSubItem(BarManager manager, string caption) { Caption = caption; Manager = manager; }
    }

    internal interface ILinkContainer
    {
        void Rebuild();
    }

    public class BarItemLink : IDisposable
    {
        bool beginGroup;
        internal BarItemLink(BarItem item, BarItemLinkCollection owner) { Item = item; Owner = owner; }
        internal BarItemLinkCollection Owner;
        internal ILinkContainer Container => Owner?.Container;
        public BarItem Item { get; }
        public bool BeginGroup { get { return beginGroup; } set { beginGroup = value; Container?.Rebuild(); } }

        public void Dispose()
        {
            Item.Links.Remove(this);
            Owner?.Remove(this);
        }
    }

    public class BarItemLinkCollection : List<BarItemLink>
    {
        internal readonly ILinkContainer Container;
        internal BarItemLinkCollection(ILinkContainer container) { Container = container; }

        public BarItemLink Add(BarItem item)
        {
            var link = new BarItemLink(item, this);
            base.Add(link);
            item.Links.Add(link);
            Container.Rebuild();
            return link;
        }

        public new void Remove(BarItemLink link) { if (base.Remove(link)) Container.Rebuild(); }

        public new void Clear()
        {
            foreach (var l in this) l.Item.Links.Remove(l);
            base.Clear();
            Container.Rebuild();
        }

        internal static void Fill(ToolStripItemCollection items, IEnumerable<BarItemLink> links, bool inMenu)
        {
            items.Clear();
            foreach (var l in links)
            {
                if (l.BeginGroup && items.Count > 0) items.Add(new ToolStripSeparator());
                items.Add(l.Item.CreateStripItem(l, inMenu));
            }
        }
    }

    public class LinkPersistInfo
    {
        public LinkPersistInfo(BarItem item) { Item = item; }
        public LinkPersistInfo(BarItem item, bool beginGroup) { Item = item; BeginGroup = beginGroup; }
        public BarItem Item { get; }
        public bool BeginGroup { get; }
    }

    /// <summary>Designer list of links: adding one adds the link to its container.</summary>
    public class LinksInfo : List<LinkPersistInfo>
    {
        readonly ILinkContainer container;
        internal LinksInfo(ILinkContainer container) { this.container = container; }

        public void AddRange(LinkPersistInfo[] infos)
        {
            base.AddRange(infos);
            var links = (container as Bar)?.ItemLinks ?? (container as PopupMenu)?.ItemLinks ?? (container as BarLinkContainerItem)?.ItemLinks;
            foreach (var i in infos) { var l = links.Add(i.Item); if (i.BeginGroup) l.BeginGroup = true; }
        }
    }

    public class BarOptionsBar
    {
        public bool AllowQuickCustomization { get; set; } = true;
        public bool DrawDragBorder { get; set; } = true;
        public bool MultiLine { get; set; }
        public bool UseWholeRow { get; set; }
    }

    public class Bar : Component, ILinkContainer
    {
        internal readonly ToolStrip Strip = new ToolStrip { GripStyle = ToolStripGripStyle.Hidden, Dock = System.Windows.Forms.DockStyle.Fill };
        int updateCount;

        public Bar() { ItemLinks = new BarItemLinkCollection(this); LinksPersistInfo = new LinksInfo(this); }

        public BarItemLinkCollection ItemLinks { get; }
        public LinksInfo LinksPersistInfo { get; }
        public BarOptionsBar OptionsBar { get; } = new BarOptionsBar();
        public string BarName { get; set; }
        public int DockCol { get; set; }
        public int DockRow { get; set; }
        public BarDockStyle DockStyle { get; set; } = BarDockStyle.Top;
        public string Text { get { return Strip.Text; } set { Strip.Text = value; } }
        public bool Visible { get { return Strip.Visible; } set { Strip.Visible = value; } }
        public BarManager Manager { get; internal set; }

        public BarItemLink AddItem(BarItem item) => ItemLinks.Add(item);
        public void BeginUpdate() { updateCount++; }
        public void EndUpdate() { if (--updateCount <= 0) { updateCount = 0; Rebuild(); } }

        public void Rebuild()
        {
            if (updateCount > 0) return;
            BarItemLinkCollection.Fill(Strip.Items, ItemLinks, false);
        }
    }

    public class PopupControl : Component { }

    public class PopupMenu : PopupControl, ILinkContainer, ISupportInitialize
    {
        void ISupportInitialize.BeginInit() { }
        void ISupportInitialize.EndInit() { }

        internal readonly ContextMenuStrip Strip = new ContextMenuStrip();
        bool dirty = true;

        public PopupMenu() { ItemLinks = new BarItemLinkCollection(this); LinksPersistInfo = new LinksInfo(this); }
        public PopupMenu(IContainer container) : this() { container?.Add(this); }
        public PopupMenu(BarManager manager) : this() { Manager = manager; }

        public BarManager Manager { get; set; }
        public BarItemLinkCollection ItemLinks { get; }
        public LinksInfo LinksPersistInfo { get; }
        public MenuDrawMode MenuDrawMode { get; set; }
        public string Name { get; set; }

        public event CancelEventHandler BeforePopup;

        public BarItemLink AddItem(BarItem item) => ItemLinks.Add(item);
        void ILinkContainer.Rebuild() { dirty = true; }

        /// <summary>Runs BeforePopup and builds the menu items; false when the popup is cancelled.</summary>
        internal bool Prepare()
        {
            var e = new CancelEventArgs();
            BeforePopup?.Invoke(this, e);
            if (e.Cancel) return false;
            if (dirty) { BarItemLinkCollection.Fill(Strip.Items, ItemLinks, true); dirty = false; }
            return true;
        }

        public void ShowPopup(Point screenPoint) { if (Prepare()) Strip.Show(screenPoint); }
        public void ShowPopup(BarManager manager, Point screenPoint) { ShowPopup(screenPoint); }
    }

    public class BarManagerItems : List<BarItem>
    {
        public BarItem this[string name] => this.FirstOrDefault(i => i.Name == name);
        public void AddRange(BarItem[] items) { foreach (var i in items) { base.Add(i); i.Manager = Owner; } }
        internal BarManager Owner;
    }

    public class BarDockControl : Panel
    {
        BarManager manager;
        public BarManager Manager
        {
            get { return manager; }
            set { manager = value; if (value != null && !value.DockControls.Contains(this)) value.DockControls.Add(this); }
        }
    }

    public class BarDockControls : List<BarDockControl>
    {
        internal BarManager Owner;
        public new void Add(BarDockControl c) { base.Add(c); c.Manager = Owner; Owner.Place(); }
    }

    public class BarManager : Component, ISupportInitialize
    {
        void ISupportInitialize.BeginInit() { }
        void ISupportInitialize.EndInit() { Place(); }

        Control form;

        public BarManager() { Items.Owner = this; DockControls.Owner = this; }
        public BarManager(IContainer container) : this() { container?.Add(this); }

        public BarManagerItems Items { get; } = new BarManagerItems();
        public BarDockControls DockControls { get; } = new BarDockControls();
        public BarCollection Bars { get; } = new BarCollection();
        public object Images { get; set; }
        public int MaxItemId { get; set; }
        public bool AllowCustomization { get; set; }
        public bool AllowMoveBarOnToolbar { get; set; }
        public bool AllowQuickCustomization { get; set; }
        public bool ShowFullMenusAfterDelay { get; set; }
        public bool ShowScreenTipsInToolbars { get; set; }
        public bool ShowShortcutInScreenTips { get; set; }
        public Control Form { get { return form; } set { form = value; Place(); } }

        public event ItemClickEventHandler ItemClick;
        internal void RaiseItemClick(ItemClickEventArgs e) { ItemClick?.Invoke(this, e); }

        public void ForceInitialize() { Place(); }

        public void SetPopupContextMenu(Control control, PopupMenu menu)
        {
            menu.Manager = this;
            control.ContextMenuStrip = menu.Strip;
            menu.Strip.Opening += (s, e) => { if (!menu.Prepare()) e.Cancel = true; };
        }

        /// <summary>Puts each bar's tool strip into the dock control on its side.</summary>
        internal void Place()
        {
            foreach (var bar in Bars)
            {
                bar.Manager = this;
                var dock = DockControls.FirstOrDefault(d => d.Dock == (bar.DockStyle == BarDockStyle.Bottom ? DockStyle.Bottom : DockStyle.Top));
                if (dock != null && bar.Strip.Parent != dock)
                {
                    dock.Controls.Add(bar.Strip);
                    if (dock.Height < bar.Strip.PreferredSize.Height) dock.Height = bar.Strip.PreferredSize.Height;
                }
                bar.Rebuild();
            }
        }
    }

    public class BarCollection : List<Bar>
    {
        public void AddRange(Bar[] bars) { base.AddRange(bars); }
    }
}

namespace DevExpress.XtraBars.Docking2010
{
    /// <summary>The project imports this namespace but uses nothing from it.</summary>
    public static class NamespaceMarker { }
}
namespace DevExpress.XtraBars.Helpers
{
    /// <summary>The project imports this namespace but uses nothing from it.</summary>
    public static class NamespaceMarker { }
}
namespace DevExpress.XtraBars.Ribbon
{
    /// <summary>The project imports this namespace but uses nothing from it.</summary>
    public static class NamespaceMarker { }
}
