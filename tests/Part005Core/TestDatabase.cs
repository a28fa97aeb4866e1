using AlraRel.iKSORIS;
using AlraRel.iKSORIS.Common;
using AlraRel.iKSORIS.Common.Database;
using AlraRel.iKSORIS.Common.Pracownicy;
using Npgsql;
using System;
using System.IO;
using System.Reflection;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Tests that set the program's statics (Config, iDB.instance, caches) join this collection, so they run one at a time.
    /// </summary>
    [CollectionDefinition("Database", DisableParallelization = true)]
    public class DatabaseCollection { }

    /// <summary>
    /// A uniquely named PostgreSQL database (server from PGHOST/PGPORT/PGUSER/PGPASSWORD) loaded with db/schema.sql
    /// (and db/seed.sql unless seed is false); dropped on Dispose. Connect() points the program (iDB.instance) at it.
    /// </summary>
    public sealed class TestDatabase : IDisposable
    {
        public string Name { get; }
        public static string Host => Environment.GetEnvironmentVariable("PGHOST") ?? "127.0.0.1";
        public static string Port => Environment.GetEnvironmentVariable("PGPORT") ?? "5432";
        public static string User => Environment.GetEnvironmentVariable("PGUSER") ?? "postgres";
        public static string Password => Environment.GetEnvironmentVariable("PGPASSWORD") ?? "";

        public TestDatabase(bool seed = true)
        {
            Name = "t_" + Guid.NewGuid().ToString("N").Substring(0, 12);
            using (var c = new NpgsqlConnection(ConnectionString("postgres")))
            {
                c.Open();
                new NpgsqlCommand("CREATE DATABASE " + Name, c).ExecuteNonQuery();
            }
            Execute(File.ReadAllText(RepoFile("db/schema.sql")));
            if (seed) Execute(File.ReadAllText(RepoFile("db/seed.sql")));
        }

        public static string ConnectionString(string database) =>
            $"Host={Host};Port={Port};Username={User};Password={Password};Database={database};Pooling=false";

        /// <summary>Runs SQL text (several statements allowed) on this database.</summary>
        public void Execute(string sql)
        {
            using (var c = new NpgsqlConnection(ConnectionString(Name)))
            {
                c.Open();
                new NpgsqlCommand(sql, c).ExecuteNonQuery();
            }
        }

        public object Scalar(string sql)
        {
            using (var c = new NpgsqlConnection(ConnectionString(Name)))
            {
                c.Open();
                return new NpgsqlCommand(sql, c).ExecuteScalar();
            }
        }

        /// <summary>
        /// Sets the program up as the reports program does at start (module 10 "raporty", a settings file in the data
        /// folder, iDB.instance = pgDB connected to this database) and clears the statics cached from another database.
        /// </summary>
        public pgDB Connect()
        {
            Config.ID_MODULU = (int)Config.Moduly.RAPORTY;
            Config.NAZWA_MODULU = "raporty";
            Config.DATA_FOLDER_NAME = "iKSORIS-Tests";
            Config.InitConfig("AppSettings_" + Name + ".xml", null);
            var db = new pgDB() { Serwer = Host, Port = Port, User = User, Pass = Password, Database = Name };
            iDB.instance = db;
            db.connect();
            SetStatic(typeof(WersjaBazy), "_AktualnaWersja", null);
            SetStatic(typeof(Akcja), "_Akcje", new AkcjaCollections());
            SetStatic(typeof(UstawieniaParametry), "_Wartosci", null);
            SetStatic(typeof(Pracownik), "_Pracownicy", null);
            DaneFirmy.Aktualne = null;
            Pracownik.Zalogowany = new PracownikZalogowany();
            return db;
        }

        private static void SetStatic(Type type, string field, object value) =>
            type.GetField(field, BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, value);

        /// <summary>A file of the repository, found from the test assembly's folder upwards.</summary>
        public static string RepoFile(string relative)
        {
            for (var d = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory); d != null; d = d.Parent)
            {
                string p = Path.Combine(d.FullName, relative);
                if (File.Exists(p)) return p;
            }
            throw new FileNotFoundException(relative);
        }

        public void Dispose()
        {
            try
            {
                if (File.Exists(Config.AppSettingsFileFullName) && Config.AppSettingsFileName == "AppSettings_" + Name + ".xml")
                    File.Delete(Config.AppSettingsFileFullName);
            }
            catch (Exception) { }
            NpgsqlConnection.ClearAllPools();
            using (var c = new NpgsqlConnection(ConnectionString("postgres")))
            {
                c.Open();
                new NpgsqlCommand("DROP DATABASE IF EXISTS " + Name + " WITH (FORCE)", c).ExecuteNonQuery();
            }
        }
    }
}
