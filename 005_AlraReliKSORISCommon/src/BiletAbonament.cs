/*
 * Derives from BiletZwykly and adds a Karnet, a document position and grid display helpers.
 * GetData builds one joined query over tickets, passes, terms, events, places, price positions and
 * lookup tables. It then adds joins and conditions for each filter key and turns each row into an
 * object through the DataRow constructor. That constructor builds nested objects from whichever
 * column groups the query returned.
 */
using AlraRel.iKSORIS.Common.Dokumenty;
using AlraRel.iKSORIS.Common.Kontrahenci;
using AlraRel.Tools.Common;
using System;
using System.Collections.Generic;
using System.Data;

namespace AlraRel.iKSORIS.Common
{
    public class BiletAbonament : BiletZwykly
    {
        public Karnet Karnet { get; set; }
  
        public Wydarzenie Wydarzenie
        {
            get { return Termin?.Wydarzenie; }
        }

        public DokumentPozycja DokumentPozycja { get; set; }

        public BiletAbonament(DataRow row)
        {
            this.FromDataRow(row);
        }

        /// <summary>
        /// Nested objects are built from the same row. Termin, Karnet, DokumentPozycja, GrupaMiejsc
        /// and Uczestnik are created only when their key column (ter_id, kar_id, dop_id, gmi_id,
        /// kon_id) is present. IdGrupyMiejsc comes from the joined gmi_id rather than a bil_
        /// column.
        /// </summary>
        private void FromDataRow(DataRow row)
        {
            PozycjaCennika = new PozycjaCennika(row);
            Miejsce = new Miejsce(row);
            if (DBHelper.ConstainsColumn("ter_id", row)) { Termin = new Termin(row); }
            if (DBHelper.ConstainsColumn("kar_id", row)) { Karnet = new Karnet(row); }
            if (DBHelper.ConstainsColumn("dop_id", row)) { DokumentPozycja = new DokumentPozycja(row); }
            if (DBHelper.ConstainsColumn("gmi_id", row)) { GrupaMiejsc = new GrupaMiejsc(row); }
            if (DBHelper.ConstainsColumn("kon_id", row)) { Uczestnik = new Uczestnik(row); }
            Id = DBHelper.GetIntVal("bil_id", row);
            IdTerminu = DBHelper.GetIntVal("bil_idterminu", row);
            IdMiejsca = DBHelper.GetIntVal("bil_idmiejsca", row);
            Status = DBHelper.GetInt16Val("bil_status", row);
            IdPozycjiCennika = DBHelper.GetIntVal("bil_idpozycjicennika", row);
            IdGrupyMiejsc = DBHelper.GetIntVal("gmi_id", row);
            Identyfikator = DBHelper.GetStringVal("bil_identyfikator", row);
            DataModyfikacji = DBHelper.GetDateTimeVal("bil_datamodyfikacji", row);
            DataUtworzenia = DBHelper.GetDateTimeVal("bil_datautworzenia", row);
            // Must come after both the Miejsce construction and the IdGrupyMiejsc read, because it
            // copies the group id onto the place object.
            Miejsce.IdGrupy = IdGrupyMiejsc;
        }

        /// <summary>
        /// Maps status codes 0 to 9 to display texts; any other value gives an empty string.
        /// </summary>
        public override string StatusString
        {
            get
            {
                switch (Status)
                {
                    case 0: return "Zarezerwowany";
                    case 1: return "Sprzedany";
                    case 2: return "Sprawdzony";
                    case 3: return "Zwrócony do kasy";
                    case 4: return "Zwrócony do rezerwacji";
                    case 5: return "Niewykupiony";
                    case 6: return "Zamówiony";
                    case 7: return "Zablokowany";
                    case 8: return "Anulowany";
                    case 9: return "Rozliczony";
                    default: return "";
                }
            }
        }

        /// <summary>
        /// Delegates to the price position, which FromDataRow always sets.
        /// </summary>
        public override int GetIdWzorcaWydruku(int wzorzecalternatywny)
        {
            return PozycjaCennika.GetIdWzorcaWydruku(wzorzecalternatywny);
        }

        /// <summary>
        /// Do grida - imiennik uczestnika
        /// </summary>
        public string GV_UczestnikImieNazwisko
        {
            get
            {
                if (Uczestnik == null)
                {
                    return "";
                }
                return string.Format("{0} {1}", Uczestnik.Imie, Uczestnik.Nazwisko);
            }
        }

        /// <summary>
        /// Do grida - wyświetlanie ceny
        /// </summary>
        public string GV_Cena
        {
            get
            {
                if (DokumentPozycja != null)
                {
                    // Example: CenaBrutto 80, CenaBruttoPrzedRabatem 100 and a discount named R
                    // give "80 (100 - R)". Equal prices give just "80". Without a document
                    // position, the price-list gross price is shown instead.
                    if (DokumentPozycja.CenaBrutto != DokumentPozycja.CenaBruttoPrzedRabatem)
                    {
                        return DokumentPozycja.CenaBrutto.ToString() + " (" + DokumentPozycja.CenaBruttoPrzedRabatem.ToString() + " - " + DokumentPozycja.Rabat.Nazwa + ")";
                    }
                    else
                    {
                        return DokumentPozycja.CenaBrutto.ToString();
                    }
                }
                else
                {
                    return PozycjaCennika.CenaBrutto.ToString();
                }
            }
        }

        /// <summary>
        /// Hides the base GetData. Rows are limited to passes with kdf_rodzajkarnetu = 5 and
        /// ordered by ter_od, group, sector, row, seat and id. Filter values are bound by parameter
        /// name, not written into the SQL.
        /// </summary>
        new public static List<BiletAbonament> GetData(DBFilterData filter)
        {
            List<BiletAbonament> items = new List<BiletAbonament>();

            DBQueryBuilder queryBuilder = new DBQueryBuilder();
            queryBuilder.AppendFrom("t_bilety");
            queryBuilder.AppendJoin("INNER JOIN t_karnety ON kar_id = bil_idkarnetu");
            queryBuilder.AppendJoin(" INNER JOIN t_karnetydefinicje ON kar_iddefinicji = kdf_id ");
            queryBuilder.AppendJoin("INNER JOIN t_terminy ON ter_id = bil_idterminu");
            queryBuilder.AppendJoin("INNER JOIN t_wydarzenia ON wyd_id = ter_idwydarzenia");
            queryBuilder.AppendJoin("INNER JOIN t_obiekty ON obi_id = ter_idobiektu");
            queryBuilder.AppendJoin("INNER JOIN t_miejsca ON bil_idmiejsca = mie_id");
            queryBuilder.AppendJoin("INNER JOIN t_grupymiejsc ON bil_idgrupymiejsc = gmi_id");
            queryBuilder.AppendJoin("INNER JOIN t_cennikipozycje ON bil_idpozycjicennika = cpo_id  ");
            queryBuilder.AppendJoin("INNER JOIN t_stawkivat ON cpo_idstawkivat = sta_id  ");
            queryBuilder.AppendJoin("LEFT JOIN t_sektory ON mie_idsektora = sek_id");
            queryBuilder.AppendJoin("LEFT JOIN t_lokalizacje ON ter_idlokalizacji = lok_id   ");
            queryBuilder.AppendJoin("LEFT JOIN t_wydarzeniagrupy ON ter_idgrupywydarzen = wyg_id   ");
            queryBuilder.AppendJoin("LEFT JOIN t_tematywydarzen ON ter_idtematuwydarzenia = twd_id   ");
            queryBuilder.AppendJoin("LEFT JOIN t_jezyki ON ter_idjezyka = jez_id   ");
            queryBuilder.AppendJoin("LEFT JOIN t_kontrahencidane ON bil_iddanychuczestnika = t_kontrahencidane .kod_id   ");
            queryBuilder.AppendJoin("LEFT JOIN t_kontrahenci ON t_kontrahencidane.kod_idkontrahenta = t_kontrahenci.kon_id ");
            queryBuilder.AppendJoin("LEFT JOIN (SELECT cpb_idpozycjicennika, array_agg(cpb_idgrupybiletow) as grupybiletowids FROM t_cennikipozycjegrupybiletow GROUP BY cpb_idpozycjicennika) grupybiletow ON  grupybiletow.cpb_idpozycjicennika = cpo_id ");
            queryBuilder.AppendJoin("LEFT JOIN t_biletykategorie ON t_biletykategorie.bka_id  = t_cennikipozycje.cpo_idkategorii  ");

            queryBuilder.AppendWhere("(kdf_rodzajkarnetu = 5)");
            queryBuilder.AppendOrderBy("ter_od,gmi_nazwa,sek_nazwa,mie_rzad,mie_miejsce,bil_id");

            foreach (var entry in filter)
            {
                switch (entry.Key)
                {
                    case "Id":
                        queryBuilder.AppendWhere("bil_id = :Id");
                        queryBuilder.SetParamValue("Id", DBHelper.ParseIntToDB(entry.Value));
                        break;
                    // The rows also carry dop_ columns, so FromDataRow builds DokumentPozycja and
                    // GV_Cena can show the document price and discount. A ticket matches if it is
                    // in either the sold or the current array.
                    case "IdDokumentuSprzedane":
                        queryBuilder.InsertJoin(0, "INNER JOIN t_dokumentypozycjebilety ON  (bil_id =ANY(dpb_biletysprzedane) OR bil_id =ANY(dpb_biletyaktualne)) ");
                        queryBuilder.InsertJoin(1, "INNER JOIN t_dokumentypozycje ON dpb_idpozycjidokumentu = dop_id ");
                        queryBuilder.AppendJoin(" LEFT JOIN t_rabaty ON dop_idrabatu = rab_id ");
                        queryBuilder.AppendWhere("dop_iddokumentu = :IdDokumentu AND dpb_id IS NOT NULL");
                        queryBuilder.SetParamValue("IdDokumentu", DBHelper.ParseIntToDB(entry.Value));
                        break;
                    // Same joins as the single-document case, but the document id is matched
                    // against an integer-array parameter with =ANY.
                    case "IdDokumentuSprzedane[]":
                        queryBuilder.InsertJoin(0, "INNER JOIN t_dokumentypozycjebilety ON  (bil_id =ANY(dpb_biletysprzedane) OR bil_id =ANY(dpb_biletyaktualne)) ");
                        queryBuilder.InsertJoin(1, "INNER JOIN t_dokumentypozycje ON dpb_idpozycjidokumentu = dop_id ");
                        queryBuilder.AppendJoin(" LEFT JOIN t_rabaty ON dop_idrabatu = rab_id ");
                        queryBuilder.AppendWhere("dop_iddokumentu =ANY(:IdDokumentu) AND dpb_id IS NOT NULL");
                        queryBuilder.SetParamValue("IdDokumentu", DBHelper.ParseIntArrayToDB(entry.Value));
                        break;
                    // Selects tickets listed as returned but not as sold. COALESCE turns a NULL
                    // sold array into an empty one, because <>ALL against NULL yields NULL and
                    // would drop the row.
                    case "IdDokumentuZwrocone":
                        queryBuilder.InsertJoin(0, "INNER JOIN t_dokumentypozycjebilety ON  bil_id =ANY(dpb_biletyzwrocone) AND bil_id <>ALL(COALESCE(dpb_biletysprzedane,ARRAY[]::INTEGER[]))");
                        queryBuilder.InsertJoin(1, "INNER JOIN t_dokumentypozycje ON dpb_idpozycjidokumentu = dop_id ");
                        queryBuilder.AppendJoin(" LEFT JOIN t_rabaty ON dop_idrabatu = rab_id ");
                        queryBuilder.AppendWhere("dop_iddokumentu = :IdDokumentu AND dpb_id IS NOT NULL");
                        queryBuilder.SetParamValue("IdDokumentu", DBHelper.ParseIntToDB(entry.Value));
                        break;
                    // Links tickets to the document position directly through
                    // bil_idpozycjidokumentu, without the document-ticket table, and adds no
                    // discount join.
                    case "IdZamowienia":
                        queryBuilder.PrependJoin("INNER JOIN t_dokumentypozycje ON bil_idpozycjidokumentu = dop_id ");
                        queryBuilder.AppendWhere("dop_iddokumentu = :IdDokumentu ");
                        queryBuilder.SetParamValue("IdDokumentu", DBHelper.ParseIntToDB(entry.Value));
                        break;

                    case "IdKarnetu":
                        queryBuilder.AppendWhere("bil_idkarnetu = :IdKarnetu ");
                        queryBuilder.SetParamValue("IdKarnetu", DBHelper.ParseIntToDB(entry.Value));
                        break;
                }
            }

            string sql = queryBuilder.GetQuery();
            DataSet dataSet = (DataSet)AlraRel.iKSORIS.Common.Database.iDB.instance.Query(sql, "Bilety").Result;
            if (dataSet.Tables.Contains("Bilety"))
            {
                foreach (DataRow row in dataSet.Tables["Bilety"].Rows)
                {
                    BiletAbonament bilet = new BiletAbonament(row);
                    // The "Karnet" entry is not a query condition. After loading, its object
                    // replaces the Karnet each ticket built from its row, and the cast throws if
                    // the entry is not a Karnet.
                    if (filter.ContainsKey("Karnet")) { bilet.Karnet = (Karnet)filter["Karnet"]; }
                    items.Add(bilet);
                }
            }
            return items;
        }
    }
}
