using AlraRel.iKSORIS.Common.Exceptions;
using DevExpress.XtraEditors;
using System;
using System.Drawing;
using System.Windows.Forms;

namespace AlraRel.iKSORIS.Common
{
    /// <summary>
    /// Panel logowania pracownika: login, hasło i przycisk "Zaloguj". Po przyjęciu logowania przez
    /// Pracownik.LoginUser zgłasza OnLoginEvent; gdy logowanie jest odrzucone, pokazuje powód pod polami.
    /// </summary>
    public class LoginPanel2 : XtraUserControl
    {
        public delegate void OnLoginDelegate();
        public event OnLoginDelegate OnLoginEvent;

        private TextEdit textLogin;
        private TextEdit textHaslo;
        private SimpleButton buttonZaloguj;
        private LabelControl labelKomunikat;

        /// <summary>
        /// Przycisk logowania - właściwy AcceptButton formularza, na którym leży panel.
        /// </summary>
        public IButtonControl AcceptButton
        {
            get { return buttonZaloguj; }
        }

        public LoginPanel2()
        {
            TableLayoutPanel srodek = new TableLayoutPanel();
            srodek.ColumnCount = 2;
            srodek.RowCount = 4;
            srodek.AutoSize = true;
            srodek.Anchor = AnchorStyles.None;

            textLogin = new TextEdit() { Name = "textLogin", Width = 200 };
            textHaslo = new TextEdit() { Name = "textHaslo", Width = 200 };
            textHaslo.MaskBox.UseSystemPasswordChar = true;
            buttonZaloguj = new SimpleButton() { Name = "buttonZaloguj", Text = "Zaloguj", AutoSize = true, Anchor = AnchorStyles.Right };
            labelKomunikat = new LabelControl() { Name = "labelKomunikat", ForeColor = Color.Red };
            buttonZaloguj.Click += new EventHandler(buttonZaloguj_Click);

            srodek.Controls.Add(new LabelControl() { Text = "Login", Anchor = AnchorStyles.Left }, 0, 0);
            srodek.Controls.Add(textLogin, 1, 0);
            srodek.Controls.Add(new LabelControl() { Text = "Hasło", Anchor = AnchorStyles.Left }, 0, 1);
            srodek.Controls.Add(textHaslo, 1, 1);
            srodek.Controls.Add(buttonZaloguj, 1, 2);
            srodek.Controls.Add(labelKomunikat, 0, 3);
            srodek.SetColumnSpan(labelKomunikat, 2);

            TableLayoutPanel tlo = new TableLayoutPanel() { Dock = DockStyle.Fill, ColumnCount = 1, RowCount = 1 };
            tlo.Controls.Add(srodek, 0, 0);
            Controls.Add(tlo);
        }

        private void buttonZaloguj_Click(object sender, EventArgs e)
        {
            labelKomunikat.Text = "";
            if (string.IsNullOrEmpty(textLogin.Text.Trim()))
            {
                labelKomunikat.Text = "Podaj login";
                textLogin.Focus();
                return;
            }
            try
            {
                Pracownik pracownik = Pracownik.LoginUser(textLogin.Text.Trim(), textHaslo.Text, OstrzezenieLogowania);
                if (pracownik == null || !pracownik.IsZalogowany)
                {
                    labelKomunikat.Text = "Błędny login lub hasło";
                    return;
                }
            }
            catch (iKsorisException ex)
            {
                ex.log();
                labelKomunikat.Text = ex.UserMessage;
                textHaslo.Text = "";
                return;
            }
            catch (Exception ex)
            {
                labelKomunikat.Text = ex.Message;
                return;
            }
            textHaslo.Text = "";
            OnLoginEvent?.Invoke();
        }

        /// <summary>
        /// Ostrzeżenie bazy przy logowaniu (status Ok_Alert): pracownik decyduje, czy logować mimo to.
        /// </summary>
        private bool OstrzezenieLogowania(string komunikat)
        {
            return XtraMessageBox.Show(this, komunikat, "Logowanie", MessageBoxButtons.YesNo, MessageBoxIcon.Warning) == DialogResult.Yes;
        }
    }
}
