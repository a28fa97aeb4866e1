/*
 * Exercises report templates for the Prowizje report as the logged-in admin. A template is saved,
 * renamed and saved again, then reloaded through Refresh and found under its new name. Delete
 * throws while ras_idpracownika points at another employee id, and succeeds once it points back at
 * the logged-in employee. Dispose replaces Pracownik.Zalogowany with a new PracownikZalogowany, so
 * later tests do not start logged in.
 */
using System.Collections.Generic;
using System.Linq;
using AlraRel.iKSORIS;
using AlraRel.iKSORIS.Common;
using AlraRel.iKSORIS.Common.Exceptions;
using AlraRel.iKSORIS.Raporty.Raporty;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Tests.Part002Raporty
{
    /// <summary>
    /// Templates: saved through fr_raporty_szablony_*, edited and deleted by their owner only.
    /// </summary>
    [Collection("Database")]
    public class SzablonRaportuTests : System.IDisposable
    {
        private readonly TestDatabase baza = new TestDatabase();
        private readonly int idProwizji;

        public SzablonRaportuTests()
        {
            baza.Connect();
            Pracownik.LoginUser("admin", "admin", null);
            // The template is attached to this report row through IdRaportu. The cast to int needs
            // the query to find the row.
            idProwizji = (int)baza.Scalar("SELECT rap_id FROM t_raporty WHERE rap_klasa = 'Inne.Prowizje'");
        }

        public void Dispose()
        {
            Pracownik.Zalogowany = new AlraRel.iKSORIS.Common.Pracownicy.PracownikZalogowany();
            baza.Dispose();
        }

        [Fact]
        public void EdycjaIUsuniecie_DzialajaTylkoDlaWlasciciela()
        {
            var szablon = new SzablonRaportu { IdRaportu = idProwizji, Nazwa = "A", UstawieniaFiltrowJSON = new JObject() };
            szablon.Save();
            szablon.Nazwa = "B";
            // The second Save on the same object must change the existing template. Single below
            // proves that only one loaded template has this Id, and that its name is B.
            szablon.Save();
            SzablonRaportu.Refresh();
            Assert.Equal("B", SzablonRaportu.Ustawienia.Single(s => s.Id == szablon.Id).Nazwa);

            // Ownership is changed directly in the table to employee id 999, so the program sees a
            // template owned by someone else.
            baza.Execute("UPDATE t_raportyszablony SET ras_idpracownika = 999 WHERE ras_id = " + szablon.Id);
            Assert.Throws<iKsorisException>(() => SzablonRaportu.Delete(szablon.Id));

            baza.Execute("UPDATE t_raportyszablony SET ras_idpracownika = " + Pracownik.Zalogowany.Id + " WHERE ras_id = " + szablon.Id);
            SzablonRaportu.Delete(szablon.Id);
            // The list is reloaded before checking, as after the rename.
            SzablonRaportu.Refresh();
            Assert.DoesNotContain(SzablonRaportu.Ustawienia, s => s.Id == szablon.Id);
        }
    }
}
