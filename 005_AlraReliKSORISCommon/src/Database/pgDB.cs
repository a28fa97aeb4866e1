/*
 * Runs SQL against PostgreSQL through Npgsql and turns driver failures into iKsorisException
 * objects that carry a user message and a technical one. connect() builds the connection string
 * and test-opens it; the other methods build their connections from that string, so connect() has
 * to be called first. Without a transaction, a call opens its own connection through getConnection
 * and OpenConnection, runs one command and disposes that connection. BeginTransaction instead
 * hands out a transaction on an open connection. The *InTransaction methods run on that connection
 * without ending it, and CommitTransaction or RollbackTransaction end the transaction and close
 * the connection. ExecInTransaction also reads a status output to choose between commit and
 * rollback, and between returning values and throwing.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using Npgsql;
using NpgsqlTypes;
using AlraRel.iKSORIS.Common.Exceptions;

using AlraRel.iKSORIS.Common;
using log4net;
using System.Threading;
using AlraRel.Tools.Common;

namespace AlraRel.iKSORIS.Common.Database
{
    // Specyficzny kod dla PostgreSQL
    public class pgDB : iDB
    {
        /// <summary>
        /// Stays empty until connect() assigns it. getConnection creates every working connection
        /// from this value, so connect() must run before any query method.
        /// </summary>
        private string ConnectionString = string.Empty;        //Ustawienia połączenia z BD
        private static readonly ILog log = LogManager.GetLogger(typeof(pgDB));

        public pgDB()
        {
            // Each new instance loads log4net settings from log4net.config, found relative to the
            // process's current directory, and keeps watching that file so edits take effect while
            // the program runs.
            log4net.Config.XmlConfigurator.ConfigureAndWatch(new System.IO.FileInfo("log4net.config"));
        }

        /// <summary>
        /// Opens a fresh connection and starts a transaction on it; the caller owns both and ends
        /// them with CommitTransaction or RollbackTransaction, which close the connection. Passing
        /// the returned object to the *InTransaction methods makes them run on that same
        /// connection.
        /// </summary>
        public override IDbTransaction BeginTransaction()
        {
            if (SUPERDEBUG_MODE)
            {
                log.Info(Thread.CurrentThread.ManagedThreadId.ToString() + ":" + "Begin transaction");
            }
            return getConnection(true).BeginTransaction();
        }

        public override void CommitTransaction(IDbTransaction transaction)
        {
            if (SUPERDEBUG_MODE)
            {
                log.Info(Thread.CurrentThread.ManagedThreadId.ToString() + ":" + "Commit transaction");
            }
            // The connection is taken from the transaction before Commit so that it is still at
            // hand to close and dispose once the commit has finished.
            var conn = transaction.Connection as NpgsqlConnection;
            transaction.Commit();
            if (conn != null)
            {
                conn.Close();
                conn.Dispose();
            }
            transaction.Dispose();
            transaction = null;
        }

        public override void RollbackTransaction(IDbTransaction transaction)
        {
            if (SUPERDEBUG_MODE)
            {
                log.Info(Thread.CurrentThread.ManagedThreadId.ToString() + ":" + "Rollback transaction");
            }
            // A null transaction is ignored; otherwise the rollback runs first and the connection
            // is closed after it.
            if (transaction != null)
            {
                var conn = transaction.Connection as NpgsqlConnection;
                transaction.Rollback();
                if (conn != null)
                {
                    conn.Close();
                    conn.Dispose();
                }
                transaction = null;
            }
        }

        /// <summary>
        /// Metoda służąca do otwierania połączenia
        /// </summary>
        /// <param name="open">czy mamy otworzyć połaczenie czy tylko je utworzyć</param>
        private NpgsqlConnection getConnection(bool open)
        {
            // Ustalanie poprawnego polaczenia
            try
            {
                if (SUPERDEBUG_MODE)
                {
                    log.Info(Thread.CurrentThread.ManagedThreadId.ToString() + ":" + "Get connection");
                }
                // Tworzymy połączenie. Nie używamy using bo po powodzeniu zwracamy to połączenie do dalszego użycia.
                NpgsqlConnection connection = new NpgsqlConnection(ConnectionString);

                // With open false the connection is only constructed and is returned closed. With
                // open true, OpenConnection retries opening it. Either way the caller takes
                // ownership and must dispose it.
                if (open)
                {
                    OpenConnection(connection);
                    return connection;
                }
                else
                {
                    return connection;
                }
            }
            catch (NpgsqlException dbex)
            {
                // Npgsql and timeout failures, including one from the last open attempt in
                // OpenConnection, surface as ConnectionException without the original exception
                // attached. Other exceptions, such as iKsorisException, pass through unchanged.
                throw new ConnectionException();
            }
            catch (System.TimeoutException dbex)
            {
                throw new ConnectionException();
            }
        }

        /// <summary>
        /// Makes up to three open attempts: two inside the loop, where NpgsqlException and
        /// TimeoutException are swallowed, and a final Open whose exception reaches the caller.
        /// E.g. if the first Open times out and the second succeeds, it returns true on the second
        /// pass. Inside the loop, Open is called only while the state is Closed, and the method
        /// never returns false.
        /// </summary>
        private bool OpenConnection(NpgsqlConnection c)
        {
            //try kilkukrotnie otworzyć połączenie
            for (int i = 0; i < 2; i++)
            {
                try
                {
                    if (c.State == ConnectionState.Closed)
                    {
                        c.Open();
                    }
                    if (c.State == ConnectionState.Open)
                    {
                        return true;
                    }

                }
                catch (NpgsqlException dbex)
                {
                }
                catch (System.TimeoutException dbex)
                {
                }
            }
            // ostatnie podejście - rzuci wyjątkiem, jeśli się nie uda - nie trzeba zwracać false.
            c.Open();
            // Reached only when Open returned without throwing; any state other than Open at this
            // point becomes an iKsorisException rather than a false result.
            if (c.State == ConnectionState.Open)
            {
                return true;
            }
            throw new iKsorisException("Nie można otworzyć połaczenia z bazą danych", "Nie można otworzyć połaczenia z bazą danych", (iKsorisException.ExeptionTranslationInfo)null);
        }

        /// <summary>
        /// Metoda służąca do testowania połączenia
        /// </summary>
        public override bool connect()
        {
            // Ustalanie poprawnego polaczenia
            try
            {
                // Built from the server, port, credential and database fields plus the configured
                // command timeout and application name. MaxPoolSize=4 caps the Npgsql pool for
                // this string, so at most four physical connections are open at once and further
                // opens wait for one to be released.
                ConnectionString = @"MaxPoolSize=4;" +
@"Server=" + serwer + ";" +
@"Port=" + port + ";" +
@"User Id=" + user + ";" +
@"Password=" + pass + ";" +
@"Database=" + database + ";" +
@"CommandTimeout=" + Config.DB_COMMANDTIMEOUT.ToString() + ";" +
@"ApplicationName=" + Config.NAZWA_MODULU;

                // Optional settings are appended after the base string. Ssl adds SslMode=Require,
                // and a KeepAlive of 30 adds KeepAlive=30; a KeepAlive of zero or below leaves
                // that setting out.
                if (Ssl)
                {
                    ConnectionString = ConnectionString + " ; SslMode=Require ;";
                }

                if (KeepAlive > 0)
                {
                    ConnectionString = ConnectionString + @" ; KeepAlive=" + KeepAlive.ToString() + ";";
                }

                NpgsqlConnection conn = new NpgsqlConnection(ConnectionString);
                conn.Open();
                // The test result is the connection state right after Open, and an open test
                // connection is closed again while the string stays in ConnectionString for later
                // calls. Any failure, including a malformed string reported as ArgumentException,
                // is rethrown as an iKsorisException with the cause attached.
                bool status = conn.State == ConnectionState.Open;
                if (status)
                    conn.Close();

                return status;
            }
            catch (NpgsqlException db_ex)
            {
                throw new iKsorisException("Brak połączenia z bazą danych", "Brak połączenia z bazą danych", db_ex, this.GetType());
            }
            catch (ArgumentException ae)
            {
                throw new iKsorisException("Brak połączenia z bazą danych", "Brak połączenia z bazą danych", ae, GetType());
            }
            catch (Exception e)
            {
                throw new iKsorisException("Błąd połączenia z bazą danych", "Brak połączenia z bazą danych", e, GetType());
            }
        }

        //! Metoda przygotowująca zapytanie i wykonująca je na bazie pod postacią query.Wynikiem rezultatu ma być DataSet.
        //! Uwaga - nie można pobierać danych z tej funkcji i wysyłać w innym wątku. Funkcja zwraca kursor połączenia do puli. Ten sam kursor może klientowi przesłąć OID przy dodawaniu nowego rekordu.
        //! Funkcja jest blokowana dla wątków dzięki fladze BusyFlag.
        //! W projekcie bledy nie mają prawa dostać się do modułu typu warstwa prezentacji. Konieczne tlumaczenie błędow.
        /// <summary>
        /// Metoda służąca do wykonywania zapytań (zwracająca dane)
        /// </summary>
        /// <param name="sqlquery">Wysyłane zapytanie</param>
        /// <param name="mappingName">Nazwa tabeli wynikowej</param>
        public override DBResult Query(string sqlquery, string mappingName)
        {
            // Without a transaction, each query gets its own pooled connection, which
            // QueryInTransaction disposes after filling the result.
            return QueryInTransaction(null, sqlquery, mappingName);
        }

        public override DBResult QueryInTransaction(IDbTransaction transaction, string sqlquery, string mappingName)
        {
            // Busy is raised for the whole call and cleared in finally, whether the query succeeds
            // or throws.
            Busy = true;
            NpgsqlConnection connection = null;
            try
            {
                // With a transaction, the query reuses that transaction's connection and leaves it
                // open for the caller. Without one, a new connection is opened here and disposed
                // in finally.
                if (transaction != null)
                {
                    connection = transaction.Connection as NpgsqlConnection;
                }
                else
                {
                    connection = getConnection(true);
                }

                // The lock is on the connection object, so it serialises threads only when they
                // share one connection, as when several threads use one transaction. Connections
                // opened per call are local and never shared.
                lock (connection)
                {
                    if (SUPERDEBUG_MODE)
                    {
                        log.Info(Thread.CurrentThread.ManagedThreadId.ToString() + ":" + sqlquery);
                    }
                    NpgsqlCommand cmd = new NpgsqlCommand(sqlquery, connection);
                    cmd.CommandType = CommandType.Text;
                    DataSet result = new DataSet();
                    NpgsqlDataAdapter da = new NpgsqlDataAdapter(cmd);

                    // The adapter fills a table named by mappingName inside a new DataSet; because
                    // the connection is already open, it stays open after Fill.
                    da.Fill(result, mappingName);
                    return new DBResult() { Result = result };
                }
            }
            catch (iKsorisException ke)
            {
                throw ke;
            }
            catch (Exception e)
            {
                NpgsqlException pe = e as NpgsqlException;
                // A transport failure, seen as an NpgsqlException wrapping an IOException, gets
                // the timeout or transfer message; any other failure gets the generic message.
                // Both keep the original exception as the cause and put sqlquery in the technical
                // message.
                if (pe != null && pe.InnerException != null && pe.InnerException is System.IO.IOException)
                {
                    throw new iKsorisException("Przekroczony czas zaptania lub problem z przesłaniem odpowiedzi z serwera", "Błąd w funkcji Query() : " + sqlquery, e, GetType());
                }
                else
                {
                    throw new iKsorisException("Błąd podczas wykonywania zapytania w bazie danych", "Błąd w funkcji Query() : " + sqlquery, e, GetType());
                }
            }
            finally
            {
                // Disposes only a connection this method opened, returning it to the pool; a
                // caller's transaction connection is left open.
                if (transaction == null && connection != null)
                {
                    connection.Dispose();
                }
                Busy = false;
            }
        }

        public override DBResultDictionary Exec(string sqlquery, Dictionary<string, string> outputParams)
        {
            // The default commitStatus of {0} means a transaction opened inside the call is
            // committed only when the status output equals 0.
            return Exec(sqlquery, outputParams, new int[] { 0 });
        }

        public override DBResultDictionary ExecInTransaction(IDbTransaction transaction, string sqlquery, Dictionary<string, string> outputParams)
        {
            return ExecInTransaction(transaction, sqlquery, outputParams, new int[] { 0 });
        }

        public override DBResultDictionary Exec(string sqlquery, Dictionary<string, string> outputParams, int[] commitStatus)
        {
            return ExecInTransaction(null, sqlquery, outputParams, commitStatus);
        }

        //! Metoda służąca do wykonywania operacji DODAJ/USUN/AKTUALIZUJ
        public override DBResultDictionary ExecInTransaction(IDbTransaction transaction, string sqlquery, Dictionary<string, string> outputParams, int[] commitStatus)
        {
            Busy = true;
            NpgsqlConnection connection = null;
            try
            {
                NpgsqlTransaction dbTransaction;
                if (transaction == null)
                {
                    connection = getConnection(true);
                    dbTransaction = connection.BeginTransaction();
                }
                else
                {
                    connection = transaction.Connection as NpgsqlConnection;
                    dbTransaction = transaction as NpgsqlTransaction;
                }

                lock (connection)
                {
                    if (SUPERDEBUG_MODE)
                    {
                        log.Info(Thread.CurrentThread.ManagedThreadId.ToString() + ":" + sqlquery);
                    }
                    DBResultDictionary result = new DBResultDictionary();
                    NpgsqlCommand cmd = new NpgsqlCommand(sqlquery, connection);
                    cmd.CommandType = CommandType.Text;
                    // Dodanie parametrów 

                    NpgsqlParameter pStatusId = new NpgsqlParameter("status", NpgsqlDbType.Integer);
                    // Each command gets an integer output parameter named status ahead of the
                    // caller's outputs. Its value later drives both the commit decision and the
                    // result handling.
                    pStatusId.Direction = ParameterDirection.Output;
                    cmd.Parameters.Add(pStatusId);

                    // outputParams maps each parameter name to a type word. int and integer become
                    // Integer, int[] an integer array, string Varchar, and numeric and timestamp
                    // their own types. Any other word, bool among them, leaves the type unset.
                    // E.g. {komunikat: string, id: int} adds two outputs after status.
                    foreach (var param in outputParams)
                    {
                        NpgsqlParameter p = new NpgsqlParameter();
                        p.ParameterName = param.Key;
                        p.Direction = ParameterDirection.Output;

                        switch (param.Value)
                        {
                            case "int":
                                p.NpgsqlDbType = NpgsqlDbType.Integer;
                                break;
                            case "integer":
                                p.NpgsqlDbType = NpgsqlDbType.Integer;
                                break;
                            case "int[]":
                                p.NpgsqlDbType = NpgsqlDbType.Integer | NpgsqlDbType.Array;
                                break;
                            case "string":
                                p.NpgsqlDbType = NpgsqlDbType.Varchar;
                                break;
                            case "numeric":
                                p.NpgsqlDbType = NpgsqlDbType.Numeric;
                                break;
                            case "timestamp":
                                p.NpgsqlDbType = NpgsqlDbType.Timestamp;
                                break;
                        }

                        cmd.Parameters.Add(p);
                    }

                    // The statement runs once; the output parameters then hold the values Npgsql
                    // read back, and the loop below collects them.
                    cmd.ExecuteNonQuery();


                    // Starts as Nieznany_Status, so a null or DBNull status leads to rollback
                    // unless that value is listed in commitStatus.
                    int rezultatId = (int)RezultatFunkcji.Nieznany_Status;

                    // sprawdzenie wyników
                    foreach (NpgsqlParameter p in cmd.Parameters)
                    {
                        if (p.Direction == ParameterDirection.Output)
                        {
                            if (p.ParameterName == "status")
                            {
                                if (p.Value != null && !DBNull.Value.Equals(p.Value))
                                {
                                    rezultatId = (int)p.Value;
                                }

                                // status is stored in every result, even when it is unknown, while
                                // other outputs are stored only when they are not DBNull. A caller
                                // should therefore check for a key before reading it, as the
                                // status_bledu check below does.
                                result.AddValue("status", rezultatId);
                            }
                            else if (!DBNull.Value.Equals(p.Value))
                            {
                                result.AddValue(p.ParameterName, p.Value);
                            }
                        }
                    }
                    // Commit and result handling are decided separately. A transaction opened here
                    // is committed only if the status appears in commitStatus and is rolled back
                    // otherwise. So with the default {0}, a status the switch accepts, such as
                    // Ok_Alert, is still rolled back unless its value is 0 or the caller lists it.
                    if (Array.IndexOf(commitStatus, rezultatId) > -1)
                    {
                        if (transaction == null)
                        {
                            dbTransaction.Commit();
                        }
                    }
                    else
                    {
                        // Rollback transaction if any kind of error; a caller's transaction is
                        // left for the caller to end.
                        if (transaction == null)
                        {
                            dbTransaction.Rollback();
                        }
                    }

                    // Runs after the transaction is settled. Ok and Ok_Alert return the collected
                    // outputs, and Ok_Info and Blad throw an iKsorisException built from the
                    // komunikat output. Any other status throws a plain Exception, which the catch
                    // below wraps into an iKsorisException.
                    switch (rezultatId)
                    {
                        case (int)RezultatFunkcji.Ok:
                            return result;
                        case (int)RezultatFunkcji.Ok_Info:
                            // Ok_Info uses the komunikat text as its message and, when the
                            // statement returned status_bledu, also stores that value in
                            // StatusBledu.
                            iKsorisException xinfo = new iKsorisException(result.GetStringValue("komunikat"), null);
                            if (result.ContainsKey("status_bledu"))
                            {
                                xinfo.StatusBledu = result.GetIntValue("status_bledu");
                            }
                            throw xinfo;
                        case (int)RezultatFunkcji.Blad:
                            throw new iKsorisException(
                                result.GetStringValue("komunikat"),
                                "Błąd podczas sprzedaży. Sqlquery:" + sqlquery,
                                this.GetType(),
                                null);
                        case (int)RezultatFunkcji.Ok_Alert:
                            return result;
                        default:
                            throw new Exception("Funkcja w bazie zwróciła status inny niż przewidziany. Sqlquery:" + sqlquery);
                    }
                }
            }
            catch (iKsorisException ke)
            {
                // nie tlumaczymy blędu tylko istniejący przepuszczamy dalej
                throw ke;
            }
            catch (Exception e)
            {
                // tłumaczenie błędu - a dokładniej - tworzenie jednorodnego obiektu reprezentującego błąd
                throw new iKsorisException("Błąd podczas wykonywania zapytania w bazie danych", "Błąd w funkcji Query() : " + sqlquery, e, GetType());
            }
            finally
            {
                // Disposes only the connection this method opened; a caller's connection stays
                // open for later calls in the same transaction.
                if (transaction == null && connection != null)
                {
                    connection.Dispose();
                }
                Busy = false;
            }
        }

        public override DBResultDictionary Exec2(string sqlquery, Dictionary<string, string> outputParams)
        {
            return Exec2InTransaction(null, sqlquery, outputParams);
        }

        /// <summary>
        /// Unlike ExecInTransaction, no status parameter is added and no status is checked. A
        /// transaction opened here is therefore committed whenever the statement runs without an
        /// exception, and every non-DBNull output is returned. Errors are logged in SUPERDEBUG_MODE
        /// before they are rethrown or wrapped.
        /// </summary>
        public override DBResultDictionary Exec2InTransaction(IDbTransaction transaction, string sqlquery, Dictionary<string, string> outputParams)
        {
            Busy = true;
            NpgsqlConnection connection = null;
            try
            {
                NpgsqlTransaction dbTransaction;
                if (transaction == null)
                {
                    connection = getConnection(true);
                    dbTransaction = connection.BeginTransaction();
                }
                else
                {
                    connection = transaction.Connection as NpgsqlConnection;
                    dbTransaction = transaction as NpgsqlTransaction;
                }

                lock (connection)
                {
                    if (SUPERDEBUG_MODE)
                    {
                        log.Info(Thread.CurrentThread.ManagedThreadId.ToString() + ":" + sqlquery);
                    }
                    DBResultDictionary result = new DBResultDictionary();
                    NpgsqlCommand cmd = new NpgsqlCommand(sqlquery, connection);
                    cmd.CommandType = CommandType.Text;

                    foreach (var param in outputParams)
                    {
                        NpgsqlParameter p = new NpgsqlParameter();
                        p.ParameterName = param.Key;
                        p.Direction = ParameterDirection.Output;

                        // Uses the same type words as ExecInTransaction except integer, and adds
                        // bool and boolean for Boolean outputs; an unknown word leaves the type
                        // unset.
                        switch (param.Value)
                        {
                            case "int":
                                p.NpgsqlDbType = NpgsqlDbType.Integer;
                                break;
                            case "int[]":
                                p.NpgsqlDbType = NpgsqlDbType.Integer | NpgsqlDbType.Array;
                                break;
                            case "string":
                                p.NpgsqlDbType = NpgsqlDbType.Varchar;
                                break;
                            case "numeric":
                                p.NpgsqlDbType = NpgsqlDbType.Numeric;
                                break;
                            case "timestamp":
                                p.NpgsqlDbType = NpgsqlDbType.Timestamp;
                                break;
                            case "bool":
                            case "boolean":
                                p.NpgsqlDbType = NpgsqlDbType.Boolean;
                                break;
                        }

                        cmd.Parameters.Add(p);
                    }

                    cmd.ExecuteNonQuery();

                    // sprawdzenie wyników
                    foreach (NpgsqlParameter p in cmd.Parameters)
                    {
                        if (p.Direction == ParameterDirection.Output && !DBNull.Value.Equals(p.Value))
                        {
                            result.AddValue(p.ParameterName, p.Value);
                        }
                    }

                    // No status check comes before this commit; if ExecuteNonQuery throws, the
                    // commit is skipped and the exception goes to the catch blocks below.
                    if (transaction == null)
                    {
                        dbTransaction.Commit();
                    }

                    return result;
                }
            }
            catch (iKsorisException ke)
            {
                if (SUPERDEBUG_MODE)
                {
                    log.Info(ke.Message);
                }

                // nie tlumaczymy blędu tylko istniejący przepuszczamy dalej
                throw ke;
            }
            catch (Exception e)
            {
                if (SUPERDEBUG_MODE)
                {
                    log.Info(e.Message);
                }

                // tłumaczenie błędu - a dokładniej - tworzenie jednorodnego obiektu reprezentującego błąd
                throw new iKsorisException("Błąd podczas wykonywania zapytania w bazie danych", "Błąd w funkcji Query() : " + sqlquery, e, this.GetType());
            }
            finally
            {
                if (transaction == null && connection != null)
                {
                    connection.Dispose();
                }
                Busy = false;
            }
        }

        /// <summary>
        /// Metoda służąca do wykonywania operacji DODAJ/USUN/AKTUALIZUJ zwraca obiekt znajdujący się w pierwszym wybranym wierszu
        /// </summary>
        /// <param name="sqlquery">zapytanie sql</param>
        public override object ExecScalar(string sqlquery)
        {
            // Each call opens its own connection and transaction and commits after ExecuteScalar,
            // which gives the first column of the first row, or null when there is no row. On any
            // failure no commit happens, and the using block disposes the connection.
            try
            {
                using (NpgsqlConnection connection = getConnection(true))
                {
                    lock (connection)
                    {
                        if (SUPERDEBUG_MODE)
                        {
                            log.Info(Thread.CurrentThread.ManagedThreadId.ToString() + ":" + sqlquery);
                        }
                        NpgsqlTransaction transaction = connection.BeginTransaction();
                        DbCommand cmd = new NpgsqlCommand(sqlquery, connection);
                        cmd.CommandType = CommandType.Text;
                        // Wykanie funkcji w BD
                        object result = cmd.ExecuteScalar();
                        transaction.Commit();
                        return result;
                    }
                }
            }
            catch (iKsorisException ke)
            {
                // nie tlumaczymy blędu tylko istniejący przepuszczamy dalej
                throw ke;
            }
            catch (Exception e)
            {
                // tłumaczenie błędu - a dokładniej - tworzenie jednorodnego obiektu reprezentującego błąd
                throw new iKsorisException("Błąd podczas wykonywania zapytania w bazie danych", "Błąd w funkcji Query() : " + sqlquery, e, this.GetType());
            }
        }

        /// <summary>
        /// Metoda służąca do wykonywania operacji DODAJ/USUN/AKTUALIZUJ zwraca ilość rekordów której dotyczy zmiana
        /// </summary>
        /// <param name="sqlquery">zapytanie sql</param>
        public override int ExecuteNonQuery(string sqlquery)
        {
            // Follows the same pattern as ExecScalar but returns the affected-row count from
            // ExecuteNonQuery, read before the commit. There is no transaction overload, so this
            // method cannot join a caller's transaction.
            try
            {
                using (NpgsqlConnection connection = getConnection(true))
                {
                    lock (connection)
                    {
                        if (SUPERDEBUG_MODE)
                        {
                            log.Info(sqlquery);
                        }

                        NpgsqlTransaction transaction = connection.BeginTransaction();
                        DbCommand cmd = new NpgsqlCommand(sqlquery, connection);
                        cmd.CommandType = CommandType.Text;
                        // Wykanie funkcji w BD
                        var ile = cmd.ExecuteNonQuery();
                        transaction.Commit();

                        return ile;
                    }
                }
            }
            catch (iKsorisException ke)
            {
                // nie tlumaczymy blędu tylko istniejący przepuszczamy dalej
                throw ke;
            }
            catch (Exception e)
            {
                // tłumaczenie błędu - a dokładniej - tworzenie jednorodnego obiektu reprezentującego błąd
                throw new iKsorisException("Błąd podczas wykonywania zapytania w bazie danych", "Błąd w funkcji Query() : " + sqlquery, e, this.GetType());
            }
        }

        public override DBResult UstawieniaGet()
        {
            DBResult result = new DBResult();

            try
            {
                using (NpgsqlConnection connection = getConnection(true))
                {
                    lock (connection)
                    {
                        // Only the first row of t_ustawienia is read. With no rows, Result keeps
                        // whatever a fresh DBResult holds, and a DBNull xml value becomes null
                        // through the as cast.
                        string sqlAll = "SELECT xml FROM t_ustawienia";
                        NpgsqlCommand command = new NpgsqlCommand(sqlAll, connection);

                        NpgsqlDataReader dr;
                        dr = command.ExecuteReader();
                        if (dr.Read() && dr.GetOrdinal("xml") >= 0)
                        {
                            result.Result = dr["xml"] as string;
                        }

                        return result;
                    }
                }
            }
            catch (Exception e)
            {
                // tłumaczenie błędu - a dokładniej - tworzenie jednorodnego obiektu reprezentującego błąd
                throw new iKsorisException("Błąd przy pobieraniu ustawień", "Błąd przy pobieraniu ustawień", e, GetType());
            }
        }

        /// <summary>
        /// Funkcja służąca do pobierania czasu serwera
        /// </summary>
        /// <returns></returns>
        public override DateTime CzasSerwera()
        {
            // Reads the server clock through ExecScalar, which costs a connection and a committed
            // transaction. Any result that is not a DateTime, null included, becomes an
            // iKsorisException.
            object o = ExecScalar("SELECT NOW()");
            if (o is DateTime)
            {
                return (DateTime)o;
            }
            else
            {
                throw new iKsorisException("Błąd przy pobieraniu czasu serwera");
            }
        }

        /// <summary>
        /// Metoda służąca do logowania operacji wykonywanych przez module.
        /// </summary>
        /// <param name="idPracownika">Id pracownika</param>
        /// <param name="idAkcji">Id akcji</param>
        /// <param name="opis">Opis wykonywanej operacji</param>
        public override DBResult LogujAkcje(int idPracownika, int idAkcji, string opis)
        {
            DBResult result = new DBResult();
            try
            {
                using (NpgsqlConnection connection = getConnection(true))
                {
                    lock (connection)
                    {
                        // The procedure runs inside a transaction of its own, which the switch
                        // below commits or rolls back according to the status output.
                        NpgsqlTransaction transakcja = connection.BeginTransaction();

                        //Tworzenie komendy dla procedury
                        NpgsqlCommand cmd = new NpgsqlCommand("f_logi_dodaj", connection)
                        {
                            CommandType = CommandType.StoredProcedure,
                            //Tworzenie i przypisywanie parametrów do komendy
                            Parameters =
                            {
                                new NpgsqlParameter("id_pracownika", idPracownika),
                                new NpgsqlParameter("id_akcji", idAkcji),
                                new NpgsqlParameter("opis", opis),
                            }
                        };

                        // Parametr na wyjściu procedury z komunikatem
                        NpgsqlParameter pKomunikat = new NpgsqlParameter("komunikat", NpgsqlDbType.Varchar);
                        pKomunikat.Direction = ParameterDirection.Output;
                        cmd.Parameters.Add(pKomunikat);

                        // Parametr na wyjściu procedury z statusem zakończenia działania funkcji w BD
                        NpgsqlParameter pStatusId = new NpgsqlParameter("status", NpgsqlDbType.Smallint);
                        pStatusId.Direction = ParameterDirection.Output;
                        cmd.Parameters.Add(pStatusId);

                        //Wykonanie funkcji w BD
                        cmd.ExecuteNonQuery();

                        // Status zakończenia działania funkcji
                        int statusId = 0;
                        // The status output is a smallint, hence the Int16 cast. A DBNull status
                        // reads as 0 and a DBNull komunikat as an empty string, and both are
                        // copied into the result before the switch.
                        if (!DBNull.Value.Equals(pStatusId.Value))
                        {
                            statusId = (Int16)pStatusId.Value;
                        }
                        result.Status = statusId;

                        // Komunikat zwrócony przez procedurę
                        string komunikat;
                        if (!DBNull.Value.Equals(pKomunikat.Value))
                        {
                            komunikat = (string)pKomunikat.Value;
                        }
                        else
                        {
                            komunikat = "";
                        }
                        result.Message = komunikat;

                        // Sprawdzanie statusu zakończenia działania funkcji
                        switch (statusId)
                        {
                            // Only Ok commits and returns the result. Ok_Info and Blad roll back
                            // and throw with komunikat as the message. Any other status rolls back
                            // and throws a plain Exception, which the last catch wraps into an
                            // iKsorisException.
                            case (int)RezultatFunkcji.Ok:
                                transakcja.Commit();
                                return result;
                            case (int)RezultatFunkcji.Ok_Info:
                                transakcja.Rollback();
                                throw new iKsorisException(komunikat);
                            case (int)RezultatFunkcji.Blad:
                                transakcja.Rollback();
                                throw new iKsorisException(komunikat, "Błąd podczas podczas dodawania informacji do logów", GetType(), null);
                            default:
                                transakcja.Rollback();
                                throw new Exception("Funkcja w bazie zwróciła status inny niż przewidziany");
                        }
                    }
                }
            }
            catch (iKsorisException ke)
            {
                // nie tlumaczymy blędu tylko istniejący przepuszczamy dalej
                throw ke;
            }
            catch (Exception e)
            {
                // tłumaczenie błędu - a dokładniej - tworzenie jednorodnego obiektu reprezentującego błąd
                throw new iKsorisException("Błąd podczas podczas dodawania informacji do logów", "Błąd podczas podczas dodawania informacji do logów", e, GetType());
            }
        }

        public override DBResult RodzajeDokumentowTozsamosciGetDS()
        {
            try
            {
                using (NpgsqlConnection connection = getConnection(true))
                {
                    lock (connection)
                    {
                        DBResult result = new DBResult();

                        //Tworzenie zapytania
                        NpgsqlCommand cmd = new NpgsqlCommand("SELECT * FROM t_rodzajedokumentowtozsamosci", connection);
                        cmd.CommandType = CommandType.Text;
                        DataSet result_ds = new DataSet();
                        NpgsqlDataAdapter da = new NpgsqlDataAdapter(cmd);
                        // The returned DataSet holds the rows in a table named RodzajeDokumentow,
                        // because Fill is given that name.
                        da.TableMappings.Add("t_rodzajedokumentowtozsamosci", "RodzajeDokumentow");
                        da.Fill(result_ds, "RodzajeDokumentow");

                        result.Result = result_ds;
                        return result;
                    }
                }
            }
            catch (Exception e)
            {
                throw new iKsorisException("Błąd przy pobieraniu rodzajów dokumentów.", "Błąd przy pobieraniu rodzajów dokumentów.", e, GetType());
            }
        }

        public override DBResult FormyPlatnosciGetDS()
        {
            try
            {
                using (NpgsqlConnection conn = getConnection(true))
                {
                    lock (conn)
                    {
                        // Rows come back ordered by dof_id in a table named FormyPlatnosci, and
                        // the result's Status is set to 0.
                        NpgsqlCommand cmd = new NpgsqlCommand("SELECT * FROM t_dokumentyformyplatnosci order by dof_id", conn);
                        cmd.CommandType = CommandType.Text;
                        DataSet result = new DataSet();

                        NpgsqlDataAdapter da = new NpgsqlDataAdapter(cmd);
                        da.TableMappings.Add("t_dokumentyformyplatnosci", "FormyPlatnosci");
                        da.Fill(result, "FormyPlatnosci");
                        return new DBResult() { Result = result, Status = 0 };
                    }
                }
            }
            catch (Exception e)
            {
                throw new iKsorisException("Błąd podczas pobierania form płatnosci z bazy danych", "Błąd podczas pobierania form płatnosci", e, GetType());
            }
        }

        private bool columnExists(NpgsqlDataReader reader, string columnName)
        {
            reader.GetSchemaTable().DefaultView.RowFilter = "ColumnName= '" + columnName + "'";
            return (reader.GetSchemaTable().DefaultView.Count > 0);
        }


    }
}
