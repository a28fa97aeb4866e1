/*
 * Builds SQL array literals from lists of invoice positions, for use as arguments of composite
 * type type_dokument_fakturaobiekt. DokumentPozycjaNumerFakturyCollection has one method per
 * position kind. Each method keeps the items whose Typ equals one TypPozycjiDokumentu value and
 * has every such item render itself through its kind-specific GetDatabaseString method. It then
 * joins the pieces with commas and wraps them in ARRAY[...]::type_dokument_fakturaobiekt[]. The
 * methods read only the list's current contents and change no state, so they can be called in any
 * order. DokumentFakturaWartoscCollection adds nothing to its BindingList base.
 */
using System.ComponentModel;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using AlraRel.Tools.Common;
using AlraRel.iKSORIS.Common.Database;
using AlraRel.iKSORIS.Common.Exceptions;

namespace AlraRel.iKSORIS.Common.Dokumenty.FakturyZParagonu
{
    /// <summary>
    /// Declares no members of its own; items are added and bound only through the BindingList base.
    /// </summary>
    public class DokumentFakturaWartoscCollection : BindingList<DokumentFakturaWartosc>
    {
    }
    /// <summary>
    /// Holds positions of mixed kinds in one list; each method below serializes one kind and skips
    /// the rest, so an item whose Typ matches none of the six kinds checked here ends up in no
    /// result.
    /// </summary>
    public class DokumentPozycjaNumerFakturyCollection : BindingList<DokumentPozycjaNumerFaktury>
    {
    /// <summary>
    /// Example: with two Bilet items rendering as A and B plus one Karnet item, the result is
    /// ARRAY[A,B]::type_dokument_fakturaobiekt[]; with no Bilet items it is
    /// ARRAY[]::type_dokument_fakturaobiekt[].
    /// </summary>
    public string GetDatabaseStringBilety()
        {

            List<string> itemsSK = new List<string>();
            // The query keeps list order, so array elements follow the order in which items sit in
            // the collection.
            foreach (DokumentPozycjaNumerFaktury dp in (from DokumentPozycjaNumerFaktury dp in this
                                                        where dp.Typ == (int)TypPozycjiDokumentu.Bilet
                                                        select dp))
            {
                itemsSK.Add(dp.GetDatabaseStringBilet());
            }
            StringBuilder sb = new StringBuilder();
            sb.Append("ARRAY[");
            sb.Append(string.Join(",", itemsSK.ToArray()));
            // The explicit cast gives the array literal its element type, which PostgreSQL needs
            // before it accepts the empty ARRAY[] produced when no item matches.
            sb.Append("]::type_dokument_fakturaobiekt[]");
            return sb.ToString();
        }
        public string GetDatabaseStringBiletyAbonamentowe()
        {

            List<string> itemsSK = new List<string>();
            foreach (DokumentPozycjaNumerFaktury dp in (from DokumentPozycjaNumerFaktury dp in this
                                                        where dp.Typ == (int)TypPozycjiDokumentu.BiletAbonamentowy
                                                        select dp))
            {
                itemsSK.Add(dp.GetDatabaseStringBiletAbonamentowy());
            }
            StringBuilder sb = new StringBuilder();
            sb.Append("ARRAY[");
            sb.Append(string.Join(",", itemsSK.ToArray()));
            sb.Append("]::type_dokument_fakturaobiekt[]");
            return sb.ToString();
        }
        public string GetDatabaseStringKarnety()
        {


            List<string> itemsSK = new List<string>();
            foreach (DokumentPozycjaNumerFaktury dp in (from DokumentPozycjaNumerFaktury dp in this
                                                        where dp.Typ == (int)TypPozycjiDokumentu.Karnet
                                                        select dp))
            {
                itemsSK.Add(dp.GetDatabaseStringKarnet());
            }
            StringBuilder sb = new StringBuilder();
            sb.Append("ARRAY[");
            sb.Append(string.Join(",", itemsSK.ToArray()));
            sb.Append("]::type_dokument_fakturaobiekt[]");
            return sb.ToString();
        }
        /// <summary>
        /// Items of type Voucher are serialized here through GetDatabaseStringBon.
        /// </summary>
        public string GetDatabaseStringBony()
        {


            List<string> itemsSK = new List<string>();
            foreach (DokumentPozycjaNumerFaktury dp in (from DokumentPozycjaNumerFaktury dp in this
                                                        where dp.Typ == (int)TypPozycjiDokumentu.Voucher
                                                        select dp))
            {
                itemsSK.Add(dp.GetDatabaseStringBon());
            }
            StringBuilder sb = new StringBuilder();
            sb.Append("ARRAY[");
            sb.Append(string.Join(",", itemsSK.ToArray()));
            sb.Append("]::type_dokument_fakturaobiekt[]");
            return sb.ToString();
        }
        public string GetDatabaseStringTowary()
        {


            List<string> itemsSK = new List<string>();
            foreach (DokumentPozycjaNumerFaktury dp in (from DokumentPozycjaNumerFaktury dp in this
                                                        where dp.Typ == (int)TypPozycjiDokumentu.Towar
                                                        select dp))
            {
                itemsSK.Add(dp.GetDatabaseStringTowar());
            }
            StringBuilder sb = new StringBuilder();
            sb.Append("ARRAY[");
            sb.Append(string.Join(",", itemsSK.ToArray()));
            sb.Append("]::type_dokument_fakturaobiekt[]");
            return sb.ToString();
        }
        public string GetDatabaseStringPakietyVoucherow()
        {


            List<string> itemsSK = new List<string>();
            foreach (DokumentPozycjaNumerFaktury dp in (from DokumentPozycjaNumerFaktury dp in this
                                                        where dp.Typ == (int)TypPozycjiDokumentu.PakietVoucherow
                                                        select dp))
            {
                // Voucher packages are selected by TypPozycjiDokumentu.PakietVoucherow.
                itemsSK.Add(dp.GetDatabaseStringPakietVoucherow());
            }
            StringBuilder sb = new StringBuilder();
            sb.Append("ARRAY[");
            sb.Append(string.Join(",", itemsSK.ToArray()));
            sb.Append("]::type_dokument_fakturaobiekt[]");
            return sb.ToString();
        }

    }
}
