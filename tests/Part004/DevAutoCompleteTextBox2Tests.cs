/*
 * Checks that a DevAutoCompleteTextBox2 left empty on a form does not block the form's validation.
 */
using System.Windows.Forms;
using AlraRel.DevExpressTools.ComboBox;
using Xunit;

namespace Tests.Part004
{
    [Collection("WinForms")]
    public class DevAutoCompleteTextBox2Tests
    {
        [Fact]
        public void An_empty_box_passes_validation_because_null_input_is_allowed()
        {
            using (var form = new Form())
            {
                form.Controls.Add(new DevAutoCompleteTextBox2());
                // ValidateChildren with ValidationConstraints.None validates every child control
                // and returns false only if one of them cancels.
                Assert.True(form.ValidateChildren(ValidationConstraints.None));
            }
        }
    }
}
