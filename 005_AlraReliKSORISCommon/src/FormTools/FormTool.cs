/*
 * Builds DevExpress layout forms from an XML description and reads and writes the values of the
 * generated editors. LoadFromXML turns `grupa`/`element` nodes into FormGroup and FormElement
 * objects. Each field's editor type comes from FieldTypes, which must be filled first. Generate
 * clears LC, creates a new DXValidationProvider, and has each visible group build its layout
 * group. Each element then creates its editor, named "Control_" plus the field name, and registers
 * its validation rule on the form's provider. The getters, setters and validation rules find
 * editors by that name. Validation results tint editor backgrounds.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Xml.Linq;
using System.Windows.Forms;
using System.Drawing;
using DevExpress.XtraLayout;
using DevExpress.XtraEditors;
using DevExpress.Utils;
using DevExpress.XtraEditors.DXErrorProvider;
using System.ComponentModel.DataAnnotations;
using AlraRel.DevExpressTools.ComboBox;
using AlraRel.Tools.Validators;
using System.Runtime.InteropServices;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraLayout.Utils;
using DevExpress.XtraEditors.Mask;
using AlraRel.iKSORIS.Common;
using AlraRel.iKSORIS.Common.Exceptions;

namespace AlraRel.iKSORIS.Common.FormTools
{
    /// <summary>
    /// Holds the ordered groups of a form and the LayoutControl they are rendered into. Elements
    /// reach the form through element, then group, then form links, to read ReadOnly and
    /// ValidationProvider.
    /// </summary>
    public class FormTool
    {
        /// <summary>
        /// Win32 call that stops redrawing of the given window; EndUpdate passes IntPtr.Zero to
        /// release the lock again.
        /// </summary>
        [DllImport("user32.dll")]
        private static extern bool LockWindowUpdate(IntPtr hWndLock);

        /// <summary>
        /// Light red (255, 204, 204) applied by ValidationFailed to a failing editor;
        /// ValidationSucceeded resets it to the default colour.
        /// </summary>
        public static Color ValidateErrorColor
        {
            get
            {
                return Color.FromArgb(255, 204, 204);
            }
        }
    
        /// <summary>
        /// Keys are field names as returned by GetFieldName (lower-case by default). LoadFromXML
        /// rejects any element whose name is missing here, so this map must be filled before
        /// loading.
        /// </summary>
        public Dictionary<string, ElementTypeEnum> FieldTypes = new Dictionary<string, ElementTypeEnum>();
        /// <summary>
        /// Group order here is the vertical order Generate adds them in; LoadFromXML replaces the
        /// whole list.
        /// </summary>
        public List<FormGroup> Groups = new List<FormGroup>();
        /// <summary>
        /// Generate and all value getters and setters dereference this without a null check; only
        /// BeginUpdate and EndUpdate tolerate null.
        /// </summary>
        public LayoutControl LC { get; set; }

        /// <summary>
        /// Null until the first Generate; while null, Validate returns true and ValidationWarnings
        /// returns an empty list.
        /// </summary>
        public DXValidationProvider ValidationProvider { get; private set; }

        public FormTool()
        {
           
        }

        /// <summary>
        /// The form type decides ReadOnly and therefore whether generated editors accept input.
        /// </summary>
        public FormTool(FormTypeEnum typ)
        {
            FormType = typ;
        }

        /// <summary>
        /// With the parameterless constructor this keeps the enum's default value.
        /// </summary>
        protected   FormTypeEnum FormType { get; set; }

        /// <summary>
        /// True only for DETAILS forms. In that case AddElement makes editors read-only and
        /// disables other controls such as buttons.
        /// </summary>
        public bool ReadOnly
        {
            get
            { 
                return FormType == FormTypeEnum.DETAILS;
            }
        }

        /// <summary>
        /// XElement.Parse runs before the overload's try block, so malformed XML surfaces as the
        /// parser's own exception, not as iKsorisException.
        /// </summary>
        public void LoadFromXML(string xml)
        {
            XElement root = XElement.Parse(xml);
            this.LoadFromXML(root);
        }

        /// <summary>
        /// Trace: `&lt;element name="Email" width="200" newrow="0"/&gt;` gives Name "email", Width
        /// 200, NewRow false, Height 0, ValidationStatus 2, Visible true, Required false. Any
        /// exception during the walk, including an unknown field, is rewrapped below.
        /// </summary>
        public virtual void LoadFromXML(System.Xml.Linq.XElement rootElement)
        {

            try
            {
                // Starts from an empty list, so a second call replaces rather than appends. If
                // loading throws midway, Groups keeps the groups added so far.
                this.Groups = new List<FormGroup>();
                foreach (var xe in rootElement.Elements("grupa"))
                {
                    FormGroup G = new FormGroup();
                    // No default is given, so a group without a name attribute gets null and
                    // ToLower throws, which the catch below rewraps.
                    G.GroupName = this.GetStringAttr(xe, "name").ToLower();
                    G.Label = this.GetStringAttr(xe, "label", "");
                    G.AllowColapse = GetBoolAttr(xe, "allowcollapse");
                    G.Expanded = GetBoolAttr(xe, "expanded");
                    G.Visible = GetBoolAttr(xe, "visible", true);
                    foreach (System.Xml.Linq.XElement xel in xe.Elements("element"))
                    {
                        FormElement FE = new FormElement();
                        // A missing name attribute passes null to GetFieldName, whose default
                        // version throws on it.
                        FE.Name = GetFieldName( GetStringAttr(xel, "name"));
                        if (!this.FieldTypes.ContainsKey(FE.Name))
                        {
                            // A single unknown field aborts the whole load.
                            throw new iKsorisException($"Nieznane pole {FE.Name}");
                        }
                        FE.Typ = FieldTypes[FE.Name];
                        FE.Label = GetStringAttr(xel, "label", "");
                        FE.NewRow = GetBoolAttr(xel, "newrow", true);
                        FE.Width = GetIntAttr(xel, "width");
                        FE.Height = GetIntAttr(xel, "height");
                        FE.Hint = GetStringAttr(xel, "hint", "");
                        FE.Mask = GetStringAttr(xel, "mask", "");
                        FE.Alt = GetStringAttr(xel, "alt" , "");
                        FE.Visible = GetBoolAttr(xel, "visible", true);
                        FE.ValidationType = GetStringAttr(xel,"validationtype", "");
                        // Default 2 matches the FormElement constructor. Any other number makes
                        // format failures from e-mail, PESEL and NIP rules warnings instead of
                        // critical errors.
                        FE.ValidationStatus = GetIntAttr(xel, "validationstatus", 2);
                        FE.Required = this.GetBoolAttr(xel, "required");
                        // AddElement and AddGroup set the Parent links that FormElement.AddElement
                        // later follows to the form.
                        G.AddElement(FE);
                    }
                    this.AddGroup(G);

                }
            }
            catch (Exception ex)
            {
                // The inner exception is kept, and its message is passed along separately.
                throw new iKsorisException("Błąd w ustawieniach XML", ex.Message, ex);
            }
        }


        /// <summary>
        /// Adding through here, not through Groups.Add, sets the Parent link that generated
        /// elements need.
        /// </summary>
        public void AddGroup(FormGroup fg)
        {
            this.Groups.Add(fg);
            fg.Parent = this;
        }

        /// <summary>
        /// Same as AddGroup but at a position, which changes where the group appears in the
        /// generated layout.
        /// </summary>
        public void InsertGroup( int index, FormGroup fg)
        {
            this.Groups.Insert(index, fg);
            fg.Parent = this;
        }

        protected bool XML_AttrExists(XElement node, string attName)
        {
            return node.Attribute(attName) != null;
        }

        protected string GetStringAttr(XElement node, string attName, string def = null)
        {
            XAttribute att = node.Attribute(attName);
            if (att == null)
            {
                return def;
            }
            return att.Value;
        }

        /// <summary>
        /// Only the exact text "1" is true; the default is used only when the attribute is absent.
        /// For example, `visible="true"` parses as false and hides the group.
        /// </summary>
        protected bool GetBoolAttr(XElement node, string attName, bool def = false)
        {
            XAttribute att = node.Attribute(attName);
            if (att == null)
            {
                return def;
            }
            return att.Value == "1";
        }

        /// <summary>
        /// int.TryParse writes 0 into v on failure, so unparsable text gives 0, not def. For
        /// example, `validationstatus="x"` gives 0, which then turns format errors into warnings.
        /// </summary>
        protected int GetIntAttr(XElement node, string attName, int def = 0)
        {
            XAttribute att = node.Attribute(attName);
            if (att == null)
            {
                return def;
            }
            int v = def;
            int.TryParse(att.Value, out v);
            return v;
        }

        /// <summary>
        /// AddElement names every control "Control_" plus the element name, so callers must pass
        /// the name in the form GetFieldName produced.
        /// </summary>
        public bool ContainsControl(string name)
        {
            Control C = LC.GetControlByName($"Control_{name}");
            return C != null;
        }

        public Control GetControl(string name)
        {
            return LC.GetControlByName($"Control_{name}");
        }

        /// <summary>
        /// Returns the layout item hosting the named control, or null when the form has no such
        /// control.
        /// </summary>
        public LayoutItem GetItem(string name)
        {
            if (this.ContainsControl(name))
            {
                return LC.GetItemByControl(this.GetControl(name));
            }
            return null;
        }

        /// <summary>
        /// GenerateGroup names groups "Group_" plus GroupName. The as-cast gives null when no such
        /// item exists or it is not a group.
        /// </summary>
        public LayoutControlGroup GetGroup(string name)
        {
            return this.LC.Items.FindByName($"Group_{name}") as LayoutControlGroup;
        }

        /// <summary>
        /// Returns def only when the control is missing. Any other control goes through a TextEdit
        /// cast; memo, button and date editors derive from TextEdit.
        /// </summary>
        public string GetStringValue(string name, string def = null)
        {
            Control E = LC.GetControlByName($"Control_{name}");
            if (E == null)
            {
                return def;
            }
            return (E as TextEdit).Text;
        }

        /// <summary>
        /// The as-cast folds both a missing control and a non-CheckEdit control into returning def.
        /// </summary>
        public bool GetBoolValue(string name, bool def)
        {
            CheckEdit E = LC.GetControlByName($"Control_{name}") as CheckEdit;
            if (E == null)
            {
                return def;
            }
            return E.Checked;
        }

        /// <summary>
        /// A missing control yields def, but an existing editor with no value yields null even when
        /// def is given.
        /// </summary>
        public DateTime? GetDateValue(string name, DateTime? def = null)
        {
            DevExpress.XtraEditors.DateEdit E = LC.GetControlByName($"Control_{name}") as DateEdit;
            if (E == null)
            {
                return def;
            }
            if (E.EditValue == null)
            {
                return null;
            }
            return E.DateTime;
        }
        

        /// <summary>
        /// def covers both a missing control and a combo with nothing selected.
        /// </summary>
        public object GetComboValue(string name, object def = null)
        {
            Control V = LC.GetControlByName($"Control_{name}");
            if (V == null) return def;
            if ((V as DevBindableComboBox).SelectedValue == null)
            {
                return def;
            }
            return (V as DevBindableComboBox).SelectedValue;
        }

        /// <summary>
        /// Normalises the selection to a List&lt;int&gt;. A List&lt;object&gt; is unboxed element
        /// by element by Cast&lt;int&gt;, so each item must be a boxed int. No value or no data
        /// source returns def.
        /// </summary>
        public object GetMultiComboValue(string name, object def = null)
        {
            Control V = LC.GetControlByName($"Control_{name}");
            if (V == null) return def;
            if ((V as DevBindableMultiComboBox).EditValue == null)
            {
                return def;
            }
            if ((V as DevBindableMultiComboBox).DataSource == null)
            {
                return def;
            }
            var E = (V as DevBindableMultiComboBox).EditValue;
            if (E is List<int>)
            {
                return E as List<int>;
            }
            return (E as List<object>).Cast<int>().ToList();
        }

        /// <summary>
        /// This and the other setters silently do nothing when the control does not exist.
        /// </summary>
        public void SetStringValue(string name, string val)
        {
            Control E = LC.GetControlByName($"Control_{name}");
            if (E == null)
            {
                return;
            }
            (E as TextEdit).Text = val;
        }

        public void SetBoolValue(string name, bool val)
        {
            CheckEdit E = LC.GetControlByName($"Control_{name}") as CheckEdit;
            if (E == null)
            {
                return;
            }
            E.Checked = val;
        }

        public void SetDateValue(string name, DateTime? val)
        {
            DevExpress.XtraEditors.DateEdit E = LC.GetControlByName($"Control_{name}") as DateEdit;
            if (E == null)
            {
                return;
            }
            // A null date clears the editor so it shows its null prompt again.
            if (!val.HasValue)
            {
                E.EditValue = null;
                return;
            }
            E.EditValue = val;
        }

        /// <summary>
        /// Both operands are object, so == compares references; an equal but separately boxed value
        /// skips this branch and is assigned as SelectedValue directly. Null or EmptyValue selects
        /// the empty entry when enabled, otherwise index 0.
        /// </summary>
        public void SetComboValue(string name, object val)
        {
            Control E = LC.GetControlByName($"Control_{name}");
            if (E == null)
            {
                return;
            }
            if (val == null || val == (E as DevBindableComboBox).EmptyValue)
            {
                if ((E as DevBindableComboBox).EnableEmptyValue)
                {
                    (E as DevBindableComboBox).SelectedValue = (E as DevBindableComboBox).EmptyValue;
                }
                else
                {
                    (E as DevBindableComboBox).SelectedIndex = 0;
                }

            }
            else
            {
                (E as DevBindableComboBox).SelectedValue = val;
            };
        }

        /// <summary>
        /// Null clears the selection through an empty SelectedItems list. Either way
        /// RefreshEditValue is called afterwards so the editor reflects the new state.
        /// </summary>
        public void SetMultiComboValue(string name, object val)
        {
            Control E = LC.GetControlByName($"Control_{name}");
            if (E == null)
            {
                return;
            }
            if (val == null)
            {
                (E as DevBindableMultiComboBox).SelectedItems = new List<object>() { };
                
            }
            else
            {
                (E as DevBindableMultiComboBox).EditValue = val;
            }
            (E as DevBindableMultiComboBox).RefreshEditValue();
        }

        /// <summary>
        /// Calls nest: only the outermost BeginUpdate suspends layout and locks redraw. For
        /// example, Begin, Begin, End, End calls LC.BeginUpdate once and releases only on the last
        /// End.
        /// </summary>
        public void BeginUpdate()
        {
            if (this.LC == null)
            {
                return;
            }
            if (this._BeginUpdateCounter == 0)
            {
                this.LC.BeginUpdate();
                LockWindowUpdate(this.LC.Handle);
            }
            this._BeginUpdateCounter++;
        }

        /// <summary>
        /// Extra EndUpdate calls at count zero are ignored, so the counter never goes negative.
        /// </summary>
        public void EndUpdate()
        {
            if (this.LC == null)
            {
                return;
            }
            if (_BeginUpdateCounter > 0)
            {
                _BeginUpdateCounter--;
                if (this._BeginUpdateCounter == 0)
                {
                    this.LC.EndUpdate();
                    LockWindowUpdate(IntPtr.Zero);
                }
            }
        }

        /// <summary>
        /// Number of BeginUpdate calls not yet matched by EndUpdate.
        /// </summary>
        private int _BeginUpdateCounter = 0;

        /// <summary>
        /// Overridable mapping from XML names to FieldTypes keys and control names. The default
        /// lower-cases, so "Email" and "EMAIL" both become "email".
        /// </summary>
        public virtual string GetFieldName(string xmlName)
        {
            return xmlName.ToLower();
        }

        /// <summary>
        /// The order matters: the provider must exist before groups are generated, because each
        /// element registers its rules on it while being built.
        /// </summary>
        public void Generate()
        {
            try
            {
                this.BeginUpdate();
                this.LC.Clear(true, true);
                if (this.ValidationProvider != null)
                {
                    // Disposing the previous provider drops the rules tied to the controls removed
                    // by Clear.
                    this.ValidationProvider.Dispose();
                }
                this.ValidationProvider = new DXValidationProvider();
                this.ValidationProvider.ValidationFailed += ValidationProvider_ValidationFailed;
                this.ValidationProvider.ValidationSucceeded += ValidationProvider_ValidationSucceeded;
                // Hidden groups are never generated, so their controls do not exist and getters
                // return defaults for their fields.
                foreach (var FG in Groups.Where(g => g.Visible))
                {
                    var LCG = FG.GenerateGroup();
                    this.LC.Root.Add(LCG);
                }
                // Added after the last group, with a custom minimum height of 1 pixel.
                var emptySpaceItem = new EmptySpaceItem();
                emptySpaceItem.SizeConstraintsType = SizeConstraintsType.Custom;
                emptySpaceItem.MinSize = new System.Drawing.Size(0, 1);
                this.LC.Root.Add(emptySpaceItem);
            }
            finally
            {
                // Runs even if generation throws, so the layout update and the window redraw lock
                // are always released.
                this.EndUpdate();
            }
        }

        /// <summary>
        /// Returns true if every failing control's rule reports Information or Warning. Rules set
        /// ErrorType during their own Validate call, so this reads the outcome of the run just
        /// made. A missing required field (Critical) gives false; a wrong NIP checksum (Warning)
        /// still gives true.
        /// </summary>
        public bool Validate()
        {
        
            if (ValidationProvider == null)
            {
                return true;
            }
            if (!this.ValidationProvider.Validate())
            {
                return this.ValidationProvider.GetInvalidControls().All( c => ( this.ValidationProvider.GetValidationRule(c) as BaseValidationRule).ErrorType == ErrorType.Information || (this.ValidationProvider.GetValidationRule(c) as BaseValidationRule).ErrorType == ErrorType.Warning );
            }
            return true;
        }

        /// <summary>
        /// Validates again and returns the error text of every failing rule, warnings and critical
        /// errors alike.
        /// </summary>
        public List<string> ValidationWarnings()
        {
            if (ValidationProvider == null)
            {
                return new List<string>();
            }
            if (this.ValidationProvider.Validate())
            {
                return new List<string>();
            }
            return this.ValidationProvider.GetInvalidControls().Select ( c => (this.ValidationProvider.GetValidationRule(c) as BaseValidationRule).ErrorText ).ToList();
        }

        /// <summary>
        /// Restores the default background that ValidationFailed may have changed.
        /// </summary>
        private void ValidationProvider_ValidationSucceeded(object sender, ValidationSucceededEventArgs e)
        {
            if (e.Control is BaseEdit)
            {
                (e.Control as BaseEdit).ResetBackColor();
            }
            
        }

        /// <summary>
        /// Only BaseEdit controls are tinted; other controls keep their colour.
        /// </summary>
        private void ValidationProvider_ValidationFailed(object sender, ValidationFailedEventArgs e)
        {
            if (e.InvalidControl is BaseEdit)
            {
                (e.InvalidControl as BaseEdit).BackColor = FormTool.ValidateErrorColor;
            }
        }
    
    }

    /// <summary>
    /// Description of one field. AddElement turns it into an editor inside its group's layout
    /// group, and the editor's Tag points back here.
    /// </summary>
    public class FormElement
    {
        /// <summary>
        /// Set by FormGroup.AddElement or InsertElement. AddElement follows this and the group's
        /// Parent to the form, so both links must be set before Generate.
        /// </summary>
        internal FormGroup Parent { get; set; }

        public ElementTypeEnum Typ { get; set; }

        public string Name { get; set; }

        public string Label { get; set; }

        public bool Required { get; set; }

        public int Width { get; set; }

        public int Height { get; set; }

        public string Hint { get; set; }

        public bool NewRow { get; set; }

        public string Mask { get; set; }

        public string Alt { get; set; }

        public string DefaultValueString { get; set; }

        public bool Visible { get; set; }

        public string ValidationType { get; set; }

        /// <summary>
        /// 2 makes format failures critical; any other value downgrades them to warnings through
        /// GetDefaultErrorType.
        /// </summary>
        public int ValidationStatus { get; set; }

        public FormElement()
        {
            NewRow = true;
            Visible = true;
            ValidationStatus = 2;
        }

        /// <summary>
        /// Adds an empty layout item to lg, builds the editor for Typ, then applies read-only
        /// state, naming, caption, sizing and validation rules. It returns the item so
        /// GenerateGroup can place it in a row.
        /// </summary>
        internal LayoutControlItem AddElement(FormGroup gr, LayoutControlGroup lg)
        {
            var Item = lg.AddItem();
            Control ctrl = null;
            switch (this.Typ)
            {
                // TEXT gets a single-line TextEdit and TEXTAREA a MemoEdit. A hint becomes the
                // prompt shown while empty; a mask is applied as a regular expression with
                // literals not saved.
                case ElementTypeEnum.TEXT:
                case ElementTypeEnum.TEXTAREA:
                    
                    if (this.Typ == ElementTypeEnum.TEXT || this.Typ == ElementTypeEnum.NIP)
                    {
                        ctrl = new DevExpress.XtraEditors.TextEdit();
                    }
                    else
                    {
                        ctrl = new DevExpress.XtraEditors.MemoEdit();
                    }
                    if (!string.IsNullOrEmpty(this.Hint))
                    {
                        (ctrl as TextEdit).Properties.NullValuePrompt = Hint;
                        (ctrl as TextEdit).Properties.NullValuePromptShowForEmptyValue = true;
                    }
                    if (!string.IsNullOrEmpty(this.Mask))
                    {
                        (ctrl as TextEdit).Properties.Mask.MaskType = MaskType.RegEx;
                        (ctrl as TextEdit).Properties.Mask.EditMask = this.Mask;
                        (ctrl as TextEdit).Properties.Mask.SaveLiteral = false;
                    }
                    break;
                // NIP fields are button editors with a glyph button; the key handlers make Enter
                // click that button.
                case ElementTypeEnum.NIP:
                    ctrl = new DevExpress.XtraEditors.ButtonEdit();
                    if (!string.IsNullOrEmpty(this.Hint))
                    {
                        (ctrl as ButtonEdit).Properties.NullValuePrompt = Hint;
                        (ctrl as ButtonEdit).Properties.NullValuePromptShowForEmptyValue = true;
                    }
                    if (!string.IsNullOrEmpty(this.Mask))
                    {
                        (ctrl as ButtonEdit).Properties.Mask.MaskType = MaskType.RegEx;
                        (ctrl as ButtonEdit).Properties.Mask.EditMask = this.Mask;
                        (ctrl as ButtonEdit).Properties.Mask.SaveLiteral = false;
                    }
                    (ctrl as ButtonEdit).Properties.Buttons[0].Kind = ButtonPredefines.Glyph;
                    (ctrl as ButtonEdit).KeyDown += FormElement_KeyDown;
                    (ctrl as ButtonEdit).PreviewKeyDown += FormElement_PreviewKeyDown; 
                    break;
                // The check box shows the label itself, which is why the item caption is hidden
                // further down.
                case ElementTypeEnum.CHECKBOX:
                    ctrl = new CheckEdit();
                    (ctrl as CheckEdit).Text = Label;
                    break;
                case ElementTypeEnum.COMBO:
                    ctrl = new DevBindableComboBox();
                    (ctrl as DevBindableComboBox).ScrollEnabled = false;
                    break;
                case ElementTypeEnum.COMBOMULTI:
                    ctrl = new DevBindableMultiComboBox();
                    break;
                // The date format serves as both edit mask and display format. Without a hint, the
                // lower-cased format string is shown as the empty prompt.
                case ElementTypeEnum.DATE:
                    ctrl = new DateEdit();
                    (ctrl as DateEdit).Properties.Mask.EditMask = Config.DateFormat;
                    (ctrl as DateEdit).Properties.Mask.UseMaskAsDisplayFormat = true;
                    (ctrl as DateEdit).Properties.CharacterCasing = CharacterCasing.Upper;
                    if (string.IsNullOrEmpty(Hint))
                    {
                       (ctrl as DateEdit).Properties.NullValuePrompt = Config.DateFormat.ToLower();
                        (ctrl as DateEdit).Properties.NullValuePromptShowForEmptyValue = true;
                    } else {
                        (ctrl as DateEdit).Properties.NullValuePrompt = Hint;
                        (ctrl as DateEdit).Properties.NullValuePromptShowForEmptyValue = true;
                    }
                    break;
                // Same as DATE but with the date-time format and time editing enabled in the
                // calendar.
                case ElementTypeEnum.DATETIME:
                    ctrl = new DateEdit();
                    (ctrl as DateEdit).Properties.Mask.EditMask = Config.DateTimeFormat;
                    (ctrl as DateEdit).Properties.Mask.UseMaskAsDisplayFormat = true;
                    (ctrl as DateEdit).Properties.CalendarTimeEditing = DefaultBoolean.True;
                    (ctrl as DateEdit).Properties.CharacterCasing = CharacterCasing.Upper;
                    if (string.IsNullOrEmpty(Hint))
                    {
                        (ctrl as DateEdit).Properties.NullValuePrompt = Config.DateTimeFormat.ToLower();
                        (ctrl as DateEdit).Properties.NullValuePromptShowForEmptyValue = true;
                    } else {
                        (ctrl as DateEdit).Properties.NullValuePrompt = Hint;
                        (ctrl as DateEdit).Properties.NullValuePromptShowForEmptyValue = true;
                    }
                    break;
                case ElementTypeEnum.BUTTON:
                    ctrl = new SimpleButton();
                    break;

            }
            // Editors become read-only on DETAILS forms; other controls, such as buttons, are
            // disabled instead.
            if (ctrl is DevExpress.XtraEditors.BaseEdit)
            {
                (ctrl as DevExpress.XtraEditors.BaseEdit).ReadOnly = this.Parent.Parent.ReadOnly;

            }
            else
            {
                ctrl.Enabled = !this.Parent.Parent.ReadOnly;
            }
            // This naming is what every FormTool lookup relies on.
            ctrl.Name = "Control_" + Name;
            ctrl.Tag = this;
            Item.Name = "Item_" + Name;
            Item.Control = ctrl;
            // Hidden elements still get a control, so their values can be read and set; only the
            // layout item is never shown.
            if (!this.Visible)
            {
                Item.Visibility = LayoutVisibility.Never;
            }
            // Required fields get a red asterisk, which needs HTML formatting enabled in the
            // caption.
            if (this.Required)
            {
                Item.AllowHtmlStringInCaption = true;
                Item.Text = Label + "<color=red> *</color>";
            }
            else
            {
                Item.Text = Label;
            }
            if (!string.IsNullOrEmpty(this.Alt))
            {
                Item.OptionsToolTip.ToolTip = Alt;
            }
            // An empty label hides the caption area so the control uses the full width.
            if (this.Label == "")
            {
                Item.TextVisible = false;
            }
            if (this.Typ == ElementTypeEnum.CHECKBOX)
            {
                Item.TextVisible = false;
            }
            // Width 0 means no constraint. An element sharing a row sizes the item's control area;
            // a new-row element sizes the control itself, with height 0 leaving height free. For
            // example, width 200 with newrow 0 fixes the item's control width at 200.
            if (this.Width != 0)
            {
                if (!this.NewRow)
                {
                    Item.SizeConstraintsType = SizeConstraintsType.Custom;
                    Item.TextAlignMode = DevExpress.XtraLayout.TextAlignModeItem.CustomSize;
                    Item.ControlMaxSize = new System.Drawing.Size(Width, Item.ControlMaxSize.Height);
                    Item.ControlMinSize = new System.Drawing.Size(Width, Item.ControlMinSize.Height);
                } else
                {
                    ctrl.MaximumSize = new System.Drawing.Size(Width, 0);
                    ctrl.MinimumSize = new System.Drawing.Size(Width, 0);
                }
            }
            // Height is honoured only for text areas, as a minimum height.
            if (this.Typ == ElementTypeEnum.TEXTAREA)
            {
                if (this.Height > 0)
                {
                    ctrl.MinimumSize = new System.Drawing.Size(0, Height);
                }
            }

            // A named validation type replaces the plain required rule, and Required is passed
            // into it so an empty value still fails. Unknown type names register no rule. The NIP
            // rule finds the country combo, the control named "kraj", only when it validates.
            if (!string.IsNullOrEmpty(this.ValidationType))
            {
                switch (this.ValidationType)
                {
                    case "EMAIL":
                        Parent.Parent.ValidationProvider.SetValidationRule(ctrl, new EmailValidationRule { Required = this.Required, ValidationStatus = this.ValidationStatus });
                        break;
                    case "PESEL":
                        Parent.Parent.ValidationProvider.SetValidationRule(ctrl, new PeselValidationRule() { Required =  this.Required, ValidationStatus = this.ValidationStatus});
                        break;
                    case "NIP":
                        Parent.Parent.ValidationProvider.SetValidationRule(ctrl, new NIPValidationRule2( Parent.Parent ,"kraj") { Required =  this.Required, ValidationStatus = this.ValidationStatus});
                        break;
                }
            } else
            {
                // Plain required rules exist only for text, date and text-area types and for
                // COMBO; other types get no rule even when required.
                if (this.Required)
                {
                    switch (this.Typ)
                    {
                        case ElementTypeEnum.TEXT:
                        case ElementTypeEnum.DATE:
                        case ElementTypeEnum.DATETIME:
                        case ElementTypeEnum.TEXTAREA:
                            Parent.Parent.ValidationProvider.SetValidationRule(ctrl, new BaseValidationRule() { Required = true });
                            break;
                        case ElementTypeEnum.COMBO:
                            Parent.Parent.ValidationProvider.SetValidationRule(ctrl, new DevBindableComboBoxRequiredRule());
                            break;
                    }
                }
            }
            // Fields with a rule are also validated when they lose focus, so they are tinted at
            // once rather than only on a full Validate.
            if (this.Required || !string.IsNullOrEmpty(this.ValidationType))
            {
                ctrl.LostFocus += c_LostFocus;
            }
            return Item;
        }

        /// <summary>
        /// Marking Enter as an input key lets it reach KeyDown instead of being handled by the form
        /// as a dialog key.
        /// </summary>
        private void FormElement_PreviewKeyDown(object sender, PreviewKeyDownEventArgs e)
        {
            if (e.KeyCode == Keys.Return)
            {
                e.IsInputKey = true;
            }
        }

        /// <summary>
        /// Enter acts like clicking the first button, then is marked handled so it goes no further.
        /// </summary>
        private void FormElement_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Return)
            {
                (sender as ButtonEdit).PerformClick((sender as ButtonEdit).Properties.Buttons[0]);
                e.Handled = true;
            }
        }

        /// <summary>
        /// Validates only the control that lost focus, which also fires the colouring handlers for
        /// it.
        /// </summary>
        private void c_LostFocus(object sender, EventArgs e)
        {
            this.Parent.Parent.ValidationProvider.Validate(sender as Control);
        }
    }

    /// <summary>
    /// Base of all rules here. ErrorType starts as Warning and is overwritten by each failing
    /// check, so it reflects the latest failure that FormTool.Validate reads.
    /// </summary>
    public class BaseValidationRule : ValidationRule
    {
        public bool Required { get; set; }

        public int ValidationStatus { get; set; }

        /// <summary>
        /// For example, ValidationStatus 2 gives Critical, while 0 or 1 gives Warning.
        /// </summary>
        protected ErrorType GetDefaultErrorType()
        {
            if (ValidationStatus != 2)
            {
                return ErrorType.Warning;
            }
           
            return ErrorType.Critical;
        }

        public BaseValidationRule()
            : base()
        {
            this.ErrorType = ErrorType.Warning;
            Required = false;
            ValidationStatus = 2;
        }

        /// <summary>
        /// Disabled controls are skipped; read-only editors stay enabled and are still validated.
        /// </summary>
        public override bool CanValidate(Control control)
        {
            return base.CanValidate(control) && control.Enabled;
        }

        /// <summary>
        /// Empty means null or an empty ToString; whitespace counts as filled. Empty non-required
        /// values pass, and success leaves ErrorText and ErrorType as they were.
        /// </summary>
        public override bool Validate(Control control, object value)
        {
            if (value == null || string.IsNullOrEmpty(value.ToString()))
            {
                if (this.Required)
                {
                    this.ErrorText = "Pole wymagane";
                    this.ErrorType = ErrorType.Critical;
                    return false;
                }
            }
            return true;
        }
    }

    /// <summary>
    /// Ignores value and compares the combo's EmptyValue and SelectedValue as objects, by
    /// reference. Only the same instance counts as empty and fails as required.
    /// </summary>
    public class DevBindableComboBoxRequiredRule : BaseValidationRule
    {
        public override bool Validate(Control control, object value)
        {
            if (((control as DevBindableComboBox).EmptyValue != (control as DevBindableComboBox).SelectedValue ))
            {
                return true;
            }
            this.ErrorText = "Pole wymagane";
            this.ErrorType = ErrorType.Critical;
            return false;
        }
    }

    /// <summary>
    /// Runs the required check first; an empty text then passes. In a MemoEdit each non-empty line
    /// is checked separately.
    /// </summary>
    public class EmailValidationRule : BaseValidationRule
    {
        public override bool Validate(Control control, object value)
        {
            if (!base.Validate(control, value))
            {
                return false;
            }
            if (string.IsNullOrEmpty(control.Text))
            {
                return true;
            }
            if (control is MemoEdit)
            {
                var strings = control.Text.Split(new string[] { Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries);
                foreach (var s in strings)
                {
                    if (!this.checkEmail(s))
                    {
                        this.ErrorText = $"Ciąg {s} nie jest poprawnym adresem e-mail";
                        this.ErrorType = GetDefaultErrorType();
                        return false;
                    }
                }
            }
            else
            {
                if (!this.checkEmail(control.Text))
                {
                    this.ErrorText = $"Ciąg {control.Text} nie jest poprawnym adresem e-mail";
                    this.ErrorType = GetDefaultErrorType();
                    return false;
                }
            }
            return true;
        }

        private bool checkEmail(string val)
        {
            return AlraRel.Tools.Validators.EmailValidator.IsValidEmail(val);
        }
    }

    /// <summary>
    /// Required check first, empty text passes, then the whole text must pass the PESEL validator;
    /// the failure severity follows ValidationStatus.
    /// </summary>
    public class PeselValidationRule : BaseValidationRule
    {
        public override bool Validate(Control control, object value)
        {
            if (!base.Validate(control, value))
                return false;
            if (String.IsNullOrEmpty(control.Text))
                return true;
            if (!PeselValidator.ValidatePesel(control.Text))
            {
                ErrorText = $"Ciąg {control.Text} nie jest numerem PESEL";
                ErrorType = GetDefaultErrorType();
                return false;
            }
            return true; ;
        }
    }

    /// <summary>
    /// NIP rule with the country combo fixed at construction. It passes when there is no combo, no
    /// selected country or an empty country pattern.
    /// </summary>
    public class NIPValidationRule : BaseValidationRule
    {
        private DevBindableComboBox KrajCombo { get; set; }

        public NIPValidationRule(DevBindableComboBox krajCombo)
        {
            KrajCombo = krajCombo;
        }

        public override bool Validate(Control control, object value)
        {
            if (!base.Validate(control, value))
                return false;
            if (String.IsNullOrEmpty(control.Text))
                return true;
            if (KrajCombo == null)
                return true;
            var kraj = KrajCombo.SelectedItemTag as Kraj;

            if (kraj == null || kraj.NipRegex.Length == 0)
                return true;
            if (!NIPValidator.ValidateNIP(control.Text, kraj.NipRegex))
            {
                ErrorText = $"Ciąg {control.Text} nie jest numerem NIP";
                ErrorType = GetDefaultErrorType();
                return false;
            }

            // For country Id 1 an extra checksum test runs. Its failure is always a Warning,
            // whatever ValidationStatus says.
            if (kraj.Id == 1 && !NIPValidator.ValidateSumaKontrolna(control.Text))
            {
                ErrorText = $"Ciąg {control.Text} ma niepoprawną sumę kontrolną";
                ErrorType = ErrorType.Warning;
                return false;
            }

            return true; ;
        }
    }

    /// <summary>
    /// Same checks as NIPValidationRule, but the country combo is found by name through the form
    /// each time it validates. It therefore works whichever of the two controls is generated first.
    /// A missing or non-combo control makes the rule pass.
    /// </summary>
    public class NIPValidationRule2 : BaseValidationRule
    {
        private FormTool _Form;
        private string _KrajControlName;

        public NIPValidationRule2(FormTool form, string krajControlName)
        {
            _Form = form;
            _KrajControlName = krajControlName;
        }

        public override bool Validate(Control control, object value)
        {
            if (!base.Validate(control, value))
                return false;
            if (String.IsNullOrEmpty(control.Text))
                return true;
            var combo = _Form.GetControl(_KrajControlName) as DevBindableComboBox;
            if (combo == null)
                return true;
            var kraj = combo.SelectedItemTag as Kraj;

            if (kraj == null || kraj.NipRegex.Length == 0)
                return true;
            if (!NIPValidator.ValidateNIP(control.Text, kraj.NipRegex))
            {
                ErrorText = $"Ciąg {control.Text} nie jest numerem NIP";
                ErrorType = GetDefaultErrorType();
                return false;
            }

            if (kraj.Id == 1 && !NIPValidator.ValidateSumaKontrolna(control.Text))
            {
                ErrorText = $"Ciąg {control.Text} ma niepoprawną sumę kontrolną";
                ErrorType = ErrorType.Warning;
                return false;
            }

            return true; ;
        }
    }

    /// <summary>
    /// Named group of elements that GenerateGroup renders as one LayoutControlGroup; Parent is set
    /// by FormTool.AddGroup or InsertGroup.
    /// </summary>
    public class FormGroup
    {
        internal FormTool Parent { get; set; }

        public string GroupName { get; set; }

        public string Label { get; set; }

        public bool AllowColapse { get; set; }

        public bool Expanded { get; set; }

        public bool Visible { get; set; }

        public FormGroup()
        {
            AllowColapse = false;
            Expanded = false;
            Visible = true;
        }

        /// <summary>
        /// Element order is the layout order within the group.
        /// </summary>
        protected List<FormElement> Elements = new List<FormElement>();

        public void AddElement(FormElement fe)
        {
            Elements.Add(fe);
            fe.Parent = this;
        }

        public void InsertElement(Int32 index, FormElement fe)
        {
            Elements.Insert(index, fe);
            fe.Parent = this;
        }

        /// <summary>
        /// With an empty label the group's title and borders are hidden. Each visible element with
        /// NewRow false is moved right of the previous item with a 10-pixel left spacing. For
        /// example, A (new row) then B (newrow 0) puts B beside A; the first element always starts
        /// a row since previous is null.
        /// </summary>
        public LayoutControlGroup GenerateGroup()
        {
            var group = new LayoutControlGroup();
            group.Name = "Group_" + GroupName;
            group.Text = Label;
            if (String.IsNullOrEmpty(Label))
            {
                group.TextVisible = false;
                group.GroupBordersVisible = false;
            }

            LayoutControlItem previous = null;
            LayoutControlItem controlItem = null;
            foreach (var elem in Elements)
            {
                controlItem = elem.AddElement(this, group);
                if (elem.Visible && !elem.NewRow && previous != null)
                {
                    controlItem.Move(previous, InsertType.Right);
                    controlItem.Spacing = new DevExpress.XtraLayout.Utils.Padding(10, controlItem.Spacing.Right, controlItem.Spacing.Top, controlItem.Spacing.Bottom);
                }

                // Updated for hidden elements too, so a following same-row element is moved beside
                // a hidden item.
                previous = controlItem;
            }

            // Expanded is applied only when collapsing is allowed; otherwise the group stays at
            // its default state.
            if (AllowColapse)
            {
                group.ExpandButtonVisible = true;
                group.ExpandOnDoubleClick = true;
                group.Expanded = Expanded;
            }

            return group;
        }
    }
}
