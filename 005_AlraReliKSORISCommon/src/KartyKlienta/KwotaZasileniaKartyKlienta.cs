/*
 * Loads top-up amount options for client cards. Each option is read with its category and that
 * category's VAT rate through a three-table join. GetData passes the filter to GetQuery, runs the
 * SQL, and builds one object per row. The constructor hands the same row to the category
 * constructor, which then needs the joined kza_ and sta_ columns. GetDataById narrows the filter
 * to a single id.
 */
using AlraRel.Tools.Common;
using AlraRel.iKSORIS.Common.Database;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;

namespace AlraRel.iKSORIS.Common.KartyKlienta
{
    public class KwotaZasileniaKartyKlienta : BaseObject, INotifyPropertyChanged
    {
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        public int IdKategoriiZasileniaKartyklienta { get; set; }
        public KategoriaZasileniaKartyKlienta KategoriaZasileniaKartyKlienta { get; set; }

        public decimal? CenaBrutto { get; set; }

        public decimal? KwotaZasilenia { get; set; }

        public DateTime? TerminWaznosci { get; set; }

        public bool PrzedluzenieWaznosci { get; set; }

        public bool Aktywna { get; set; }

        /// <summary>
        /// The row must come from the joined query, because the nested category and its VAT rate
        /// are built from the kza_ and sta_ columns of this row.
        /// </summary>
        public KwotaZasileniaKartyKlienta(DataRow row)
        {
            Id = DBHelper.GetIntVal("kzo_id", row);
            IdKategoriiZasileniaKartyklienta = DBHelper.GetIntVal("kzo_idkategorii", row);
            KategoriaZasileniaKartyKlienta = new KategoriaZasileniaKartyKlienta(row);
            Nazwa = DBHelper.GetStringVal("kzo_nazwa", row);
            // Price, amount and expiry date are nullable, so a NULL column stays null rather than
            // becoming zero or a default date.
            CenaBrutto = DBHelper.GetDecimalNullableVal("kzo_cenabrutto", row);
            KwotaZasilenia = DBHelper.GetDecimalNullableVal("kzo_kwotazasilenia", row);
            TerminWaznosci = DBHelper.GetDateTimeNullableVal("kzo_terminwaznosci", row);
            PrzedluzenieWaznosci = DBHelper.GetBoolVal("kzo_przedluzeniewaznosci", row);
            Aktywna = DBHelper.GetBoolVal("kzo_aktywna", row);
        }

        /// <summary>
        /// Recognised filter keys are Id and IdKategorii, each adding a parameterised WHERE clause;
        /// any other key is ignored.
        /// </summary>
        private static DBQueryBuilder GetQuery(DBFilterData filter)
        {
            DBQueryBuilder result = new DBQueryBuilder();

            result.AppendFrom("t_kartyklientakategoriezasilenkwoty");
            result.AppendJoin(" INNER JOIN t_kartyklientakategoriezasilen ON kzo_idkategorii = kza_id ");
            result.AppendJoin(" INNER JOIN t_stawkivat ON kza_idstawkivat = sta_id ");
            // Sorts by display order, then name, then id. The id makes the order fixed when two
            // rows share both order and name.
            result.AppendOrderBy(" kzo_kolejnosc, kzo_nazwa, kzo_id ");

            foreach (var row in filter)
            {

                switch (row.Key)
                {
                    case "Id":
                        result.AppendWhere("kzo_id = :IdKwoty");
                        result.SetParamValue("IdKwoty", DBHelper.ParseIdToDB(row.Value));
                        break;
                    // Limits the result to the amounts of one category, for example every top-up
                    // option under category 3.
                    case "IdKategorii":
                        result.AppendWhere("kzo_idkategorii = :IdKategorii");
                        result.SetParamValue("IdKategorii", DBHelper.ParseIdToDB(row.Value));
                        break;
                }
            }
            Console.WriteLine(result.GetQuery(false));
            return result;
        }

        /// <summary>
        /// Returns an empty list when the result set has no table named Zasilenia.
        /// </summary>
        public static List<KwotaZasileniaKartyKlienta> GetData(DBFilterData filter)
        {
            List<KwotaZasileniaKartyKlienta> result = new List<KwotaZasileniaKartyKlienta>();

            DBQueryBuilder query = GetQuery(filter);
            var ret = iDB.instance.Query(query.GetQuery(false), "Zasilenia");
            DataSet ds = (DataSet)ret.Result;
            if (ds.Tables.Contains("Zasilenia"))
            {
                foreach (DataRow row in ds.Tables["Zasilenia"].Rows)
                {
                    KwotaZasileniaKartyKlienta t = new KwotaZasileniaKartyKlienta(row);
                    result.Add(t);
                }
            }

            return result;
        }
        /// <summary>
        /// Returns null when no amount has this id or when more than one row comes back.
        /// </summary>
        public static KwotaZasileniaKartyKlienta GetDataById(int id)
        {
            DBFilterData filter = new DBFilterData();
            filter.Add("Id", id);


            var zasilenia = GetData(filter);
            if (zasilenia.Count == 1)
                return zasilenia[0];
            return null;
        }
    }
}
