using AlraRel.Tools.Common;
using AlraRel.iKSORIS.Common.Database;
using System.Collections.Generic;
using System.Data;

namespace AlraRel.iKSORIS.Common
{
    /// <summary>
    /// Nazwany zbiór pracowników (grupa, dział) - adresat wiadomości wewnętrznych.
    /// </summary>
    public abstract class PracownikZbior
    {
        public int Id { get; set; }
        public string Nazwa { get; set; }

        /// <summary>
        /// Wszystkie wiersze tabeli o kolumnach {prefiks}_id, {prefiks}_nazwa.
        /// </summary>
        protected static List<T> Wczytaj<T>(string tabela, string prefiks) where T : PracownikZbior, new()
        {
            List<T> result = new List<T>();
            DBQueryBuilder qb = new DBQueryBuilder();
            qb.AppendFrom(tabela);
            qb.AppendOrderBy(prefiks + "_nazwa, " + prefiks + "_id");
            DataSet ds = (DataSet)iDB.instance.Query(qb.GetQuery(), "Zbiory").Result;
            if (ds.Tables.Contains("Zbiory"))
            {
                foreach (DataRow row in ds.Tables["Zbiory"].Rows)
                {
                    result.Add(new T() { Id = DBHelper.GetIntVal(prefiks + "_id", row), Nazwa = DBHelper.GetStringVal(prefiks + "_nazwa", row) });
                }
            }
            return result;
        }
    }

    /// <summary>
    /// Grupa pracowników (t_pracownicygrupy), też podstawa uprawnień grupowych.
    /// </summary>
    public class PracownikGrupa : PracownikZbior
    {
        private static List<PracownikGrupa> _Grupy;

        /// <summary>
        /// Wszystkie grupy, wczytywane z bazy przy pierwszym odczycie.
        /// </summary>
        public static List<PracownikGrupa> Grupy
        {
            get
            {
                if (_Grupy == null) _Grupy = Wczytaj<PracownikGrupa>("t_pracownicygrupy", "prg");
                return _Grupy;
            }
        }
    }
}
