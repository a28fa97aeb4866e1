/*
 * Builds a centred login form with two text fields, a button and a red message label, and turns a
 * button click into a login attempt. It first checks that a login was entered, then calls
 * Pracownik.LoginUser with the trimmed login, the password as typed and a Yes/No confirmation
 * callback. If the login is rejected or an exception is thrown, the panel stays in place and shows
 * the reason in the label. Only a returned Pracownik whose IsZalogowany is true clears the
 * password and raises OnLoginEvent. A host form can use AcceptButton so that Enter follows the
 * same path.
 */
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
        /// <summary>
        /// Raised only after a successful login, and after the password field has been cleared; it
        /// carries no data about who logged in.
        /// </summary>
        public event OnLoginDelegate OnLoginEvent;

        private TextEdit textLogin;
        private TextEdit textHaslo;
        private SimpleButton buttonZaloguj;
        private LabelControl labelKomunikat;
        private PanelControl srodek;

        /// <summary>
        /// Przycisk logowania - właściwy AcceptButton formularza, na którym leży panel.
        /// </summary>
        public IButtonControl AcceptButton
        {
            // The panel is a user control, not a Form, so it cannot set an accept button itself;
            // the hosting form has to assign this value for Enter to press the login button.
            get { return buttonZaloguj; }
        }

        public LoginPanel2()
        {
            textLogin = new TextEdit() { Name = "textLogin", Location = new Point(60, 10), Width = 200 };
            textHaslo = new TextEdit() { Name = "textHaslo", Location = new Point(60, 40), Width = 200 };
            // Set on the inner MaskBox so the typed password is drawn as system password
            // characters.
            textHaslo.MaskBox.UseSystemPasswordChar = true;
            buttonZaloguj = new SimpleButton() { Name = "buttonZaloguj", Text = "Zaloguj", Location = new Point(160, 70), Width = 100 };
            // Placed at y 105, below the button at y 70, and left empty until a message is shown.
            labelKomunikat = new LabelControl() { Name = "labelKomunikat", Location = new Point(0, 105), ForeColor = Color.Red };
            buttonZaloguj.Click += new EventHandler(buttonZaloguj_Click);

            // Fixed 270x130 so it fits the fields, which end at x 60 + 200 = 260. Its position is
            // set in OnLayout, not here.
            srodek = new PanelControl() { Size = new Size(270, 130) };
            srodek.Controls.Add(new LabelControl() { Text = "Login", Location = new Point(0, 13) });
            srodek.Controls.Add(textLogin);
            srodek.Controls.Add(new LabelControl() { Text = "Hasło", Location = new Point(0, 43) });
            srodek.Controls.Add(textHaslo);
            srodek.Controls.Add(buttonZaloguj);
            srodek.Controls.Add(labelKomunikat);
            Controls.Add(srodek);
        }

        /// <summary>
        /// Pola logowania stoją na środku panelu.
        /// </summary>
        protected override void OnLayout(LayoutEventArgs e)
        {
            base.OnLayout(e);
            // Centres the inner panel; for example, a 500x300 panel puts it at (115, 85). When the
            // panel is smaller than 270x130, Math.Max clamps the position to 0 so the fields stay
            // at the top-left instead of moving to negative coordinates.
            srodek.Location = new Point(Math.Max(0, (Width - srodek.Width) / 2), Math.Max(0, (Height - srodek.Height) / 2));
        }

        private void buttonZaloguj_Click(object sender, EventArgs e)
        {
            // Clears the previous reason so that a stale message does not stay next to a new
            // attempt.
            labelKomunikat.Text = "";
            // Because of Trim, a login made only of spaces counts as empty; focus goes back to the
            // login field.
            if (string.IsNullOrEmpty(textLogin.Text.Trim()))
            {
                labelKomunikat.Text = "Podaj login";
                textLogin.Focus();
                return;
            }
            try
            {
                // The login is trimmed but the password is passed exactly as typed, so spaces in
                // it count. OstrzezenieLogowania is handed over as the callback that asks the user
                // Yes or No.
                Pracownik pracownik = Pracownik.LoginUser(textLogin.Text.Trim(), textHaslo.Text, OstrzezenieLogowania);
                // A null result and a not-logged-in result are treated the same, with one generic
                // message. The password is left in the field.
                if (pracownik == null || !pracownik.IsZalogowany)
                {
                    labelKomunikat.Text = "Błędny login lub hasło";
                    return;
                }
            }
            catch (iKsorisException ex)
            {
                // Exceptions of the application's own type are logged, show their UserMessage and
                // clear the password. Any other exception shows its raw Message, is not logged and
                // keeps the password.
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
            // Reached only on success. The password is cleared before subscribers run, so it does
            // not stay in the field after the event.
            textHaslo.Text = "";
            OnLoginEvent?.Invoke();
        }

        /// <summary>
        /// Ostrzeżenie bazy przy logowaniu (status Ok_Alert): pracownik decyduje, czy logować mimo to.
        /// </summary>
        private bool OstrzezenieLogowania(string komunikat)
        {
            // Returns true only when the user picks Yes; any other result counts as a refusal.
            return XtraMessageBox.Show(this, komunikat, "Logowanie", MessageBoxButtons.YesNo, MessageBoxIcon.Warning) == DialogResult.Yes;
        }
    }
}
