/*
 * Lets the user edit the database connection settings in a fixed-size dialog. The fields are
 * prefilled from the Config.DB_* values. On OK the entries are written back to Config and, when
 * iDB.instance exists, onto that connection object too. The constructor stacks the fields with
 * Dialog.DodajPole, which moves y down one row per field, so the SSL checkbox ends up below the
 * last field. Cancel closes the dialog through its own DialogResult, while OK sets DialogResult.OK
 * only after both copies of the settings have been written.
 */
using AlraRel.iKSORIS.Common.Database;
using System;
using System.Drawing;
using System.Windows.Forms;

namespace AlraRel.iKSORIS.Raporty.GlobalForms
{
    /// <summary>
    /// Ustawienia połączenia z bazą danych, pokazywane po nieudanym połączeniu.
    /// OK zapisuje je w pliku ustawień (Config.DB_*) i w połączeniu programu (iDB.instance), którego używa
    /// następna próba połączenia.
    /// </summary>
    public class DatabasePropertiesForm : Form
    {
        private readonly TextBox tbSerwer = new TextBox();
        private readonly TextBox tbPort = new TextBox();
        private readonly TextBox tbBaza = new TextBox();
        private readonly TextBox tbLogin = new TextBox();
        private readonly TextBox tbHaslo = new TextBox();
        private readonly CheckBox cbSSL = new CheckBox();
        private readonly Button btnOK = new Button();
        private readonly Button btnAnuluj = new Button();

        public DatabasePropertiesForm(string message)
        {
            tbSerwer.Name = "tbSerwer";
            tbPort.Name = "tbPort";
            tbBaza.Name = "tbBaza";
            tbLogin.Name = "tbLogin";
            tbHaslo.Name = "tbHaslo";
            cbSSL.Name = "cbSSL";
            btnOK.Name = "btnOK";
            btnAnuluj.Name = "btnAnuluj";
            Dialog.Ustaw(this, "Ustawienia bazy danych", new Size(400, 300));

            Controls.Add(new Label { Text = message, Location = new Point(12, 10), Size = new Size(376, 45), ForeColor = Color.DarkRed });

            // Rows start below the message label, which ends at 10 + 45 = 55. Five rows of 30 move
            // y from 62 to 212, and that is where the SSL checkbox goes.
            int y = 62;
            Dialog.DodajPole(this, "Serwer", tbSerwer, ref y, 120, 268);
            Dialog.DodajPole(this, "Port", tbPort, ref y, 120, 268);
            Dialog.DodajPole(this, "Baza danych", tbBaza, ref y, 120, 268);
            Dialog.DodajPole(this, "Użytkownik", tbLogin, ref y, 120, 268);
            Dialog.DodajPole(this, "Hasło", tbHaslo, ref y, 120, 268);
            tbHaslo.UseSystemPasswordChar = true;

            cbSSL.Text = "SSL";
            cbSSL.Location = new Point(120, y);
            cbSSL.AutoSize = true;
            Controls.Add(cbSSL);

            tbSerwer.Text = Config.DB_Server;
            // A saved port that is null or empty is shown as 5432, so saving without touching the
            // field stores 5432.
            tbPort.Text = string.IsNullOrEmpty(Config.DB_Port) ? "5432" : Config.DB_Port;
            tbBaza.Text = Config.DB_Database;
            tbLogin.Text = Config.DB_Login;
            cbSSL.Checked = Config.DB_SSL;
            // Only the password read is guarded, so a stored password that cannot be read does not
            // stop the dialog from opening.
            try
            {
                tbHaslo.Text = Config.DB_Password;
            }
            catch (Exception)
            {
                // zapisane hasło nieczytelne - do podania od nowa
                tbHaslo.Text = string.Empty;
            }

            btnOK.Text = "OK";
            btnOK.Location = new Point(220, 262);
            btnOK.Click += BtnOK_Click;
            Controls.Add(btnOK);

            btnAnuluj.Text = "Anuluj";
            btnAnuluj.Location = new Point(310, 262);
            btnAnuluj.DialogResult = DialogResult.Cancel;
            Controls.Add(btnAnuluj);

            // Enter runs btnOK's Click handler and therefore saves. Escape acts like Anuluj and
            // saves nothing.
            AcceptButton = btnOK;
            CancelButton = btnAnuluj;
        }


        private void BtnOK_Click(object sender, EventArgs e)
        {
            // Server, port, database and login are trimmed before they are stored. The password is
            // kept exactly as typed, so leading or trailing spaces stay part of it.
            Config.DB_Server = tbSerwer.Text.Trim();
            Config.DB_Port = tbPort.Text.Trim();
            Config.DB_Database = tbBaza.Text.Trim();
            Config.DB_Login = tbLogin.Text.Trim();
            Config.DB_Password = tbHaslo.Text;
            Config.DB_SSL = cbSSL.Checked;
            // When no connection object exists yet, only Config is updated.
            if (iDB.instance != null)
            {
                iDB.instance.Serwer = Config.DB_Server;
                iDB.instance.Port = Config.DB_Port;
                iDB.instance.Database = Config.DB_Database;
                iDB.instance.User = Config.DB_Login;
                // The password is copied from the text box, not read back from Config.DB_Password,
                // whose read the constructor guards against exceptions.
                iDB.instance.Pass = tbHaslo.Text;
                iDB.instance.Ssl = Config.DB_SSL;
            }
            // btnOK has no DialogResult of its own. Setting it here closes the modal dialog only
            // after every value has been written.
            DialogResult = DialogResult.OK;
        }
    }
}
