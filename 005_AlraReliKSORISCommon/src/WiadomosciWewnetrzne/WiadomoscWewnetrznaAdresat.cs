using AlraRel.Tools.Common;
using AlraRel.iKSORIS.Common.Database;

namespace AlraRel.iKSORIS.Common.WiadomosciWewnetrzne
{
    /// <summary>
    /// Adresat wiadomości wewnętrznej (t_wiadomosciwewnetrzneadresaci: jeden wiersz na pracownika,
    /// do którego wiadomość dotarła, z datą odczytania).
    /// </summary>
    public class WiadomoscWewnetrznaAdresat
    {
        /// <summary>
        /// Liczba wysłanych, nieusuniętych i jeszcze nieodczytanych wiadomości zalogowanego pracownika.
        /// </summary>
        public static int IloscNieprzeczytanychDlaPracownika()
        {
            DBQueryBuilder qb = new DBQueryBuilder();
            qb.AppendSelect(" COUNT(*)::integer ");
            qb.AppendFrom("t_wiadomosciwewnetrzneadresaci");
            qb.AppendJoin(" INNER JOIN t_wiadomosciwewnetrzne ON wwa_idwiadomosci = www_id ");
            qb.AppendWhere(" wwa_idpracownika = :IdPracownika ");
            qb.AppendWhere(" wwa_dataodczytania IS NULL ");
            qb.AppendWhere(" www_datawyslania IS NOT NULL ");
            qb.AppendWhere(" www_usunieta IS NULL ");
            qb.SetParamValue("IdPracownika", DBHelper.ParseIdToDB(Pracownik.Zalogowany.Id));
            return (int)iDB.instance.ExecScalar(qb.GetQuery());
        }
    }
}
