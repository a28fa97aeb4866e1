/*
 * Exception for a failed database connection, always carrying one fixed message.
 */
using System;

namespace AlraRel.iKSORIS.Common.Database
{
    public class ConnectionException : Exception
    {
        public ConnectionException()
            : base("Błąd przy próbie połączenia z bazą danych")
        {

        }
    }
}
