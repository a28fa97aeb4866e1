/*
 * Represents a pass definition built from one t_karnetydefinicje row, and can also build related
 * event, event group, object and location objects from columns of the same row. GetData turns
 * filter keys into SQL conditions and joins, and GetDataById uses the "Id" key to get a single
 * definition. LoadCennik and GetTerminyDlaNowego fetch the price list and the dates tied to a
 * definition on demand. Comparison, equality and hashing all use only Id, so two instances with
 * the same Id count as one definition.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using AlraRel.Tools.Common;
using AlraRel.Tools.Forms;
using AlraRel.iKSORIS.Common.Database;
using AlraRel.iKSORIS.Common.PolaDodatkowe;
using AlraRel.iKSORIS.Common.Slowniki;

namespace AlraRel.iKSORIS.Common.Karnety
{
    public class KarnetDefinicja : BaseObject, IComboBoxItemFactory, IComparable
    {
        /// <summary>
        /// Backing storage for Miejsce; the getter fills it on first use, and it is public, so it
        /// can also be set directly.
        /// </summary>
        public Miejsce _Miejsce;

        public string Opis { get; set; }
        public int IdCennika { get; set; }
        public short RodzajKarnetu { get; set; }
        public int IdMiejsca { get; set; }
        public bool Aktywny { get; set; }        
        public short RodzjaWydruku { get; set; }
        public int MetodWyboruMiejsc { get; set; }
        public int IdWzorcaWydruku { get; set; }
        public List<int> IdGrupWydarzen { get; set; }
        public List<int> IdWydarzen { get; set; }
        public List<int> IdObiektow { get; set; }
        public short RodzajOkresu { get; set; }
	    public DateTime? Od { get; set; }
        public DateTime? Do { get; set; }
	    public int Okres { get; set; }
	    public DateTime? GodzinaOd { get; set; }
        public DateTime? GodzinaDo { get; set; }
	    public int Uczestnicy { get; set; }                
        
        /// <summary>
        /// When nothing is cached and IdMiejsca is positive, the place is loaded on read. With
        /// IdMiejsca of 0 or less, the getter returns _Miejsce as it stands, which is null unless
        /// it was set directly. If the lookup returns null, the next read tries again.
        /// </summary>
        public Miejsce Miejsce
        { 
            get
            {
                if (_Miejsce == null && IdMiejsca > 0)
                {
                    _Miejsce = Common.Miejsce.GetDataById(IdMiejsca);
                }
                return _Miejsce;               
            }            
        }
        public Cennik Cennik { get; set; }
        public Wydarzenie Wydarzenie { get; set; }
        public GrupaWydarzen GrupaWydarzen { get; set; }
        public Obiekt Obiekt { get; set; }
        public Lokalizacja Lokalizacja { get; set; }
        public TYP_GRUPOWANIA Grupowanie { get; set; }
        public int? MinTerminowDlaGrupowania { get; set; }
        public int? MaksTerminowDlaGrupowania { get; set; }
        public int? MinTerminowDlaKarnetu { get; set; }
        public int? MaksTerminowDlaKarnetu { get; set; }
        public int? MaksLiczbaWejscNaTermin { get; set; }
        public int? MaksLiczbaWejsc { get; set; }

        /// <summary>
        /// Each related object is built only when its id column (wyd_id, wyg_id, obi_id, lok_id) in
        /// this row is positive, and otherwise stays null. So the row must carry those joined
        /// columns for the objects to appear.
        /// </summary>
        public KarnetDefinicja(System.Data.DataRow row)
        {
            if (DBHelper.GetIntVal("wyd_id", row) > 0)
            {
                Wydarzenie = new Wydarzenie(row);
            }
            if (DBHelper.GetIntVal("wyg_id", row) > 0)
            {
                GrupaWydarzen = new GrupaWydarzen(row);
            }
            if (DBHelper.GetIntVal("obi_id", row) > 0)
            {
                Obiekt = new Obiekt(row);
            }
            if (DBHelper.GetIntVal("lok_id", row) > 0)
            {
                Lokalizacja = new Lokalizacja(row);
            }
            Id = DBHelper.GetIntVal("kdf_id", row);
            Nazwa = DBHelper.GetStringVal("kdf_nazwa", row);
            Opis = DBHelper.GetStringVal("kdf_opis", row);
            IdCennika = DBHelper.GetIntVal("kdf_idcennika", row);
            IdMiejsca = DBHelper.GetIntVal("kdf_idmiejsca", row);
            RodzajKarnetu = DBHelper.GetInt16Val("kdf_rodzajkarnetu", row);
            MetodWyboruMiejsc = DBHelper.GetIntVal("kdf_metodawyborumiejsc", row);
            Aktywny = DBHelper.GetBoolVal("kdf_aktywny", row);
            RodzjaWydruku = DBHelper.GetInt16Val("kdf_rodzajwydruku", row);
            IdWzorcaWydruku = DBHelper.GetIntVal("kdf_idwzorcabiletu", row);
            // The three array columns are copied into new lists, so each definition owns its own
            // lists of event group, event and object ids.
            IdGrupWydarzen = new List<int>(DBHelper.GetIntArrayVal("kdf_terminy_grupywydarzen", row));
            IdWydarzen = new List<int>(DBHelper.GetIntArrayVal("kdf_terminy_wydarzenia", row));
            IdObiektow = new List<int>(DBHelper.GetIntArrayVal("kdf_terminy_obiekty", row));
            RodzajOkresu = DBHelper.GetInt16Val("kdf_rodzajokresu", row);
            Od = DBHelper.GetDateTimeNullableVal("kdf_od", row);
            Do = DBHelper.GetDateTimeNullableVal("kdf_do", row);
            Okres = DBHelper.GetIntVal("kdf_okres", row);
            GodzinaOd = DBHelper.GetDateTimeNullableVal("kdf_godzinaod", row);
            GodzinaDo = DBHelper.GetDateTimeNullableVal("kdf_godzinado", row);
            Uczestnicy = DBHelper.GetIntVal("kdf_uczestnicy", row);
            // The stored integer is cast straight to TYP_GRUPOWANIA.
            Grupowanie = (TYP_GRUPOWANIA)DBHelper.GetIntVal("kdf_abonament_typgrupowania", row);
            // The four term limits and the two entry limits stay null when their columns are null,
            // rather than becoming 0.
            MinTerminowDlaKarnetu = DBHelper.GetIntNullableVal("kdf_abonament_minliczbaterminow", row);
            MaksTerminowDlaKarnetu = DBHelper.GetIntNullableVal("kdf_abonament_maksliczbaterminow", row);
            MinTerminowDlaGrupowania = DBHelper.GetIntNullableVal("kdf_abonament_minliczbaterminowwgrupie", row);
            MaksTerminowDlaGrupowania = DBHelper.GetIntNullableVal("kdf_abonament_maksliczbaterminowwgrupie", row);
            MaksLiczbaWejscNaTermin = DBHelper.GetIntNullableVal("kdf_maksliczbawejscnatermin", row);
            MaksLiczbaWejsc = DBHelper.GetIntNullableVal("kdf_maksliczbawejsc", row);
            // Dictionary values and extra fields are parsed from text columns, using the
            // DEFINICJEKARNETOW register as their context.
            WartosciSlownikow = new WartosciSlownikow(DBHelper.GetStringVal("kdf_wartoscislownikow", row), KARTOTEKA_ENUM.DEFINICJEKARNETOW);
            PolaDodatkowe = new PolaDodatkoweWartosci(DBHelper.GetStringVal("kdf_poladodatkowe", row), KARTOTEKA_ENUM.DEFINICJEKARNETOW);
        }

        /// <summary>
        /// Each recognised filter key adds a condition or a join, and unknown keys are skipped.
        /// Results are sorted by name and then by id, so definitions with the same name keep a
        /// fixed order.
        /// </summary>
        public static KarnetDefinicjaCollection GetData(DBFilterData filter)
        {
            KarnetDefinicjaCollection collection = new KarnetDefinicjaCollection();            
            DBQueryBuilder qb = new DBQueryBuilder();
            qb.AppendFrom("t_karnetydefinicje");
            qb.AppendOrderBy("kdf_nazwa,kdf_id");         
            foreach (var f in filter)
            {
                switch (f.Key)
                {
                    case "DoSprzedazy":
                        // The value of this key is not read; when present, it limits results to
                        // pass kinds 1 through 6.
                        qb.AppendWhere(" kdf_rodzajkarnetu IN (1,2,3,4,5,6) ");
                        break;
                    case "Aktywny":
                        qb.AppendWhere(" kdf_aktywny = " + DBHelper.ParseBoolToDB(f.Value) + " ");
                        break;
                    case "Usunieta":
                        qb.AppendWhere(" kdf_usunieta = " + DBHelper.ParseBoolToDB(f.Value) + " ");
                        break;
                    case "Dostepnosc":
                        // Keeps only definitions that have an availability row for the given
                        // availability id whose date range covers today. A null bound is replaced
                        // by now(), so it is open on that side. For example, kdd_od null with
                        // kdd_do yesterday excludes the row, and kdd_od null with kdd_do null
                        // includes it.
                        qb.AppendJoin(" INNER JOIN t_karnetydefinicjedostepnosci ON kdf_id = kdd_iddefinicjikarnetu AND kdd_iddostepnosci = :IdDostepnosci AND date(COALESCE(kdd_od,now())) <= date(now()) AND date(COALESCE(kdd_do,now())) >= date(now()) ");
                        qb.SetParamValue("IdDostepnosci",DBHelper.ParseIntToDB(f.Value));
                        break;
                    case "Id":
                        qb.AppendWhere(" kdf_id = :Id ");
                        qb.SetParamValue("Id",DBHelper.ParseIntToDB(f.Value));
                        break;
                }
            }
            // When the result has no KarnetyDefinicje table, an empty collection is returned.
            var ds = (System.Data.DataSet)iDB.instance.Query(qb.GetQuery(), "KarnetyDefinicje").Result;
            if (ds.Tables.Contains("KarnetyDefinicje"))
            {
                foreach (var r in ds.Tables["KarnetyDefinicje"].Rows)
                {
                    KarnetDefinicja obj = new KarnetDefinicja((System.Data.DataRow)r);
                    collection.Add(obj);
                }
            }
            return collection;
        }

        /// <summary>
        /// Returns null when no row matches and also when more than one does, since only a count of
        /// exactly one yields a result.
        /// </summary>
        public static KarnetDefinicja GetDataById(int id)
        {
            DBFilterData filter = new DBFilterData();
            filter.AddValue("Id", id);
            var col = GetData(filter);
            if (col.Count == 1)
            {
                return col[0];
            }
            return null;
        }

        /// <summary>
        /// Replaces any earlier Cennik with a new one for IdCennika, then adds BezUsunietych = true
        /// to the passed filter object itself before loading positions with it.
        /// </summary>
        public void LoadCennik(DBFilterData filter)
        {
            Cennik = new Cennik(IdCennika);
            filter.Add("BezUsunietych", true);
            Cennik.LoadPozycje(filter);
        }

        /// <summary>
        /// Asks the database function f_karnety_terminydladefinicji for the ter_id values tied to
        /// this definition's Id. It then loads those Termin objects with one "Ids" filter.
        /// </summary>
        public TerminCollection GetTerminyDlaNowego()
        {
            var query = new DBQueryBuilder();
            query.AppendFrom("f_karnety_terminydladefinicji(:id_definicji)");
            query.SetParamValue("id_definicji", DBHelper.ParseIntToDB(Id));
            query.GetQuery();
            var ds = (System.Data.DataSet)iDB.instance.Query(query.GetQuery(), "TerminyIds").Result;
            var terminy = new List<int>();
            if (ds.Tables.Contains("TerminyIds"))
            {
                foreach (System.Data.DataRow r in ds.Tables["TerminyIds"].Rows)
                {
                    var id = DBHelper.GetIntVal("ter_id", r);
                    terminy.Add(id);
                }
            }
            var filterKarnet = new DBFilterData();
            filterKarnet.AddValue("Ids", terminy.ToArray());
            return Termin.GetData(filterKarnet);
        }

        /// <summary>
        /// The combo box shows Nazwa and carries Id as its value.
        /// </summary>
        public ComboBoxItem GetComboBoxItem()
        {
            return new ComboBoxItem(Nazwa, Id);
        }

        /// <summary>
        /// Orders by Id ascending; obj must be a KarnetDefinicja, as the cast throws for any other
        /// type.
        /// </summary>
        public int CompareTo(object obj)
        {
            return Id.CompareTo(((KarnetDefinicja)obj).Id);
        }

        /// <summary>
        /// Only Id is compared, so two definitions with different data but the same Id are equal,
        /// including two with Id 0.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj is KarnetDefinicja)
            {
                return Id.Equals(((KarnetDefinicja)obj).Id);
            }
            else
            {
                return false;
            }
        }
        /// <summary>
        /// Equals compares Id, and the hash comes from Id too, so two equal definitions hash alike
        /// in dictionaries and sets.
        /// </summary>
        public override int GetHashCode()
        {
            return Id.GetHashCode();
        }
    }

    /// <summary>
    /// A bindable list with no members of its own; GetData returns this type.
    /// </summary>
    public class KarnetDefinicjaCollection : BindingList<KarnetDefinicja>
    {}
   
}
