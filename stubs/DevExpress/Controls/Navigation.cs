// Stand-in for the DevExpress accordion, nav bar, tab control and validation provider (no registry serves
// DevExpress): the accordion is a TreeView of its elements, the nav bar a list of link labels, the tab
// control a TabControl, validation an ErrorProvider driven by the rules. Only the members the project calls.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.XtraEditors.Controls;

namespace DevExpress.XtraBars.Navigation
{
    public enum ElementStyle { Group, Item }
    public enum ScrollBarMode { Default, Auto, Touch, Hidden }
    public enum ExpandElementMode { Multiple, Single }

    public class AccordionElementImageOptions
    {
        internal Action Changed;
        Image image;
        public Image Image { get { return image; } set { image = value; Changed?.Invoke(); } }
    }

    public class AccordionControlElementCollection : Collection<AccordionControlElement>
    {
        internal Action Changed;
        public void AddRange(AccordionControlElement[] elements) { foreach (var e in elements) Add(e); }
        protected override void InsertItem(int index, AccordionControlElement item) { base.InsertItem(index, item); Changed?.Invoke(); }
        protected override void RemoveItem(int index) { base.RemoveItem(index); Changed?.Invoke(); }
        protected override void ClearItems() { base.ClearItems(); Changed?.Invoke(); }
    }

    public class AccordionControlElement : Component
    {
        string text = "";
        internal AccordionControl Owner;

        public AccordionControlElement() { Elements.Changed = () => Owner?.Rebuild(); ImageOptions.Changed = () => Owner?.Rebuild(); }
        public AccordionControlElement(ElementStyle style) : this() { Style = style; }

        public AccordionControlElementCollection Elements { get; } = new AccordionControlElementCollection();
        public AccordionElementImageOptions ImageOptions { get; } = new AccordionElementImageOptions();
        public string Text { get { return text; } set { text = value ?? ""; Owner?.Rebuild(); } }
        public string Name { get; set; }
        public object Tag { get; set; }
        public string Hint { get; set; }
        public SuperToolTip SuperTip { get; set; }
        public ElementStyle Style { get; set; }
        /// <summary>
        /// In this stub, changing Enabled after the tree is built does not rebuild it, so the grey
        /// text shows only after the next Rebuild. DevExpress shows the change at once.
        /// </summary>
        public bool Enabled { get; set; } = true;
        /// <summary>
        /// Expanded is read only when the tree is rebuilt. Setting it later does not expand or
        /// collapse the node, and expanding a node by mouse does not update it, unlike DevExpress,
        /// where the property follows the element's state.
        /// </summary>
        public bool Expanded { get; set; }

        public event EventHandler Click;
        internal void RaiseClick() { Click?.Invoke(this, EventArgs.Empty); }
    }

    /// <summary>A tree of the elements; clicking an item raises its Click.</summary>
    public class AccordionControl : Control, ISupportInitialize
    {
        readonly TreeView tree = new TreeView { Dock = DockStyle.Fill, HideSelection = false, ShowLines = false, FullRowSelect = true };
        int initCount;

        public AccordionControl()
        {
            Controls.Add(tree);
            Elements.Changed = Rebuild;
            tree.NodeMouseClick += (s, e) =>
            {
                var el = (AccordionControlElement)e.Node.Tag;
                if (!el.Enabled) return;
                if (el.Style == ElementStyle.Item) { if (AllowItemSelection) tree.SelectedNode = e.Node; el.RaiseClick(); }
                else if (ExpandElementMode == ExpandElementMode.Single && !e.Node.IsExpanded) foreach (TreeNode n in tree.Nodes) if (n != e.Node) n.Collapse();
            };
        }

        public AccordionControlElementCollection Elements { get; } = new AccordionControlElementCollection();
        public bool AllowItemSelection { get; set; }
        public ExpandElementMode ExpandElementMode { get; set; }
        /// <summary>
        /// ScrollBarMode is stored and ignored in this stub; the TreeView shows its own scroll bars
        /// whatever the mode.
        /// </summary>
        public ScrollBarMode ScrollBarMode { get; set; }

        public List<AccordionControlElement> GetElements()
        {
            var all = new List<AccordionControlElement>();
            Action<IEnumerable<AccordionControlElement>> walk = null;
            walk = els => { foreach (var e in els) { all.Add(e); walk(e.Elements); } };
            walk(Elements);
            return all;
        }

        public void SelectElement(AccordionControlElement element)
        {
            tree.SelectedNode = Find(tree.Nodes, element);
        }

        static TreeNode Find(TreeNodeCollection nodes, AccordionControlElement element)
        {
            foreach (TreeNode n in nodes)
            {
                if (n.Tag == element) return n;
                var f = Find(n.Nodes, element);
                if (f != null) return f;
            }
            return null;
        }

        internal void Rebuild()
        {
            if (initCount > 0) return;
            var selected = tree.SelectedNode?.Tag;
            tree.BeginUpdate();
            tree.Nodes.Clear();
            Action<TreeNodeCollection, IEnumerable<AccordionControlElement>> add = null;
            add = (nodes, els) =>
            {
                foreach (var e in els)
                {
                    e.Owner = this;
                    var n = new TreeNode(e.Text) { Tag = e, ToolTipText = e.Hint, ForeColor = e.Enabled ? SystemColors.WindowText : SystemColors.GrayText };
                    if (e.Style == ElementStyle.Group) n.NodeFont = new Font(Font, FontStyle.Bold);
                    nodes.Add(n);
                    add(n.Nodes, e.Elements);
                    if (e.Expanded) n.Expand();
                    if (e == selected) tree.SelectedNode = n;
                }
            };
            add(tree.Nodes, Elements);
            tree.EndUpdate();
        }

        public void BeginInit() { initCount++; }
        public void EndInit() { if (--initCount <= 0) { initCount = 0; Rebuild(); } }
    }
}

namespace DevExpress.XtraNavBar
{
    public delegate void NavBarLinkEventHandler(object sender, NavBarLinkEventArgs e);

    public class NavBarLinkEventArgs : EventArgs
    {
        public NavBarLinkEventArgs(NavBarItemLink link) { Link = link; }
        public NavBarItemLink Link { get; }
    }

    public class NavBarItem : Component
    {
        public string Caption { get; set; }
        public object Tag { get; set; }
        public event NavBarLinkEventHandler LinkClicked;
        internal void RaiseLinkClicked(NavBarItemLink link) { LinkClicked?.Invoke(this, new NavBarLinkEventArgs(link)); }
    }

    public class NavBarItemLink
    {
        public NavBarItemLink(NavBarItem item) { Item = item; }
        public NavBarItem Item { get; }
    }

    public class NavLinkCollection : List<NavBarItemLink>
    {
        public NavBarItemLink Add(NavBarItem item) { var l = new NavBarItemLink(item); base.Add(l); return l; }
    }

    public class NavBarGroup : Component
    {
        public string Caption { get; set; }
        public NavLinkCollection ItemLinks { get; } = new NavLinkCollection();
    }

    public class NavGroupCollection : List<NavBarGroup>
    {
        public void AddRange(NavBarGroup[] groups) { base.AddRange(groups); }
    }

    /// <summary>Lists the groups and their links; a click on a link raises the item's LinkClicked and the control's.</summary>
    public class NavBarControl : FlowLayoutPanel
    {
        public NavBarControl() { FlowDirection = FlowDirection.TopDown; WrapContents = false; AutoScroll = true; }

        public NavGroupCollection Groups { get; } = new NavGroupCollection();
        public event NavBarLinkEventHandler LinkClicked;

        /// <summary>
        /// Groups and links are laid out only here or in an explicit Rebuild call, so ones added
        /// after the control is created stay unseen until Rebuild runs. DevExpress's NavBarControl
        /// shows such changes without a call, and its group headers collapse, unlike these plain
        /// labels.
        /// </summary>
        protected override void OnCreateControl() { base.OnCreateControl(); Rebuild(); }

        public void Rebuild()
        {
            Controls.Clear();
            foreach (var g in Groups)
            {
                Controls.Add(new Label { Text = g.Caption, AutoSize = true, Font = new Font(Font, FontStyle.Bold) });
                foreach (var l in g.ItemLinks)
                {
                    var link = l;
                    var ll = new LinkLabel { Text = l.Item.Caption, AutoSize = true };
                    ll.LinkClicked += (s, e) => { link.Item.RaiseLinkClicked(link); LinkClicked?.Invoke(this, new NavBarLinkEventArgs(link)); };
                    Controls.Add(ll);
                }
            }
        }
    }
}

namespace DevExpress.XtraTab
{
    public class XtraTabPage : TabPage
    {
        public string Tooltip { get { return ToolTipText; } set { ToolTipText = value; } }
    }

    public class XtraTabControl : TabControl, ISupportInitialize
    {
        void ISupportInitialize.BeginInit() { }
        void ISupportInitialize.EndInit() { }

        DefaultBoolean showTabHeader = DefaultBoolean.Default;

        public XtraTabPage SelectedTabPage { get { return SelectedTab as XtraTabPage; } set { SelectedTab = value; } }
        /// <summary>
        /// BorderStyle and BorderStylePage are only stored in this stub and change no border,
        /// unlike DevExpress.
        /// </summary>
        public new BorderStyles BorderStyle { get; set; }
        public BorderStyles BorderStylePage { get; set; }

        /// <summary>False hides the tab headers (the pages are switched in code).</summary>
        public DefaultBoolean ShowTabHeader
        {
            get { return showTabHeader; }
            set
            {
                showTabHeader = value;
                if (value == DefaultBoolean.False) { Appearance = TabAppearance.FlatButtons; ItemSize = new Size(0, 1); SizeMode = TabSizeMode.Fixed; }
                else { Appearance = TabAppearance.Normal; SizeMode = TabSizeMode.Normal; }
            }
        }
    }
}

namespace DevExpress.XtraEditors.DXErrorProvider
{
    using DevExpress.XtraEditors;

    public enum ErrorType { None, Default, Information, Warning, Critical, User1, User2, User3, User4, User5, User6, User7, User8, User9 }

    public class ValidationRule
    {
        public string ErrorText { get; set; } = "";
        public ErrorType ErrorType { get; set; } = ErrorType.Default;
        public virtual bool CanValidate(Control control) => control != null;
        public virtual bool Validate(Control control, object value) => true;
    }

    public class ValidationFailedEventArgs : EventArgs
    {
        public ValidationFailedEventArgs(Control invalidControl, string errorText, ErrorType errorType) { InvalidControl = invalidControl; ErrorText = errorText; ErrorType = errorType; }
        public Control InvalidControl { get; }
        public string ErrorText { get; set; }
        public ErrorType ErrorType { get; set; }
    }

    public class ValidationSucceededEventArgs : EventArgs
    {
        public ValidationSucceededEventArgs(Control control) { Control = control; }
        public Control Control { get; }
    }

    public delegate void ValidationFailedEventHandler(object sender, ValidationFailedEventArgs e);
    public delegate void ValidationSucceededEventHandler(object sender, ValidationSucceededEventArgs e);

    /// <summary>Runs each control's rule on its value (EditValue for editors, else Text) and marks failures with an ErrorProvider.</summary>
    public class DXValidationProvider : Component
    {
        readonly Dictionary<Control, ValidationRule> rules = new Dictionary<Control, ValidationRule>();
        readonly List<Control> invalid = new List<Control>();
        readonly ErrorProvider errors = new ErrorProvider { BlinkStyle = ErrorBlinkStyle.NeverBlink };

        public DXValidationProvider() { }
        public DXValidationProvider(IContainer container) { container?.Add(this); }

        public event ValidationFailedEventHandler ValidationFailed;
        public event ValidationSucceededEventHandler ValidationSucceeded;

        public void SetValidationRule(Control control, ValidationRule rule)
        {
            if (rule == null) rules.Remove(control); else rules[control] = rule;
        }

        public ValidationRule GetValidationRule(Control control) => rules.TryGetValue(control, out var r) ? r : null;

        public IList<Control> GetInvalidControls() => invalid.ToList();

        public bool Validate()
        {
            bool ok = true;
            foreach (var c in rules.Keys.ToList()) ok &= Validate(c);
            return ok;
        }

        public bool Validate(Control control)
        {
            var rule = GetValidationRule(control);
            if (rule == null || !rule.CanValidate(control)) return true;
            object value = control is BaseEdit be ? be.EditValue : control.Text;
            if (rule.Validate(control, value))
            {
                invalid.Remove(control);
                errors.SetError(control, "");
                ValidationSucceeded?.Invoke(this, new ValidationSucceededEventArgs(control));
                return true;
            }
            if (!invalid.Contains(control)) invalid.Add(control);
            // The ErrorProvider here shows the same icon whatever rule.ErrorType says, while
            // DevExpress's provider picks the icon by error type.
            errors.SetError(control, rule.ErrorText);
            ValidationFailed?.Invoke(this, new ValidationFailedEventArgs(control, rule.ErrorText, rule.ErrorType));
            return false;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing) errors.Dispose();
            base.Dispose(disposing);
        }
    }
}
