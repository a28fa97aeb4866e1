/*
 * Maps rows of the authorization table, joined with their type table, to Autoryzacja objects, and
 * loads them by filter or by id. GetData builds and runs the query, then hands each row to
 * UtworzObiektKlasy, which picks the concrete class from the type id. Every constructor reads the
 * same joined row, so the type's pat_ columns sit beside the authorization's own pau_ columns.
 * GetDataById wraps GetData with an Id filter and turns an empty result into an exception.
 */
using Newtonsoft.Json;
using AlraRel.Tools.Common;
using AlraRel.iKSORIS.Common.Database;
using AlraRel.iKSORIS.Common.Exceptions;
using AlraRel.iKSORIS.Common.Pracownicy.Autoryzacje;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace AlraRel.iKSORIS.Common.Pracownicy
{
    public class Autoryzacja
    {

        public int Id { get; set; }
        public string Nazwa { get; set; }
        public int IdTypu { get; set; }
        /// <summary>
        /// Built from the same joined row as the authorization, so that row must carry the type
        /// table's pat_ columns.
        /// </summary>
        public AutoryzacjaTyp Typ { get; set; }
        /// <summary>
        /// Parsed from the text stored in pau_ustawienia when the object is built.
        /// </summary>
        public JSONObject Ustawienia { get; set; }
        public bool Aktywna { get; set; }
        public int PodwojnaAutoryzacja { get; set; }

        public Int32[] PodwojnaAutoryzacjaModuly { get; set; }
        public int? IdSzablonuResetHasla { get; set; }

        #region polityka haseł
        /// <summary>
        /// Set from the type table's pat_politykahasel column, not from an authorization column, so
        /// authorizations of the same type share this flag.
        /// </summary>
        public bool PolitykaHasel { get; set; }
        public int HaslaZmianaLiczbaDni { get; set; }
        public int HaslaMinimalnaDlugosc { get; set; }
        public bool HaslaWielkieLitery { get; set; }
        public bool HaslaMaleLitery { get; set; }
        public bool HaslaCyfry { get; set; }
        public bool HaslaZnakiSpecjalne { get; set; }
        #endregion polityka haseł
        /// <summary>
        /// Expects a row holding both the pau_ columns and the joined pat_ columns, in the shape
        /// GetData returns.
        /// </summary>
        public Autoryzacja(DataRow row)
        {
            this.Id = AlraRel.Tools.Common.DBHelper.GetIntVal("pau_id", row);
            this.Nazwa = AlraRel.Tools.Common.DBHelper.GetStringVal("pau_nazwa", row);
            this.IdTypu = AlraRel.Tools.Common.DBHelper.GetIntVal("pau_idtypu", row);
            this.Typ = new AutoryzacjaTyp(row);
            this.Ustawienia = new JSONObject(AlraRel.Tools.Common.DBHelper.GetStringVal("pau_ustawienia", row));
            this.Aktywna = AlraRel.Tools.Common.DBHelper.GetBoolVal("pau_aktywna", row);
            this.PodwojnaAutoryzacja = AlraRel.Tools.Common.DBHelper.GetIntVal("pau_podwojnaautoryzacja", row);
            this.PodwojnaAutoryzacjaModuly = AlraRel.Tools.Common.DBHelper.GetIntArrayVal("pau_podwojnaautoryzacja_moduly", row);
            this.PolitykaHasel = AlraRel.Tools.Common.DBHelper.GetBoolVal("pat_politykahasel", row);
            this.HaslaZmianaLiczbaDni = AlraRel.Tools.Common.DBHelper.GetIntVal("pau_hasla_zmiana_liczba_dni", row);
            this.HaslaMinimalnaDlugosc = AlraRel.Tools.Common.DBHelper.GetIntVal("pau_hasla_minimalna_dlugosc", row);
            this.HaslaWielkieLitery = AlraRel.Tools.Common.DBHelper.GetBoolVal("pau_hasla_wielkie_litery", row);
            this.HaslaMaleLitery = AlraRel.Tools.Common.DBHelper.GetBoolVal("pau_hasla_male_litery", row);
            this.HaslaCyfry = AlraRel.Tools.Common.DBHelper.GetBoolVal("pau_hasla_cyfry", row);
            this.HaslaZnakiSpecjalne = AlraRel.Tools.Common.DBHelper.GetBoolVal("pau_hasla_znaki_specjalne", row);
            this.IdSzablonuResetHasla = AlraRel.Tools.Common.DBHelper.GetIntNullableVal("pau_idszablonuresethasla", row);

        }

        /// <summary>
        /// Only the Id, IdTypu and Aktywna filter keys add conditions, and any other key is
        /// skipped. The inner join drops authorizations whose type id has no row in the type table.
        /// Rows come back ordered by pau_id.
        /// </summary>
        public static List<Autoryzacja> GetData(AlraRel.Tools.Common.DBFilterData filter)
        {
            List<Autoryzacja> autoryzacje = new List<Autoryzacja>();
            DBQueryBuilder builder = new DBQueryBuilder();
            builder.AppendFrom("t_pracownicyautoryzacje");
            builder.AppendJoin(" INNER JOIN t_pracownicyautoryzacjetypy ON pau_idtypu = pat_id");
            builder.AppendOrderBy("pau_id");
            foreach (KeyValuePair<string, object> kvar in filter)
            {
                switch (kvar.Key)
                {
                    case "Id":
                        builder.AppendWhere("pau_id = :Id");
                        builder.SetParamValue("Id", DBHelper.ParseIdToDB(kvar.Value));
                        break;
                    case "IdTypu":
                        // IdTypu is matched against an array parameter, so one call can select
                        // several types.
                        builder.AppendWhere("pau_idtypu = ANY (:IdTypu)");
                        builder.SetParamValue("IdTypu", DBHelper.ParseIntArrayToDB(kvar.Value));
                        break;
                    case "Aktywna":
                        builder.AppendWhere("pau_aktywna = :Aktywna");
                        builder.SetParamValue("Aktywna", DBHelper.ParseBoolToDB(kvar.Value));
                        break;
                    default:
                        break;
                }
            }

            string sql = builder.GetQuery();
            DataSet ds = (DataSet)iDB.instance.Query(sql, "Autoryzacje").Result;
            // If the result has no table of that name, the empty list is returned.
            if (ds.Tables.Contains("Autoryzacje"))
            {
                foreach (DataRow row in ds.Tables["Autoryzacje"].Rows)
                {
                    Autoryzacja a = UtworzObiektKlasy(row);

                    autoryzacje.Add(a);
                }
            }
            return autoryzacje;
        }

        /// <summary>
        /// Filters by Id and returns the first match. An empty result raises iKsorisException
        /// instead of returning null.
        /// </summary>
        public static Autoryzacja GetDataById(int id)
        {
            DBFilterData filter = new DBFilterData();
            filter.Add("Id", id);
            var autoryzacje = GetData(filter);
            if (autoryzacje.Count == 0)
            {
                throw new iKsorisException("Nie znaleziono autoryzacji");
            }
            return autoryzacje[0];
        }

        /// <summary>
        /// Chooses the class from pau_idtypu: 1 gives AutoryzacjaLokalna, 2 gives AutoryzacjaLDAP,
        /// 3 gives AutoryzacjaMSOauth, and any other value gives a plain Autoryzacja. Each of these
        /// is built from the same row.
        /// </summary>
        public static Autoryzacja UtworzObiektKlasy(DataRow row)
        {
            int idTypu = AlraRel.Tools.Common.DBHelper.GetIntVal("pau_idtypu", row);
            switch (idTypu)
            {
                case 1:
                    return new AutoryzacjaLokalna(row);
                case 2:
                    return new AutoryzacjaLDAP(row);
                case 3:
                    return new AutoryzacjaMSOauth(row);  
                default:
                    return new Autoryzacja(row);
            }
        }

        /// <summary>
        /// This implementation throws iKsorisException on every call, whatever login and password
        /// are passed.
        /// </summary>
        public void Autoryzuj(String login, String haslo)
        {
            throw new iKsorisException("Błędne wywołanie autoryzacji");
        }

    }
}
