/*
 * Exception that keeps the short base message and a separate full message, which FullMessage can
 * read or replace later.
 */
using System;

namespace AlraRel.iKSORIS.Common.Database
{
    public class DBException : Exception
    {
        private string fullMessage;
        /**
         *  Konstruktor.
         */

        public DBException(string baseMessage, string fullMessage)
            : base(baseMessage)
        {
            this.fullMessage = fullMessage;
        }

        public string FullMessage
        {
            set { fullMessage = value; }
            get { return fullMessage; }
        }
    }
}
