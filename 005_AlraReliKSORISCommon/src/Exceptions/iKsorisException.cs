/*
 * Application exception that carries a user message, a developer message, a severity type,
 * optional translation text and a source class for logging. The constructor that wraps another
 * exception takes the user message from markers in a PostgresException text, copies the type of an
 * inner iKsorisException, or marks the error as ERROR. Show displays the translated or plain
 * message in a DevExpress box on the owner's UI thread. log writes ERROR-typed instances to
 * log4net. ToString builds diagnostic text with the version, the messages and SQL details.
 */
using AlraRel.iKSORIS.Common.Database;
using System;
using System.Linq;
using log4net;
using System.Windows.Forms;
using System.Text;
using System.Reflection;
using Npgsql;
using Newtonsoft.Json.Linq;
using System.Text.RegularExpressions;

namespace AlraRel.iKSORIS.Common.Exceptions
{
    public class iKsorisException : Exception
    {
        private static string WarningHeader { get; set; } = "Ostrzeżenie!";
        private static string ErrorHeader { get; set; } = "Błąd!";
        private static string PostgressErrorMessage { get; set; } = "Błąd połączenia z bazą danych.";

        /// <summary>
        /// Typ stays at ERROR, the zero value, in every constructor that does not assign it. Show
        /// and log single out only ERROR, so WARNING and SQL both display as warnings and are never
        /// logged.
        /// </summary>
        public enum iKsorisExceptionType
        {
            ERROR, WARNING, SQL
        };

        /// <summary>
        /// Holds a text waiting for translation and its translation; Show uses
        /// UserMessageTranslated whenever it is non-empty.
        /// </summary>
        public class ExeptionTranslationInfo
        {
            public string UserMessageTranslated { get; set; }
            public string UserMessageToTranslation { get; set; }
            /// <summary>
            /// Flaga wskazująca czy wyjątek zawiera wiadomość do tłumaczenia która nie została jeszcze przetłumaczona.
            /// </summary>
            public bool NeedTranslation
            {
                get { return UserMessageToTranslation != null && UserMessageTranslated == null; }
            }
        }

        /// <summary>
        /// Chooses the log4net logger in log; when it is null, the logger of the exception's
        /// runtime type is used.
        /// </summary>
        private Type _classType;

        public ExeptionTranslationInfo TranslationInfo { get; set; }

        /// <summary>
        /// Flaga wskazująca czy wyjątek zawiera wiadomość do tłumaczenia która nie została jeszcze przetłumaczona.
        /// </summary>
        public bool NeedTranslation
        {
            get { return TranslationInfo != null && TranslationInfo.NeedTranslation; }
        }

        public string UserMessage { get; set; } = "";
        public string DeveloperMessage { get; set; } = "";
        public iKsorisExceptionType Typ { get; set; }
        /// <summary>
        /// Printed by ToString only when non-zero; nothing in this class sets it.
        /// </summary>
        public int StatusBledu { get; set; }

        /// <summary>
        /// Konstrukror dla błędów które nie wymagają parametru infa i nie ma zdefiniowanej klasy źródłowej.
        /// </summary>
        /// <param name="userMessage"></param>
        /// <param name="info"></param>
        public iKsorisException(string userMessage, ExeptionTranslationInfo info = null) : base(userMessage)
        {
            this.UserMessage = userMessage;
            // An exception built from a message alone is a warning: it shows with the warning icon
            // and log() skips it.
            this.Typ = iKsorisExceptionType.WARNING;
            this.TranslationInfo = info;
        }

        /// <summary>
        /// Typ is not set here, so it stays ERROR.
        /// </summary>
        public iKsorisException(string userMessage, string developerMessage, ExeptionTranslationInfo info = null) : base(userMessage)
        {
            this.UserMessage = userMessage;
            this.DeveloperMessage = developerMessage;
            this.TranslationInfo = info;
        }

        /// <summary>
        /// The chained constructor assigns a null TranslationInfo, so info is reassigned after it.
        /// </summary>
        public iKsorisException(string userMessage, string developerMessage, Type classType, ExeptionTranslationInfo info = null) : this(userMessage, developerMessage, (ExeptionTranslationInfo)null)
        {
            this._classType = classType;
            this.TranslationInfo = info;
        }

        public iKsorisException(string userMessage, string developerMessage, Exception baseException, ExeptionTranslationInfo info = null) : base(userMessage, baseException)
        {
            this.TranslationInfo = info;
            // A ThreadAbortException is rethrown from the constructor itself, so the abort
            // propagates instead of being wrapped.
            if (baseException is System.Threading.ThreadAbortException)
                throw baseException;

            this.UserMessage = userMessage;
            this.DeveloperMessage = developerMessage;
            // The runtime type of this exception becomes the logger source; overloads taking
            // classType overwrite it afterwards.
            this._classType = GetType();
            // These checks compare exact types, so subclasses of PostgresException,
            // iKsorisException or ConnectionException fall through to the ERROR branch.
            if (baseException.GetType().Equals(typeof(PostgresException)))
            {
                PostgresException exp = (PostgresException)baseException;

                // Exactly two [JSON_EXCEPTION] markers give three parts, with the JSON in the
                // middle: "a[JSON_EXCEPTION]{"message":"x"}[JSON_EXCEPTION]b" gives parts[1] =
                // {"message":"x"} and UserMessage "x".
                string[] parts = Regex.Split(exp.MessageText, @"\[JSON_EXCEPTION\]");

                if (parts.Length == 3)
                {
                    try
                    {
                        var jSON = JObject.Parse(parts[1]);
                        if (jSON["message_params"] != null && jSON["message_params"].Type == JTokenType.Array)
                        {
                            // The message_params strings fill the %-placeholders of message in
                            // order; see sprintf.
                            var s = jSON["message_params"].ToObject<string[]>();
                            string input = jSON["message"].ToString();
                            object[] @params = s;
                            this.UserMessage = this.sprintf(input, @params);
                        }
                        else
                        {
                            this.UserMessage = jSON["message"].ToString();
                        }
                        this.Typ = iKsorisExceptionType.WARNING;
                    }
                    catch
                    {
                        this.UserMessage = parts[1];
                        this.Typ = iKsorisExceptionType.WARNING;
                    }
                }
                else if (exp.Message.IndexOf("[iKSORIS]") >= 0 && exp.Message.EndsWith("[iKSORIS]"))
                {
                    this.UserMessage = exp.Message.Substring(exp.Message.IndexOf("[iKSORIS]") + 9).Replace("[iKSORIS]", "");
                    this.Typ = iKsorisExceptionType.WARNING;
                }
                else if (exp.SqlState == "")
                {
                    this.UserMessage = iKsorisException.PostgressErrorMessage;
                }
            }
            else if (baseException.GetType().Equals(typeof(iKsorisException)))
                this.Typ = ((iKsorisException)baseException).Typ;
            else if (baseException.GetType().Equals(typeof(ConnectionException)))
            {
                // For a connection failure the inner message is appended to the caller's text, and
                // Typ stays ERROR.
                this.UserMessage = userMessage + " - " + baseException.Message;
            }
            else
                this.Typ = iKsorisExceptionType.ERROR;
        }

        /// <summary>
        /// Typ stays ERROR here. The translation goes straight into UserMessageTranslated, so
        /// NeedTranslation is false.
        /// </summary>
        public iKsorisException(string userMessage, string developerMessage, string translatedMessage) : base(userMessage)
        {
            this.UserMessage = userMessage;
            this.TranslationInfo = new ExeptionTranslationInfo() { UserMessageTranslated = translatedMessage };
            this.DeveloperMessage = developerMessage;
        }

        public iKsorisException(string userMessage, string developerMessage, string translatedMessage, Exception baseException) : this(userMessage, developerMessage, baseException, (ExeptionTranslationInfo)null)
        {
            this.TranslationInfo = new ExeptionTranslationInfo() { UserMessageTranslated = translatedMessage };
        }


        /// <summary>
        /// Each % followed by any one character becomes the next numbered slot before
        /// string.Format: "%s z %d" with ["A","B"] becomes "{0} z {1}" and then "A z B". Fewer
        /// parameters than slots, or literal braces in input, make string.Format throw.
        /// </summary>
        private string sprintf(string input, params object[] inpVars)
        {
            int stringIterator = 0;
            input = Regex.Replace(input, "%.", m => "{" + (stringIterator++).ToString() + "}");
            return string.Format(input, inpVars);
        }

        /// <summary>
        /// Runs after the chained constructor has stored the runtime type, so the caller's
        /// classType is the one used for logging.
        /// </summary>
        public iKsorisException(string userMessage, string developerMessage, Exception baseException, Type classType) : this(userMessage, developerMessage, baseException, (ExeptionTranslationInfo)null)
        {
            this._classType = classType;
        }

        public iKsorisException(string userMessage, string developerMessage, string translatedMessage, Exception baseException, Type classType) : this(userMessage, developerMessage, baseException, classType)
        {
            this.TranslationInfo = new ExeptionTranslationInfo() { UserMessageTranslated = translatedMessage };
        }

        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            // This is the version of the assembly containing this class.
            Version v = Assembly.GetExecutingAssembly().GetName().Version;
            sb.AppendLine("V: " + v.Major + "." + v.Minor + "." + v.Build + "." + v.Revision);
            sb.AppendLine("User message: " + this.UserMessage);
            if (this.StatusBledu != 0)
                sb.AppendLine("Status błędu: " + this.StatusBledu);
            sb.AppendLine("Developer message: " + this.DeveloperMessage);
            sb.AppendLine("Base.ToString()" + base.ToString());
            // The SQL statement, location and hint are added only when the inner exception is
            // exactly a PostgresException.
            if (this.InnerException != null && this.InnerException.GetType().Equals(typeof(PostgresException)))
            {
                PostgresException exp = (PostgresException)this.InnerException;
                sb.AppendLine("Error SQL: " + exp.Statement?.ToString());
                sb.AppendLine("Where: " + exp.Where);
                sb.AppendLine("Hint: " + exp.Hint);
            }
            return sb.ToString();
        }

        public void Show(IWin32Window owner)
        {
            string message = "";
            // An owner that is not a Control gets no message box.
            if (owner is Control)
            {
                Control o = (Control)owner;

                if (this.TranslationInfo != null && !String.IsNullOrEmpty(this.TranslationInfo.UserMessageTranslated))
                    message = this.TranslationInfo.UserMessageTranslated;
                else
                    message = UserMessage;

                // Invoke runs the box on the control's thread and waits for it, so a worker-thread
                // caller blocks until the box is closed.
                if (o.InvokeRequired)
                    o.Invoke(new Action(() =>
                    {
                        if (Typ == iKsorisExceptionType.ERROR)
                        {
                            DevExpress.XtraEditors.XtraMessageBox.Show(owner, message, ErrorHeader, MessageBoxButtons.OK, MessageBoxIcon.Error);
                        }
                        else
                        {
                            DevExpress.XtraEditors.XtraMessageBox.Show(owner, message, WarningHeader, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        }
                    }));

                else
                {
                    if (Typ == iKsorisExceptionType.ERROR)
                    {
                        DevExpress.XtraEditors.XtraMessageBox.Show(owner, message, ErrorHeader, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                    else
                    {
                        DevExpress.XtraEditors.XtraMessageBox.Show(owner, message, WarningHeader, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    }
                }
            }
        }

        public void log()
        {
            // WARNING and SQL types return without writing anything.
            if (Typ == iKsorisExceptionType.ERROR)
            {
                ILog l;
                if (_classType != null)
                {
                    l = LogManager.GetLogger(_classType);
                }
                else
                {
                    l = LogManager.GetLogger(this.GetType());
                }
                l.Error(this);
            }
        }
    }
}
