/*
 * Wraps a database row as a Dowód Wydania document. It shows the numeric status as a label and
 * tells whether the document holds anything printable or any goods. Its loader runs the base
 * Dokument query with a type filter and keeps only rows that come back as this class.
 */
using AlraRel.Tools;
using AlraRel.Tools.Common;
using AlraRel.iKSORIS.Common.Database;
using AlraRel.iKSORIS.Common.Dokumenty;
using AlraRel.iKSORIS.Common.Exceptions;
using System.Data;


namespace AlraRel.iKSORIS.Common.Dokumenty.Rodzaje
{
    public class DokumentDowodWydania : AlraRel.iKSORIS.Common.Dokumenty.Dokument
    {



        #region StatusString
        public string StatusString
        {
            get
            {
                // Status 0 and 1 each map to a fixed label; any other value, including an
                // unexpected code, shows as a dash.
                switch (Status)
                {
                    case 0:
                        return "Niezeralizowany";
                    case 1:
                        return "Zrealizowany";
                    default:
                        return "-";
                }
            }
        }
        #endregion

        public DokumentDowodWydania(DataRow row)
            : base(row)
        {
        }

        #region IsEmpty
        public bool IsEmpty()
        {
            // Returns false as soon as any one of the five collections has an item, so a single
            // ticket is enough.
            if (BiletyDoDruku.Count > 0 || KarnetyDoDruku.Count > 0
                || BonyDoDruku.Count > 0 || PakietyVoucherowDoDruku.Count > 0
                || PozycjeDokumentuTowary.Count > 0)
            {
                return false;
            }
            else
                return true;
        }
        #endregion

        public static DokumentDowodWydaniaCollection GetData(DBFilterData filter)
        {
            // Writes the type key into the caller's filter object, so that filter still carries it
            // after this call returns.
            filter.AddValue("IdTypuDokumentu", (int)DokumentyTypEnum.DOWOD_WYDANIA);
            DokumentyCollection zbiorDokumentow = Dokument.GetData(filter);
            DokumentDowodWydaniaCollection zbiorDowodyWydania = new DokumentDowodWydaniaCollection();
            foreach (Dokument dokument in zbiorDokumentow)
                if (dokument is DokumentDowodWydania)
                    zbiorDowodyWydania.Add(dokument as DokumentDowodWydania);
            return zbiorDowodyWydania;
        }
    }
}
