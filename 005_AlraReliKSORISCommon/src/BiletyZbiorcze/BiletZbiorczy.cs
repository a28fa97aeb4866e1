/*
 * Loads grouped tickets from t_biletyzbiorcze joined to their print templates, builds the subclass
 * picked by each row's wzb_zbiorcze_typ, and fills print templates for them. GetData builds a
 * filtered query and sends each row through Create, and GetDataById wraps it with an Id filter.
 * Termin, PozycjaCennika and Pozycje load on first read and keep the result, so later totals and
 * tag values reuse them. GetPattern passes the template text and this object to ParserZnacznikow,
 * and PodmienZnacznik turns one matched tag into text, sending numbered tags to the item they
 * name.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Text.RegularExpressions;
using AlraRel.iKSORIS.Common.Database;
using AlraRel.iKSORIS.Common.Wydruki;
using AlraRel.Tools.Common;
using AlraRel.IKSORIS.Printers;

namespace AlraRel.iKSORIS.Common.BiletyZbiorcze
{
    public class BiletZbiorczy : IPrintableTicket
    {
        /// <summary>
        /// Cache behind Pozycje; null means the items have not been loaded yet.
        /// </summary>
        public List<BiletZbiorczyPozycja> _Pozycje;
        private Termin _Termin;
        private PozycjaCennika _PozycjaCennika;

        public int Id { get; set; }
        public string Identyfikator { get; set; }
        public int IdWzorcaWydruku { get; set; }
        public int IdDokumentu { get; set; }
        public int IdTerminu { get; set; }
        public int IdPozycjiCennika { get; set; }
        public WzorzecWydruku Wzorzec { get; set; }        
        public DateTime? Usuniety { get; set; }

        /// <summary>
        /// Loads items once through the virtual GetPozycje. The base version returns an empty list,
        /// and an empty list is kept as loaded because only null triggers a reload.
        /// </summary>
        public List<BiletZbiorczyPozycja> Pozycje
        {
            get 
            {
                if (_Pozycje == null)
                {
                    _Pozycje = GetPozycje();
                }
                return _Pozycje;
            }
        }


        /// <summary>
        /// Wzorzec is built from the same row, which also carries the t_wzorcebiletow columns from
        /// the join in GetData.
        /// </summary>
        public BiletZbiorczy(DataRow row)
        {
            this.Wzorzec = new WzorzecWydruku(row);
            this.Id = DBHelper.GetIntVal("bzb_id", row);
            this.Identyfikator = DBHelper.GetStringVal("bzb_identyfikator", row);
            this.IdWzorcaWydruku = DBHelper.GetIntVal("bzb_idwzorcawydruku", row);
            this.IdDokumentu = DBHelper.GetIntVal("bzb_iddokumentu", row);
            this.IdTerminu = DBHelper.GetIntVal("bzb_idterminu", row);
            this.IdPozycjiCennika = DBHelper.GetIntVal("bzb_idpozycjicennika", row);
            this.Usuniety = DBHelper.GetDateTimeNullableVal("bzb_usuniety", row);
        }


        /// <summary>
        /// Types 1 to 4 map to their subclasses. Any other value gives the base class, which has no
        /// items and a blank Opis.
        /// </summary>
        public static BiletZbiorczy Create(DataRow row)
        {
            int typ = DBHelper.GetIntVal("wzb_zbiorcze_typ", row);
            switch (typ)
            {
                case 1: return new Typy.BiletZbiorczy_1(row);
                case 2: return new Typy.BiletZbiorczy_2(row);
                case 3: return new Typy.BiletZbiorczy_3(row);
                case 4: return new Typy.BiletZbiorczy_4(row);
                default: return new BiletZbiorczy(row);
            }
        }


        /// <summary>
        /// IdTerminu 0 means no Termin, so null is returned without a query. A null lookup result
        /// is not cached and is looked up again on the next read.
        /// </summary>
        public Termin Termin
        {
            get
            {
                if (_Termin == null && IdTerminu != 0)
                {
                    _Termin = Termin.GetDataById(IdTerminu);
                }
                return _Termin;
            }
            protected set { _Termin = value; }
        }


        /// <summary>
        /// Same lazy rule as Termin: 0 skips the lookup, and a null result is retried on the next
        /// read.
        /// </summary>
        public PozycjaCennika PozycjaCennika
        {
            get
            {
                if (_PozycjaCennika == null && IdPozycjiCennika != 0)
                {
                    _PozycjaCennika = PozycjaCennika.GetDataById(IdPozycjiCennika);
                }
                return _PozycjaCennika;
            }
            protected set { _PozycjaCennika = value; }
        }


        public string Kod
        {
            get { return KodKreskowyGet().ToString(); }
        }


        /// <summary>
        /// Reading this loads the items if needed. For example, items with Liczba 3 and 2 give 5,
        /// and no items give 0.
        /// </summary>
        public int LiczbaBiletow
        {
            get
            {
                return Pozycje.Sum(pz => pz.Liczba);
            }
        }


        public decimal WartoscBiletow
        {
            get
            {
                return Pozycje.Sum(pz => pz.Wartosc);
            }
        }


        public virtual string Opis
        {
            get
            {
                return string.Empty;
            }
        }


        /// <summary>
        /// Recognised filter keys are Id, IdDokumentu and Usuniete, and any other key is ignored.
        /// Usuniete must hold a bool or the cast throws. Rows come back ordered by bzb_id.
        /// </summary>
        public static List<BiletZbiorczy> GetData(DBFilterData filter)
        {
            List<BiletZbiorczy> list = new List<BiletZbiorczy>();
            DBQueryBuilder dbQuery = new DBQueryBuilder();
            dbQuery.AppendFrom("t_biletyzbiorcze");
            dbQuery.AppendJoin("INNER JOIN t_wzorcebiletow ON wzb_id = bzb_idwzorcawydruku");
            bool usunieteWFiltrze = false;
            dbQuery.AppendOrderBy("bzb_id");
            foreach (KeyValuePair<string, object> val in filter)
            {
                switch (val.Key)
                {
                    case "Id":
                        dbQuery.AppendWhere(" bzb_id = :Id");
                        dbQuery.SetParamValue("Id", DBHelper.ParseIntToDB(val.Value));
                        break;
                    case "IdDokumentu":
                        dbQuery.AppendWhere(" bzb_iddokumentu = :IdDokumentu");
                        dbQuery.SetParamValue("IdDokumentu", DBHelper.ParseIntToDB(val.Value));
                        break;
                    case "Usuniete":
                        usunieteWFiltrze = true;
                        if ((bool)val.Value)
                        {
                            dbQuery.AppendWhere(" bzb_usuniety IS NOT NULL");
                        }
                        else
                        {
                            dbQuery.AppendWhere(" bzb_usuniety IS NULL");
                        }
                        break;
                    default:
                        break;
                }
            }
            // Without a Usuniete key only rows that are not deleted are returned.
            if (!usunieteWFiltrze)
            {
                dbQuery.AppendWhere("bzb_usuniety IS NULL");
            }
            string query = dbQuery.GetQuery();
            DataSet ds = (DataSet)iDB.instance.Query(query, "BiletyZbiorcze").Result;
            // A result with no BiletyZbiorcze table yields an empty list.
            if (ds.Tables.Contains("BiletyZbiorcze"))
            {
                foreach (DataRow row in ds.Tables["BiletyZbiorcze"].Rows)
                {
                    BiletZbiorczy bz = Create(row);
                    list.Add(bz);
                }
            }
            return list;
        }


        /// <summary>
        /// Returns null unless exactly one row matches. A deleted ticket also returns null, because
        /// GetData hides deleted rows by default.
        /// </summary>
        public static BiletZbiorczy GetDataById(int id)
        {
            DBFilterData filter = new DBFilterData();
            filter.Add("Id", id);
            List<BiletZbiorczy> list = GetData(filter);
            if (list.Count == 1)
            {
                return list[0];
            }
            else
            {
                return null;
            }
        }


        protected virtual List<BiletZbiorczyPozycja> GetPozycje()
        {
            return new List<BiletZbiorczyPozycja>();
        }

        public KodKreskowy KodKreskowyGet()
        {
            return new KodKreskowy(KodKreskowyTypEnum.BILET_ZBIORCZY, this.Id, this.Identyfikator);
        }

        /// <summary>
        /// The argument is ignored, so every caller gets the ticket's own template id.
        /// </summary>
        public int GetIdWzorcaWydruku(int wzorzecalternatywny)
        {
            return this.IdWzorcaWydruku;
        }

        public string GetPattern(ITicketPrinterDriver driver, int wzorzecalternatywny, Func<string, string> escapeFunc = null, Dictionary<string, string> additionaData = null)
        {
            return ParserZnacznikow.Parse(PrinterManager.GetPattern(driver, this.GetIdWzorcaWydruku(wzorzecalternatywny)), this, escapeFunc, additionaData);
        }

        /// <summary>
        /// The order number is 1-based, so with two items the value 2 reads Pozycje[1]. Values
        /// above the item count give an empty string.
        /// </summary>
        public string PodmienZnacznikPozycji(Match m)
        {
            int kolejnosc = 0;
            int.TryParse(m.Groups["kolejnoscobiektu"].Value, out kolejnosc);
            if (kolejnosc <= Pozycje.Count)
            {
                return ParserZnacznikow.podmienZnacznik(Pozycje[kolejnosc - 1], m);
            }
            return string.Empty;
        }

        /// <summary>
        /// A group that is missing or not numeric parses as 0. For KOD, KOD128 and ID the text is
        /// built first and trimmed to max_len at the end. The other tags return straight away.
        /// </summary>
        public string PodmienZnacznik(Match m)
        {
            string name = m.Groups["name"].Value;
            int numerpola = 0;
            int.TryParse(m.Groups["numerpola"].Value, out numerpola);
            int numerlinii = 0;
            int.TryParse(m.Groups["numerlinii"].Value, out numerlinii);
            int max_len = 0;
            int.TryParse(m.Groups["max_len"].Value, out max_len);
            int kolejnosc = 0;
            int.TryParse(m.Groups["kolejnoscobiektu"].Value, out kolejnosc);
            string output = "";
            switch (name)
            {
                case "KOD":
                    output = KodKreskowyGet().ToString();
                    break;
                case "KOD128":
                    output = BarCode.BarcodeConverter128.StringToBarcode(KodKreskowyGet().ToString());
                    break;
                case "ID":
                    output = Id.ToString();
                    break;
                case "ISTNIEJE":
                    // Returns "True" or "False". With no order number (0) it is always "True".
                    return (Pozycje.Count >= kolejnosc).ToString();
                // With no order number it returns the sum of all counts. A valid order number
                // returns that item's count, and one past the last item returns "0".
                case "LICZBA":
                    if (kolejnosc > 0)
                    {
                        if (Pozycje.Count >= kolejnosc)
                        {
                            return Pozycje[kolejnosc - 1].Liczba.ToString();
                        }
                    }
                    else
                    {
                        return Pozycje.Sum(p => p.Liczba).ToString();
                    }
                    return 0.ToString();
                // A positive order number routes the tag to that item. Otherwise ParserZnacznikow
                // resolves it against this ticket.
                default:
                    if (kolejnosc > 0)
                    {
                        return PodmienZnacznikPozycji(m);
                    }
                    return ParserZnacznikow.podmienZnacznik(this, m);
            }
            // Only KOD, KOD128 and ID reach this point. For example, ID 123456 with max_len 4
            // gives "1234", and max_len 0 leaves the text whole.
            if (max_len > 0)
            {
                if (max_len < output.Length)
                {
                    return output.Substring(0, max_len);
                }
            }
            return output;
        }

        public Bitmap GetSystemImage(int number)
        {
            return null;
        }

    }
}
