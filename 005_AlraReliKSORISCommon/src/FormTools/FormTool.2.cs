using DevExpress.XtraBars.Docking2010;
using DevExpress.XtraLayout;
using DevExpress.XtraLayout.Utils;
using DevExpress.XtraPrinting;
using DevExpress.XtraReports.UI;
using AlraRel.DevExpressTools.Grid;
using AlraRel.Tools;
using AlraRel.Tools.Validators;
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using DevExpress.XtraEditors.DXErrorProvider;
using DevExpress.XtraEditors;
using System.IO.Ports;
using AlraRel.DevExpressTools;
using AlraRel.DevExpressTools.ComboBox;
using DevExpress.XtraPrintingLinks;
using QRCoder;
using DevExpress.XtraEditors.Repository;

namespace AlraRel.iKSORIS.Common.FormTools
{
    /// <summary>
    /// Checks a PESEL number, but only after the base rule passes; an empty field is accepted here,
    /// so a required check has to come from the base rule.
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
    /// Checks a NIP against the pattern of the country picked in the given combo. With no combo, no
    /// country, or an empty pattern for that country, any text is accepted.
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

            // An empty NipRegex turns the format check off for that country.
            if (kraj == null || kraj.NipRegex.Length == 0)
                return true;
            if (!NIPValidator.ValidateNIP(control.Text, kraj.NipRegex))
            {
                ErrorText = $"Ciąg {control.Text} nie jest numerem NIP";
                ErrorType = GetDefaultErrorType();
                return false;
            }

            // Only country Id 1 also gets the checksum test. A bad checksum is reported as a
            // Warning, not the default error type, so the format check has to pass first.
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
    /// Same checks as NIPValidationRule, but the country combo is looked up by name on the form
    /// each time the rule runs. A later swap of the control is picked up this way, and a missing
    /// control or one of another type skips the check.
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
    /// A set of FormElements turned into one LayoutControlGroup. Elements keep the order they were
    /// added, and that order sets the layout.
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

        public LayoutControlGroup GenerateGroup()
        {
            var group = new LayoutControlGroup();
            group.Name = "Group_" + GroupName;
            group.Text = Label;
            // With no label the group shows neither a caption nor a border, so it only groups its
            // items.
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
                // A visible element without NewRow goes to the right of the item before it, with a
                // 10-pixel left spacing. Hidden elements and NewRow ones stay where AddElement put
                // them. The first element always starts the row.
                if (elem.Visible && !elem.NewRow && previous != null)
                {
                    controlItem.Move(previous, InsertType.Right);
                    controlItem.Spacing = new DevExpress.XtraLayout.Utils.Padding(10, controlItem.Spacing.Right, controlItem.Spacing.Top, controlItem.Spacing.Bottom);
                }

                // previous is set even for a hidden element, so the next element lines up beside a
                // hidden item.
                previous = controlItem;
            }

            // Expanded has an effect only when AllowColapse is set; otherwise the group shows no
            // expand button.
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
