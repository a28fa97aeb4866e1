/*
 * Turns rows of t_cennikipozycje, joined with VAT rates, optional transponder coding schemes and
 * per-category PIU permissions, into PozycjaCennika objects, and provides a list type that filters
 * them. GetData turns DBFilterData keys into WHERE clauses and extra joins, runs the query
 * synchronously, and passes the DataSet to PozycjaCennikaCollection.GetFromDS, which calls the
 * DataRow constructor once per row. Some columns that constructor reads come only from joins that
 * particular filter keys add: cpd_* from the IdDostepnosci variants and grupy_id from GrupyMiejsc.
 * The collection then splits items by Dostepna and Usunieta.
 */
using Newtonsoft.Json.Linq;
using AlraRel.Tools.Common;
using AlraRel.iKSORIS.Common.PolaDodatkowe;
using AlraRel.iKSORIS.Common.Slowniki;
using AlraRel.iKSORIS.Common.Transpondery;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace AlraRel.iKSORIS.Common
{
    /// <summary>
    /// Equality and hashing use only Id, so two instances loaded separately for the same row
    /// compare equal.
    /// </summary>
    public class PozycjaCennika : BaseObject
    {
        public List<int> Typ { get; set; }
        public string NazwaNaDokumencie { get; set; }
        public int KartaPiu { get; set; }
        public int IdCennika { get; set; }
        public string PKWIU { get; set; }
        public decimal CenaBrutto { get; set; }
        public int IdStawkiVat { get; set; }
        public bool Usunieta { get; set; }
        public int IdWzorcaWydruku { get; set; }
        public int IdWzorcaWydrukuAlternatywnego { get; set; }
        public int IdWzorcaWydrukuZbiorczego { get; set; }
        public string NazwaNaBilecie { get; set; }
        public KategoriaBiletow KategoriaBiletow { get; set; }
        /// <summary>
        /// Read-only alias that returns the same object as KategoriaBiletow.
        /// </summary>
        public KategoriaBiletow KategoriaBiletu { get { return KategoriaBiletow; } }
        public List<int> GrupyBiletowIds { get; set; }
        public string Opis { get; set; }
        public string IdZewnetrzne { get; set; }
        public string UwagiNaDokumencie { get; set; }
        public bool Dostepna { get; set; }
        public bool Domyslna { get; set; }
        public int Kolejnosc { get; set; }
        public int[] GrupyMiejscIds { get; set; }
        /// <summary>
        /// Same test that RemoveDodatkowe uses to drop items, and the opposite of the test
        /// GetPodstawowe uses to keep them.
        /// </summary>
        public bool DodatkowaPozycja => !Dostepna || Usunieta;
        public List<int> Rabaty { get; set; } = new List<int>();
        public StawkaVAT StawkaVAT { get; set; }
        /// <summary>
        /// Formats the price with default decimal formatting, unlike ToString, which uses the
        /// culture's currency format.
        /// </summary>
        public string NazwaICena => $"{Nazwa} ({CenaBrutto})";
        /// <summary>
        /// Maps a card category id to a list of PIU entry ids; only the DataRow constructor fills
        /// it, from the uslugi JSON.
        /// </summary>
        public Dictionary<int, List<int>> PIU_Id_Wstepow { get; set; } = new Dictionary<int, List<int>>();
        public int VoucheryOpcja { get; set; }
        public List<int> VoucherySerie { get; set; }

        public int IdSchematuKodowania { get; set; }
        public TransponderSchematKodowania SchematKodowania { get; set; }
        public int[] TematyWdarzenIds { get; private set; }
        public int[] JezykiIds { get; private set; }
        public List<int> KategorieZasilenSPV { get; set; } = new List<int>();
        public int Uczestnicy { get; set; }

        public PozycjaCennika() { }

        /// <summary>
        /// Reads one joined result row; StawkaVAT and KategoriaBiletow are built from the same row,
        /// so the query must carry their columns alongside the cpo_* ones.
        /// </summary>
        public PozycjaCennika(DataRow row)
        {
            StawkaVAT = new StawkaVAT(row);
            KategoriaBiletow = new KategoriaBiletow(row);
            Id = DBHelper.GetIntVal("cpo_id", row);
            Typ = DBHelper.GetIntArrayVal("cpo_typ", row).ToList();
            KartaPiu = DBHelper.GetIntVal("cpo_kartapiu", row);
            IdCennika = DBHelper.GetIntVal("cpo_idcennika", row);
            Nazwa = DBHelper.GetStringVal("cpo_nazwa", row);
            NazwaNaDokumencie = DBHelper.GetStringVal("cpo_nazwanadokumencie", row);
            PKWIU = DBHelper.GetStringVal("cpo_pkwiu", row);
            CenaBrutto = DBHelper.GetDecimalVal("cpo_cenabrutto", row);
            IdStawkiVat = DBHelper.GetIntVal("cpo_idstawkivat", row);
            Usunieta = DBHelper.GetBoolVal("cpo_usunieta", row);
            IdWzorcaWydruku = DBHelper.GetIntVal("cpo_idwzorcabiletu", row);
            IdWzorcaWydrukuAlternatywnego = DBHelper.GetIntVal("cpo_idwzorcabiletualternatywnego", row);
            IdWzorcaWydrukuZbiorczego = DBHelper.GetIntVal("cpo_idwzorcabiletuzbiorczego", row);
            NazwaNaBilecie = DBHelper.GetStringVal("cpo_nazwanabilecie", row);
            Rabaty = DBHelper.GetIntArrayVal("cpo_rabaty", row).ToList();
            KategorieZasilenSPV = DBHelper.GetIntArrayVal("cpo_kategoriezasilenspv", row).ToList();
            // The column is read as a 16-bit value and widened to int.
            VoucheryOpcja = DBHelper.GetInt16Val("cpo_voucheryopcja", row);
            // VoucherySerie stays null, not an empty list, when the column is absent or NULL, so
            // callers can tell "no series set" apart from an empty set.
            if (DBHelper.ConstainsColumn("cpo_voucheryserie", row) && !row.IsNull("cpo_voucheryserie"))
            {
                VoucherySerie = DBHelper.GetIntArrayVal("cpo_voucheryserie", row).ToList();
            }
            else
            {
                VoucherySerie = null;
            }
            GrupyBiletowIds = DBHelper.GetIntArrayVal("grupybiletowids", row).ToList();
            Opis = DBHelper.GetStringVal("cpo_opis", row);
            IdZewnetrzne = DBHelper.GetStringVal("cpo_idzewnetrzne", row);
            UwagiNaDokumencie = DBHelper.GetStringVal("cpo_uwaginadokumencie", row);
            Kolejnosc = DBHelper.GetIntVal("cpo_kolejnosc", row);
            IdSchematuKodowania = DBHelper.GetIntVal("cpo_idschematukodowaniatransponderowbiletu", row);
            // The transponder scheme is built from the same row's LEFT JOINed columns only when an
            // id is set; with id 0, SchematKodowania stays null.
            if(IdSchematuKodowania != 0)
            {
                SchematKodowania = new TransponderSchematKodowania(row);
            }
            Domyslna = DBHelper.GetBoolVal("cpd_domyslna", row);
            // With the INNER JOIN variant of IdDostepnosci, every returned row has a matching
            // availability row; with the LEFT JOIN variant, unmatched items are returned too and
            // are available only if cpd_id reads as non-zero.
            Dostepna = DBHelper.GetIntVal("cpd_id", row) != 0;
            // grupy_id is produced only by the GrupyMiejsc join, where missing group ids are
            // aggregated as -1.
            GrupyMiejscIds = DBHelper.GetIntArrayVal("grupy_id", row);
            WartosciSlownikow = new WartosciSlownikow(DBHelper.GetStringVal("cpo_wartoscislownikow", row), KARTOTEKA_ENUM.POZYCJECENNIKA);
            PolaDodatkowe = new PolaDodatkoweWartosci(DBHelper.GetStringVal("cpo_poladodatkowe", row), KARTOTEKA_ENUM.POZYCJECENNIKA);

            Uczestnicy = DBHelper.GetIntNullableVal("cpo_uczestnicy", row) ?? 0; // Nullable dopuszcza wartość null w bazie

            TematyWdarzenIds = DBHelper.GetIntArrayVal("cpo_tematywydarzen", row);
            JezykiIds = DBHelper.GetIntArrayVal("cpo_jezyki", row);

            //wyodrębnienie pozwoleń na użycie danej pozycji cennika na wejście piu
            var json = DBHelper.GetStringVal("uslugi", row);
            // uslugi comes from json_object_agg keyed by category id, e.g. {"3":[10,11]} gives
            // PIU_Id_Wstepow[3] = [10, 11].
            if (!string.IsNullOrEmpty(json))
            {
                try
                {
                    var uslugi = JObject.Parse(json);
                    // The dictionary is replaced before the loop, so a parse error partway through
                    // leaves the entries added up to that point.
                    PIU_Id_Wstepow = new Dictionary<int, List<int>>();
                    foreach (var pair in uslugi)
                    {
                        // A repeated key overwrites the earlier entry; a non-numeric key or value
                        // throws and is swallowed by the catch below.
                        PIU_Id_Wstepow[int.Parse(pair.Key)] = pair.Value.Values<int>().ToList();
                    }
                }
                catch
                {
                    //w przypadku błędu pomiń parsowanie
                }
            }
        }

        /// <summary>
        /// Copies references, so Typ, GrupyBiletowIds, Rabaty, GrupyMiejscIds and PIU_Id_Wstepow
        /// are shared with the source. The scheme fields, TematyWdarzenIds, JezykiIds, Uczestnicy
        /// and KategorieZasilenSPV are not copied; the last starts as a new empty list.
        /// </summary>
        public PozycjaCennika(PozycjaCennika pc)
            : base(pc)
        {
            Typ = pc.Typ;
            NazwaNaDokumencie = pc.NazwaNaDokumencie;
            KartaPiu = pc.KartaPiu;
            IdCennika = pc.IdCennika;
            PKWIU = pc.PKWIU;
            CenaBrutto = pc.CenaBrutto;
            IdStawkiVat = pc.IdStawkiVat;
            Usunieta = pc.Usunieta;
            IdWzorcaWydruku = pc.IdWzorcaWydruku;
            IdWzorcaWydrukuAlternatywnego = pc.IdWzorcaWydrukuAlternatywnego;
            IdWzorcaWydrukuZbiorczego = pc.IdWzorcaWydrukuZbiorczego;
            NazwaNaBilecie = pc.NazwaNaBilecie;
            KategoriaBiletow = pc.KategoriaBiletow;
            GrupyBiletowIds = pc.GrupyBiletowIds;
            Opis = pc.Opis;
            IdZewnetrzne = pc.IdZewnetrzne;
            UwagiNaDokumencie = pc.UwagiNaDokumencie;
            Dostepna = pc.Dostepna;
            Domyslna = pc.Domyslna;
            Kolejnosc = pc.Kolejnosc;
            GrupyMiejscIds = pc.GrupyMiejscIds;
            StawkaVAT = pc.StawkaVAT;
            Rabaty = pc.Rabaty;
            VoucheryOpcja = pc.VoucheryOpcja;
            VoucherySerie = pc.VoucherySerie;
            PIU_Id_Wstepow = pc.PIU_Id_Wstepow;
        }

        /// <summary>
        /// Loads with an empty filter, so no WHERE clause and none of the optional joins are added.
        /// </summary>
        public static PozycjaCennikaCollection GetData()
        {
            return GetData(DefaultFilter());
        }

        /// <summary>
        /// Always joins VAT rates (INNER, so items without a matching rate are dropped), the coding
        /// scheme and the aggregated PIU permissions, and orders by cpo_kolejnosc.
        /// </summary>
        public static PozycjaCennikaCollection GetData(DBFilterData filter)
        {
            DBQueryBuilder qBuilder = new DBQueryBuilder();
            qBuilder.AppendFrom(" t_cennikipozycje ");
            qBuilder.AppendJoin("INNER JOIN t_stawkivat On cpo_idstawkivat = sta_id ");
            qBuilder.AppendJoin("LEFT JOIN t_transponderyschematykodowania ON cpo_idschematukodowaniatransponderowbiletu = tsk_id ");
            qBuilder.AppendJoin("LEFT JOIN ( SELECT cpp_idpozycjicennika, json_object_agg(cpp_idkategoriikarty,cpp_piu_idwstepow) as uslugi FROM t_cennikipozycjekartyklientakategoriepiu GROUP BY cpp_idpozycjicennika ) uslugi_piu ON uslugi_piu.cpp_idpozycjicennika = cpo_id");
            qBuilder.AppendOrderBy("cpo_kolejnosc ");
            // Keys not listed in the switch are ignored without error.
            foreach (var f in (Dictionary<string, object>)filter)
            {
                switch (f.Key)
                {
                    case "Id":
                        qBuilder.AppendWhere(" cpo_id = :Id");
                        qBuilder.SetParamValue("Id", DBHelper.ParseIntToDB(f.Value));
                        break;
                    case "Typ":
                        // A single int must be contained in cpo_typ; an int array needs only to
                        // overlap it (&&). Any other value type adds no condition.
                        if(f.Value is int)
                        {
                            qBuilder.AppendWhere(" :Typ  =ANY(cpo_typ) ");
                            qBuilder.SetParamValue("Typ", DBHelper.ParseIntToDB(f.Value));
                        } else if(f.Value is int[])
                        {
                            qBuilder.AppendWhere(" cpo_typ && :Typ ");
                            qBuilder.SetParamValue("Typ", DBHelper.ParseIntArrayToDB(f.Value));
                        }
                        break;
                    // The INNER JOIN keeps only items that have an availability row for the given
                    // id.
                    case "IdDostepnosci":
                        qBuilder.AppendJoin("  INNER JOIN t_cennikipozycjedostepnosci ON t_cennikipozycje.cpo_id = t_cennikipozycjedostepnosci.cpd_idpozycjicennika  AND cpd_iddostepnosci = :idDostepnosci ");
                        qBuilder.SetParamValue("idDostepnosci", DBHelper.ParseIntToDB(f.Value));
                        break;
                    // Same join as a LEFT JOIN, so all items come back and Dostepna marks those
                    // that match.
                    case "IdDostepnosciLeftJoin":
                        qBuilder.AppendJoin("  LEFT JOIN t_cennikipozycjedostepnosci ON t_cennikipozycje.cpo_id = t_cennikipozycjedostepnosci.cpd_idpozycjicennika  AND cpd_iddostepnosci = :idDostepnosci ");
                        qBuilder.SetParamValue("idDostepnosci", DBHelper.ParseIntToDB(f.Value));
                        break;
                    // Takes no value; it only adds the grupy_id column read into GrupyMiejscIds.
                    case "GrupyMiejsc":
                        qBuilder.AppendJoin(@"
                                        LEFT JOIN 
                                        (SELECT cpg_idpozycjicennika, 
                                            array_agg(CASE WHEN cpg_id IS NOT NULL THEN cpg_idgrupymiejsc ELSE -1 END) grupy_id                                             
                                            FROM t_cennikipozycjegrupymiejsc 
                                            GROUP BY cpg_idpozycjicennika
                                        ) grupymiejsc ON grupymiejsc.cpg_idpozycjicennika = cpo_id ");
                        break;
                    case "IdCennika":
                        qBuilder.AppendWhere(" cpo_idcennika = :idCennika ");
                        qBuilder.SetParamValue("idCennika", DBHelper.ParseIntToDB(f.Value));
                        break;
                    case "BezUsunietych":
                        qBuilder.AppendWhere(" cpo_usunieta =  false ");
                        break;
                    // Items with a NULL cpo_tematywydarzen list pass for every id.
                    case "DostepneDlaTematuWydarzenia":
                        qBuilder.AppendWhere("(:IdWydarzenia = ANY(cpo_tematywydarzen) OR cpo_tematywydarzen IS NULL)");
                        qBuilder.SetParamValue("IdWydarzenia", DBHelper.ParseIntToDB(f.Value));
                        break;
                }
            }

            // Blocks on the query task's Result, so the calling thread waits for the database.
            var sql = qBuilder.GetQuery(false);
            var res = (DataSet)Database.iDB.instance.Query(sql, "PozycjeCennika").Result;

            // A result without the named table yields an empty collection instead of an exception.
            if (res.Tables.Contains("PozycjeCennika"))
            {
                return PozycjaCennikaCollection.GetFromDS(res, "PozycjeCennika");
            }
            else
            {
                return new PozycjaCennikaCollection();
            }
        }

        /// <summary>
        /// Returns null both when no row matches and when more than one does.
        /// </summary>
        public static PozycjaCennika GetDataById(int id)
        {
            var filter = new DBFilterData();
            filter.Add("Id", id);
            var res = GetData(filter);
            if (res.Count == 1)
            {
                return res[0];
            }
            return null;
        }

        public static DBFilterData DefaultFilter()
        {
            var ret = new DBFilterData();
            return ret;
        }

        /// <summary>
        /// Uses "C2", so the currency symbol and separators follow the current culture.
        /// </summary>
        public override string ToString()
        {
            return string.Format("{0} ({1})", Nazwa, CenaBrutto.ToString("C2"));
        }

        /// <summary>
        /// An unsaved item (Id 0) is equal to nothing, not even itself, so list lookups such as
        /// Contains or Remove never match it.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (!(obj is PozycjaCennika))
                return false;

            if ((this.Id == 0 || ((PozycjaCennika)obj).Id == 0))
                return false;

            return this.Id.Equals(((PozycjaCennika)obj).Id);
        }

        /// <summary>
        /// Agrees with Equals for non-zero ids; all Id 0 items share one hash but never compare
        /// equal.
        /// </summary>
        public override int GetHashCode()
        {
            return this.Id.GetHashCode();
        }

        /// <summary>
        /// The alternative template is used only when alternatywny is exactly 1 and that template
        /// is set, e.g. (1, alt 0) and (2, alt 7) both return IdWzorcaWydruku.
        /// </summary>
        public int GetIdWzorcaWydruku(int alternatywny)
        {
            if(alternatywny == 1 && IdWzorcaWydrukuAlternatywnego != 0)
            {
                return IdWzorcaWydrukuAlternatywnego;
            }
            return IdWzorcaWydruku;
        }
    }

    /// <summary>
    /// Plain List of items with loading and filtering helpers; the helpers do not copy the items.
    /// </summary>
    public class PozycjaCennikaCollection : List<PozycjaCennika>
    {
        public PozycjaCennikaCollection(IEnumerable<PozycjaCennika> pozycjeCennika) : base(pozycjeCennika) { }
        public PozycjaCennikaCollection() { }

        /// <summary>
        /// Creates one item per row in table order and returns an empty collection when the table
        /// is absent.
        /// </summary>
        public static PozycjaCennikaCollection GetFromDS(DataSet ds, string tableName)
        {
            var ret = new PozycjaCennikaCollection();
            if (!ds.Tables.Contains(tableName))
            {
                return ret;
            }


            foreach (DataRow row in ds.Tables[tableName].Rows)
            {
                ret.Add(new PozycjaCennika(row));
            }

            return ret;
        }

        /// <summary>
        /// Returns the first item with the id, or null when none matches.
        /// </summary>
        public PozycjaCennika GetById(int id)
        {
            return Find(pc => pc.Id == id);
        }

        /// <summary>
        /// Removes items in place; walking from the end keeps the indexes still to be visited
        /// unchanged after each RemoveAt.
        /// </summary>
        public void RemoveDodatkowe()
        {
            for (int i = Count - 1; i >= 0; i--)
            {
                if (!this[i].Dostepna || this[i].Usunieta)
                {
                    RemoveAt(i);
                }
            }
        }

        /// <summary>
        /// Returns a new collection holding the same objects that are available and not deleted,
        /// leaving this collection unchanged.
        /// </summary>
        public PozycjaCennikaCollection GetPodstawowe()
        {
            var ret = new PozycjaCennikaCollection();
            foreach (var p in this)
            {
                if (p.Dostepna && !p.Usunieta)
                {
                    ret.Add(p);
                }
            }
            return ret;
        }
    }
}
