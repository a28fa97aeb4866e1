// Stand-in for the DevExpress editors (no registry serves DevExpress): each editor is a WinForms Control
// hosting one native control; BaseEdit holds EditValue, Properties and ReadOnly and raises EditValueChanged.
// Only the members the project calls; painting and skins are left to WinForms.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.Utils.Win;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Mask;
using DevExpress.XtraEditors.Popup;
using DevExpress.XtraEditors.Registrator;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraEditors.ViewInfo;
using DevExpress.XtraGrid.Views.Base;

namespace DevExpress.XtraEditors
{
    /// <summary>
    /// Imitates the DevExpress editors with native WinForms controls. A value set on an editor goes
    /// through EditValue: it raises EditValueChanging (a cancel only redraws), stores the value,
    /// redraws through UpdateDisplay and raises EditValueChanged. The shared updating flag stops a
    /// redraw from feeding back, because the hosted controls' change handlers call
    /// SetValueFromUser, which does nothing while the flag is set. Properties comes from the type
    /// registered under the editor's name in EditorRegistrationInfo.Default, or else from
    /// CreateProperties, and RaisePropertiesChanged pushes it into the hosted control through
    /// ApplyProperties. Drop-down editors create their PopupBaseForm once, fill it on each
    /// ShowPopup and write the CloseUp value back when it is accepted.
    /// </summary>
    public enum ShowNullValuePromptOptions { Default, EmptyValue, EditorFocused, NullValue }
    public enum GridLookUpSearchMode { AutoComplete, AutoFilter, OnlyInPopup }
    public enum ScrollUIMode { Default, Desktop, Touch }

    public static class WindowsFormsSettings
    {
        /// <summary>
        /// Nothing here reads this setting, so changing it has no effect; in DevExpress it switches
        /// the scroll bars of its controls between desktop and touch styles.
        /// </summary>
        public static ScrollUIMode ScrollUIMode { get; set; }
    }

    /// <summary>Common base of the editors.</summary>
    public class BaseEdit : Control
    {
        readonly RepositoryItem properties;
        object editValue;
        internal bool updating;

        public BaseEdit()
        {
            var info = EditorRegistrationInfo.Default.Editors[EditorTypeName];
            properties = info != null ? (RepositoryItem)Activator.CreateInstance(info.PropertiesType) : CreateProperties();
            properties.OwnerEdit = this;
            properties.Init();
            Size = new Size(100, 20);
        }

        /// <summary>Creates the Properties object when no registered editor names it.</summary>
        protected virtual RepositoryItem CreateProperties() => new RepositoryItem();

        [Browsable(false)] public virtual string EditorTypeName => GetType().Name;
        public RepositoryItem Properties => properties;

        public bool ReadOnly { get { return properties.ReadOnly; } set { properties.ReadOnly = value; } }

        public event EventHandler EditValueChanged;
        public event ChangingEventHandler EditValueChanging;

        public virtual object EditValue
        {
            get { return editValue; }
            set
            {
                if (Equals(editValue, value)) return;
                var e = new ChangingEventArgs(editValue, value);
                EditValueChanging?.Invoke(this, e);
                if (e.Cancel) { ShowValue(); return; }
                editValue = value;
                ShowValue();
                OnEditValueChanged();
            }
        }

        protected virtual void OnEditValueChanged() { EditValueChanged?.Invoke(this, EventArgs.Empty); }

        /// <summary>Takes a value typed or picked in the hosted control.</summary>
        internal void SetValueFromUser(object value)
        {
            if (updating) return;
            EditValue = value;
        }

        /// <summary>Shows the current EditValue in the hosted control.</summary>
        internal void ShowValue()
        {
            if (updating) return;
            updating = true;
            try { UpdateDisplay(); } finally { updating = false; }
        }

        protected virtual void UpdateDisplay() { }

        protected virtual void OnPropertiesChanged() { }
        internal void RaisePropertiesChanged() { ApplyProperties(); OnPropertiesChanged(); }
        internal virtual void ApplyProperties() { }

        /// <summary>Adds a hosted control filling the editor.</summary>
        internal T Host<T>(T c) where T : Control
        {
            c.Dock = DockStyle.Fill;
            Controls.Add(c);
            c.BringToFront();
            return c;
        }
    }

    /// <summary>The text box inside a text editor.</summary>
    public class MaskBox : TextBox
    {
        public event EventHandler EditTextChanged;
        public event ChangingEventHandler EditTextChanging;
        public object EditValue { get; private set; }
        public string MaskBoxText => Text;

        public void SetEditValue(object editValue, string text, bool raiseChanged)
        {
            EditValue = editValue;
            Text = text;
            if (raiseChanged) EditTextChanged?.Invoke(this, EventArgs.Empty);
        }

        protected override void OnTextChanged(EventArgs e)
        {
            EditValue = Text;
            base.OnTextChanged(e);
            EditTextChanged?.Invoke(this, EventArgs.Empty);
        }

        internal bool RaiseChanging(string oldText, string newText)
        {
            var e = new ChangingEventArgs(oldText, newText);
            EditTextChanging?.Invoke(this, e);
            return !e.Cancel;
        }
    }

    public class TextEdit : BaseEdit
    {
        protected readonly MaskBox maskBox;

        public TextEdit()
        {
            maskBox = Host(new MaskBox());
            maskBox.TextChanged += (s, e) => SetValueFromUser(TypedValue(maskBox.Text));
            maskBox.KeyDown += (s, e) => OnKeyDown(e);
            ApplyProperties();
        }

        /// <summary>The value of the typed text: a numeric mask keeps a numeric EditValue of its type, the text read in the
        /// culture it is shown in ("3" in a decimal field is 3m); text that is no such number leaves the value as it is.</summary>
        object TypedValue(string text)
        {
            TypeCode type = Type.GetTypeCode(EditValue?.GetType());
            // The mask only decides how the text is read back, and any character can still be
            // typed, whereas a DevExpress numeric mask rejects such keystrokes in the box.
            // Example: with EditValue 5m, the text "5x" throws a FormatException inside
            // ChangeType, 5m is returned, and the Equals check in EditValue leaves the value
            // unchanged.
            if (Properties.Mask.MaskType != MaskType.Numeric || type < TypeCode.SByte || type > TypeCode.Decimal) return text;
            try { return Convert.ChangeType(text, type, CultureInfo.CurrentCulture); }
            catch (Exception e) when (e is FormatException || e is OverflowException) { return EditValue; }
        }

        protected override RepositoryItem CreateProperties() => new RepositoryItemTextEdit();
        public new RepositoryItemTextEdit Properties => (RepositoryItemTextEdit)base.Properties;
        public MaskBox MaskBox => maskBox;
        public string ToolTip { get; set; }

        public override string Text
        {
            get { return maskBox == null ? base.Text : maskBox.Text; }
            set { if (maskBox == null) base.Text = value; else EditValue = value; }
        }

        protected override void UpdateDisplay()
        {
            maskBox.Text = Properties.FormatEditValue(EditValue);
        }

        internal override void ApplyProperties()
        {
            if (maskBox == null) return;
            maskBox.ReadOnly = Properties.ReadOnly || Properties.TextEditStyle != TextEditStyles.Standard;
            maskBox.CharacterCasing = Properties.CharacterCasing;
            if (Properties.Appearance.Options.UseBackColor) maskBox.BackColor = Properties.Appearance.BackColor;
            if (Properties.Appearance.Options.UseForeColor) maskBox.ForeColor = Properties.Appearance.ForeColor;
        }
    }

    public class MemoEdit : TextEdit
    {
        public MemoEdit() { maskBox.Multiline = true; maskBox.ScrollBars = ScrollBars.Vertical; }
        protected override RepositoryItem CreateProperties() => new RepositoryItemMemoEdit();
        public new RepositoryItemMemoEdit Properties => (RepositoryItemMemoEdit)base.Properties;
        public bool UseOptimizedRendering { get; set; }
    }

    public class ButtonEdit : TextEdit
    {
        readonly FlowLayoutPanel buttonPanel;

        public ButtonEdit()
        {
            buttonPanel = new FlowLayoutPanel { Dock = DockStyle.Right, AutoSize = true, WrapContents = false, Margin = Padding.Empty, Padding = Padding.Empty };
            Controls.Add(buttonPanel);
            Properties.Buttons.CollectionChanged += (s, e) => BuildButtons();
            BuildButtons();
        }

        protected override RepositoryItem CreateProperties() => new RepositoryItemButtonEdit();
        public new RepositoryItemButtonEdit Properties => (RepositoryItemButtonEdit)base.Properties;

        public event ButtonPressedEventHandler ButtonClick;

        public void PerformClick(EditorButton button) { OnClickButton(button); }

        protected virtual void OnClickButton(EditorButton button)
        {
            var e = new ButtonPressedEventArgs(button);
            button.RaiseClick();
            ButtonClick?.Invoke(this, e);
            Properties.RaiseButtonClick(this, e);
        }

        void BuildButtons()
        {
            if (buttonPanel == null) return;
            buttonPanel.Controls.Clear();
            foreach (EditorButton b in Properties.Buttons)
            {
                if (NativeDropDown && (b.Kind == ButtonPredefines.Combo || b.Kind == ButtonPredefines.DropDown)) continue;
                var button = b;
                var c = new Button { Width = 20, Height = 20, Margin = Padding.Empty, FlatStyle = FlatStyle.Flat, Visible = b.Visible, Enabled = b.Enabled, Image = b.Image, Text = b.Image == null ? ButtonText(b) : "" };
                c.Click += (s, e) => OnClickButton(button);
                button.Changed = () => { c.Visible = button.Visible; c.Enabled = button.Enabled; c.Image = button.Image; };
                buttonPanel.Controls.Add(c);
            }
        }

        /// <summary>True where the hosted WinForms control has its own drop-down button.</summary>
        internal virtual bool NativeDropDown => false;

        /// <summary>
        /// Text marks stand in for the arrow, cross and ellipsis images that DevExpress paints on
        /// its predefined buttons. Any other kind without a caption or image shows a blank button
        /// here.
        /// </summary>
        static string ButtonText(EditorButton b)
        {
            if (!string.IsNullOrEmpty(b.Caption)) return b.Caption;
            switch (b.Kind)
            {
                case ButtonPredefines.Combo: case ButtonPredefines.DropDown: return "v";
                case ButtonPredefines.Delete: case ButtonPredefines.Clear: return "x";
                case ButtonPredefines.Ellipsis: return "...";
                default: return "";
            }
        }
    }

    /// <summary>A button editor with a drop-down; the popup is a borderless form under the editor.</summary>
    public class PopupBaseEdit : ButtonEdit, IPopupControl
    {
        PopupBaseForm popupForm;

        protected override RepositoryItem CreateProperties() => new RepositoryItemPopupBase();
        public new RepositoryItemPopupBase Properties => (RepositoryItemPopupBase)base.Properties;

        public event CancelEventHandler QueryPopUp;
        public event EventHandler Popup;
        public event CloseUpEventHandler CloseUp;
        public event CancelEventHandler QueryCloseUp;

        public bool IsPopupOpen => popupForm != null && popupForm.Visible;
        public PopupBaseForm PopupForm => popupForm;
        Control IPopupControl.PopupWindow => popupForm ?? (popupForm = CreatePopupForm());

        protected virtual PopupBaseForm CreatePopupForm() => new PopupBaseForm(this);

        public virtual void ShowPopup()
        {
            var q = new CancelEventArgs();
            QueryPopUp?.Invoke(this, q);
            Properties.RaiseQueryPopUp(this, q);
            if (q.Cancel) return;
            if (popupForm == null) popupForm = CreatePopupForm();
            popupForm.FillPopup();
            popupForm.Bounds = CalcPopupFormBounds(popupForm.Size);
            popupForm.Show();
            Popup?.Invoke(this, EventArgs.Empty);
            Properties.RaisePopup(this, EventArgs.Empty);
        }

        public virtual void ClosePopup() { ClosePopup(true); }
        public void CancelPopup() { ClosePopup(false); }

        void ClosePopup(bool accept)
        {
            if (!IsPopupOpen) return;
            var q = new CancelEventArgs();
            // Only handlers attached to the editor are asked here, not the Properties object,
            // although the other popup events in this class go to both. In DevExpress the editor's
            // QueryCloseUp and Properties.QueryCloseUp are the same event, so handlers on the
            // repository item would be asked there.
            QueryCloseUp?.Invoke(this, q);
            if (q.Cancel) return;
            popupForm.Hide();
            var e = new CloseUpEventArgs(EditValue, accept);
            CloseUp?.Invoke(this, e);
            Properties.RaiseCloseUp(this, e);
            if (e.AcceptValue) EditValue = e.Value;
        }

        public Rectangle CalcPopupFormBounds(Size size)
        {
            // The popup always opens at the editor's lower left corner, with no check against the
            // screen edges, whereas DevExpress moves a popup that would not fit, for example above
            // the editor.
            var p = IsHandleCreated ? PointToScreen(new Point(0, Height)) : new Point(Left, Bottom);
            return new Rectangle(p, size);
        }

        protected override void OnClickButton(EditorButton button)
        {
            if (button.Kind == ButtonPredefines.Combo || button.Kind == ButtonPredefines.DropDown)
            {
                if (IsPopupOpen) ClosePopup(); else ShowPopup();
            }
            base.OnClickButton(button);
        }
    }

    public class PopupContainerControl : Panel { }

    public class PopupContainerEdit : PopupBaseEdit
    {
        protected override RepositoryItem CreateProperties() => new RepositoryItemPopupContainerEdit();
        public new RepositoryItemPopupContainerEdit Properties => (RepositoryItemPopupContainerEdit)base.Properties;
    }

    /// <summary>Shows Properties.DataSource rows in a drop-down list; EditValue is the ValueMember of the picked row.</summary>
    public class LookUpEditBase : PopupBaseEdit
    {
        protected override RepositoryItem CreateProperties() => new RepositoryItemLookUpEditBase();
        public new RepositoryItemLookUpEditBase Properties => (RepositoryItemLookUpEditBase)base.Properties;

        public object GetSelectedDataRow() => Properties.GetDataSourceRowByKeyValue(EditValue);
        public void RefreshEditValue() { ShowValue(); }

        protected override void UpdateDisplay()
        {
            var row = GetSelectedDataRow();
            maskBox.Text = row != null ? Convert.ToString(Properties.GetMember(row, Properties.DisplayMember)) : (EditValue == null ? Properties.NullText : "");
        }
    }

    public class LookUpEdit : LookUpEditBase
    {
        readonly ComboBox list;

        public LookUpEdit()
        {
            list = Host(new WheelComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Wheel = OnMouseWheel });
            maskBox.Visible = false;
            list.SelectedIndexChanged += (s, e) =>
            {
                if (updating || list.SelectedIndex < 0) return;
                var row = Properties.Rows().ElementAtOrDefault(list.SelectedIndex);
                SetValueFromUser(row == null ? null : Properties.GetMember(row, Properties.ValueMember));
            };
        }

        protected override RepositoryItem CreateProperties() => new RepositoryItemLookUpEdit();
        internal override bool NativeDropDown => true;
        public new RepositoryItemLookUpEdit Properties => (RepositoryItemLookUpEdit)base.Properties;

        /// <summary>The wheel over the list moves the selection by one row.</summary>
        protected override void OnMouseWheel(MouseEventArgs e)
        {
            base.OnMouseWheel(e);
            if (Properties.ReadOnly || list.Items.Count == 0 || e.Delta == 0) return;
            list.SelectedIndex = Math.Max(0, Math.Min(list.Items.Count - 1, list.SelectedIndex + (e.Delta > 0 ? -1 : 1)));
        }

        /// <summary>Hands the wheel to the editor, so a subclass decides whether it scrolls.</summary>
        class WheelComboBox : ComboBox
        {
            internal Action<MouseEventArgs> Wheel;

            protected override void OnMouseWheel(MouseEventArgs e)
            {
                if (e is HandledMouseEventArgs h) h.Handled = true;
                Wheel(e);
            }
        }

        internal override void ApplyProperties()
        {
            base.ApplyProperties();
            if (list == null) return;
            updating = true;
            try
            {
                list.Items.Clear();
                foreach (var row in Properties.Rows())
                    list.Items.Add(Convert.ToString(Properties.GetMember(row, Properties.DisplayMember)));
                list.Enabled = !Properties.ReadOnly;
            }
            finally { updating = false; }
            ShowValue();
        }

        protected override void UpdateDisplay()
        {
            base.UpdateDisplay();
            if (list == null) return;
            var row = GetSelectedDataRow();
            list.SelectedIndex = row == null ? -1 : Properties.Rows().ToList().IndexOf(row);
        }
    }

    public class ComboBoxEdit : PopupBaseEdit
    {
        readonly ComboBox list;

        public ComboBoxEdit()
        {
            list = Host(new ComboBox());
            maskBox.Visible = false;
            list.SelectedIndexChanged += (s, e) =>
            {
                if (updating) return;
                SetValueFromUser(list.SelectedItem);
                SelectedIndexChanged?.Invoke(this, EventArgs.Empty);
            };
            list.TextChanged += (s, e) => { if (list.DropDownStyle == ComboBoxStyle.DropDown && list.SelectedIndex < 0) SetValueFromUser(list.Text); };
        }

        protected override RepositoryItem CreateProperties() => new RepositoryItemComboBox();
        internal override bool NativeDropDown => true;
        public new RepositoryItemComboBox Properties => (RepositoryItemComboBox)base.Properties;

        public event EventHandler SelectedIndexChanged;

        public int SelectedIndex
        {
            get { return Properties.Items.IndexOf(EditValue); }
            set { EditValue = value >= 0 && value < Properties.Items.Count ? Properties.Items[value] : null; }
        }

        public object SelectedItem { get { return SelectedIndex >= 0 ? EditValue : null; } set { EditValue = value; } }

        protected override void OnEditValueChanged()
        {
            base.OnEditValueChanged();
            if (!updating && list != null) SelectedIndexChanged?.Invoke(this, EventArgs.Empty);
        }

        internal override void ApplyProperties()
        {
            base.ApplyProperties();
            if (list == null) return;
            updating = true;
            try
            {
                list.Items.Clear();
                foreach (var item in Properties.Items) list.Items.Add(item);
                list.DropDownStyle = Properties.TextEditStyle == TextEditStyles.Standard ? ComboBoxStyle.DropDown : ComboBoxStyle.DropDownList;
                list.Enabled = !Properties.ReadOnly;
            }
            finally { updating = false; }
            ShowValue();
        }

        protected override void UpdateDisplay()
        {
            base.UpdateDisplay();
            if (list == null) return;
            int i = Properties.Items.IndexOf(EditValue);
            list.SelectedIndex = i;
            if (i < 0 && list.DropDownStyle == ComboBoxStyle.DropDown) list.Text = Convert.ToString(EditValue);
        }
    }

    public class DateEdit : PopupBaseEdit
    {
        readonly DateTimePicker picker;

        public DateEdit()
        {
            picker = Host(new DateTimePicker { Format = DateTimePickerFormat.Short });
            maskBox.Visible = false;
            picker.ValueChanged += (s, e) => SetValueFromUser(picker.Value);
        }

        protected override RepositoryItem CreateProperties() => new RepositoryItemDateEdit();
        internal override bool NativeDropDown => true;
        public new RepositoryItemDateEdit Properties => (RepositoryItemDateEdit)base.Properties;

        public override object EditValue { get { return base.EditValue; } set { base.EditValue = value; } }

        public DateTime DateTime
        {
            get { return EditValue is DateTime d ? d : DateTime.MinValue; }
            set { EditValue = value; }
        }

        internal override void ApplyProperties()
        {
            base.ApplyProperties();
            if (picker == null) return;
            var mask = Properties.Mask.EditMask;
            if (!string.IsNullOrEmpty(mask)) { picker.Format = DateTimePickerFormat.Custom; picker.CustomFormat = mask; }
            else picker.Format = DateTimePickerFormat.Short;
            picker.Enabled = !Properties.ReadOnly;
        }

        protected override void UpdateDisplay()
        {
            base.UpdateDisplay();
            if (picker == null) return;
            ApplyProperties();
            if (EditValue is DateTime d && d >= picker.MinDate && d <= picker.MaxDate) picker.Value = d;
            // No date: the picker shows an empty box.
            else if (EditValue == null || EditValue == DBNull.Value) { picker.Format = DateTimePickerFormat.Custom; picker.CustomFormat = " "; }
        }
    }

    public class TimeEdit : ButtonEdit
    {
        readonly DateTimePicker picker;

        public TimeEdit()
        {
            picker = Host(new DateTimePicker { Format = DateTimePickerFormat.Time, ShowUpDown = true });
            maskBox.Visible = false;
            picker.ValueChanged += (s, e) => SetValueFromUser(picker.Value);
        }

        protected override RepositoryItem CreateProperties() => new RepositoryItemTimeEdit();
        public new RepositoryItemTimeEdit Properties => (RepositoryItemTimeEdit)base.Properties;

        protected override void UpdateDisplay()
        {
            base.UpdateDisplay();
            if (picker == null) return;
            if (EditValue is DateTime d && d >= picker.MinDate && d <= picker.MaxDate) picker.Value = d;
            else if (EditValue is TimeSpan t) picker.Value = DateTime.Today + t;
        }
    }

    public class SpinEdit : ButtonEdit
    {
        readonly NumericUpDown spin;

        public SpinEdit()
        {
            spin = Host(new NumericUpDown { Minimum = decimal.MinValue, Maximum = decimal.MaxValue });
            maskBox.Visible = false;
            spin.ValueChanged += (s, e) => SetValueFromUser(spin.Value);
            base.EditValue = 0m;
        }

        protected override RepositoryItem CreateProperties() => new RepositoryItemSpinEdit();
        public new RepositoryItemSpinEdit Properties => (RepositoryItemSpinEdit)base.Properties;

        public decimal Value { get { return EditValue == null ? 0m : Convert.ToDecimal(EditValue); } set { EditValue = value; } }

        internal override void ApplyProperties()
        {
            base.ApplyProperties();
            if (spin == null) return;
            spin.Minimum = Properties.MinValue == 0 && Properties.MaxValue == 0 ? decimal.MinValue : Properties.MinValue;
            spin.Maximum = Properties.MinValue == 0 && Properties.MaxValue == 0 ? decimal.MaxValue : Properties.MaxValue;
            spin.DecimalPlaces = Properties.IsFloatValue ? 2 : 0;
            spin.ReadOnly = Properties.ReadOnly;
        }

        protected override void UpdateDisplay()
        {
            base.UpdateDisplay();
            if (spin == null) return;
            var v = Value;
            spin.Value = Math.Max(spin.Minimum, Math.Min(spin.Maximum, v));
        }
    }

    public class CheckEdit : BaseEdit
    {
        readonly CheckBox box;

        public CheckEdit()
        {
            box = Host(new CheckBox());
            box.CheckStateChanged += (s, e) =>
            {
                if (updating) return;
                SetValueFromUser(box.CheckState == CheckState.Indeterminate ? null : (object)box.Checked);
            };
            base.EditValue = false;
        }

        protected override RepositoryItem CreateProperties() => new RepositoryItemCheckEdit();
        public new RepositoryItemCheckEdit Properties => (RepositoryItemCheckEdit)base.Properties;

        public event EventHandler CheckedChanged;

        public bool Checked { get { return EditValue is bool b && b; } set { EditValue = value; } }

        public CheckState CheckState
        {
            get { return EditValue == null || EditValue == DBNull.Value ? CheckState.Indeterminate : (Checked ? CheckState.Checked : CheckState.Unchecked); }
            set { EditValue = value == CheckState.Indeterminate ? null : (object)(value == CheckState.Checked); }
        }

        public override string Text { get { return Properties.Caption; } set { Properties.Caption = value; } }

        protected override void OnEditValueChanged()
        {
            base.OnEditValueChanged();
            CheckedChanged?.Invoke(this, EventArgs.Empty);
        }

        internal override void ApplyProperties()
        {
            if (box == null) return;
            box.Text = Properties.Caption;
            box.AutoCheck = !Properties.ReadOnly;
            box.ThreeState = Properties.AllowGrayed;
        }

        protected override void UpdateDisplay()
        {
            if (box != null) box.CheckState = CheckState;
        }
    }

    public class RadioGroup : BaseEdit
    {
        readonly FlowLayoutPanel panel;

        public RadioGroup()
        {
            panel = Host(new FlowLayoutPanel());
            Properties.Items.CollectionChanged += (s, e) => ApplyProperties();
        }

        protected override RepositoryItem CreateProperties() => new RepositoryItemRadioGroup();
        public new RepositoryItemRadioGroup Properties => (RepositoryItemRadioGroup)base.Properties;

        int SelectedIndex => Properties.Items.FindIndex(i => Equals(i.Value, EditValue));

        internal override void ApplyProperties()
        {
            if (panel == null) return;
            panel.Controls.Clear();
            foreach (var item in Properties.Items)
            {
                var it = item;
                var rb = new RadioButton { Text = it.Description, AutoSize = true, Enabled = it.Enabled && !Properties.ReadOnly };
                rb.CheckedChanged += (s, e) => { if (rb.Checked) SetValueFromUser(it.Value); };
                panel.Controls.Add(rb);
            }
            ShowValue();
        }

        protected override void UpdateDisplay()
        {
            if (panel == null) return;
            int i = SelectedIndex;
            for (int k = 0; k < panel.Controls.Count; k++) ((RadioButton)panel.Controls[k]).Checked = k == i;
        }
    }

    public class ProgressBarControl : BaseEdit
    {
        readonly ProgressBar bar;
        public ProgressBarControl() { bar = Host(new ProgressBar()); }
        protected override RepositoryItem CreateProperties() => new RepositoryItemProgressBar();
        public new RepositoryItemProgressBar Properties => (RepositoryItemProgressBar)base.Properties;

        internal override void ApplyProperties()
        {
            if (bar == null) return;
            bar.Minimum = Properties.Minimum;
            bar.Maximum = Properties.Maximum;
        }

        protected override void UpdateDisplay()
        {
            if (bar != null) bar.Value = Math.Max(bar.Minimum, Math.Min(bar.Maximum, EditValue == null ? 0 : Convert.ToInt32(EditValue)));
        }
    }

    /// <summary>A lookup whose drop-down is a grid view (Properties.PopupView) over Properties.DataSource.</summary>
    public class GridLookUpEditBase : LookUpEditBase
    {
        public string AutoSearchText => maskBox.Text;

        public GridLookUpEditBase()
        {
            maskBox.TextChanged += (s, e) =>
            {
                var view = Properties.PopupView as DevExpress.XtraGrid.Views.Grid.GridView;
                if (view != null) view.FindFilterText = maskBox.Text;
            };
        }

        protected override RepositoryItem CreateProperties() => new RepositoryItemGridLookUpEdit();
        public new RepositoryItemGridLookUpEditBase Properties => (RepositoryItemGridLookUpEditBase)base.Properties;

        protected virtual void OnMaskBox_ValueChanging(object sender, ChangingEventArgs e) { }

        protected override PopupBaseForm CreatePopupForm() => new PopupGridLookUpEditForm(this);
    }

    public class GridLookUpEdit : GridLookUpEditBase
    {
        protected override RepositoryItem CreateProperties() => new RepositoryItemGridLookUpEdit();
        public new RepositoryItemGridLookUpEdit Properties => (RepositoryItemGridLookUpEdit)base.Properties;
    }

    public class SearchLookUpEdit : GridLookUpEditBase
    {
        protected override RepositoryItem CreateProperties() => new RepositoryItemSearchLookUpEdit();
        public new RepositoryItemSearchLookUpEdit Properties => (RepositoryItemSearchLookUpEdit)base.Properties;
        protected override PopupBaseForm CreatePopupForm() => new PopupSearchLookUpEditForm(this);
        public PopupBaseForm GetPopupEditForm() => (PopupBaseForm)((IPopupControl)this).PopupWindow;
    }

    /// <summary>A drop-down of check boxes over Properties.DataSource rows; EditValue is the list of checked values.</summary>
    public class CheckedComboBoxEdit : PopupBaseEdit
    {
        protected override RepositoryItem CreateProperties() => new RepositoryItemCheckedComboBoxEdit();
        public new RepositoryItemCheckedComboBoxEdit Properties => (RepositoryItemCheckedComboBoxEdit)base.Properties;

        public CheckedComboBoxEdit() { maskBox.ReadOnly = true; }

        /// <summary>Any list set is kept as a list of objects.</summary>
        public override object EditValue
        {
            get { return base.EditValue; }
            // The checked values are kept as a list here. A DevExpress CheckedComboBoxEdit by
            // default keeps a single string of values joined by SeparatorChar. A string set here
            // is not split: it is stored as it is and read back by CheckedValues one character at
            // a time.
            set { base.EditValue = value is IEnumerable e && !(value is string) && !(value is List<object>) ? e.Cast<object>().ToList() : value; }
        }

        internal List<object> CheckedValues => (EditValue as IEnumerable)?.Cast<object>().ToList() ?? new List<object>();

        public void RefreshEditValue() { ShowValue(); }

        protected override void UpdateDisplay()
        {
            var names = Properties.Rows().Where(r => CheckedValues.Any(v => Equals(v, Properties.GetMember(r, Properties.ValueMember))))
                .Select(r => Convert.ToString(Properties.GetMember(r, Properties.DisplayMember))).ToList();
            maskBox.Text = names.Count == 0 ? Properties.NullText : string.Join(Properties.SeparatorChar + " ", names);
        }

        internal override void ApplyProperties() { base.ApplyProperties(); if (maskBox != null) { maskBox.ReadOnly = true; ShowValue(); } }

        protected override PopupBaseForm CreatePopupForm() => new PopupCheckedForm(this);

        class PopupCheckedForm : PopupBaseForm
        {
            readonly CheckedListBox list = new CheckedListBox { Dock = DockStyle.Fill, CheckOnClick = true };
            bool filling;

            public PopupCheckedForm(CheckedComboBoxEdit edit) : base(edit)
            {
                Controls.Add(list);
                list.ItemCheck += (s, e) =>
                {
                    if (filling) return;
                    var p = edit.Properties;
                    var rows = p.Rows().ToList();
                    var values = new List<object>();
                    for (int i = 0; i < rows.Count; i++)
                    {
                        bool on = i == e.Index ? e.NewValue == CheckState.Checked : list.GetItemChecked(i);
                        if (on) values.Add(p.GetMember(rows[i], p.ValueMember));
                    }
                    edit.EditValue = values;
                };
                Deactivate += (s, e) => edit.ClosePopup();
            }

            internal override void FillPopup()
            {
                var edit = (CheckedComboBoxEdit)OwnerEdit;
                var p = edit.Properties;
                filling = true;
                list.Items.Clear();
                foreach (var r in p.Rows())
                    list.Items.Add(Convert.ToString(p.GetMember(r, p.DisplayMember)), edit.CheckedValues.Any(v => Equals(v, p.GetMember(r, p.ValueMember))));
                filling = false;
                Height = Math.Min(Math.Max(list.Items.Count, 1), 10) * list.ItemHeight + 8;
            }
        }
    }

    public class ListBoxControl : ListBox, ISupportInitialize
    {
        void ISupportInitialize.BeginInit() { }
        void ISupportInitialize.EndInit() { }

        public AppearanceObject Appearance { get; } = new AppearanceObject();
        public int ItemCount => Items.Count;
        public DefaultBoolean ShowToolTipForTrimmedText { get; set; }
        public void MakeItemVisible(int index) { if (index >= 0 && index < Items.Count) TopIndex = index; }

        public BaseListBoxViewInfo GetViewInfo()
        {
            int width = 0;
            using (var g = CreateGraphics())
                foreach (var item in Items) width = Math.Max(width, (int)Math.Ceiling(g.MeasureString(GetItemText(item), Font).Width));
            return new BaseListBoxViewInfo { BestColumnWidth = width, ItemHeight = ItemHeight };
        }
    }
}

namespace DevExpress.XtraEditors.Popup
{
    using DevExpress.XtraEditors;

    public class PopupBaseForm : Form
    {
        public PopupBaseForm(PopupBaseEdit ownerEdit)
        {
            OwnerEdit = ownerEdit;
            FormBorderStyle = FormBorderStyle.None;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.Manual;
            Size = new Size(Math.Max(ownerEdit.Width, 150), 200);
        }

        public PopupBaseEdit OwnerEdit { get; }

        /// <summary>Puts the editor's popup content into the form before it shows.</summary>
        internal virtual void FillPopup()
        {
            var control = (OwnerEdit.Properties as DevExpress.XtraEditors.Repository.RepositoryItemPopupContainerEdit)?.PopupControl;
            if (control != null && control.Parent != this)
            {
                control.Dock = DockStyle.Fill;
                Controls.Add(control);
                Size = new Size(Math.Max(OwnerEdit.Width, control.Width), control.Height);
            }
        }
    }

    public class PopupGridLookUpEditForm : PopupBaseForm
    {
        public PopupGridLookUpEditForm(GridLookUpEditBase ownerEdit) : base(ownerEdit) { }

        public new GridLookUpEditBase OwnerEdit => (GridLookUpEditBase)base.OwnerEdit;

        internal override void FillPopup()
        {
            var grid = OwnerEdit.Properties.PopupGrid;
            if (grid.Parent == null)
            {
                Host(grid);
                grid.Grid.CellDoubleClick += (s, e) =>
                {
                    var row = OwnerEdit.Properties.PopupView?.GetFocusedRow();
                    if (row != null) OwnerEdit.EditValue = OwnerEdit.Properties.GetMember(row, OwnerEdit.Properties.ValueMember);
                    OwnerEdit.ClosePopup();
                };
            }
            OwnerEdit.Properties.PopupView.RefreshData();
        }

        internal virtual void Host(Control grid) { Controls.Add(grid); }
    }

    public class PopupSearchLookUpEditForm : PopupGridLookUpEditForm
    {
        readonly DevExpress.XtraGrid.Editors.SearchEditLookUpPopup popup = new DevExpress.XtraGrid.Editors.SearchEditLookUpPopup();

        public PopupSearchLookUpEditForm(SearchLookUpEdit ownerEdit) : base(ownerEdit)
        {
            popup.Dock = DockStyle.Fill;
            Controls.Add(popup);
            FindEdit.TextChanged += (s, e) =>
            {
                var view = OwnerEdit.Properties.PopupView as DevExpress.XtraGrid.Views.Grid.GridView;
                if (view != null) view.FindFilterText = FindEdit.Text;
            };
        }

        public new SearchLookUpEdit OwnerEdit => (SearchLookUpEdit)base.OwnerEdit;

        protected TextEdit FindEdit => popup.FindEdit;

        internal override void Host(Control grid) { ((DevExpress.XtraLayout.LayoutControlItem)popup.Layout.Root.Items[0]).Control = grid; }
    }
}

namespace DevExpress.XtraGrid.Editors
{
    using DevExpress.XtraEditors;
    using DevExpress.XtraLayout;

    /// <summary>The find box, find button and grid of a search lookup's popup, placed by a layout control.</summary>
    public class SearchEditLookUpPopup : UserControl
    {
        internal readonly LayoutControl Layout = new LayoutControl { Dock = DockStyle.Fill };
        internal readonly TextEdit FindEdit = new TextEdit { Name = "teFind" };

        public SearchEditLookUpPopup()
        {
            var find = new SimpleButton { Name = "btFind", Text = "Find" };
            Controls.Add(Layout);
            var gridItem = Layout.Root.AddItem("", null);
            gridItem.Size = new Size(200, 150);
            gridItem.Location = new Point(0, 26);
            Layout.Root.Add(new EmptySpaceItem { Location = new Point(0, 176), Size = new Size(200, 1) });
            var findGroup = Layout.Root.AddGroup();
            findGroup.Location = new Point(0, 0);
            findGroup.Size = new Size(200, 26);
            var findItem = findGroup.AddItem("", FindEdit);
            findItem.Size = new Size(150, 26);
            var buttonItem = findGroup.AddItem("", find);
            buttonItem.Location = new Point(150, 0);
            buttonItem.Size = new Size(50, 26);
        }
    }
}

namespace DevExpress.XtraEditors.Registrator
{
    public enum EditImageIndexes { TextEdit, ButtonEdit, SpinEdit, DateEdit }

    public class EditorClassInfo
    {
        public EditorClassInfo(string name, Type editorType, Type propertiesType, Type viewInfoType, object painter, bool designTimeVisible, EditImageIndexes imageIndex)
        {
            // Only the name and the editor and properties types are kept. The view-info type,
            // painter, design-time flag and image index are dropped, where the DevExpress
            // registration stores them for painting and the designer.
            Name = name; EditorType = editorType; PropertiesType = propertiesType;
        }
        public string Name { get; }
        public Type EditorType { get; }
        public Type PropertiesType { get; }
    }

    public class EditorClassInfoCollection : List<EditorClassInfo>
    {
        public EditorClassInfo this[string name] => this.FirstOrDefault(e => e.Name == name);
        public new void Add(EditorClassInfo info) { if (this[info.Name] == null) base.Add(info); }
    }

    public class EditorRegistrationInfo
    {
        public static EditorRegistrationInfo Default { get; } = new EditorRegistrationInfo();
        public EditorClassInfoCollection Editors { get; } = new EditorClassInfoCollection();
    }
}

namespace DevExpress.XtraEditors.ViewInfo
{
    public class BaseListBoxViewInfo
    {
        public int BestColumnWidth { get; set; }
        public int ItemHeight { get; set; }
    }

    public class EditorButtonObjectInfoArgs
    {
        public DevExpress.Utils.Drawing.ObjectState State { get; set; }
    }

    public class ButtonEditViewInfo
    {
        public ButtonEditViewInfo() : this(1) { }
        public ButtonEditViewInfo(int buttons) { for (int i = 0; i < buttons; i++) RightButtons.Add(new EditorButtonObjectInfoArgs()); }
        public List<EditorButtonObjectInfoArgs> RightButtons { get; } = new List<EditorButtonObjectInfoArgs>();
    }

    public class DateEditViewInfo : ButtonEditViewInfo { }

    public class ButtonInfoArgs
    {
        public bool DrawFocusRectangle { get; set; } = true;
    }

    public class BaseButtonViewInfo
    {
        public ButtonInfoArgs ButtonInfo { get; } = new ButtonInfoArgs();
    }
}

namespace DevExpress.XtraEditors.Drawing
{
    using DevExpress.XtraEditors.ViewInfo;

    public class ControlGraphicsInfoArgs
    {
        public ControlGraphicsInfoArgs(object viewInfo) { ViewInfo = viewInfo; }
        public object ViewInfo { get; }
    }

    /// <summary>Painters are hooks only: the WinForms controls draw themselves.</summary>
    public class BaseControlPainter
    {
        public virtual void Draw(ControlGraphicsInfoArgs info) { DrawContent(info); }
        protected virtual void DrawContent(ControlGraphicsInfoArgs info) { }
    }

    public class BaseButtonPainter : BaseControlPainter { }

    public class ButtonEditPainter : BaseControlPainter
    {
        protected virtual void DrawButton(ButtonEditViewInfo viewInfo, EditorButtonObjectInfoArgs info) { }
    }
}

namespace DevExpress.XtraEditors.Mask
{
    public enum MaskType { None, DateTime, DateTimeAdvancingCaret, Numeric, RegEx, Regular, Simple, Custom }
}
