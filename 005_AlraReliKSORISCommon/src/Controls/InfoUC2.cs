using System;
using System.Drawing;
using System.Windows.Forms;
using AlraRel.iKSORIS.Common.Exceptions;
using AlraRel.Tools;

namespace AlraRel.iKSORIS.Common.Controls
{     
    /// <summary>
    /// Stara wersja kontrolki wyświetlania informacji
    /// </summary>
    [Obsolete("Użyj UniwersalInfoUC")]
    public partial class InfoUC2 : DevExpress.XtraEditors.XtraUserControl
    {
        public InfoUC2()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Wyświetla komunikat o błędzie
        /// </summary>
        /// <param name="message"></param>
        /// <param name="writeToLog"></param>
        public void ShowError(String message, Boolean writeToLog)
        {
            // The close "X" appears with every message, and hide() hides it again.
            labelClose.Visible = true;
            this.BackColor = Color.Red;
            labelInfo.BackColor = Color.Red;
            labelInfo.Appearance.ForeColor = Color.White;
            labelInfo.Text = message;
            // Refresh() repaints at once, so the strip shows even if the caller keeps the UI
            // thread busy before returning to the message loop.
            Show();
            Refresh();
        }

        /// <summary>
        /// Wyświetla komunikat o błędzie
        /// </summary>
        /// <param name="message"></param>
        public void ShowError(String message)
        {
            ShowError(message, true);
        }

        /// <summary>
        /// Wyświetla komunikat ostrzeżenia
        /// </summary>
        /// <param name="message"></param>
        public void ShowWarning(String message)
        {
            labelClose.Visible = true;
            this.BackColor = Color.Yellow;
            labelInfo.BackColor = Color.Yellow;
            labelInfo.Appearance.ForeColor = Color.Black;            
            labelInfo.Text = message;
            Show();
            Refresh();
        }

        /// <summary>
        /// Wyświetla komunikat informacyjny
        /// </summary>
        /// <param name="message"></param>
        public void ShowInfo(String message)
        {
            labelClose.Visible = true;
            this.BackColor = Color.Green;
            labelInfo.BackColor = Color.Green;
            labelInfo.Appearance.ForeColor = Color.White;            
            labelInfo.Text = message;
            Show();
            Refresh();
        }

        /// <summary>
        /// Wyświetla iKsorisException jako błąd lub ostrzeżenie, zależnie od typu wyjątku
        /// </summary>
        /// <param name="ex"></param>
        public void ShowException(iKsorisException ex)
        {
            // Any type other than Blad is shown as a yellow warning.
            if (ex.Typ == iKsorisException.iKsorisExceptionType.ERROR)
            {
                ShowError(ex.UserMessage);
            }
            else
            {
                ShowWarning(ex.UserMessage);
            }
        }

        /// <summary>
        /// Ukrywa kontrolkę
        /// </summary>
        public void hide()
        {
            this.BackColor = Color.Transparent;
            labelInfo.BackColor = Color.Transparent;
            labelClose.Visible = false;
            labelInfo.Text = "";
            Hide();
            Refresh();
        }

        private void labelClose_Click(object sender, EventArgs e)
        {
            hide();
        }


    }
}
