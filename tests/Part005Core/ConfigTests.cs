/*
 * Checks Config against settings files. It loads the repository's shipped AppSettings.xml into the
 * database connection settings, checks that a changed password is not written to the file as plain
 * text yet reloads intact, and checks that ConfigFileManager reads a cleared key back as empty.
 * Files get GUID names and are deleted in finally blocks, so runs don't clash or leave files
 * behind.
 */
using AlraRel.iKSORIS;
using AlraRel.iKSORIS.Common;
using System.IO;
using Xunit;

namespace Tests
{
    [Collection("Database")]
    public class ConfigTests
    {
        [Fact]
        public void ShippedSettingsFileGivesTheDatabaseFolderWithTheDecryptedPassword()
        {
            // Uses the same data folder name that TestDatabase.Connect sets.
            Config.DATA_FOLDER_NAME = "iKSORIS-Tests";
            string name = "AppSettings_" + System.Guid.NewGuid().ToString("N") + ".xml";
            File.Copy(TestDatabase.RepoFile("002_AlraReliKSORISRaporty/config/AppSettings.xml"), Path.Combine(Config.ApplicationDataPath, name));
            try
            {
                Config.InitConfig(name, null);
                Assert.Equal("127.0.0.1", Config.DB_Server);
                Assert.Equal("5432", Config.DB_Port);
                Assert.Equal("iksoris", Config.DB_Database);
                Assert.Equal("postgres", Config.DB_Login);
                Assert.Equal("secret", Config.DB_Password);
                Assert.False(Config.DB_SSL);

                // The setter writes the file straight away: the plain value must be absent from
                // the file, yet reloading must return it, so InitConfig decodes what the setter
                // stored.
                Config.DB_Password = "inne-haslo";
                string zapisany = File.ReadAllText(Config.AppSettingsFileFullName);
                Assert.DoesNotContain("inne-haslo", zapisany);
                Config.InitConfig(name, null);
                Assert.Equal("inne-haslo", Config.DB_Password);
            }
            finally
            {
                File.Delete(Config.AppSettingsFileFullName);
            }
        }

        [Fact]
        public void ClearedSettingIsReadBackEmptyFromTheCache()
        {
            string plik = Path.Combine(Path.GetTempPath(), "Ustawienia_" + System.Guid.NewGuid().ToString("N") + ".xml");
            try
            {
                var ustawienia = new ConfigFileManager(plik);
                // Stores null, and the cached read (third argument true) is expected to return an
                // empty string rather than null.
                ustawienia.SetValue("Terminal", "Klucz", (string)null);
                Assert.Equal("", ustawienia.GetValue("Terminal", "Klucz", true));
            }
            finally
            {
                File.Delete(plik);
            }
        }
    }
}
