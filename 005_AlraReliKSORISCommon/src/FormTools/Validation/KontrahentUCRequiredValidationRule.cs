/*
 * Validation rule that fails, showing the caller's message, whenever the control's value is not a
 * non-empty string.
 */
using DevExpress.XtraEditors.DXErrorProvider;
using AlraRel.DevExpressTools;
using AlraRel.DevExpressTools.ComboBox;
using AlraRel.DevExpressTools.Grid;
using AlraRel.Tools.Validators;
using System;
using System.ComponentModel.DataAnnotations;
using AlraRel.iKSORIS.Common.FormTools.Validation;

namespace AlraRel.iKSORIS.Common.FormTools.Validation
{
    public class KontrahentUCRequiredValidationRule : ValidationRule
    {
        public KontrahentUCRequiredValidationRule(string message)
        {
            ErrorText = message;
        }

        public override bool Validate(System.Windows.Forms.Control control, Object value)
        {
            // The cast yields null for any non-string value, so null or a boxed number fails the
            // same as an empty string.
            if (string.IsNullOrEmpty(value as string))
                return false;

            return true;
        }
    }
}
