// Stand-in for the DevExpress editor settings (Properties objects) and editor buttons (no registry serves
// DevExpress). The objects hold what is set and tell their editor; only the members the project calls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Mask;

namespace DevExpress.XtraEditors.Controls
{
    public enum BorderStyles { Default, NoBorder, Simple, Flat, HotFlat, UltraFlat, Style3D, Office2003 }
    public enum ButtonPredefines { Ellipsis, Delete, Clear, OK, Close, Plus, Minus, Redo, Undo, Down, Up, Left, Right, SpinUp, SpinDown, SpinLeft, SpinRight, Combo, DropDown, Glyph, Search, Separator }
    public enum TextEditStyles { Standard, DisableTextEditor, HideTextEditor }
    public enum CheckStyles { Standard, Radio, UserDefined }
    public enum StyleIndeterminate { Checked, Unchecked, Grayed, Inactive }

    public delegate void ChangingEventHandler(object sender, ChangingEventArgs e);
    public delegate void ButtonPressedEventHandler(object sender, ButtonPressedEventArgs e);
    public delegate void CloseUpEventHandler(object sender, CloseUpEventArgs e);

    public class ChangingEventArgs : CancelEventArgs
    {
        /// <summary>
        /// oldValue is dropped in this stub, which has no OldValue property, unlike DevExpress,
        /// whose ChangingEventArgs exposes the old value.
        /// </summary>
        public ChangingEventArgs(object oldValue, object newValue) { NewValue = newValue; }
        public object NewValue { get; set; }
    }

    public class ButtonPressedEventArgs : EventArgs
    {
        public ButtonPressedEventArgs(EditorButton button) { Button = button; }
        public EditorButton Button { get; }
    }

    public class CloseUpEventArgs : EventArgs
    {
        public CloseUpEventArgs(object value, bool acceptValue) { Value = value; AcceptValue = acceptValue; }
        public object Value { get; set; }
        public bool AcceptValue { get; set; }
    }

    public class EditorButtonImageOptions
    {
        public Image Image { get; set; }
    }

    public class EditorButton
    {
        bool visible = true, enabled = true;
        Image image;
        internal Action Changed;
        internal EditorButtonCollection Collection;

        public EditorButton() : this(ButtonPredefines.Ellipsis) { }
        public EditorButton(ButtonPredefines kind) { Kind = kind; }

        /// <summary>
        /// Only kind, caption, enabled, visible, isLeft, image and tag are kept in this stub.
        /// Width, shortcut, appearance, tool tip, super tip and the other arguments are ignored,
        /// where DevExpress applies them to the button.
        /// </summary>
        public EditorButton(ButtonPredefines kind, string caption, int width, bool enabled, bool visible, bool isLeft, ImageLocation imageLocation,
            Image image, KeyShortcut shortcut, AppearanceObject appearance, string toolTip, object tag, SuperToolTip superTip, bool enableImageTransparency)
            : this(kind)
        {
            Caption = caption; this.enabled = enabled; this.visible = visible; IsLeft = isLeft; this.image = image; Tag = tag;
        }

        /// <summary>
        /// As in the constructor above, only kind, caption, enabled, visible, isLeft, the image
        /// from imageOptions and tag are kept. Width, shortcut, all appearances and the tool tip
        /// settings are ignored, unlike DevExpress.
        /// </summary>
        public EditorButton(ButtonPredefines kind, string caption, int width, bool enabled, bool visible, bool isLeft, EditorButtonImageOptions imageOptions,
            KeyShortcut shortcut, AppearanceObject appearance, AppearanceObject appearanceHovered, AppearanceObject appearancePressed,
            AppearanceObject appearanceDisabled, string toolTip, object tag, SuperToolTip superTip, ToolTipAnchor toolTipAnchor)
            : this(kind)
        {
            Caption = caption; this.enabled = enabled; this.visible = visible; IsLeft = isLeft; image = imageOptions?.Image; Tag = tag;
        }

        public ButtonPredefines Kind { get; set; }
        public string Caption { get; set; } = "";
        public bool IsLeft { get; set; }
        public object Tag { get; set; }
        public int Index => Collection == null ? -1 : Collection.IndexOf(this);
        public bool Visible { get { return visible; } set { visible = value; Changed?.Invoke(); } }
        public bool Enabled { get { return enabled; } set { enabled = value; Changed?.Invoke(); } }
        public Image Image { get { return image; } set { image = value; Changed?.Invoke(); } }

        public event EventHandler Click;
        internal void RaiseClick() { Click?.Invoke(this, EventArgs.Empty); }
    }

    public class EditorButtonCollection : Collection<EditorButton>
    {
        public event EventHandler CollectionChanged;
        public void AddRange(EditorButton[] buttons) { foreach (var b in buttons) Add(b); }
        protected override void InsertItem(int index, EditorButton item) { item.Collection = this; base.InsertItem(index, item); Changed(); }
        protected override void RemoveItem(int index) { base.RemoveItem(index); Changed(); }
        protected override void ClearItems() { base.ClearItems(); Changed(); }
        void Changed() { CollectionChanged?.Invoke(this, EventArgs.Empty); }
    }

    public class LookUpColumnInfo
    {
        public LookUpColumnInfo() { }
        public LookUpColumnInfo(string fieldName) { FieldName = fieldName; }
        public LookUpColumnInfo(string fieldName, string caption) { FieldName = fieldName; Caption = caption; }
        public string FieldName { get; set; }
        public string Caption { get; set; }
    }

    public class LookUpColumnInfoCollection : List<LookUpColumnInfo> { }

    public class ComboBoxItemCollection : List<object>
    {
        internal Action Changed;
        public new void Add(object item) { base.Add(item); Changed?.Invoke(); }
        public void AddRange(object[] items) { base.AddRange(items); Changed?.Invoke(); }
        public new void Clear() { base.Clear(); Changed?.Invoke(); }
    }

    public class RadioGroupItem
    {
        public RadioGroupItem() { }
        public RadioGroupItem(object value, string description) { Value = value; Description = description; }
        public RadioGroupItem(object value, string description, bool enabled) : this(value, description) { Enabled = enabled; }
        public object Value { get; set; }
        public string Description { get; set; }
        public bool Enabled { get; set; } = true;
    }

    public class RadioGroupItemCollection : List<RadioGroupItem>
    {
        public event EventHandler CollectionChanged;
        public new void Add(RadioGroupItem item) { base.Add(item); CollectionChanged?.Invoke(this, EventArgs.Empty); }
        public void AddRange(RadioGroupItem[] items) { base.AddRange(items); CollectionChanged?.Invoke(this, EventArgs.Empty); }
        public new void Clear() { base.Clear(); CollectionChanged?.Invoke(this, EventArgs.Empty); }
    }
}

namespace DevExpress.XtraEditors.Repository
{
    public enum TimeEditStyle { SpinButtons, TouchUI }
    public enum EditValueTypeCollection { CSV, List }

    public class MaskProperties
    {
        public MaskType MaskType { get; set; }
        public string EditMask { get; set; } = "";
        public bool SaveLiteral { get; set; }
        public bool UseMaskAsDisplayFormat { get; set; }
    }

    /// <summary>Settings of one editor; setting one tells the editor.</summary>
    public class RepositoryItem : Component, ISupportInitialize
    {
        bool readOnly;
        DefaultBoolean allowNullInput = DefaultBoolean.Default;
        internal BaseEdit OwnerEdit;

        public DefaultBoolean AllowNullInput { get { return allowNullInput; } set { allowNullInput = value; OnPropertiesChanged(); } }
        public string Name { get; set; }
        public bool AutoHeight { get; set; }
        public AppearanceObject Appearance { get; } = new AppearanceObject();
        public AppearanceObject AppearanceFocused { get; } = new AppearanceObject();
        public DevExpress.LookAndFeel.UserLookAndFeel LookAndFeel { get; } = new DevExpress.LookAndFeel.UserLookAndFeel();
        public virtual string EditorTypeName => GetType().Name.Replace("RepositoryItem", "");
        public bool ReadOnly { get { return readOnly; } set { readOnly = value; OnPropertiesChanged(); } }

        /// <summary>
        /// Nothing in this stub raises Click, since only RepositoryItem itself can invoke it and it
        /// never does. DevExpress raises it when the editor is clicked.
        /// </summary>
        public event EventHandler Click;

        internal virtual void Init() { }

        protected void OnPropertiesChanged() { OwnerEdit?.RaisePropertiesChanged(); }

        public virtual void BeginInit() { }
        public virtual void EndInit() { OnPropertiesChanged(); }
    }

    public class RepositoryItemTextEdit : RepositoryItem
    {
        TextEditStyles textEditStyle;
        CharacterCasing characterCasing;

        public MaskProperties Mask { get; } = new MaskProperties();
        public string NullValuePrompt { get; set; }
        public bool NullValuePromptShowForEmptyValue { get; set; }
        public ShowNullValuePromptOptions ShowNullValuePrompt { get; set; }
        public string NullText { get; set; } = "";
        public FormatInfo DisplayFormat { get; } = new FormatInfo();
        public TextEditStyles TextEditStyle { get { return textEditStyle; } set { textEditStyle = value; OnPropertiesChanged(); } }
        public CharacterCasing CharacterCasing { get { return characterCasing; } set { characterCasing = value; OnPropertiesChanged(); } }

        /// <summary>The text shown for a value.</summary>
        public virtual string FormatEditValue(object value)
        {
            if (value == null || value == DBNull.Value) return NullText;
            return DisplayFormat.Format(value);
        }
    }

    public class RepositoryItemMemoEdit : RepositoryItemTextEdit { }

    public class RepositoryItemButtonEdit : RepositoryItemTextEdit
    {
        public EditorButtonCollection Buttons { get; } = new EditorButtonCollection();
        public BorderStyles ButtonsStyle { get; set; }

        public event ButtonPressedEventHandler ButtonClick;
        internal void RaiseButtonClick(object sender, ButtonPressedEventArgs e) { ButtonClick?.Invoke(sender, e); }
        internal void RaiseButtonClickFromGrid(object sender, ButtonPressedEventArgs e) { ButtonClick?.Invoke(sender, e); }

        internal override void Init() { CreateDefaultButton(); }

        public virtual void CreateDefaultButton() { Buttons.Add(new EditorButton()); }

        /// <summary>The designer lists all buttons, the default one too, after BeginInit.</summary>
        public override void BeginInit() { Buttons.Clear(); }
    }

    public class RepositoryItemPopupBase : RepositoryItemButtonEdit
    {
        public bool ShowPopupCloseButton { get; set; }
        public bool PopupSizeable { get; set; }

        public event EventHandler Popup;
        public event CloseUpEventHandler CloseUp;
        public event CancelEventHandler QueryPopUp;
        internal void RaisePopup(object sender, EventArgs e) { Popup?.Invoke(sender, e); }
        internal void RaiseCloseUp(object sender, CloseUpEventArgs e) { CloseUp?.Invoke(sender, e); }
        internal void RaiseQueryPopUp(object sender, CancelEventArgs e) { QueryPopUp?.Invoke(sender, e); }

        public override void CreateDefaultButton() { Buttons.Add(new EditorButton(ButtonPredefines.Combo)); }
    }

    public class RepositoryItemPopupContainerEdit : RepositoryItemPopupBase
    {
        public PopupContainerControl PopupControl { get; set; }
        public bool FocusPopupControl { get; set; }
    }

    public class RepositoryItemLookUpEditBase : RepositoryItemPopupBase
    {
        object dataSource;
        string displayMember, valueMember;

        public object DataSource { get { return dataSource; } set { dataSource = value; OnDataSourceChanged(); OnPropertiesChanged(); } }
        internal virtual void OnDataSourceChanged() { }
        public string DisplayMember { get { return displayMember; } set { displayMember = value; OnPropertiesChanged(); } }
        public string ValueMember { get { return valueMember; } set { valueMember = value; OnPropertiesChanged(); } }
        public int DropDownRows { get; set; } = 7;
        public bool ShowFooter { get; set; }
        public bool ShowHeader { get; set; }

        /// <summary>The rows of DataSource (DataTable, DataView or any list).</summary>
        internal IEnumerable<object> Rows()
        {
            object source = dataSource;
            if (source is IListSource ls) source = ls.GetList();
            return source is IEnumerable e ? e.Cast<object>() : Enumerable.Empty<object>();
        }

        /// <summary>The value of a member of a row; the row itself when no member is named.</summary>
        internal object GetMember(object row, string member)
        {
            if (row == null || string.IsNullOrEmpty(member)) return row;
            var p = TypeDescriptor.GetProperties(row)[member];
            return p?.GetValue(row);
        }

        public object GetDataSourceRowByKeyValue(object keyValue)
        {
            if (keyValue == null) return null;
            return Rows().FirstOrDefault(r => Equals(GetMember(r, ValueMember), keyValue));
        }

        public override string FormatEditValue(object value)
        {
            var row = GetDataSourceRowByKeyValue(value);
            return row == null ? base.FormatEditValue(value) : Convert.ToString(GetMember(row, DisplayMember));
        }
    }

    public class RepositoryItemLookUpEdit : RepositoryItemLookUpEditBase
    {
        public LookUpColumnInfoCollection Columns { get; } = new LookUpColumnInfoCollection();
    }

    public class RepositoryItemGridLookUpEditBase : RepositoryItemLookUpEditBase
    {
        /// <summary>The grid of the drop-down; it shows DataSource through PopupView.</summary>
        internal readonly DevExpress.XtraGrid.GridControl PopupGrid = new DevExpress.XtraGrid.GridControl { Dock = DockStyle.Fill };

        public RepositoryItemGridLookUpEditBase() { PopupView = new DevExpress.XtraGrid.Views.Grid.GridView(); }

        public DevExpress.XtraGrid.Views.Base.ColumnView PopupView { get { return (DevExpress.XtraGrid.Views.Base.ColumnView)PopupGrid.MainView; } set { PopupGrid.MainView = value; } }

        internal override void OnDataSourceChanged() { PopupGrid.DataSource = DataSource; }
        public GridLookUpSearchMode SearchMode { get; set; }
        public bool ShowClearButton { get; set; }
        public bool ResetTextEditStyleToStandardInFilterControl { get; set; }
    }

    public class RepositoryItemGridLookUpEdit : RepositoryItemGridLookUpEditBase { }
    public class RepositoryItemSearchLookUpEdit : RepositoryItemGridLookUpEditBase { }

    public class RepositoryItemCheckedComboBoxEdit : RepositoryItemLookUpEditBase
    {
        /// <summary>
        /// In this stub a checked combo formats its value through the look-up base as a single key,
        /// not by splitting it on SeparatorChar into checked items as DevExpress does.
        /// EditValueType, SelectAllItemVisible and ShowButtons are only stored.
        /// </summary>
        public EditValueTypeCollection EditValueType { get; set; }
        public bool SelectAllItemVisible { get; set; } = true;
        public bool ShowButtons { get; set; } = true;
        public char SeparatorChar { get; set; } = ',';
    }

    public class RepositoryItemComboBox : RepositoryItemPopupBase
    {
        public RepositoryItemComboBox() { Items.Changed = OnPropertiesChanged; }
        public ComboBoxItemCollection Items { get; } = new ComboBoxItemCollection();
        public int DropDownRows { get; set; } = 7;
    }

    public class RepositoryItemTimeEdit : RepositoryItemButtonEdit
    {
        public TimeEditStyle TimeEditStyle { get; set; }
    }

    public class RepositoryItemDateEdit : RepositoryItemPopupBase
    {
        public DefaultBoolean CalendarTimeEditing { get; set; }
        public RepositoryItemTimeEdit CalendarTimeProperties { get; } = new RepositoryItemTimeEdit();
        public override string EditorTypeName => "DateEdit";
    }

    public class RepositoryItemSpinEdit : RepositoryItemButtonEdit
    {
        decimal minValue, maxValue;
        bool isFloatValue = true;

        public decimal MinValue { get { return minValue; } set { minValue = value; OnPropertiesChanged(); } }
        public decimal MaxValue { get { return maxValue; } set { maxValue = value; OnPropertiesChanged(); } }
        public bool IsFloatValue { get { return isFloatValue; } set { isFloatValue = value; OnPropertiesChanged(); } }
        /// <summary>
        /// Adds no button at all in this stub, whereas DevExpress gives a spin editor its spin
        /// button by default.
        /// </summary>
        public override void CreateDefaultButton() { }
    }

    public class CheckEditImageOptions
    {
        public int ImageIndexChecked { get; set; } = -1;
        public int ImageIndexUnchecked { get; set; } = -1;
        public int ImageIndexGrayed { get; set; } = -1;
        public object Images { get; set; }
    }

    public class RepositoryItemCheckEdit : RepositoryItem
    {
        string caption = "";
        bool allowGrayed;

        public string Caption { get { return caption; } set { caption = value; OnPropertiesChanged(); } }
        public bool AllowGrayed { get { return allowGrayed; } set { allowGrayed = value; OnPropertiesChanged(); } }
        public CheckStyles CheckStyle { get; set; }
        public StyleIndeterminate NullStyle { get; set; }
        public HorzAlignment GlyphAlignment { get; set; }
        public CheckEditImageOptions ImageOptions { get; } = new CheckEditImageOptions();
    }

    public class RepositoryItemRadioGroup : RepositoryItem
    {
        public RadioGroupItemCollection Items { get; } = new RadioGroupItemCollection();
    }

    public class RepositoryItemProgressBar : RepositoryItem
    {
        public int Minimum { get; set; }
        public int Maximum { get; set; } = 100;
    }

    /// <summary>The grid's list of editors used by its columns.</summary>
    public class RepositoryItemCollection : List<RepositoryItem>
    {
        public void AddRange(RepositoryItem[] items) { base.AddRange(items); }
    }
}
