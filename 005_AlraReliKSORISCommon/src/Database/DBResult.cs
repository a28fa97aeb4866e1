/*
 * Carries the outcome of a database operation. It holds a numeric status (0 fine, 1 warning, 2
 * error, 3 cancelled by the user, 4 document without goods, -1 unknown), a user message and a
 * developer message. It also holds up to three returned ids, a result object and any caught
 * exception. A PostgreSQL error can be turned straight into a result, and showInto passes the
 * message to a display chosen by status.
 */
using Npgsql;
using System;

namespace AlraRel.iKSORIS.Common.Database
{
    /// <summary>
    /// Wynik zapisu do bazy
    /// 
    /// Wyjaśnienie statusów
    ///  0 - nie ma żadna problemu
    ///  1 - ostrzeżenie
    ///  2 - błąd
    ///  3 - Operacja przerwana (Anulowanie przez użytkownika)
    ///  4 - Utworzenie dokumentu bez towaru (KasaCA i SklepCA)
    /// -1 - nieznany status
    /// </summary>

    public class DBResult
    {
        private int id = 0;
        private int id2 = 0;
        private int id3 = 0;
        private object result = null;
        private Exception exception = null;
        /// <summary>
        /// Until a constructor or setter changes them, the status is unknown (-1) and both messages
        /// hold placeholder texts.
        /// </summary>
        private int status = -1;
        private String message = "Nieznany błąd";
        private String developerMessage = "Nieustawiony DBResult";

        /// <summary>
        ///  Konstruktor
        /// </summary>
        /// <param name="status">Status</param>
        /// <param name="message">Wiadomość</param>
        public DBResult(int status, String message)
        {
            this.status = status;
            this.message = message;
        }

        /// <summary>
        /// Builds an error result (status 2) from a PostgreSQL exception; source is the user
        /// message used when nothing better is found.
        /// </summary>
        public DBResult(string source, PostgresException ex)
        {
            this.status = 2;
            this.Exception = ex;
            if (ex.Statement != null) this.developerMessage = ex.Statement.SQL;
            // A message that contains and ends with the [iKSORIS] marker carries user-facing text.
            // For example, "X: [iKSORIS]Brak towaru[iKSORIS]" gives Message "Brak towaru":
            // Substring skips the 9-character marker and Replace removes the closing one. The full
            // text then replaces the SQL as the developer message.
            if (ex.Message.IndexOf("[iKSORIS]") >= 0 && ex.Message.EndsWith("[iKSORIS]"))
            {
                this.Message = ex.Message.Substring(ex.Message.IndexOf("[iKSORIS]") + 9).Replace("[iKSORIS]", "");
                this.DeveloperMessage = ex.Message;
            }
            else
            {
                // An empty SQL state is treated as a connection failure; any other state shows
                // source.
                if (ex.SqlState == "")
                {
                    this.message = "Błąd połączenia z bazą danych.";
                }
                else
                {
                    this.message = source;
                }
            }
        }

        /// <summary>
        ///   Konstruktor
        /// </summary>
        public DBResult()
        {
            // With an empty message, showInto displays nothing and ToString returns its fallback
            // text.
            this.status = -1;
            this.message = "";
        }

        /// <summary>
        ///  Status operacji
        /// </summary>
        public int Status
        {
            set { status = value; }
            get { return status; }
        }

        /// <summary>
        /// Komunikat
        /// </summary>
        public String Message
        {
            set { message = value; }
            get { return message; }
        }

        public int Id
        {
            set { id = value; }
            get { return id; }
        }

        public int Id2
        {
            set { id2 = value; }
            get { return id2; }
        }

        public int Id3
        {
            set { id3 = value; }
            get { return id3; }
        }

        public object Result
        {
            set { result = value; }
            get { return result; }
        }

        public String DeveloperMessage
        {
            set { developerMessage = value; }
            get { return developerMessage; }
        }

        public Exception Exception
        {
            set { exception = value; }
            get { return exception; }
        }

        /// <summary>
        /// Only status 0 counts as success; a warning (1) does not.
        /// </summary>
        public bool Success
        {
            get { return (status == 0); }
        }

        /// <summary>
        /// Shows the message by severity; any status other than 0, 1 or 2, or an empty message,
        /// shows nothing.
        /// </summary>
        public void showInto(IDBResultShow uc)
        {
            if (Message != "")
            {
                switch (Status)
                {
                    case 0: uc.ShowInfo(Message); break;
                    case 1: uc.ShowWarning(Message); break;
                    case 2: uc.ShowError(Message); break;
                }
            }
        }

        public override String ToString()
        {
            if (!message.Equals("")) return message;
            return "Brak komunikatu";
        }
    }
}
