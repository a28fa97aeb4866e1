/*
 * Loads contractors from a seeded database in which each contractor has a type array and one or
 * more versioned data rows. It checks that Organizator and Uczestnik select by type and read the
 * current data row, and that Kontrahent can read an older data row by its own id.
 */
using AlraRel.iKSORIS.Common;
using AlraRel.iKSORIS.Common.Kontrahenci;
using AlraRel.Tools.Common;
using System.Linq;
using Xunit;

namespace Tests
{
    [Collection("Database")]
    public class KontrahenciTests
    {
        /// <summary>
        /// In a fresh database the data rows get ids 1 to 4 in insert order, and row 4 is an older
        /// row of contractor 2. The UPDATE points each contractor at the data row with its own id,
        /// so row 4 stays reachable only by its data id.
        /// </summary>
        private const string Dane =
            "INSERT INTO t_kraje (kra_nazwa) VALUES ('Polska'), ('Niemcy');"
            + "INSERT INTO t_kontrahenci (kon_typ, kon_rodzaj, kon_symbol) VALUES ('{5}', 2, 'ORG'), ('{8}', 1, 'UCZ'), ('{5,8}', 1, 'OBA');"
            + "INSERT INTO t_kontrahencidane (kod_idkontrahenta, kod_nazwa, kod_nazwisko, kod_imie, kod_pesel, kod_miejscowosc, kod_idkraju, kod_adreskorespondencyjny, kod_kmiejscowosc, kod_kidkraju) VALUES"
            + " (1, 'Teatr', NULL, NULL, NULL, 'Kraków', 1, true, 'Berlin', 2),"
            + " (2, 'Nowak Jan', 'Nowak', 'Jan', '80010112345', 'Gdańsk', 1, false, NULL, NULL),"
            + " (3, 'Kowalska Ewa', 'Kowalska', 'Ewa', '90020254321', 'Łódź', 1, false, NULL, NULL),"
            + " (2, 'Nowak Jan (stare dane)', 'Nowak', 'Jan', '80010112345', 'Sopot', 1, false, NULL, NULL);"
            + "UPDATE t_kontrahenci SET kon_iddanych = kon_id;";

        [Fact]
        public void OrganizerAndParticipantListsReadCurrentDataByType()
        {
            using (var db = new TestDatabase())
            {
                db.Execute(Dane);
                db.Connect();

                var organizatorzy = Organizator.GetData(new DBFilterData());
                // ORG ('{5}') and OBA ('{5,8}') are listed, but UCZ ('{8}') is not.
                Assert.Equal(new[] { "OBA", "ORG" }, organizatorzy.Select(k => k.Symbol).OrderBy(s => s));
                var teatr = organizatorzy.Single(k => k.Symbol == "ORG");
                Assert.Equal("Teatr", teatr.Nazwa);
                // Kraj comes from kod_idkraju 1, while Kraj2 and Miejscowosc2 come from the
                // correspondence-address columns.
                Assert.Equal("Polska", teatr.Kraj.Nazwa);
                Assert.True(teatr.AdresKorespondencyjny);
                Assert.Equal("Berlin", teatr.Miejscowosc2);
                Assert.Equal("Niemcy", teatr.Kraj2.Nazwa);

                // Data rows 2 and 4 share this number; the current one, row 2, is returned, and
                // ToString adds the number in parentheses after the name.
                var uczestnik = Uczestnik.GetDataByPesel("80010112345");
                Assert.Equal("Gdańsk", uczestnik.Miejscowosc);
                Assert.Equal(2, uczestnik.IdDanychKontrahenta);
                Assert.Equal("Nowak Jan (80010112345)", uczestnik.ToString());
            }
        }

        [Fact]
        public void DataOfADocumentAreReadByTheirOwnVersion()
        {
            using (var db = new TestDatabase())
            {
                db.Execute(Dane);
                db.Connect();

                // Data row 4 belongs to contractor 2, and its values come from that older row, not
                // from the current one.
                var kontrahent = Kontrahent.GetDataByIdDanych(4);

                Assert.Equal(2, kontrahent.Id);
                Assert.Equal(4, kontrahent.IdDanychKontrahenta);
                Assert.Equal("Sopot", kontrahent.Miejscowosc);
                Assert.Null(Kontrahent.GetDataByIdDanych(99));
            }
        }
    }
}
