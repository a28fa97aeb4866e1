// Stand-in for the DevExpress layout control (no registry serves DevExpress): a panel that places each
// item's control with its caption. Items given a Location (Designer) keep it; items added in code are
// stacked in rows (Move(.., InsertType.Right) puts an item beside another). Painter/implementor types
// are hooks only. Only the members the project calls.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DevExpress.LookAndFeel;
using DevExpress.XtraLayout.Painting;
using DevExpress.XtraLayout.Utils;
using DevExpress.XtraLayout.ViewInfo;
using LPadding = DevExpress.XtraLayout.Utils.Padding;

namespace DevExpress.XtraLayout.Utils
{
    public enum LayoutVisibility { Always, Never, OnlyInCustomization, OnlyInRuntime }
    public enum InsertType { Left, Right, Top, Bottom }

    public struct Padding
    {
        public Padding(int all) : this(all, all, all, all) { }
        public Padding(int left, int right, int top, int bottom) { Left = left; Right = right; Top = top; Bottom = bottom; }
        public int Left { get; set; }
        public int Right { get; set; }
        public int Top { get; set; }
        public int Bottom { get; set; }
        public int Width => Left + Right;
        public int Height => Top + Bottom;
    }
}

namespace DevExpress.XtraLayout
{
    public enum SizeConstraintsType { Default, SupportHorzAlignment, Custom }
    public enum TextAlignModeItem { UseParentOptions, AutoSize, CustomSize, AutoSizeInGroups }

    public class OptionsToolTip
    {
        /// <summary>
        /// Stored only: this stub never shows the tooltip, whereas DevExpress displays it as the
        /// item's hint.
        /// </summary>
        public string ToolTip { get; set; }
    }

    public class OptionsCustomizationForm
    {
        public Rectangle DesignTimeCustomizationFormPositionAndSize { get; set; }
    }

    public abstract class BaseLayoutItem : Component, ISupportInitialize
    {
        void ISupportInitialize.BeginInit() { }
        void ISupportInitialize.EndInit() { }

        string text = "";
        LayoutVisibility visibility;
        internal Point? location;
        internal Size size = new Size(100, 26);
        internal int row;
        internal Rectangle bounds;

        public string Name { get; set; }
        public LayoutControlGroup Parent { get; internal set; }
        public virtual LayoutControl Owner => Parent?.Owner;
        public OptionsToolTip OptionsToolTip { get; } = new OptionsToolTip();
        public bool AllowHtmlStringInCaption { get; set; }
        /// <summary>
        /// MinSize and MaxSize are stored only here, apart from EmptySpaceItem using MinSize.Height
        /// as its least height; DevExpress enforces these limits when SizeConstraintsType is
        /// Custom.
        /// </summary>
        public Size MinSize { get; set; }
        public Size MaxSize { get; set; }
        public SizeConstraintsType SizeConstraintsType { get; set; }
        public LPadding Padding { get; set; } = new LPadding(2);
        public LPadding Spacing { get; set; }
        public Size TextSize { get; set; }
        public TextAlignModeItem TextAlignMode { get; set; }

        public virtual string Text { get { return text; } set { text = value ?? ""; Owner?.Relayout(); } }
        public virtual bool TextVisible { get; set; } = true;
        public LayoutVisibility Visibility { get { return visibility; } set { visibility = value; Owner?.Relayout(); } }
        public bool IsVisible => visibility == LayoutVisibility.Always || visibility == LayoutVisibility.OnlyInRuntime;

        public Point Location { get { return location ?? bounds.Location; } set { location = value; } }
        public Size Size { get { return bounds.Size.IsEmpty ? size : bounds.Size; } set { size = value; } }
        public int Height => Size.Height;
        public int Width => Size.Width;

        /// <summary>Places the item (and its control) inside the given rectangle of the layout control.</summary>
        internal abstract void Arrange(Rectangle r);
        internal abstract int PreferredHeight(int width);
        internal virtual void Hide() { }
    }

    public class LayoutItem : BaseLayoutItem
    {
        Control control;
        Label caption;

        public Control Control
        {
            get { return control; }
            set { control = value; Owner?.Adopt(this); Owner?.Relayout(); }
        }

        public Size ControlMaxSize { get; set; }
        public Size ControlMinSize { get; set; }

        internal Label Caption => caption ?? (caption = new Label { AutoSize = false, TextAlign = ContentAlignment.MiddleLeft });

        int CaptionWidth()
        {
            if (!TextVisible || string.IsNullOrEmpty(Text)) return 0;
            if (TextSize.Width > 0) return TextSize.Width;
            return TextRenderer.MeasureText(Text, Caption.Font).Width + 4;
        }

        internal override int PreferredHeight(int width) => location.HasValue ? size.Height : Math.Max(control?.Height ?? 20, 20) + Padding.Height + Spacing.Height;

        internal override void Arrange(Rectangle r)
        {
            bounds = r;
            var inner = new Rectangle(r.X + Padding.Left + Spacing.Left, r.Y + Padding.Top + Spacing.Top, r.Width - Padding.Width - Spacing.Width, r.Height - Padding.Height - Spacing.Height);
            int cw = CaptionWidth();
            if (caption != null || cw > 0)
            {
                // AllowHtmlStringInCaption is ignored: only the <color=red> and </color> tags are
                // stripped and the rest is shown as plain text, whereas DevExpress renders
                // HTML-formatted captions when that option is on.
                Caption.Text = Text.Replace("<color=red>", "").Replace("</color>", "");
                Caption.Visible = cw > 0 && IsVisible;
                Caption.Bounds = new Rectangle(inner.X, inner.Y, cw, Math.Min(inner.Height, 20));
            }
            if (control != null)
            {
                control.Visible = IsVisible;
                int w = inner.Width - cw;
                if (ControlMaxSize.Width > 0) w = Math.Min(w, ControlMaxSize.Width);
                if (ControlMinSize.Width > 0) w = Math.Max(w, ControlMinSize.Width);
                int h = control is TextBoxBase || control is DevExpress.XtraEditors.BaseEdit && !(control is DevExpress.XtraEditors.MemoEdit) ? Math.Min(control.Height, inner.Height) : inner.Height;
                control.Bounds = new Rectangle(inner.X + cw, inner.Y, Math.Max(w, 1), Math.Max(h, 1));
            }
        }

        internal override void Hide()
        {
            if (control != null) control.Visible = false;
            if (caption != null) caption.Visible = false;
        }
    }

    public class LayoutControlItem : LayoutItem
    {
        /// <summary>Puts this item beside (or above/below) the target item.</summary>
        public void Move(BaseLayoutItem target, InsertType insertType)
        {
            var group = target.Parent ?? Parent;
            if (Parent != null && Parent != group) Parent.Items.Remove(this);
            if (!group.Items.Contains(this)) group.Items.Add(this);
            group.Items.Remove(this);
            int i = group.Items.IndexOf(target);
            switch (insertType)
            {
                case InsertType.Right: row = target.row; group.Items.Insert(i + 1, this); break;
                case InsertType.Left: row = target.row; group.Items.Insert(i, this); break;
                case InsertType.Top: foreach (var it in group.Items.Where(x => x.row >= target.row)) it.row++; row = target.row - 1; group.Items.Insert(i, this); break;
                default: foreach (var it in group.Items.Where(x => x.row > target.row)) it.row++; row = target.row + 1; group.Items.Insert(i + 1, this); break;
            }
            group.Owner?.Relayout();
        }
    }

    public class EmptySpaceItem : BaseLayoutItem
    {
        public bool AllowHotTrack { get; set; }
        internal override int PreferredHeight(int width) => location.HasValue ? size.Height : Math.Max(MinSize.Height, 1);
        internal override void Arrange(Rectangle r) { bounds = r; }
    }

    public class LayoutGroupItemCollection : Collection<BaseLayoutItem>
    {
        readonly LayoutControlGroup group;
        internal LayoutGroupItemCollection(LayoutControlGroup group) { this.group = group; }

        public void AddRange(BaseLayoutItem[] items) { foreach (var i in items) Add(i); }
        public BaseLayoutItem FindByName(string name) => this.FirstOrDefault(i => i.Name == name);

        protected override void InsertItem(int index, BaseLayoutItem item)
        {
            base.InsertItem(index, item);
            item.Parent = group;
            group.Owner?.AdoptAll(item);
            group.Owner?.Relayout();
        }

        protected override void RemoveItem(int index)
        {
            var item = this[index];
            base.RemoveItem(index);
            item.Hide();
            group.Owner?.Relayout();
        }
    }

    public class LayoutControlGroup : LayoutItem
    {
        internal LayoutControl owner;

        public LayoutControlGroup() { Items = new LayoutGroupItemCollection(this); Padding = new LPadding(0); }

        public LayoutGroupItemCollection Items { get; }
        public override LayoutControl Owner => owner ?? Parent?.Owner;
        public bool GroupBordersVisible { get; set; } = true;
        public DevExpress.Utils.DefaultBoolean EnableIndentsWithoutBorders { get; set; }
        /// <summary>
        /// ExpandButtonVisible and ExpandOnDoubleClick are stored only: no expand button is drawn
        /// and double-clicks do nothing in this stub, unlike DevExpress, where they let the user
        /// collapse the group.
        /// </summary>
        public bool ExpandButtonVisible { get; set; }
        public bool ExpandOnDoubleClick { get; set; }
        public bool Expanded { get; set; } = true;

        public LayoutControlItem AddItem() => AddItem("", null);

        public LayoutControlItem AddItem(string text, Control control)
        {
            var item = new LayoutControlItem { Text = text ?? "" };
            item.row = Items.Count == 0 ? 0 : Items.Max(i => i.row) + 1;
            Items.Add(item);
            if (control != null) item.Control = control;
            return item;
        }

        public LayoutControlGroup AddGroup()
        {
            var g = new LayoutControlGroup();
            Add(g);
            return g;
        }

        public BaseLayoutItem AddItem(BaseLayoutItem item) { Add(item); return item; }

        public void Add(BaseLayoutItem item)
        {
            item.row = Items.Count == 0 ? 0 : Items.Max(i => i.row) + 1;
            Items.Add(item);
        }

        bool ShowsCaption => TextVisible && GroupBordersVisible && Parent != null;
        int HeaderHeight => ShowsCaption ? 22 : 0;

        IEnumerable<IGrouping<int, BaseLayoutItem>> Rows() => Items.Where(i => i.IsVisible).GroupBy(i => i.row).OrderBy(g => g.Key);

        internal override int PreferredHeight(int width)
        {
            if (location.HasValue && Parent != null) return size.Height;
            if (Items.Any(i => i.location.HasValue)) return Items.Where(i => i.IsVisible).Select(i => i.Location.Y + i.size.Height).DefaultIfEmpty(0).Max() + HeaderHeight;
            if (!Expanded) return HeaderHeight;
            return HeaderHeight + Rows().Sum(r => r.Max(i => i.PreferredHeight(width / r.Count()))) + (ShowsCaption ? 4 : 0);
        }

        internal override void Arrange(Rectangle r)
        {
            bounds = r;
            Caption.Visible = ShowsCaption && IsVisible;
            if (ShowsCaption)
            {
                Caption.Text = Text;
                Caption.Font = new Font(Caption.Font, FontStyle.Bold);
                Caption.Bounds = new Rectangle(r.X + 2, r.Y + 2, Math.Max(r.Width - 4, 1), 18);
            }
            var inner = new Rectangle(r.X + (ShowsCaption ? 4 : 0), r.Y + HeaderHeight, r.Width - (ShowsCaption ? 8 : 0), r.Height - HeaderHeight);
            foreach (var i in Items.Where(i => !i.IsVisible || !Expanded)) i.Hide();
            if (!Expanded) return;
            if (Items.Any(i => i.location.HasValue))
            {
                foreach (var i in Items.Where(i => i.IsVisible))
                {
                    var loc = i.location ?? Point.Empty;
                    i.Arrange(new Rectangle(inner.X + loc.X, inner.Y + loc.Y, i.size.Width, i.size.Height));
                }
                return;
            }
            int y = inner.Y;
            var rows = Rows().ToList();
            foreach (var row in rows)
            {
                var items = row.ToList();
                int w = inner.Width / items.Count;
                int h = items.Max(i => i.PreferredHeight(w));
                if (row == rows.Last() && items.All(i => i is EmptySpaceItem)) h = Math.Max(h, inner.Bottom - y);
                for (int k = 0; k < items.Count; k++)
                    items[k].Arrange(new Rectangle(inner.X + k * w, y, k == items.Count - 1 ? inner.Right - (inner.X + k * w) : w, h));
                y += h;
            }
        }

        internal override void Hide()
        {
            base.Hide();
            foreach (var i in Items) i.Hide();
        }
    }

    public interface ILayoutControlOwner
    {
        ISupportLookAndFeel GetISupportLookAndFeel();
    }

    public class LayoutControl : Panel, ILayoutControlOwner, ISupportLookAndFeel, ISupportInitialize
    {
        LayoutControlGroup root;
        int updateCount;
        bool arranging;

        public LayoutControl() : this(false, false) { }

        /// <summary>
        /// Both arguments are ignored in this stub, so neither splitters nor tabbed groups are
        /// available, unlike DevExpress, where these flags enable them.
        /// </summary>
        public LayoutControl(bool fAllowUseSplitters, bool fAllowTabbedGroups)
        {
            Root = new LayoutControlGroup { Name = "Root", TextVisible = false, GroupBordersVisible = false };
            Implementor = CreateILayoutControlImplementorCore();
        }

        internal LayoutControlImplementor Implementor { get; }
        public UserLookAndFeel LookAndFeel { get; } = new UserLookAndFeel();
        public OptionsCustomizationForm OptionsCustomizationForm { get; } = new OptionsCustomizationForm();
        /// <summary>
        /// Stored only: no runtime customization is offered here, while DevExpress lets the user
        /// open its customization form when this is true.
        /// </summary>
        public bool AllowCustomization { get; set; }
        public ISupportLookAndFeel GetISupportLookAndFeel() => this;

        protected virtual LayoutControlImplementor CreateILayoutControlImplementorCore() => new LayoutControlImplementor(this);

        public LayoutControlGroup Root
        {
            get { return root; }
            set
            {
                root = value;
                root.owner = this;
                AdoptAll(root);
                Relayout();
            }
        }

        /// <summary>Every item of the layout, groups included.</summary>
        public ReadOnlyItemCollection Items => new ReadOnlyItemCollection(All(root).Where(i => i != root));

        static IEnumerable<BaseLayoutItem> All(BaseLayoutItem item)
        {
            yield return item;
            if (item is LayoutControlGroup g)
                foreach (var c in g.Items) foreach (var x in All(c)) yield return x;
        }

        public Control GetControlByName(string name) => Items.OfType<LayoutItem>().Select(i => i.Control).FirstOrDefault(c => c != null && c.Name == name);
        public LayoutControlItem GetItemByControl(Control control) => Items.OfType<LayoutControlItem>().FirstOrDefault(i => i.Control == control);

        public void Clear() { Clear(true, true); }

        /// <summary>
        /// clearHiddenItems is ignored: every item under the root is removed whatever its value.
        /// </summary>
        public void Clear(bool clearHiddenItems, bool disposeControls)
        {
            foreach (var i in Items.OfType<LayoutItem>().ToList())
            {
                if (i.Control != null) { Controls.Remove(i.Control); if (disposeControls) i.Control.Dispose(); }
                Controls.Remove(i.Caption);
            }
            root.Items.Clear();
            Relayout();
        }

        public void BeginUpdate() { updateCount++; }
        public void EndUpdate() { if (--updateCount <= 0) { updateCount = 0; Relayout(); } }
        public void BeginInit() { BeginUpdate(); }
        public void EndInit() { EndUpdate(); }

        internal void AdoptAll(BaseLayoutItem item) { foreach (var i in All(item).OfType<LayoutItem>()) Adopt(i); }

        internal void Adopt(LayoutItem item)
        {
            if (item.Control != null && item.Control.Parent != this) Controls.Add(item.Control);
            if (!Controls.Contains(item.Caption)) Controls.Add(item.Caption);
        }

        internal void Relayout()
        {
            if (updateCount > 0 || arranging || root == null) return;
            arranging = true;
            try
            {
                int width = ClientSize.Width;
                var r = new Rectangle(AutoScrollPosition.X, AutoScrollPosition.Y, width, Math.Max(ClientSize.Height, root.PreferredHeight(width)));
                root.Arrange(r);
            }
            finally { arranging = false; }
        }

        protected override void OnLayout(LayoutEventArgs e) { base.OnLayout(e); Relayout(); }
    }

    public class ReadOnlyItemCollection : ReadOnlyCollection<BaseLayoutItem>
    {
        internal ReadOnlyItemCollection(IEnumerable<BaseLayoutItem> items) : base(items.ToList()) { }
        public BaseLayoutItem FindByName(string name) => this.FirstOrDefault(i => i.Name == name);
    }

    /// <summary>Holds the layout control's paint styles; no painting is done.</summary>
    public class LayoutControlImplementor
    {
        protected ILayoutControlOwner owner;

        public LayoutControlImplementor(ILayoutControlOwner owner)
        {
            this.owner = owner;
            InitializePaintStyles();
        }

        public List<DevExpress.XtraLayout.Registrator.LayoutPaintStyle> PaintStyles { get; } = new List<DevExpress.XtraLayout.Registrator.LayoutPaintStyle>();

        protected virtual void InitializePaintStyles() { }
    }
}

namespace DevExpress.XtraLayout.ViewInfo
{
    public class BaseLayoutItemViewInfo { }
}

namespace DevExpress.XtraLayout.Painting
{
    public class LayoutControlGroupPainter
    {
        public virtual void Draw(BaseLayoutItemViewInfo e) { DrawBackground(e); }
        /// <summary>
        /// Empty in this stub, so nothing is drawn, whereas the DevExpress painter renders the
        /// group's background.
        /// </summary>
        protected virtual void DrawBackground(BaseLayoutItemViewInfo e) { }
    }
}

namespace DevExpress.XtraLayout.Registrator
{
    public class LayoutPaintStyle
    {
        public LayoutPaintStyle(ISupportLookAndFeel owner) { Owner = owner; }
        public ISupportLookAndFeel Owner { get; }
        public virtual LayoutControlGroupPainter GetControlGroupPainter() => new LayoutControlGroupPainter();
    }

    public class LayoutSkinPaintStyle : LayoutPaintStyle { public LayoutSkinPaintStyle(ISupportLookAndFeel owner) : base(owner) { } }
    public class LayoutOffice2003PaintStyle : LayoutPaintStyle { public LayoutOffice2003PaintStyle(ISupportLookAndFeel owner) : base(owner) { } }
    public class LayoutWindowsXPPaintStyle : LayoutPaintStyle { public LayoutWindowsXPPaintStyle(ISupportLookAndFeel owner) : base(owner) { } }
    public class Style3DPaintStyle : LayoutPaintStyle { public Style3DPaintStyle(ISupportLookAndFeel owner) : base(owner) { } }
    public class UltraFlatPaintStyle : LayoutPaintStyle { public UltraFlatPaintStyle(ISupportLookAndFeel owner) : base(owner) { } }
    public class FlatPaintStyle : LayoutPaintStyle { public FlatPaintStyle(ISupportLookAndFeel owner) : base(owner) { } }
}
