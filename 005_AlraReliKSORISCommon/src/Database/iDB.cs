using System;
using System.Data;
using System.Collections.Generic;
using Newtonsoft.Json.Serialization;
using System.Data.Common;
using AlraRel.Tools.Common;

namespace AlraRel.iKSORIS.Common.Database
{
    /// <summary>
    /// Database access layer for the whole program, reached through the static instance, which must
    /// be assigned before any query runs.
    /// </summary>
    public abstract class iDB
    {
        protected string user;
        protected string pass;
        protected string serwer;
        protected string database;
        protected string port;

        private bool ssl;

        public bool Busy { get; set; }

        public bool Ssl
        {
            get { return ssl; }
            set { ssl = value; }
        }

        public bool SUPERDEBUG_MODE;

        public static iDB instance;

        public string User
        {
            get { return user; }
            set { user = value; }
        }

        public string Pass
        {
            get { return pass; }
            set { pass = value; }
        }

        public string Serwer
        {
            get { return serwer; }
            set { serwer = value; }
        }

        public string Database
        {
            get { return database; }
            set { database = value; }
        }

        public string Port
        {
            get { return port; }
            set { port = value; }
        }

        private int _KeepAlive = 60;
        public int KeepAlive
        {
            get { return _KeepAlive; }
            set
            {
                _KeepAlive = value;
                // Values from 1 to 4 are raised to 5; 0 and below are kept unchanged.
                if (_KeepAlive > 0 && _KeepAlive < 5) { _KeepAlive = 5; }
            }
        }

        /// <summary>
        /// 1 - pobieranie danych typu multiselect
        /// </summary>
        protected int DOSTEPNOSC = 1;

        /// <summary>
        /// Metoda odpowiedzialna za ustanawianie połączenia z serwerem
        /// </summary>
        /// <returns></returns>        
        public abstract bool connect();

        /// <summary>
        /// Metoda służąca do rozpoczęcia transakcji
        /// Gdy serwer pracuje jako Slave, nie jest wykonywała operacja i nie jest zwracana żadna wartość
        /// </summary>
        /// <returns></returns>
        public abstract IDbTransaction BeginTransaction();

        /// <summary>
        /// Metoda służąca do zakończania transakcji
        /// Gdy serwer pracuje jako Slave, nie jest wykonywała operacja i nie jest zwracana żadna wartość
        /// </summary>
        /// <returns></returns>
        public abstract void CommitTransaction(IDbTransaction transaction);

        /// <summary>
        ///  Wycofanie zmian transakcji
        /// </summary>
        public abstract void RollbackTransaction(IDbTransaction transaction);

        /// <summary>
        /// Metoda zwraca czas serwera
        /// </summary>
        public abstract DateTime CzasSerwera();

        /// <summary>
        /// Logowanie użytkownika
        /// Funkcja, która loguje zapytanie na serwerze
        /// </summary>
        /// <param name="idPracownika">Identyfikator pracownika wykonującego zapytanie</param>
        /// <param name="idAkcji">Identyfikator akcji użytkownika</param>
        /// <param name="opis">Opis zapytania</param>
        public abstract DBResult LogujAkcje(int idPracownika, int idAkcji, string opis);

        /// <summary>
        ///  Poceniec ustawień
        /// </summary>
        public abstract DBResult UstawieniaGet();

        /// <summary>
        /// Metoda służąca do wykonywania zapytań
        /// </summary>
        /// <param name="sqlquery">Zapytanie</param> 
        /// <param name="mappingName">Nazwa zmapowanej tabeli jako wyniku zapytania</param>
        public abstract DBResult Query(string sqlquery, string mappingName);

        public abstract DBResult QueryInTransaction(IDbTransaction transaction, string sqlquery, string mappingName);

        public abstract DBResultDictionary Exec(string sqlquery, Dictionary<string, string> outputParams);

        public abstract DBResultDictionary ExecInTransaction(IDbTransaction transaction, string sqlquery, Dictionary<string, string> outputParams);

        public abstract DBResultDictionary Exec(string sqlquery, Dictionary<string, string> outputParams, int[] commitStatus);

        public abstract DBResultDictionary ExecInTransaction(IDbTransaction transaction, string sqlquery, Dictionary<string, string> outputParams, int[] commitStatus);

        /// <summary>
        /// Used by the group order calls, with output parameter names mapped to type names, for
        /// example "id" to "int".
        /// </summary>
        public abstract DBResultDictionary Exec2(string sqlquery, Dictionary<string, string> outputParams);

        public abstract DBResultDictionary Exec2InTransaction(IDbTransaction transaction, string sqlquery, Dictionary<string, string> outputParams);

        public abstract object ExecScalar(string sqlquery);

        public abstract int ExecuteNonQuery(string sqlquery);

        public abstract DBResult RodzajeDokumentowTozsamosciGetDS();

        public abstract DBResult FormyPlatnosciGetDS();
    }
}
