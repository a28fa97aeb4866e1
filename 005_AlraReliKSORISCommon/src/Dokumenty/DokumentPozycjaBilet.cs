/*
 * Represents document line items that carry a ticket, and loads them from the database. The base
 * class stores the ticket as BiletZwykly and fills the discount grid columns from its id, code and
 * term name. The derived class exposes the same stored value typed as Bilet. GetData builds one
 * joined query, runs it, and turns each returned row into a DokumentPozycjaBilet whose ticket is
 * built from that same row.
 */
using AlraRel.iKSORIS.Common.Database;
using AlraRel.Tools.Common;
using System;
using System.Collections.Generic;
using System.Data;

namespace AlraRel.iKSORIS.Common.Dokumenty
{
    public class DokumentPozycjaBiletBase : DokumentPozycja
    {
        public BiletZwykly Bilet
        {
            get;
            protected set;
        }

        /// <summary>
        /// All three discount grid values read through Bilet, so they throw if it was never set, as
        /// with the parameterless constructor.
        /// </summary>
        public override string GV_Rabaty_Id
        {
            get { return Bilet.Id.ToString(); }
        }
        public override string GV_Rabaty_Kod
        {
            get { return Bilet.Kod; }
        }
        public override string GV_Rabaty_Opis
        {
            get { return Bilet.Termin.NazwaDoCombo; }
        }

        public DokumentPozycjaBiletBase(DataRow row)
            : base(row)
        {
        }

        public DokumentPozycjaBiletBase(DokumentPozycjaBilet pozycja) : base(pozycja)
        {
        }

        public DokumentPozycjaBiletBase()
        {
        }
    }

    public class DokumentPozycjaBilet : DokumentPozycjaBiletBase
    {
        /// <summary>
        /// Hides the base property instead of overriding it: the getter casts the value held by the
        /// base, and the setter stores into it, so both typed views share one ticket.
        /// </summary>
        public new Bilet Bilet
        {
            get { return (Bilet) base.Bilet; }
            protected set { base.Bilet = value; }
        }

        public DokumentPozycjaBilet(DataRow row) : base(row)
        {
            // The ticket is read from the same row, so the query must return ticket columns
            // alongside the line columns.
            Bilet = new Bilet(row, true);
        }

        public DokumentPozycjaBilet(DokumentPozycjaBilet pozycja) : base(pozycja)
        {
            Bilet = pozycja.Bilet;
        }

        public DokumentPozycjaBilet(Bilet bilet) : base()
        {
            Bilet = bilet;
        }

        public static DokumentPozycjaBiletBaseCollection GetData(DBFilterData filter)
        {
            var biletBaseCollection = new DokumentPozycjaBiletBaseCollection();

            var builder = new DBQueryBuilder();

            builder.AppendFrom("t_dokumentypozycje");

            builder.AppendJoin("INNER JOIN t_stawkivat ON t_stawkivat.sta_id = t_dokumentypozycje.dop_idstawkivat ");
            // Inner joins drop any line that lacks a ticket, reservation, seat, seat group, term,
            // event, venue or price list entry. The left joins keep lines whose sector, location,
            // participant, event group, language or topic is absent.
            builder.AppendJoin("INNER JOIN t_bilety ON t_dokumentypozycje.dop_id = t_bilety.bil_idpozycjidokumentu");
            builder.AppendJoin("INNER JOIN t_rezerwacje ON t_bilety.bil_idrezerwacji = t_rezerwacje.rez_id");
            builder.AppendJoin("INNER JOIN t_miejsca ON t_bilety.bil_idmiejsca = t_miejsca.mie_id");
            builder.AppendJoin("LEFT JOIN t_sektory ON t_miejsca.mie_idsektora = t_sektory.sek_id");
            builder.AppendJoin("INNER JOIN t_grupymiejsc ON t_bilety.bil_idgrupymiejsc = t_grupymiejsc.gmi_id");
            builder.AppendJoin("INNER JOIN t_terminy ON t_bilety.bil_idterminu = t_terminy.ter_id");
            builder.AppendJoin("INNER JOIN t_wydarzenia ON t_terminy.ter_idwydarzenia = t_wydarzenia.wyd_id");
            builder.AppendJoin("INNER JOIN t_obiekty ON t_terminy.ter_idobiektu = t_obiekty.obi_id");
            builder.AppendJoin("INNER JOIN t_cennikipozycje ON t_bilety.bil_idpozycjicennika = t_cennikipozycje.cpo_id");
            builder.AppendJoin("LEFT JOIN t_lokalizacje ON t_terminy.ter_idlokalizacji = t_lokalizacje.lok_id");
            builder.AppendJoin("LEFT JOIN t_kontrahencidane ON bil_iddanychuczestnika = t_kontrahencidane .kod_id   ");
            builder.AppendJoin("LEFT JOIN t_kontrahenci ON t_kontrahencidane.kod_idkontrahenta = t_kontrahenci.kon_id ");
            builder.AppendJoin("LEFT JOIN t_wydarzeniagrupy ON t_wydarzeniagrupy.wyg_id = t_terminy.ter_idgrupywydarzen");
            builder.AppendJoin("LEFT JOIN t_jezyki ON ter_idjezyka = jez_id ");
            builder.AppendJoin("LEFT JOIN t_tematywydarzen ON ter_idtematuwydarzenia = twd_id ");

            builder.AppendOrderBy("bil_id");

            // Only the IdDokumentu key narrows the query, and other keys are ignored. An empty
            // filter returns every ticket line, ordered by bil_id.
            foreach (KeyValuePair<string, object> pair in filter)
            {
                if (pair.Key == "IdDokumentu")
                {
                    builder.AppendWhere(" dop_iddokumentu = :IdDokumentu");
                    builder.SetParamValue("IdDokumentu", DBHelper.ParseIntToDB(pair.Value));
                }
            }

            string query = builder.GetQuery(false);
            System.Console.WriteLine(query);
            // Blocks on the query task through Result. The table name passed here is the one
            // looked up below.
            DataSet dataTable = (DataSet)iDB.instance.Query(query, "PozycjeBilety").Result;

            // If the named table is missing, an empty collection is returned.
            if (dataTable.Tables.Contains("PozycjeBilety"))
            {
                foreach (DataRow row in dataTable.Tables["PozycjeBilety"].Rows)
                {
                    DokumentPozycjaBilet biletBase = new DokumentPozycjaBilet(row);
                    biletBaseCollection.Add(biletBase);
                }
            }
            return biletBaseCollection;
        }
    }
}
