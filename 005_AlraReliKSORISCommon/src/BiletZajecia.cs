/*
 * Loads tickets that belong to passes whose definition has rodzaj karnetu 7, as BiletZajecia
 * objects. GetData builds one SQL query that joins each ticket to its pass, term, event, venue,
 * seat, seat group, price position and VAT rate, plus optional sector, location, event group,
 * topic, language, participant and category data. It then narrows the query by the filter keys it
 * recognizes and runs it. Each returned row becomes a ticket through the BiletAbonament row
 * constructor, and a Karnet passed in the filter is attached to every result.
 */
using AlraRel.iKSORIS.Common.Database;
using AlraRel.Tools.Common;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace AlraRel.iKSORIS.Common
{
    public class BiletZajecia : BiletAbonament
    {
        public BiletZajecia(DataRow row) : base(row)
        {

        }

        public static List<BiletZajecia> GetData(DBFilterData filter)
        {
            List<BiletZajecia> result = new List<BiletZajecia>();

            DBQueryBuilder qb = new DBQueryBuilder();
            qb.AppendFrom("t_bilety");
            // The inner joins drop any ticket that lacks one of these linked rows. The left joins
            // below keep tickets whose optional data is missing, leaving those columns null.
            qb.AppendJoin("INNER JOIN t_karnety ON kar_id = bil_idkarnetu");
            qb.AppendJoin(" INNER JOIN t_karnetydefinicje ON kar_iddefinicji = kdf_id ");
            qb.AppendJoin("INNER JOIN t_terminy ON ter_id = bil_idterminu");
            qb.AppendJoin("INNER JOIN t_wydarzenia ON wyd_id = ter_idwydarzenia");
            qb.AppendJoin("INNER JOIN t_obiekty ON obi_id = ter_idobiektu");
            qb.AppendJoin("INNER JOIN t_miejsca ON bil_idmiejsca = mie_id");
            qb.AppendJoin("INNER JOIN t_grupymiejsc ON bil_idgrupymiejsc = gmi_id");
            qb.AppendJoin("INNER JOIN t_cennikipozycje ON bil_idpozycjicennika = cpo_id  ");
            qb.AppendJoin("INNER JOIN t_stawkivat ON cpo_idstawkivat = sta_id  ");

            qb.AppendJoin("LEFT JOIN t_sektory ON mie_idsektora = sek_id");
            qb.AppendJoin("LEFT JOIN t_lokalizacje ON ter_idlokalizacji = lok_id   ");

            qb.AppendJoin("LEFT JOIN t_wydarzeniagrupy ON ter_idgrupywydarzen = wyg_id   ");
            qb.AppendJoin("LEFT JOIN t_tematywydarzen ON ter_idtematuwydarzenia = twd_id   ");

            qb.AppendJoin("LEFT JOIN t_jezyki ON ter_idjezyka = jez_id   ");

            qb.AppendJoin("LEFT JOIN t_kontrahencidane ON bil_iddanychuczestnika = t_kontrahencidane .kod_id   ");
            qb.AppendJoin("LEFT JOIN t_kontrahenci ON t_kontrahencidane.kod_idkontrahenta = t_kontrahenci.kon_id ");
            // The ticket-group ids of each price position are gathered into one array column, so
            // the join adds a single row per ticket instead of one per group.
            qb.AppendJoin("LEFT JOIN (SELECT cpb_idpozycjicennika, array_agg(cpb_idgrupybiletow) as grupybiletowids FROM t_cennikipozycjegrupybiletow GROUP BY cpb_idpozycjicennika) grupybiletow ON  grupybiletow.cpb_idpozycjicennika = cpo_id ");

            qb.AppendJoin("LEFT JOIN t_biletykategorie ON t_biletykategorie.bka_id  = t_cennikipozycje.cpo_idkategorii  ");
            qb.AppendWhere("(kdf_rodzajkarnetu = 7)");
            // Results are sorted by term start, then seat group, sector, row, seat and ticket id.
            qb.AppendOrderBy("ter_od,gmi_nazwa,sek_nazwa,mie_rzad,mie_miejsce,bil_id");


            // Keys the switch does not know add nothing to the query. The Karnet key is only read
            // after the query has run.
            foreach (var item in filter)
            {

                switch (item.Key)
                {
                    case "Id":
                        {
                            qb.AppendWhere("bil_id = :Id");
                            qb.SetParamValue("Id", DBHelper.ParseIntToDB(item.Value));
                            break;
                        }
                    case "IdDokumentuSprzedane":
                        {
                            // Inserting at positions 0 and then 1 puts the link table first and
                            // the document position join second. A ticket matches if its id
                            // appears in either the sold array or the current array of a position.
                            qb.InsertJoin(0, "INNER JOIN t_dokumentypozycjebilety ON  (bil_id =ANY(dpb_biletysprzedane) OR bil_id =ANY(dpb_biletyaktualne)) ");
                            qb.InsertJoin(1, "INNER JOIN t_dokumentypozycje ON dpb_idpozycjidokumentu = dop_id ");
                            qb.AppendJoin(" LEFT JOIN t_rabaty ON dop_idrabatu = rab_id ");
                            qb.AppendWhere("dop_iddokumentu = :IdDokumentu AND dpb_id IS NOT NULL");
                            qb.SetParamValue("IdDokumentu", DBHelper.ParseIntToDB(item.Value));
                            break;
                        }
                    case "IdDokumentuSprzedane[]":
                        {
                            qb.InsertJoin(0, "INNER JOIN t_dokumentypozycjebilety ON  (bil_id =ANY(dpb_biletysprzedane) OR bil_id =ANY(dpb_biletyaktualne)) ");
                            qb.InsertJoin(1, "INNER JOIN t_dokumentypozycje ON dpb_idpozycjidokumentu = dop_id ");
                            qb.AppendJoin(" LEFT JOIN t_rabaty ON dop_idrabatu = rab_id ");
                            // This is the same as IdDokumentuSprzedane, but it takes several
                            // document ids matched with ANY.
                            qb.AppendWhere("dop_iddokumentu =ANY(:IdDokumentu) AND dpb_id IS NOT NULL");
                            qb.SetParamValue("IdDokumentu", DBHelper.ParseIntArrayToDB(item.Value));
                            break;
                        }
                    case "IdDokumentuZwrocone":
                        {
                            // COALESCE turns a null sold array into an empty one. Without it, the
                            // <>ALL test would give null, and returned tickets on positions with
                            // no sold array would be dropped.
                            qb.InsertJoin(0, "INNER JOIN t_dokumentypozycjebilety ON  bil_id =ANY(dpb_biletyzwrocone) AND bil_id <>ALL(COALESCE(dpb_biletysprzedane,ARRAY[]::INTEGER[]))");
                            qb.InsertJoin(1, "INNER JOIN t_dokumentypozycje ON dpb_idpozycjidokumentu = dop_id ");
                            qb.AppendJoin(" LEFT JOIN t_rabaty ON dop_idrabatu = rab_id ");
                            qb.AppendWhere("dop_iddokumentu = :IdDokumentu AND dpb_id IS NOT NULL");
                            qb.SetParamValue("IdDokumentu", DBHelper.ParseIntToDB(item.Value));
                            break;
                        }

                    case "IdZamowienia":
                        {

                            // Orders link to a ticket directly through bil_idpozycjidokumentu
                            // rather than through the ticket-array link table, and the order id is
                            // still bound as IdDokumentu.
                            qb.PrependJoin("INNER JOIN t_dokumentypozycje ON bil_idpozycjidokumentu = dop_id ");
                            qb.AppendWhere("dop_iddokumentu = :IdDokumentu ");
                            qb.SetParamValue("IdDokumentu", DBHelper.ParseIntToDB(item.Value));
                            break;
                        }
                    case "IdKarnetu":
                        {
                            qb.AppendWhere("bil_idkarnetu = :IdKarnetu ");
                            qb.SetParamValue("IdKarnetu", DBHelper.ParseIntToDB(item.Value));
                            break;
                        }
                }
            }

            string SQL = qb.GetQuery();
            // Result blocks until the query finishes. If no table named Bilety comes back, an
            // empty list is returned.
            DataSet ds = (DataSet)iDB.instance.Query(SQL, "Bilety").Result;
            if (ds.Tables.Contains("Bilety"))
            {
                foreach (DataRow row in ds.Tables["Bilety"].Rows)
                {
                    BiletZajecia bilet = new BiletZajecia(row);

                    // The value stored under Karnet must be a Karnet, or the cast throws.
                    if (filter.ContainsKey("Karnet"))
                        bilet.Karnet = (Karnet)filter["Karnet"];

                    result.Add(bilet);

                }
            }
            return result;
        }
    }
}
