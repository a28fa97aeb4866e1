// Stand-in for Microsoft.Identity.Client (MSAL): the sign-in window of the interactive sign-in (the real
// library shows the Microsoft sign-in page): login, password, "Zaloguj" / "Anuluj".
using System.Drawing;
using System.Windows.Forms;

namespace Microsoft.Identity.Client
{
    internal class SignInWindow : Form
    {
        private readonly TextBox _Login = new TextBox { Name = "textLogin", Location = new Point(100, 40), Width = 200 };
        private readonly TextBox _Password = new TextBox { Name = "textHaslo", Location = new Point(100, 70), Width = 200, UseSystemPasswordChar = true };

        public string Login { get { return _Login.Text; } }
        public string Password { get { return _Password.Text; } }

        public SignInWindow(string tenant, string login)
        {
            Name = "SignInWindow";
            Text = "Logowanie - konto Microsoft (" + tenant + ")";
            ClientSize = new Size(320, 150);
            StartPosition = FormStartPosition.CenterScreen;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            _Login.Text = login ?? "";
            var ok = new Button { Name = "buttonZaloguj", Text = "Zaloguj", Location = new Point(100, 105), DialogResult = DialogResult.OK };
            var anuluj = new Button { Name = "buttonAnuluj", Text = "Anuluj", Location = new Point(210, 105), DialogResult = DialogResult.Cancel };
            Controls.AddRange(new Control[] {
                new Label { Text = "Login:", Location = new Point(10, 43), AutoSize = true }, _Login,
                new Label { Text = "Hasło:", Location = new Point(10, 73), AutoSize = true }, _Password, ok, anuluj });
            AcceptButton = ok;
            CancelButton = anuluj;
        }
    }
}
