/*
 * Loads internal messages from database rows and writes them back through database functions that
 * store, send, edit, mark as read and delete them. GetData builds a filtered query over the
 * message table, joined with employees and categories, and passes each row to the row constructor.
 * That constructor turns stored id arrays into recipient lists by looking them up in
 * Pracownik.Pracownicy, PracownikDzial.Dzialy and PracownikGrupa.Grupy. Every write goes through
 * DBQueryBuilder and iDB.instance.Exec2. All instance writes read the executing employee from
 * Pracownik.Zalogowany.Id. Zapisz and Wyslij both go through the private Dodaj and return the new
 * message id.
 */
using AlraRel.Tools.Common;
using AlraRel.iKSORIS.Common.Database;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text.RegularExpressions;

namespace AlraRel.iKSORIS.Common.WiadomosciWewnetrzne
{
    public class WiadomoscWewnetrzna
    {
        public int Id { get; set; }
        public string Temat { get; set; }
        public string Tresc { get; set; }
        public DateTime DataUtworzenia { get; set; }
        public int IdNadawcy { get; set; }
        public DateTime? DataWyslania { get; set; }
        public WiadomoscWewnetrznaKategoria Kategoria { get; set; }
        /// <summary>
        /// Reads Kategoria.Nazwa with no null check. The row constructor always sets Kategoria, but
        /// the parameterless constructor leaves it null until it is assigned.
        /// </summary>
        public string KategoriaNazwa { get { return Kategoria.Nazwa; } }
        /// <summary>
        /// Both counts come straight from row columns. They are not computed from the recipient
        /// lists below.
        /// </summary>
        public int LiczbaAdresatow { get; set; }
        public int LiczbaAdresatowOdczytano { get; set; }

        /// <summary>
        /// Built by the row constructor from the same row as the message, so it holds the employee
        /// columns that GetData's LEFT JOIN on www_idnadawcy brings in.
        /// </summary>
        public Pracownik Nadawca { get; set; }
        public string GetTresc()
        {
            // Replaces both the tag form and the bracket form of br, with any spaces before the
            // slash, by a newline. For example "a<br />b[br/]c" becomes "a\nb\nc". A br tag
            // without a slash is not matched.
            return Regex.Replace(Tresc, @"(<br */>)|(\[br */\])", "\n");
        }
        public string NadawcaImieNazwisko
        {
            get
            {
                // A sender id of 0 yields "-" without touching Nadawca. Any other id takes the
                // name from the joined employee row.
                if (IdNadawcy != 0)
                    return Nadawca.ImieNazwisko;
                else
                    return "-";
            }
        }

        /// <summary>
        /// Raw ids as read from the row or set by the caller. Edytuj and Dodaj send these arrays,
        /// not the resolved lists, to the database.
        /// </summary>
        public int[] PracownicyDoIds { get; set; }
        public int[] PracownicyDwIds { get; set; }
        public int[] PracownicyUdwIds { get; set; }
        public int[] DzialyDoIds { get; set; }
        public int[] DzialyDwIds { get; set; }
        public int[] DzialyUdwIds { get; set; }
        public int[] GrupyDoIds { get; set; }
        public int[] GrupyDwIds { get; set; }
        public int[] GrupyUdwIds { get; set; }

        /// <summary>
        /// Each list stays null when its id array is empty. Ids that are missing from the in-memory
        /// collections are dropped, so a list can be shorter than its array.
        /// </summary>
        public List<Pracownik> PracownicyDo { get; set; }
        public List<Pracownik> PracownicyDw { get; set; }
        public List<Pracownik> PracownicyUdw { get; set; }
        public List<PracownikDzial> DzialyDo { get; set; }
        public List<PracownikDzial> DzialyDw { get; set; }
        public List<PracownikDzial> DzialyUdw { get; set; }
        public List<PracownikGrupa> GrupyDo { get; set; }
        public List<PracownikGrupa> GrupyDw { get; set; }
        public List<PracownikGrupa> GrupyUdw { get; set; }

        public string Adresaci
        {
            get
            {
                // Collects names in a fixed order: employees Do, employees Dw, departments Do,
                // departments Dw, groups Do, groups Dw. Udw lists are never included. With
                // PracownicyDo holding "A B" and GrupyDw holding "X", the result is "A B, X". With
                // no lists set, the result is an empty string.
                List<string> adres = new List<string>();
                if (PracownicyDo != null)
                    adres.AddRange(PracownicyDo.Select(pr => pr.ImieNazwisko));
                if (PracownicyDw != null)
                    adres.AddRange(PracownicyDw.Select(pr => pr.ImieNazwisko));
                if (DzialyDo != null)
                    adres.AddRange(DzialyDo.Select(pr => pr.Nazwa));
                if (DzialyDw != null)
                    adres.AddRange(DzialyDw.Select(pr => pr.Nazwa));
                if (GrupyDo != null)
                    adres.AddRange(GrupyDo.Select(pr => pr.Nazwa));
                if (GrupyDw != null)
                    adres.AddRange(GrupyDw.Select(pr => pr.Nazwa));

                return string.Join(", ", adres);
            }
        }
        /// <summary>
        /// Expects the column set produced by GetData's query: message columns plus the joined
        /// employee and category columns.
        /// </summary>
        public WiadomoscWewnetrzna(DataRow row)
        {
            // The sender is built from the same row, so it relies on the employee columns being
            // present even when the join found no employee.
            Nadawca = new Pracownik(row);
            Id = DBHelper.GetIntVal("www_id", row);
            Temat = DBHelper.GetStringVal("www_temat", row);
            Tresc = DBHelper.GetStringVal("www_tresc", row);
            DataUtworzenia = DBHelper.GetDateTimeVal("www_datawprowadzenia", row);
            DataWyslania = DBHelper.GetDateTimeNullableVal("www_datawyslania", row);
            IdNadawcy = DBHelper.GetIntVal("www_idnadawcy", row);
            // The category is built from the joined category columns of the same row.
            Kategoria = new WiadomoscWewnetrznaKategoria(row);

            LiczbaAdresatow = DBHelper.GetIntVal("www_liczbaadresatow", row);
            LiczbaAdresatowOdczytano = DBHelper.GetIntVal("www_liczbaadresatowodczytano", row);

            PracownicyDoIds = DBHelper.GetIntArrayVal("www_adresacipracownicydo", row);
            // A lookup runs only for a non-empty array. Each lookup scans the whole employee
            // collection and calls Contains on the array for every employee.
            if (PracownicyDoIds.Length > 0)
            {
                PracownicyDo = Pracownik.Pracownicy.Where(p => PracownicyDoIds.Contains(p.Id)).ToList();
            }
            PracownicyDwIds = DBHelper.GetIntArrayVal("www_adresacipracownicydw", row);
            if (PracownicyDwIds.Length > 0)
            {
                PracownicyDw = Pracownik.Pracownicy.Where(p => PracownicyDwIds.Contains(p.Id)).ToList();
            }
            PracownicyUdwIds = DBHelper.GetIntArrayVal("www_adresacipracownicyudw", row);
            if (PracownicyUdwIds.Length > 0)
            {
                PracownicyUdw = Pracownik.Pracownicy.Where(p => PracownicyUdwIds.Contains(p.Id)).ToList();
            }
            // Departments follow the same pattern, looked up in PracownikDzial.Dzialy.
            DzialyDoIds = DBHelper.GetIntArrayVal("www_adresacidzialydo", row);
            if (DzialyDoIds.Length > 0)
            {
                DzialyDo = PracownikDzial.Dzialy.Where(p => DzialyDoIds.Contains(p.Id)).ToList();
            }
            DzialyDwIds = DBHelper.GetIntArrayVal("www_adresacidzialydw", row);
            if (DzialyDwIds.Length > 0)
            {
                DzialyDw = PracownikDzial.Dzialy.Where(p => DzialyDwIds.Contains(p.Id)).ToList();
            }
            DzialyUdwIds = DBHelper.GetIntArrayVal("www_adresacidzialyudw", row);
            if (DzialyUdwIds.Length > 0)
            {
                DzialyUdw = PracownikDzial.Dzialy.Where(p => DzialyUdwIds.Contains(p.Id)).ToList();
            }
            // Groups follow the same pattern, looked up in PracownikGrupa.Grupy.
            GrupyDoIds = DBHelper.GetIntArrayVal("www_adresacigrupydo", row);
            if (GrupyDoIds.Length > 0)
            {
                GrupyDo = PracownikGrupa.Grupy.Where(p => GrupyDoIds.Contains(p.Id)).ToList();
            }
            GrupyDwIds = DBHelper.GetIntArrayVal("www_adresacigrupydw", row);
            if (GrupyDwIds.Length > 0)
            {
                GrupyDw = PracownikGrupa.Grupy.Where(p => GrupyDwIds.Contains(p.Id)).ToList();
            }
            GrupyUdwIds = DBHelper.GetIntArrayVal("www_adresacigrupyudw", row);
            if (GrupyUdwIds.Length > 0)
            {
                GrupyUdw = PracownikGrupa.Grupy.Where(p => GrupyUdwIds.Contains(p.Id)).ToList();
            }
        }
        /// <summary>
        /// Used to build a new message in code before Zapisz or Wyslij. All arrays, lists,
        /// Kategoria and Nadawca start out null.
        /// </summary>
        public WiadomoscWewnetrzna()
        {

        }

        /// <summary>
        /// Static, so it needs no instance and no logged-in employee. It calls the notice function
        /// with subject, body and type. The results dictionary is empty, so nothing is read back.
        /// </summary>
        public static void DodajKomunikat(int typ, string temat, string tresc)
        {
            DBQueryBuilder query = new DBQueryBuilder();
            query.AppendSelect(" * ");
            query.AppendFrom("f_wiadomosciwewnetrzne_komunikat_dodaj(:Temat, :Tresc,:IdTypu) ");
            // Parameters are bound by name, so the order of the SetParamValue calls need not match
            // the order of the placeholders.
            query.SetParamValue("IdTypu", DBHelper.ParseIntToDB(typ));
            query.SetParamValue("Temat", DBHelper.ParseStringToDB(temat));
            query.SetParamValue("Tresc", DBHelper.ParseStringToDB(tresc));

            var sselectcmd = query.GetQuery();

            var sresults = new Dictionary<string, string>();

            iDB.instance.Exec2(sselectcmd, sresults);
        }

        /// <summary>
        /// Marks this message as read for the logged-in employee. Only Id and the executing
        /// employee's id carry data.
        /// </summary>
        public void Odczytaj()
        {
            DBQueryBuilder query = new DBQueryBuilder();
            query.AppendSelect(" * ");
            query.AppendFrom("f_wiadomosciwewnetrzne_odczytaj(:IdAkcji, :IdWykonawcy,:IdWiadomosci) ");
            query.SetParamValue("IdWiadomosci", DBHelper.ParseIntToDB(Id));
            query.SetParamValue("IdWykonawcy", DBHelper.ParseIntToDB(Pracownik.Zalogowany.Id));
            // IdAkcji is given the literal text null instead of a parsed value, the same way as in
            // Usun, Edytuj and Dodaj.
            query.SetParamValue("IdAkcji", "null");

            var sselectcmd = query.GetQuery();

            var sresults = new Dictionary<string, string>();

            iDB.instance.Exec2(sselectcmd, sresults);
        }

        /// <summary>
        /// Takes the same parameters as Odczytaj and differs only in the database function it
        /// calls.
        /// </summary>
        public void Usun()
        {
            DBQueryBuilder query = new DBQueryBuilder();
            query.AppendSelect(" * ");
            query.AppendFrom("f_wiadomosciwewnetrzne_usun(:IdAkcji, :IdWykonawcy,:IdWiadomosci) ");
            query.SetParamValue("IdWiadomosci", DBHelper.ParseIntToDB(Id));
            query.SetParamValue("IdWykonawcy", DBHelper.ParseIntToDB(Pracownik.Zalogowany.Id));
            query.SetParamValue("IdAkcji", "null");

            var sselectcmd = query.GetQuery();

            var sresults = new Dictionary<string, string>();

            iDB.instance.Exec2(sselectcmd, sresults);
        }

        /// <summary>
        /// Stores the message without sending it (Wysylka false). An idpoprzedniej of 0 means there
        /// is no earlier message.
        /// </summary>
        public int Zapisz(int idpoprzedniej = 0)
        {
            return Dodaj(false, idpoprzedniej);
        }
        /// <summary>
        /// Same as Zapisz, but with Wysylka true.
        /// </summary>
        public int Wyslij(int idpoprzedniej = 0)
        {
            return Dodaj(true, idpoprzedniej);
        }

        /// <summary>
        /// Updates the stored message with this Id, using the current Temat, Tresc and all nine id
        /// arrays. Unlike Dodaj, it passes no category and returns nothing.
        /// </summary>
        public void Edytuj(bool wyslij)
        {
            DBQueryBuilder query = new DBQueryBuilder();
            query.AppendSelect(" * ");
            query.AppendFrom("f_wiadomosciwewnetrzne_edytuj(:IdAkcji, :IdWykonawcy,:Id,:Temat,:Tresc,:IdTypu,:PracownicyDo,:PracownicyDw,:PracownicyUdw,:DzialyDo,:DzialyDw,:DzialyUdw,:GrupyDo,:GrupyDw,:GrupyUdw,:Wysylka) ");
            query.SetParamValue("IdAkcji", "null");
            query.SetParamValue("IdWykonawcy", DBHelper.ParseIntToDB(Pracownik.Zalogowany.Id));
            query.SetParamValue("Id", DBHelper.ParseIntToDB(Id));
            query.SetParamValue("Temat", DBHelper.ParseStringToDB(Temat));
            query.SetParamValue("Tresc", DBHelper.ParseStringToDB(Tresc));
            query.SetParamValue("IdTypu", "null");

            // The arrays, not the resolved lists, are sent, so changes to the lists alone are not
            // saved.
            query.SetParamValue("PracownicyDo", DBHelper.ParseIntArrayToDB(PracownicyDoIds));
            query.SetParamValue("PracownicyDw", DBHelper.ParseIntArrayToDB(PracownicyDwIds));
            query.SetParamValue("PracownicyUdw", DBHelper.ParseIntArrayToDB(PracownicyUdwIds));
            query.SetParamValue("DzialyDo", DBHelper.ParseIntArrayToDB(DzialyDoIds));
            query.SetParamValue("DzialyDw", DBHelper.ParseIntArrayToDB(DzialyDwIds));
            query.SetParamValue("DzialyUdw", DBHelper.ParseIntArrayToDB(DzialyUdwIds));
            query.SetParamValue("GrupyDo", DBHelper.ParseIntArrayToDB(GrupyDoIds));
            query.SetParamValue("GrupyDw", DBHelper.ParseIntArrayToDB(GrupyDwIds));
            query.SetParamValue("GrupyUdw", DBHelper.ParseIntArrayToDB(GrupyUdwIds));

            query.SetParamValue("Wysylka", DBHelper.ParseBoolToDB(wyslij));

            var sselectcmd = query.GetQuery();

            var sresults = new Dictionary<string, string>();

            iDB.instance.Exec2(sselectcmd, sresults);
        }

        /// <summary>
        /// Inserts a new message through the add function and returns the id the function reports.
        /// </summary>
        private int Dodaj(bool wyslij, int idpoprzedniej)
        {
            DBQueryBuilder query = new DBQueryBuilder();
            query.AppendSelect(" * ");
            query.AppendFrom("f_wiadomosciwewnetrzne_dodaj(:IdAkcji, :IdWykonawcy,:IdKategorii,:Temat,:Tresc,:IdTypu,:PracownicyDo,:PracownicyDw,:PracownicyUdw,:DzialyDo,:DzialyDw,:DzialyUdw,:GrupyDo,:GrupyDw,:GrupyUdw,:IdPoprzedniej,:Wysylka) ");
            query.SetParamValue("IdAkcji", "null");
            query.SetParamValue("IdWykonawcy", DBHelper.ParseIntToDB(Pracownik.Zalogowany.Id));
            // The category id is always the constant 2 here, whatever Kategoria holds.
            query.SetParamValue("IdKategorii", DBHelper.ParseIntToDB(2));
            query.SetParamValue("Temat", DBHelper.ParseStringToDB(Temat));
            query.SetParamValue("Tresc", DBHelper.ParseStringToDB(Tresc));
            query.SetParamValue("IdTypu", "null");

            query.SetParamValue("PracownicyDo", DBHelper.ParseIntArrayToDB(PracownicyDoIds));
            query.SetParamValue("PracownicyDw", DBHelper.ParseIntArrayToDB(PracownicyDwIds));
            query.SetParamValue("PracownicyUdw", DBHelper.ParseIntArrayToDB(PracownicyUdwIds));
            query.SetParamValue("DzialyDo", DBHelper.ParseIntArrayToDB(DzialyDoIds));
            query.SetParamValue("DzialyDw", DBHelper.ParseIntArrayToDB(DzialyDwIds));
            query.SetParamValue("DzialyUdw", DBHelper.ParseIntArrayToDB(DzialyUdwIds));
            query.SetParamValue("GrupyDo", DBHelper.ParseIntArrayToDB(GrupyDoIds));
            query.SetParamValue("GrupyDw", DBHelper.ParseIntArrayToDB(GrupyDwIds));
            query.SetParamValue("GrupyUdw", DBHelper.ParseIntArrayToDB(GrupyUdwIds));

            // An idpoprzedniej of 0 maps to null. Any other value is passed through ParseIdToDB,
            // for example 15 links the new message to message 15.
            if (idpoprzedniej != 0)
            {
                query.SetParamValue("IdPoprzedniej", DBHelper.ParseIdToDB(idpoprzedniej));
            }
            else
            {
                query.SetParamValue("IdPoprzedniej", "null");
            }

            query.SetParamValue("Wysylka", DBHelper.ParseBoolToDB(wyslij));

            var sselectcmd = query.GetQuery();

            var sresults = new Dictionary<string, string>();
            // Asks Exec2 for an int column named id, which is read back after the call.
            sresults.Add("id", "int");


            // The result is cast to DBDictionary so that the id can be read with GetIntValue.
            var results = (DBDictionary)iDB.instance.Exec2(sselectcmd, sresults);
            return results.GetIntValue("id");
        }

        /// <summary>
        /// Builds one query from the filter pairs and returns one message per result row. It
        /// returns an empty list when the result has no table of the expected name.
        /// </summary>
        public static List<WiadomoscWewnetrzna> GetData(DBFilterData filter)
        {
            List<WiadomoscWewnetrzna> wiadomosci = new List<WiadomoscWewnetrzna>();

            DBQueryBuilder query = new DBQueryBuilder();
            query.AppendFrom("t_wiadomosciwewnetrzne");
            query.AppendJoin(" LEFT JOIN t_pracownicy ON www_idnadawcy = pra_id ");
            query.AppendJoin(" LEFT JOIN t_wiadomosciwewnetrznekategorie ON www_idkategorii = wwk_id ");
            // Only the keys listed in the switch add a condition. Any other key is ignored.
            foreach (var item in filter)
            {
                switch (item.Key)
                {
                    case "Wyslane":
                        // The value is cast to bool, so a non-bool value throws
                        // InvalidCastException.
                        if ((bool)(item.Value))
                            query.AppendWhere(" www_datawyslania IS NOT NULL ");
                        else
                            query.AppendWhere(" www_datawyslania IS NULL ");
                        break;
                    case "IdNadawcy":
                        query.AppendWhere(" www_idnadawcy = :IdNadawcy ");
                        query.SetParamValue("IdNadawcy", DBHelper.ParseIdToDB(item.Value));
                        break;
                    case "IdKategorii":
                        query.AppendWhere(" www_idkategorii = :IdKategorii ");
                        query.SetParamValue("IdKategorii", DBHelper.ParseIdToDB(item.Value));
                        break;
                    case "WyslaneDataOd":
                        // date() drops the time of day, so both bounds cover whole days. A
                        // WyslaneDataDo of a given day still includes messages sent late that day.
                        query.AppendWhere("date(www_datawyslania) >= :DataWyslaniaOd");
                        query.SetParamValue("DataWyslaniaOd", DBHelper.ParseDateToDB(item.Value));
                        break;
                    case "WyslaneDataDo":
                        query.AppendWhere("date(www_datawyslania) <= :DataWyslaniaDo");
                        query.SetParamValue("DataWyslaniaDo", DBHelper.ParseDateToDB(item.Value));
                        break;
                    case "WyslaneData":
                        query.AppendWhere("date(www_datawyslania) = :DataWyslania");
                        query.SetParamValue("DataWyslania", DBHelper.ParseDateToDB(item.Value));
                        break;
                    // Filters on whether www_usunieta is set. Without this key, deleted and
                    // non-deleted messages are both returned.
                    case "Usunieta":
                        if ((bool)(item.Value))
                            query.AppendWhere(" www_usunieta IS NOT NULL ");
                        else
                            query.AppendWhere(" www_usunieta IS NULL ");
                        break;
                }
            }
            var sselectcmd = query.GetQuery();
            // The result table is named WiadomosciWewnetrzne, and the check below looks for that
            // name.
            var data = (DataSet)iDB.instance.Query(sselectcmd, "WiadomosciWewnetrzne").Result;

            if (data.Tables.Contains("WiadomosciWewnetrzne"))
            {
                foreach (DataRow item in data.Tables["WiadomosciWewnetrzne"].Rows)
                {
                    // Each row goes through the row constructor, so the recipient lookups run once
                    // per message.
                    WiadomoscWewnetrzna el = new WiadomoscWewnetrzna(item);

                    wiadomosci.Add(el);
                }
            }
            return wiadomosci;
        }
    }
}
