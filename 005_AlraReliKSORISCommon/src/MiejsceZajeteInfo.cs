/*
 * Holds one occupied-seat row from a query result and turns it into a short display suffix saying
 * why the seat is taken. The constructor copies the columns into public fields. INFO builds the
 * text on first read from Typ and Status, then caches it. Changing fields afterwards does not
 * alter an INFO that has already been built.
 */
using System.Data;
using System.Text;
using AlraRel.Tools.Common;

namespace AlraRel.iKSORIS.Common
{
    public class MiejsceZajeteInfo
    {
        public int IdMiejsca;
        public int Typ;
        public int Status;
        public int Styl;
        public int IdRezerwacji;
        public int IdKarnetu;
        public string NumerDokumentu;
        public string Rezerwujacy;
        public string Nabywca;

        /// <summary>
        /// Column names are fixed, so the source query must supply idmiejsca, typ, statusbiletu and
        /// the rest; kontrahent fills Rezerwujacy and kontrahentdokument fills Nabywca.
        /// </summary>
        public MiejsceZajeteInfo(DataRow row)
        {
            IdMiejsca = DBHelper.GetIntVal("idmiejsca", row);
            Typ = DBHelper.GetIntVal("typ", row);
            Status = DBHelper.GetIntVal("statusbiletu", row);
            Styl = DBHelper.GetIntVal("styl", row);
            IdRezerwacji = DBHelper.GetIntVal("idrezerwacji", row);
            IdKarnetu = DBHelper.GetIntVal("idkarnetu", row);
            NumerDokumentu = DBHelper.GetStringVal("numerdokumentu", row);
            Rezerwujacy = DBHelper.GetStringVal("kontrahent", row);
            Nabywca = DBHelper.GetStringVal("kontrahentdokument", row);
        }

        /// <summary>
        /// Cache for INFO; null means not yet built, while an empty string is a built result.
        /// </summary>
        private string _INFO;

        public string INFO
        {
            get
            {
                if (_INFO != null)
                    return _INFO;

                StringBuilder sb = new StringBuilder();
                // Set before the switch so an unknown Typ caches an empty string and is not
                // recomputed.
                _INFO = "";

                switch (Typ)
                {
                    case 1: //Rezerwacja
                        string strStatus = "";
                        // Status values other than 0, 1, 2, 6 and 7 leave strStatus empty, giving
                        // text such as " -  (Rezerwacja:5)".
                        switch (Status)
                        {
                            case 0:
                                strStatus = "Zarezerwowane";
                                break;
                            case 1:
                                strStatus = "Sprzedane";
                                break;
                            case 2:
                                strStatus = "Sprzedane i sprawdzone";
                                break;

                            case 6:
                                strStatus = "Zamówione";
                                break;
                            case 7:
                                strStatus = "Zablokowane";
                                break;
                        }

                        // Example: Status 1, IdRezerwacji 42, Rezerwujacy "A", NumerDokumentu
                        // "D1", Nabywca "B" gives " - Sprzedane (Rezerwacja:42-A,D1, Nabywca:B)".
                        sb.Append(" - ");
                        sb.Append(strStatus);
                        sb.Append(" (");
                        sb.Append("Rezerwacja:");
                        sb.Append(IdRezerwacji);

                        if (!string.IsNullOrEmpty(Rezerwujacy))
                        {
                            sb.Append("-");
                            sb.Append(Rezerwujacy);
                        }

                        if (!string.IsNullOrEmpty(NumerDokumentu))
                        {
                            sb.Append(",");
                            sb.Append(NumerDokumentu);
                        }

                        // The buyer is shown only when it differs from the reserving party, so the
                        // same name is not printed twice.
                        if (!string.IsNullOrEmpty(Nabywca) && Rezerwujacy != Nabywca)
                        {
                            sb.Append(", Nabywca:");
                            sb.Append(Nabywca);
                        }

                        sb.Append(")");
                        _INFO = sb.ToString();
                        break;

                    case 2: //Karnet
                        string str = " - Karnet nr " + IdKarnetu;
                        // Statuses 1, 2 and 6 add the document number in brackets, 0 and 7 do not,
                        // and other values add nothing. Example: IdKarnetu 7, Status 0,
                        // Rezerwujacy "A" gives " - Karnet nr 7 - Zarezerwowane - A".
                        switch (Status)
                        {
                            case 0:
                                str += " - Zarezerwowane";
                                break;
                            case 1:
                                str += " - Sprzedane (" + NumerDokumentu + ")";
                                break;
                            case 2:
                                str += " - Sprzedane i sprawdzone (" + NumerDokumentu + ")";
                                break;
                            case 6:
                                str += " - Zamówione (" + NumerDokumentu + ")";
                                break;
                            case 7:
                                str += " - Zablokowane";
                                break;
                        }

                        if (!string.IsNullOrEmpty(Rezerwujacy))
                        {
                            str += " - " + Rezerwujacy;
                        }

                        _INFO = str;
                        break;

                    // Typ 3 ignores Status and every other field.
                    case 3:
                        _INFO = " - Zablokowane przez inne stanowisko";
                        break;
                }
                return _INFO;
            }
        }
    }
}
