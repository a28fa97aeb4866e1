/*
 * A bottom button bar with five buttons (accept, accept-and-print, cancel, close and cart),
 * arranged by a DevExpress layout control. Callers subscribe to click events that forward straight
 * to the buttons. They can reach the buttons directly, or change their captions and visibility.
 * Visibility is read and written on the layout items rather than the buttons. ShowException picks
 * the user-facing text of an exception and passes it to ShowError or ShowWarning by exception
 * type.
 */
using DevExpress.XtraEditors;
using AlraRel.iKSORIS.Common.Exceptions;
using System;

namespace AlraRel.iKSORIS.Common.Controls
{
    public partial class FormBottomPanel2 : XtraUserControl
    {
        public FormBottomPanel2()
        {
            // Every event accessor and property below dereferences the fields created here, so
            // nothing may touch them before this call.
            InitializeComponent();
        }

        /// <summary>
        /// Handlers are attached to the button's own Click event, so the sender they receive is the
        /// button, not this panel.
        /// </summary>
        public event EventHandler ButtonAcceptClick
        {
            add { btnAccept.Click += value; }
            remove { btnAccept.Click -= value; }
        }

        public event EventHandler ButtonAcceptPrintClick
        {
            add { btnAcceptPrint.Click += value; }
            remove { btnAcceptPrint.Click -= value; }
        }

        public event EventHandler ButtonCancelClick
        {
            add { btnCancel.Click += value; }
            remove { btnCancel.Click -= value; }
        }

        public event EventHandler ButtonCloseClick
        {
            add { btnClose.Click += value; }
            remove { btnClose.Click -= value; }
        }

        public event EventHandler ButtonKoszykClick
        {
            add { btnKoszyk.Click += value; }
            remove { btnKoszyk.Click -= value; }
        }

        public SimpleButton ButtonAccept => btnAccept;
        public SimpleButton ButtonAcceptPrint => btnAcceptPrint;
        public SimpleButton ButtonCancel => btnCancel;
        public SimpleButton ButtonClose => btnClose;
        public SimpleButton ButtonKoszyk => btnKoszyk;

        /// <summary>
        /// Visibility is applied to the layout item, not the button, so the layout control drops
        /// the whole cell and neighbouring buttons close up instead of leaving a gap.
        /// </summary>
        public bool ButtonAcceptVisible
        {
            get
            {
                return ToBool(itemZapisz.Visibility);
            }
            set
            {
                itemZapisz.Visibility = ToVisibility(value);
            }
        }

        public bool ButtonAcceptPrintVisible
        {
            get
            {
                return ToBool(itemZapiszIWydrukuj.Visibility);
            }
            set
            {
                itemZapiszIWydrukuj.Visibility = ToVisibility(value);
            }
        }

        public bool ButtonCancelVisible
        {
            get
            {
                return ToBool(itemAnuluj.Visibility);
            }
            set
            {
                itemAnuluj.Visibility = ToVisibility(value);
            }
        }

        public bool ButtonCloseVisible
        {
            get
            {
                return ToBool(itemZamknij.Visibility);
            }
            set
            {
                itemZamknij.Visibility = ToVisibility(value);
            }
        }

        /// <summary>
        /// The cart item carries 80 pixels of right padding that separate it from the other
        /// buttons, so hiding it removes that gap as well.
        /// </summary>
        public bool ButtonKoszykVisible
        {
            get
            {
                return ToBool(itemKoszyk.Visibility);
            }
            set
            {
                itemKoszyk.Visibility = ToVisibility(value);
            }
        }

        public string ButtonAcceptText
        {
            get { return btnAccept.Text; }
            set { btnAccept.Text = value; }
        }

        public string ButtonAcceptPrintText
        {
            get { return btnAcceptPrint.Text; }
            set { btnAcceptPrint.Text = value; }
        }

        public string ButtonCancelText
        {
            get { return btnCancel.Text; }
            set { btnCancel.Text = value; }
        }

        public string ButtonCloseText
        {
            get { return btnClose.Text; }
            set { btnClose.Text = value; }
        }

        public string ButtonKoszykText
        {
            get { return btnKoszyk.Text; }
            set { btnKoszyk.Text = value; }
        }

        /// <summary>
        /// Only two states are produced: false gives Never and true gives Always.
        /// </summary>
        private DevExpress.XtraLayout.Utils.LayoutVisibility ToVisibility(bool val)
        {
            if (!val)
                return DevExpress.XtraLayout.Utils.LayoutVisibility.Never;
            else
                return DevExpress.XtraLayout.Utils.LayoutVisibility.Always;
        }
        /// <summary>
        /// Any value other than Always reads as false, so an item set elsewhere to OnlyInRuntime or
        /// OnlyInCustomization is reported as hidden.
        /// </summary>
        private bool ToBool(DevExpress.XtraLayout.Utils.LayoutVisibility visibility)
        {
            if (visibility != DevExpress.XtraLayout.Utils.LayoutVisibility.Always)
                return false;
            else
                return true;
        }

        public void ShowError(string message, bool writeToLog)
        {
        }

        /// <summary>
        /// Passes true for writeToLog.
        /// </summary>
        public void ShowError(string message)
        {
            ShowError(message, true);
        }

        public void ShowWarning(string message)
        {
        }

        public void ShowInfo(string message)
        {
        }

        public void ShowException(iKsorisException ex)
        {
            // ex must not be null, since its members are read at once. The plain UserMessage is
            // the default text.
            string message = ex.UserMessage;
            // The translation replaces it only when TranslationInfo exists and its translated text
            // is non-empty; an empty translation keeps UserMessage.
            if ((ex.TranslationInfo != null) && (!String.IsNullOrEmpty(ex.TranslationInfo.UserMessageTranslated)))
            {
                message = ex.TranslationInfo.UserMessageTranslated;
            }
            // Only ERROR goes to ShowError; every other exception type is shown as a warning.
            if (ex.Typ == iKsorisException.iKsorisExceptionType.ERROR)
                this.ShowError(message);
            else
                this.ShowWarning(message);
        }

        public void hide()
        {
            
        }

        private void labelClose_Click(object sender, EventArgs e)
        {
            hide();
        }
    }
}
