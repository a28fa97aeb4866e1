/*
 * A DevExpress date editor with an extra left-hand toggle button that switches the editor between
 * editable and locked (read-only, hidden text, grey background). The static constructors register
 * RepositoryItemDateEdit2 under EditName, so the editor infrastructure pairs DevDateEdit with
 * these properties and this painter. CreateDefaultButton puts the dropdown button at index 0 and
 * the toggle at index 1, and ShowCheckBox, Checked, CheckButton and the click handler all depend
 * on that order. With AllowNullInput set to False, which the constructor does, a null or DBNull
 * value is replaced by today's date.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraEditors.Registrator;
using DevExpress.XtraEditors.Drawing;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.ViewInfo;
namespace AlraRel.DevExpressTools.TimeEdit
{
    /// <summary>
    /// Vlastní editační prvek
    /// </summary>
    public class DevDateEdit : DateEdit
    {
        /// <summary>
        /// Registrace typu při zavolání třídy knihovny
        /// </summary>
        static DevDateEdit()
        {
            // Makes sure the registration under EditName exists before the first DevDateEdit is
            // built and asks for its editor type.
            RepositoryItemDateEdit2.RegisterEdit();
        }

        /// <summary>
        /// Potřeba pro editor ve ve vlastní grafice
        /// </summary>
        public override string EditorTypeName
        {
            get
            {
                return RepositoryItemDateEdit2.EditName;
            }
        }


        /// <summary>
        /// Nastavení tlačítka na vlastní editační prvek
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public new RepositoryItemDateEdit2 Properties
        {
            get
            {
                // The members below assume this cast succeeds; for any other properties type it
                // yields null.
                return base.Properties as RepositoryItemDateEdit2;
            }
        }

        /// <summary>
        /// Zobrazí nebo nezobrazí exteni tlačítko
        /// </summary>
        public bool ShowCheckBox
        {
            get
            {
                // With only one button there is no toggle, so the getter reports true.
                return ((this.Properties.Buttons.Count > 1) ? Properties.CheckButton.Visible : true);
            }
            set
            {
                // Guarded because CheckButton reads Buttons[1], which exists only when a second
                // button is present.
                if (this.Properties.Buttons.Count > 1)
                {
                    Properties.CheckButton.Visible = value;
                }
                if (value == true)
                {
                    // Removing first keeps exactly one subscription, even though the constructor
                    // already subscribed and the setter may be called repeatedly with true.
                    ButtonClick -= DevDateEdit_ButtonClick;
                    ButtonClick += DevDateEdit_ButtonClick;
                }
                else
                {
                    ButtonClick -= DevDateEdit_ButtonClick;
                }
            }
        }

        /// <summary>
        /// Starts true to match the checked image and the editable state set up by default; the
        /// setter is not run for this initial value.
        /// </summary>
        bool isChecked = true;

        /// <summary>
        /// Zaškrtne nebo nezaškrtne exteni tlačítko
        /// </summary>
        public bool Checked
        {
            get
            {
                return isChecked;
            }
            set
            {
                isChecked = value;
                if (isChecked == false)
                {
                    // Read-only also makes DevDateEdit_QueryPopUp cancel the calendar, so an
                    // unchecked editor can't change its date.
                    Properties.ReadOnly = true;
                    Properties.TextEditStyle = TextEditStyles.HideTextEditor;
                    this.Properties.Appearance.BackColor = Color.LightGray;
                    if (this.Properties.Buttons.Count > 1)
                    {
                        Properties.CheckButton.Image = global::AlraRel.DevExpressTools.Ikony.checkbox_unchecked;
                    }
                }
                else
                {
                    Properties.ReadOnly = false;
                    Properties.TextEditStyle = TextEditStyles.Standard;
                    this.Properties.Appearance.BackColor = Color.White;
                    if (this.Properties.Buttons.Count > 1)
                    {
                        Properties.CheckButton.Image = global::AlraRel.DevExpressTools.Ikony.checkbox_checked;
                    }
                }
            }
        }

        public DevDateEdit()
        {
            // Setting this to False triggers the date substitution in EditValue and
            // OnPropertiesChanged.
            this.Properties.AllowNullInput = DevExpress.Utils.DefaultBoolean.False;
            this.QueryPopUp += DevDateEdit_QueryPopUp;
            this.ButtonClick += DevDateEdit_ButtonClick;
        }

        //Pokus o zabránění zobrazení kalendáře, pokud je uzamčeno
        private void DevDateEdit_QueryPopUp(object sender, CancelEventArgs e)
        {
            // Returning Cancel true stops the calendar from opening while the control is disabled
            // or locked.
            e.Cancel = !this.Enabled || this.Properties.ReadOnly;
        }

        private void DevDateEdit_ButtonClick(object sender, ButtonPressedEventArgs e)
        {
            // Index 1 is the toggle added second in CreateDefaultButton; index 0 is the dropdown
            // button, whose clicks are ignored here.
            if (e.Button.Index == 1)
            {
                this.Checked = !this.Checked;
            }
        }

        protected override void OnPropertiesChanged()
        {
            base.OnPropertiesChanged();
            // Catches a value that was already null before null input was switched off, since the
            // EditValue setter only checks at assignment time.
            if (this.Properties.AllowNullInput == DevExpress.Utils.DefaultBoolean.False)
            {
                if (this.EditValue == null || this.EditValue == DBNull.Value)
                {
                    this.EditValue = DateTime.Now.Date;
                }
            }
        }

        public override object EditValue
        {
            get
            {
                return base.EditValue;
            }
            set
            {
                // Example: assigning DBNull while this is False stores DateTime.Now.Date, today at
                // midnight. With True or Default, null passes through unchanged.
                if (Properties.AllowNullInput == DevExpress.Utils.DefaultBoolean.False)
                {
                    if (value == null || value == DBNull.Value)
                    {
                        base.EditValue = DateTime.Now.Date;
                        return;
                    }
                }
                base.EditValue = value;
            }
        }


    }
    public class RepositoryItemDateEdit2 : RepositoryItemDateEdit
    {
        public const string EditName = "RepositoryItemDateEdit2";
        public EditorButton CheckButton
        {
            get
            {
                // Relies on the two-button layout from CreateDefaultButton; with fewer buttons
                // there is no element at index 1.
                return base.Buttons[1];
            }
        }
        static RepositoryItemDateEdit2()
        {
            RegisterEdit();
        }
        public RepositoryItemDateEdit2() : base()
        {
        }
        public override string EditorTypeName
        {
            get { return EditName; }
        }
        public static void RegisterEdit()
        {
            // Maps EditName to DevDateEdit, this repository type, DateEditViewInfo and
            // ButtonEditPainter2, so any host that creates editors by name gets this combination.
            EditorRegistrationInfo.Default.Editors.Add(new EditorClassInfo(EditName, typeof(DevDateEdit), typeof(RepositoryItemDateEdit2),
                typeof(DateEditViewInfo), new ButtonEditPainter2(), true, EditImageIndexes.SpinEdit));
        }
        public override void CreateDefaultButton()
        {
            EditorButton ebCheck = new EditorButton();
            ebCheck.Caption = "";
            ebCheck.Enabled = true;
            ebCheck.Tag = "checkButton";
            ebCheck.IsLeft = true;
            ebCheck.Kind = ButtonPredefines.Glyph;
            ebCheck.Visible = true;
            ebCheck.Image = global::AlraRel.DevExpressTools.Ikony.checkbox_checked;
            // The order here fixes the indexes: the dropdown goes to 0 and the toggle to 1. IsLeft
            // only moves the toggle visually, not in the collection.
            this.Buttons.AddRange(new EditorButton[] { new EditorButton(ButtonPredefines.Combo), ebCheck });
        }
    }
    public class ButtonEditPainter2 : ButtonEditPainter
    {
        protected override void DrawButton(ButtonEditViewInfo viewInfo, EditorButtonObjectInfoArgs info)
        {
            // Only delegates, so buttons are drawn exactly as the base painter draws them.
            base.DrawButton(viewInfo, info);
        }
    }
}
