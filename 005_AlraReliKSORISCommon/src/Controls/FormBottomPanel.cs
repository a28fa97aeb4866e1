/*
 * Provides a bottom bar for forms with Accept, Accept-and-print, Cancel, Close and basket buttons,
 * plus a message strip that turns red, yellow or green for errors, warnings and info. Each button
 * sits in its own right-docked panel, so the public events, button accessors, text and visibility
 * properties forward to those inner controls. The Show methods and hide() share the same state:
 * they recolour the bar and its button panels, set the message label text and toggle the X label,
 * whose click calls hide() to clear the message again.
 */
using System;
using System.Windows.Forms;
using AlraRel.iKSORIS.Common.Exceptions;

namespace AlraRel.iKSORIS.Common.Controls
{
    public partial class FormBottomPanel : DevExpress.XtraEditors.XtraUserControl
    {
        /// <summary>
        /// Subscription goes straight to the inner button's Click event, so handlers receive the
        /// button itself as sender, not this panel; the four events below work the same way.
        /// </summary>
        public event EventHandler ButtonCloseClick
        {
            add => btnClose.Click += value;
            remove => btnClose.Click -= value;
        }

        public event EventHandler ButtonCancelClick
        {
            add => btnCancel.Click += value;
            remove => btnCancel.Click -= value;
        }

        public event EventHandler ButtonAcceptClick
        {
            add => btnAccept.Click += value;
            remove => btnAccept.Click -= value;
        }
        public event EventHandler ButtonAcceptPrintClick
        {
            add => btnAcceptPrint.Click += value;
            remove => btnAcceptPrint.Click -= value;
        }
        public event EventHandler ButtonKoszykClick
        {
            add => btnKoszyk.Click += value;
            remove => btnKoszyk.Click -= value;
        }

        public FormBottomPanel()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Exposes the inner buttons so hosts can change settings such as images or enabled state,
        /// beyond what the text and visibility wrappers below cover.
        /// </summary>
        public DevExpress.XtraEditors.SimpleButton ButtonAccept => btnAccept;
        public DevExpress.XtraEditors.SimpleButton ButtonAcceptPrint => btnAcceptPrint;
        public DevExpress.XtraEditors.SimpleButton ButtonCancel => btnCancel;
        public DevExpress.XtraEditors.SimpleButton ButtonClose => btnClose;
        public DevExpress.XtraEditors.SimpleButton ButtonKoszyk => btnKoszyk;
        /// <summary>
        /// Visibility toggles the wrapping panel, not the button, so a hidden button also frees its
        /// docked space; the Close, AcceptPrint and Koszyk panels start hidden in
        /// InitializeComponent.
        /// </summary>
        public bool ButtonAcceptVisible { get { return pAccept.Visible; } set { pAccept.Visible = value; } }
        public bool ButtonAcceptPrintVisible { get { return pAcceptPrint.Visible; } set { pAcceptPrint.Visible = value; } }
        public bool ButtonCancelVisible { get { return pCancel.Visible; } set { pCancel.Visible = value; } }
        public bool ButtonCloseVisible { get { return pClose.Visible; } set { pClose.Visible = value; } }
        public bool ButtonKoszykVisible { get { return pKoszyk.Visible; } set { pKoszyk.Visible = value; } }
        public string ButtonAcceptText { get { return btnAccept.Text; } set { btnAccept.Text = value; } }
        public string ButtonAcceptPrintText { get { return btnAcceptPrint.Text; } set { btnAcceptPrint.Text = value; } }
        public string ButtonCancelText { get { return btnCancel.Text; } set { btnCancel.Text = value; } }
        public string ButtonCloseText { get { return btnClose.Text; } set { btnClose.Text = value; } }
        public string ButtonKoszykText { get { return btnKoszyk.Text; } set { btnKoszyk.Text = value; } }

        /// <summary>
        /// Paints the bar, the message label and the Cancel, Accept, AcceptPrint and Koszyk panels
        /// red with white text. Refresh then repaints at once, so the message shows even if the UI
        /// thread stays busy before returning to its message loop.
        /// </summary>
        public void ShowError(string message, bool writeToLog)
        {
            labelClose.Visible = true;
            BackColor = System.Drawing.Color.Red;
            pCancel.BackColor = System.Drawing.Color.Red;
            pAccept.BackColor = System.Drawing.Color.Red;
            pAcceptPrint.BackColor = System.Drawing.Color.Red;
            pKoszyk.BackColor = System.Drawing.Color.Red;
            labelInfo.BackColor = System.Drawing.Color.Red;
            labelInfo.Appearance.ForeColor = System.Drawing.Color.White;
            labelInfo.Text = message;
            Refresh();
        }
        /// <summary>
        /// Shorthand that passes true for writeToLog.
        /// </summary>
        public void ShowError(string message)
        {
            ShowError(message, true);
        }

        public void ShowWarning(string message)
        {
            labelClose.Visible = true;
            BackColor = System.Drawing.Color.Yellow;
            pCancel.BackColor = System.Drawing.Color.Yellow;
            pAccept.BackColor = System.Drawing.Color.Yellow;
            pAcceptPrint.BackColor = System.Drawing.Color.Yellow;
            pKoszyk.BackColor = System.Drawing.Color.Yellow;
            labelInfo.BackColor = System.Drawing.Color.Yellow;
            labelInfo.Appearance.ForeColor = System.Drawing.Color.Black;
            labelInfo.Text = message;
            // Unlike ShowError and ShowInfo, a warning also calls Show, making the bar visible
            // again if a host had hidden it.
            Show();
            Refresh();
        }

        public void ShowInfo(string message)
        {
            labelClose.Visible = true;
            BackColor = System.Drawing.Color.Green;
            pCancel.BackColor = System.Drawing.Color.Green;
            pAccept.BackColor = System.Drawing.Color.Green;
            pAcceptPrint.BackColor = System.Drawing.Color.Green;
            pKoszyk.BackColor = System.Drawing.Color.Green;
            labelInfo.BackColor = System.Drawing.Color.Green;
            labelInfo.Appearance.ForeColor = System.Drawing.Color.White;
            labelInfo.Text = message;
            Refresh();
        }

        /// <summary>
        /// Only the ERROR type is shown in red; any other Typ falls through to the yellow warning.
        /// </summary>
        public void ShowException(iKsorisException ex)
        {
            if (ex.Typ == iKsorisException.iKsorisExceptionType.ERROR)
                ShowError(ex.UserMessage);
            else
                ShowWarning(ex.UserMessage);
        }

        /// <summary>
        /// Undoes any Show call: colours return to Transparent, the X is hidden and the message is
        /// emptied. The label's text colour is left as it is, since each Show method sets it again.
        /// </summary>
        public void hide()
        {
            BackColor = System.Drawing.Color.Transparent;
            labelInfo.BackColor = System.Drawing.Color.Transparent;
            pCancel.BackColor = System.Drawing.Color.Transparent;
            pAccept.BackColor = System.Drawing.Color.Transparent;
            pAcceptPrint.BackColor = System.Drawing.Color.Transparent;
            pKoszyk.BackColor = System.Drawing.Color.Transparent;
            labelClose.Visible = false;
            labelInfo.Text = "";
            Refresh();
        }

        /// <summary>
        /// Wired to the X label in InitializeComponent; that label is visible only while a message
        /// is shown.
        /// </summary>
        private void labelClose_Click(object sender, EventArgs e)
        {
            hide();
        }
    }
}
