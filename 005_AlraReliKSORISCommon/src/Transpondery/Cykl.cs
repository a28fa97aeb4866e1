/*
 * Represents one cycle row from the t_cykle table and exposes it for data binding, along with its
 * transponder, ticket, document, workstation, history and related documents. GetData assembles one
 * SQL query from a base table (or a UNION when filtering by customer card), a fixed set of LEFT
 * JOINs and one WHERE clause per recognised filter key, then builds a Cykl from each returned row.
 * The row constructor fills scalar fields and, when the joined columns are present, nested objects
 * from the same row. Other references load lazily on first access through their own GetDataById or
 * GetData calls and then stay cached for the object's lifetime. ZmienLimit changes limits through
 * a database function and does not touch the loaded objects.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Runtime.CompilerServices;
using AlraRel.iKSORIS.Common.Cykle;
using AlraRel.iKSORIS.Common.Database;
using AlraRel.iKSORIS.Common.Dokumenty;
using AlraRel.Tools.Common;

namespace AlraRel.iKSORIS.Common.Transpondery
{
    public class Cykl : INotifyPropertyChanged
    {
        public int Id { get; set; }
        public DateTime DataUtworzenia { get; set; }

        public int IdTranspondera { get; set; }
        private Transponder _Transponder;
        /// <summary>
        /// Loaded on first read only when IdTranspondera is positive, then cached in _Transponder;
        /// if the lookup returns null, the next read queries again. Only this setter raises
        /// PropertyChanged, so no other property notifies bound views.
        /// </summary>
        public Transponder Transponder { get => _Transponder == null && this.IdTranspondera > 0 ? _Transponder = Transponder.GetDataById(IdTranspondera) : _Transponder; set { _Transponder = value; OnPropertyChanged(); } }
        public decimal Limit { get; set; }
        public decimal Depozyt { get; set; }
        public decimal Pozostalo { get; set; }
        public CyklSchemat CyklSchemat { get; set; }
        public StatusCyklu Status { get; set; }
        /// <summary>
        /// Reads the Name of the DisplayAttribute on the current enum member by reflection, and
        /// returns null when that member has no such attribute.
        /// </summary>
        public string StatusString
        {
            get
            {
                // A zero status is reported with fixed text before reflection runs.
                if ((int)this.Status == 0)
                    return "BŁĄD - STATUS = 0";

                DisplayAttribute attribute = (DisplayAttribute)this.Status.GetType().GetField(this.Status.ToString()).GetCustomAttributes(typeof(DisplayAttribute), false).FirstOrDefault();
                return attribute?.Name;
            }
        }

        public int IdBiletu { get; set; }
        public Bilet Bilet { get; set; }

        public int IdDokumentu { get; set; }


        private Dokument _Dokument;
        /// <summary>
        /// The getter stores the loaded document through the property setter, which only writes
        /// _Dokument; unlike Transponder, no change notification is raised.
        /// </summary>
        public Dokument Dokument { get => _Dokument == null && this.IdDokumentu > 0 ? Dokument = Dokument.GetDataById(IdDokumentu) : _Dokument; set => _Dokument = value; }

        public int IdStanowiska { get; set; }
        private Stanowisko _Stanowisko;
        /// <summary>
        /// Lazily loaded like Transponder, and only when IdStanowiska is positive.
        /// </summary>
        public Stanowisko Stanowisko { get => _Stanowisko == null && this.IdStanowiska > 0 ? _Stanowisko = Stanowisko.GetDataById(IdStanowiska) : _Stanowisko; set => _Stanowisko = value; }
        public Cykl()
        {

        }

        /// <summary>
        /// Expects a row shaped like the GetData query: cyk_ columns plus optional joined tra_,
        /// bil_ and dok_ columns. The flags let a caller skip building the nested transponder or
        /// ticket.
        /// </summary>
        public Cykl(System.Data.DataRow row, bool zTransponderem = true, bool zbiletem = true)
        {
            this.Id = DBHelper.GetIntVal("cyk_id", row);
            this.IdTranspondera = DBHelper.GetIntVal("cyk_idtranspondera", row);
            // The transponder is built from the same row only when the join supplied tra_id;
            // otherwise the lazy getter loads it later by IdTranspondera. Assigning through the
            // property raises PropertyChanged.
            if (DBHelper.ConstainsColumn("tra_id", row) && zTransponderem)
            {
                this.Transponder = new Transponder(row, false);
                // Links the child back to this cycle, so the child does not have to load it again.
                this.Transponder.Cykl = this;
            }
            this.IdStanowiska = DBHelper.GetIntVal("cyk_idstanowiska", row);
            this.Limit = DBHelper.GetDecimalVal("cyk_limit", row);
            this.Depozyt = DBHelper.GetDecimalVal("cyk_depozyt", row);
            this.Pozostalo = DBHelper.GetDecimalVal("cyk_pozostalo", row);
            this.Status = (StatusCyklu)DBHelper.GetIntVal("cyk_status", row);
            this.DataUtworzenia = DBHelper.GetDateTimeVal("cyk_datawprowadzenia", row);
            this.IdBiletu = DBHelper.GetIntVal("cyk_idbiletu", row);
            // Same pattern as the transponder: the ticket comes from the joined bil_ columns and
            // gets a back-reference to this cycle. If it is skipped, Bilet stays null, because
            // Bilet has no lazy loader.
            if (DBHelper.ConstainsColumn("bil_id", row) && zbiletem)
            {
                this.Bilet = new Bilet(row, false);
                this.Bilet.Cykl = this;
            }
            this.IdDokumentu = DBHelper.GetIntVal("cyk_iddokumentu", row);
            // A cycle without a document (IdDokumentu 0) leaves Dokument null even though the LEFT
            // JOIN still supplies a dok_id column.
            if (this.IdDokumentu != 0 && DBHelper.ConstainsColumn("dok_id", row))
            {
                this.Dokument = new Dokument(row);
            }

            // Always built, even when the schema join found no matching row.
            this.CyklSchemat = new CyklSchemat(row);
        }


        private DokumentyCollection _Rachunki;
        public DokumentyCollection Rachunki
        {
            get
            {
                if (this._Rachunki == null)
                {
                    // Fetched once, using this cycle's Id and document type 24, then cached; later
                    // database changes are not seen by this instance.
                    this._Rachunki = Dokument.GetData(new DBFilterData() { { "IdCyklu", this.Id }, { "IdTypuDokumentu", 24 } });
                }
                return this._Rachunki;
            }
        }

        private DokumentyCollection _Depozyty;
        public DokumentyCollection Depozyty
        {
            get
            {
                if (this._Depozyty == null)
                {
                    // Same caching as Rachunki, using document type 23.
                    this._Depozyty = Dokument.GetData(new DBFilterData() { { "IdCyklu", this.Id }, { "IdTypuDokumentu", 23 } });
                }
                return this._Depozyty;
            }
        }

        public List<DokumentPozycjaTowar> PozycjeTowarowZRachunkow
        {
            get
            {
                // Flattens the goods lines of every cached Rachunki document into a new list on
                // each read; the first read triggers the Rachunki query.
                return Rachunki.SelectMany(r => r.PozycjeDokumentuTowary).ToList();
            }
        }
        public List<DokumentPozycjaBiletBase> PozycjeBiletowZRachunkow
        {
            get
            {
                // Same as above, but for ticket lines.
                return Rachunki.SelectMany(r => r.PozycjeDokumentuBilety).ToList();
            }
        }

        private List<CyklHistoria> _Historia;
        public List<CyklHistoria> Historia
        {
            get
            {
                if (this._Historia == null)
                {
                    var filter = new DBFilterData
                    {
                        { "IdCyklu", this.Id }
                    };

                    // Assigns through the setter, which fills _Historia, so later reads skip the
                    // query.
                    this.Historia = CyklHistoria.GetData(filter);

                }
                return this._Historia;
            }
            set
            {
                this._Historia = value;
            }
        }
        private List<Cykl> _PowiazaneCykle;
        public List<Cykl> PowiazaneCykle
        {
            get
            {
                if (this._PowiazaneCykle == null)
                {
                    // Reading Dokument here can trigger its lazy load. Without a document there is
                    // nothing to link cycles together, so an empty list is cached.
                    if (this.Dokument != null && this.Dokument.Id != 0)
                    {
                        var filter = new DBFilterData
                        {
                            { "IdDokumentu", this.Dokument.Id },
                        };
                        // Cycles sharing this cycle's document, excluding this one by Id. Each
                        // result is fully built by GetData, including its own transponder and
                        // ticket.
                        this._PowiazaneCykle = GetData(filter).Where(c => !(c.Id == this.Id)).ToList();
                    }
                    else
                    {
                        this._PowiazaneCykle = new List<Cykl>();
                    }

                }
                return this._PowiazaneCykle;
            }
            set
            {
                this._PowiazaneCykle = value;
            }
        }

        /// <summary>
        /// Label text; for example, Id 15 with transponder number "A7" gives "C:15", a newline,
        /// then "T:A7". A cycle without a transponder gives "C:15", and an unsaved cycle (Id 0)
        /// gives an empty string.
        /// </summary>
        public string CyklString
        {
            get
            {
                if (this.Transponder != null && this.Transponder.Id != 0)
                    return $"C:{ this.Id}{Environment.NewLine}T:{this.Transponder.Numer}";
                else if (this.Id != 0)
                    return $"C:{ this.Id}";
                else
                    return "";
            }
        }

        /// <summary>
        /// Filter keys that no case handles are ignored. An empty filter returns every cycle with
        /// all joins applied.
        /// </summary>
        public static List<Cykl> GetData(DBFilterData filter)
        {
            var data = new List<Cykl>();

            var queryBuilder = new DBQueryBuilder();

            // A customer card can be linked either directly through the ticket or through the
            // ticket's karnet, so two subqueries are joined with UNION. Both expose
            // kkl_numersearch for the KartaKlienta condition below, and UNION drops rows that both
            // paths return.
            if (filter.ContainsKey("KartaKlienta"))
            {
                var innerQueryBuilderA = new DBQueryBuilder();
                innerQueryBuilderA.AppendSelect(" t_cykle.*, t_kartyklienta.kkl_numersearch");
                innerQueryBuilderA.AppendFrom("t_cykle");
                innerQueryBuilderA.AppendJoin("INNER JOIN t_bilety ON t_cykle.cyk_id = t_bilety.bil_idcyklu");
                innerQueryBuilderA.AppendJoin("INNER JOIN t_kartyklienta ON t_bilety.bil_idkartyklienta = t_kartyklienta.kkl_id");

                var innerQueryBuilderB = new DBQueryBuilder();
                innerQueryBuilderB.AppendSelect(" t_cykle.*, t_kartyklienta.kkl_numersearch");
                innerQueryBuilderB.AppendFrom("t_cykle");
                innerQueryBuilderB.AppendJoin("INNER JOIN t_bilety ON t_cykle.cyk_id = t_bilety.bil_idcyklu");
                innerQueryBuilderB.AppendJoin("INNER JOIN t_karnety ON t_karnety.kar_id = t_bilety.bil_idkarnetu");
                innerQueryBuilderB.AppendJoin("INNER JOIN t_kartyklienta ON t_kartyklienta.kkl_id = t_karnety.kar_idkartyklienta");

                queryBuilder.AppendFrom("(" + innerQueryBuilderA.GetQuery(false) + " UNION " + innerQueryBuilderB.GetQuery(false) + ") AS cykle ");
            }
            else
            {
                // Aliasing the plain table as cykle lets every later clause use cykle. whichever
                // FROM was chosen.
                queryBuilder.AppendFrom("t_cykle AS cykle ");
            }

            // All joins are LEFT, so cycles lacking a transponder, ticket, schema or document are
            // still returned with null columns. The order matters: the category join uses
            // t_transpondery, the coding-schema join uses t_cennikipozycje, and the workstation
            // comes from the document, not from cyk_idstanowiska.
            queryBuilder.AppendJoin("LEFT JOIN t_transpondery ON cykle.cyk_idtranspondera = t_transpondery.tra_id");
            queryBuilder.AppendJoin("LEFT JOIN t_bilety ON cykle.cyk_idbiletu = t_bilety.bil_id");
            queryBuilder.AppendJoin("LEFT JOIN t_schematystref ON cykle.cyk_idschematustref = t_schematystref.scs_id");
            queryBuilder.AppendJoin("LEFT JOIN t_dokumenty ON cykle.cyk_iddokumentu = t_dokumenty.dok_id");
            queryBuilder.AppendJoin("LEFT JOIN t_transponderykategorie ON t_transponderykategorie.tka_id = t_transpondery.tra_idkategorii");
            queryBuilder.AppendJoin("LEFT JOIN t_cennikipozycje ON t_cennikipozycje.cpo_id = t_bilety.bil_idpozycjicennika");
            queryBuilder.AppendJoin("LEFT JOIN t_transponderyschematykodowania ON t_transponderyschematykodowania.tsk_id = t_cennikipozycje.cpo_idschematukodowaniatransponderowbiletu");
            queryBuilder.AppendJoin("LEFT JOIN t_stanowiska ON t_dokumenty.dok_idstanowiska = t_stanowiska.stn_id");
            queryBuilder.AppendJoin("LEFT JOIN t_cykleschematy on t_cykleschematy.csh_id = cykle.cyk_idschematu");

            foreach (var filterItem in filter)
            {
                switch (filterItem.Key)
                {
                    case "Id":
                        // The parameter name IdCyklu differs from the key "Id". A string value
                        // that fails to parse becomes 0.
                        queryBuilder.AppendWhere("cykle.cyk_id = :IdCyklu");
                        if (filterItem.Value is string)
                        {
                            int value = 0;
                            int.TryParse(filterItem.Value as string, out value);
                            queryBuilder.SetParamValue("IdCyklu", DBHelper.ParseIntToDB(value));
                        }
                        else
                            queryBuilder.SetParamValue("IdCyklu", DBHelper.ParseIntToDB(filterItem.Value));
                        break;
                    case "IdDokumentu":
                        queryBuilder.AppendWhere("t_dokumenty.dok_id = :IdDokumentu");
                        queryBuilder.SetParamValue("IdDokumentu", DBHelper.ParseIntToDB(filterItem.Value));
                        break;
                    case "DokumentNumerSearch":
                        // Substring match that ignores case: "FV/12" is searched as "%FV/12%".
                        queryBuilder.AppendWhere("t_dokumenty.dok_numerpelny ILIKE :NumerDokumentu");
                        queryBuilder.SetParamValue("NumerDokumentu", DBHelper.ParseStringToDB("%" + ((string)filterItem.Value).Trim() + "%"));
                        break;
                    case "DokumentKontrahentSearch":
                        // These joins are added only for this key, because only this condition
                        // reads contractor columns.
                        queryBuilder.AppendJoin(" LEFT JOIN t_kontrahencidane ON t_dokumenty.dok_iddanychkontrahenta = t_kontrahencidane.kod_id ");
                        queryBuilder.AppendJoin(" LEFT JOIN t_kontrahenci ON t_kontrahencidane.kod_idkontrahenta = t_kontrahenci.kon_id ");
                        queryBuilder.AppendWhere("kod_nazwa ILIKE :KlientSearch OR kod_nipsearch ILIKE :KlientSearch OR kon_symbol ILIKE :KlientSearch");
                        queryBuilder.SetParamValue("KlientSearch", DBHelper.ParseStringToDB("%" + filterItem.Value?.ToString() + "%"));
                        break;
                    case "IdStanowiska":
                        queryBuilder.AppendWhere("cykle.cyk_idstanowiska = :IdStanowiska");
                        queryBuilder.SetParamValue("IdStanowiska", DBHelper.ParseIntToDB(filterItem.Value));
                        break;
                    case "NumerTranspondera":
                        queryBuilder.AppendWhere("t_transpondery.tra_numer ILIKE :NumerTranspondera");
                        queryBuilder.SetParamValue("NumerTranspondera", DBHelper.ParseStringToDB("%" + ((string)filterItem.Value).Trim() + "%"));
                        break;
                    case "KartaKlienta":
                        // cykle.kkl_numersearch exists only in the UNION branch above, so this key
                        // depends on that FROM being chosen.
                        queryBuilder.AppendWhere("cykle.kkl_numersearch = :NumerKarty");
                        if (filterItem.Value is int)
                            queryBuilder.SetParamValue("NumerKarty", DBHelper.ParseIntToDB(filterItem.Value));
                        else if (filterItem.Value is string)
                            queryBuilder.SetParamValue("NumerKarty", DBHelper.ParseStringToDB(filterItem.Value));
                        break;
                    case "Status":
                        //sprawdzamy czy wartość filtra to int czy enum
                        List<int> statusy = new List<int>();
                        // An int 0 adds nothing, and neither does an empty list, so no status
                        // condition is applied. One status gives an equality test; two or more,
                        // for example [1, 3], give cyk_status = ANY with an int array.
                        if (filterItem.Value is int && (int)filterItem.Value != 0)
                            statusy.Add((int)filterItem.Value);
                        else if (filterItem.Value is StatusCyklu)
                            statusy.Add((int)filterItem.Value);
                        else if (filterItem.Value is List<int>)
                            statusy = (List<int>)filterItem.Value;
                        else if (filterItem.Value is List<StatusCyklu>)
                            statusy = ((List<StatusCyklu>)filterItem.Value).Select(st => (int)st).ToList(); ;

                        if (statusy.Count == 1)
                        {
                            queryBuilder.AppendWhere("cykle.cyk_status = :Status");
                            queryBuilder.SetParamValue("Status", DBHelper.ParseIntToDB(statusy[0]));
                        }
                        else if (statusy.Count > 1)
                        {
                            queryBuilder.AppendWhere("cykle.cyk_status = ANY (:Statusy)");
                            queryBuilder.SetParamValue("Statusy", DBHelper.ParseIntArrayToDB(statusy));
                        }

                        break;

                    case "TransponderUUID":
                        queryBuilder.AppendWhere("t_transpondery.tra_uuid = :TransponderUUID");
                        // The value is lowercased before the exact comparison, so a mixed-case
                        // UUID passed in still matches a lowercase stored UUID.
                        queryBuilder.SetParamValue("TransponderUUID", DBHelper.ParseStringToDB(filterItem.Value.ToString().ToLower()));
                        break;
                    case "TransponderTyp":
                        queryBuilder.AppendWhere("t_transponderykategorie.tka_idtyputranspondera = :TransponderTyp");
                        queryBuilder.SetParamValue("TransponderTyp", DBHelper.ParseIntToDB((int)filterItem.Value));
                        break;
                    case "DataUtworzeniaOd":
                        // Only the calendar date is compared, so a DataUtworzeniaDo date includes
                        // the whole of that day.
                        queryBuilder.AppendWhere("date(cyk_datawprowadzenia) >= :DataUtworzeniaOd");
                        queryBuilder.SetParamValue("DataUtworzeniaOd", DBHelper.ParseDateToDB(filterItem.Value));
                        break;
                    case "DataUtworzeniaDo":
                        queryBuilder.AppendWhere("date(cyk_datawprowadzenia) <= :DataUtworzeniaDo");
                        queryBuilder.SetParamValue("DataUtworzeniaDo", DBHelper.ParseDateToDB(filterItem.Value));
                        break;
                    case "GodzinaUtworzeniaOd":
                        // Only the time of day is compared, whatever the date, so the Godzina
                        // bounds select the same hours on every day that the date filters allow.
                        queryBuilder.AppendWhere("cyk_datawprowadzenia::time >= :GodzinaUtworzeniaOd");
                        queryBuilder.SetParamValue("GodzinaUtworzeniaOd", DBHelper.ParseTimeToDB(filterItem.Value));
                        break;
                    case "GodzinaUtworzeniaDo":
                        queryBuilder.AppendWhere("cyk_datawprowadzenia::time <= :GodzinaUtworzeniaDo");
                        queryBuilder.SetParamValue("GodzinaUtworzeniaDo", DBHelper.ParseTimeToDB(filterItem.Value));
                        break;
                }
            }
            var query = queryBuilder.GetQuery(false);
            var ds = (System.Data.DataSet)iDB.instance.Query(query, "Cykle").Result;
            // If the result has no "Cykle" table, an empty list is returned rather than null.
            if (ds.Tables.Contains("Cykle"))
            {
                foreach (System.Data.DataRow dr in ds.Tables["Cykle"].Rows)
                {
                    // The default arguments build the nested transponder and ticket from each row.
                    var cykl = new Cykl(dr);
                    data.Add(cykl);
                }
            }

            return data;
        }

        public static Cykl GetDataById(int id)
        {
            // Returns null when no cycle has that Id.
            return GetData(new DBFilterData() { { "Id", id } }).FirstOrDefault();
        }
        /// <summary>
        /// Uses no state from this instance. The database function f_cykle_zmianalimitu receives
        /// every Id at once, with the logged-in employee as executor. The Limit of objects already
        /// loaded stays unchanged until they are fetched again.
        /// </summary>
        public void ZmienLimit(int[] idsCykli, decimal limit)
        {
            var queryBuilder = new DBQueryBuilder();
            queryBuilder.AppendSelect(" * ");
            queryBuilder.AppendFrom("public.f_cykle_zmianalimitu(:id_akcji, :id_wykonawcy, :id_cykli, :nowy_limit)");
            // id_akcji is passed as the literal text null.
            queryBuilder.SetParamValue("id_akcji", "null");
            queryBuilder.SetParamValue("id_wykonawcy", DBHelper.ParseIntToDB(Pracownik.Zalogowany.Id));
            queryBuilder.SetParamValue("id_cykli", DBHelper.ParseIntArrayToDB(idsCykli));
            queryBuilder.SetParamValue("nowy_limit", DBHelper.ParseDecimalToDB(limit));
            var query = queryBuilder.GetQuery(false);
            var @params = new System.Collections.Generic.Dictionary<string,string>();
            iDB.instance.Exec2(query, @params);
        }


        public event PropertyChangedEventHandler PropertyChanged;

        private void OnPropertyChanged([CallerMemberName] string propertyName = "")
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Identity is the Id alone, so two unsaved cycles (Id 0) compare as equal.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj != null && obj is Cykl cykl)
            {
                return this.Id == cykl.Id;
            }
            return false;
        }
    }
}
