/*
 * One row of the text search, made of a field combo, a match-type combo, a text box and remove and
 * add buttons. The buttons raise ButtonClick with REMOVE or ADD, and every field, type or text
 * change raises UpdateFilterEvent; TextSearchFilter subscribes to both. Typ is the type combo's
 * index, in list order RÓWNE, NIE RÓWNE, PUSTE, NIE PUSTE, REGEX.
 */
using AlraRel.iKSORIS.Raporty.Filters.DataTypes;
using AlraRel.DevExpressTools;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;

namespace AlraRel.iKSORIS.Raporty.Filters.Implementations
{
    public partial class TextSearchFilterRow : DevExpress.XtraEditors.XtraUserControl
    {
        public delegate void ButtonClickDelegate(TextSearchFilterRow sender, OPERATION operation);
        public event ButtonClickDelegate ButtonClick;
        void ButtonClickCall(OPERATION operation)
        {
            if (ButtonClick != null)
                ButtonClick(this, operation);
        }

        public delegate void UpdateFilterDelegate();

        public event UpdateFilterDelegate UpdateFilterEvent;
        private void UpdateFilterCall()
        {
            if (UpdateFilterEvent != null)
                UpdateFilterEvent();
        }



        public List<SearchField> SearchFields
        {
            set
            {
                this.comboBoxFields.DataSource = value;
            }
        }

        /// <summary>
        /// A row counts only when a field is chosen. Types 2, 3 and 4 need no text, while 0, 1 or
        /// no selection (-1) need non-empty text.
        /// </summary>
        public bool IsSet
        {
            get
            {
                return this.comboBoxFields.SelectedItemTag != null &&
                    (this.cbTyp.SelectedIndex == 2 || this.cbTyp.SelectedIndex == 3 || this.cbTyp.SelectedIndex == 4 || textEdit1.Text.Length > 0);
            }
        }

        public SearchField SearchField
        {
            get { return this.comboBoxFields.SelectedItemTag as SearchField; }
            // Selects by FieldName, the combo's value member; null clears the selection.
            set
            {
                if (value != null)
                    comboBoxFields.SelectedValue = value.FieldName;
                else
                    comboBoxFields.SelectedValue = null;
            }
        }

        public int Typ
        {
            get { return this.cbTyp.SelectedIndex; }
            set { this.cbTyp.SelectedIndex = value; }
        }

        /// <summary>
        /// The type combo's shown label, which the parent uses in its header text.
        /// </summary>
        public string TypString
        {
            get { return this.cbTyp.Text; }
        }

        public string SearchText
        {
            get { return textEdit1.Text; }
            set { textEdit1.Text = value; }
        }
        public TextSearchFilterRow()
        {
            InitializeComponent();

            // Binds the combo to SearchField's DisplayName and FieldName, replacing the designer's
            // null members.
            comboBoxFields.DisplayMember = "DisplayName";
            comboBoxFields.ValueMember = "FieldName";
            comboBoxFields.EmptyLabel = AlraRel.DevExpressTools.Translations.TranslatorExtension.Translate("{wybierz}", "Wybierz");

        }

        /// <summary>
        /// Sets the field and type to index 0 and clears the text before raising REMOVE, so a row
        /// the parent keeps as its last one is reset.
        /// </summary>
        private void btnUsun_Click(object sender, EventArgs e)
        {
            comboBoxFields.SelectedIndex = 0;
            cbTyp.SelectedIndex = 0;
            textEdit1.Text = string.Empty;
            ButtonClickCall(OPERATION.REMOVE);
        }

        private void btnDodaj_Click(object sender, EventArgs e)
        {
            ButtonClickCall(OPERATION.ADD);
        }

        private void cbTyp_SelectedIndexChanged(object sender, EventArgs e)
        {
            //czy pole tekstu ukryć
            UpdateFilterCall();

            // The text box is shown only for the types that use text: 0, 1 and 4.
            textEdit1.Visible = (cbTyp.SelectedIndex == 0 ||
                cbTyp.SelectedIndex == 1 || cbTyp.SelectedIndex == 4);
        }

        private void comboBoxFields_EditValueChanged(object sender, EventArgs e)
        {
            UpdateFilterCall();
        }

        private void textEdit1_EditValueChanged(object sender, EventArgs e)
        {
            UpdateFilterCall();
        }
    }
}
