/*
 * Rejects an editor value unless it is a non-empty string, so null, "" and any non-string value
 * all fail, and the constructor's message becomes the error text.
 */
using DevExpress.XtraEditors.DXErrorProvider;
using System.Windows.Forms;

namespace AlraRel.iKSORIS.Common
{
    public class RequiredValidationRule : ValidationRule
    {
        public RequiredValidationRule(string message)
        {
            ErrorText = message;
        }

        public override bool Validate(Control control, object value)
        {
            if(string.IsNullOrEmpty(value as string))
            {
                return false;
            }
            return true;
        }
    }
}
