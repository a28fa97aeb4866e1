/*
 * Filters, sums and searches DokumentPozycjaKarnet items in list order, reading each item's Karnet
 * or CenaBrutto. The filter method returns a new collection that shares the same item objects.
 */
using AlraRel.Tools.Common;
using AlraRel.iKSORIS.Common.Database;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace AlraRel.iKSORIS.Common.Dokumenty
{
    public class DokumentPozycjaKarnetCollection : BindingList<DokumentPozycjaKarnet>
    {

        public DokumentPozycjaKarnetCollection GetPozycjeKarnetyDoZwrotu()
        {
            DokumentPozycjaKarnetCollection pozycje = new DokumentPozycjaKarnetCollection();

            foreach (DokumentPozycjaKarnet pozycja in this)
            {
                // Keeps the positions whose Karnet.Status is 1 or 3; any other status is left out.
                if (new List<int> { 1, 3 }.Contains(pozycja.Karnet.Status))
                {
                    pozycje.Add(pozycja);
                }
            }

            return pozycje;
        }

        public decimal GetWartosc()
        {
            decimal result = 0;

            foreach (DokumentPozycjaKarnet pozycja in this)
            {
                // Totals the gross prices; the result is 0 when the collection is empty.
                result += pozycja.CenaBrutto;
            }

            return result;
        }

        public DokumentPozycjaKarnet GetByIdKarnetu(int idKarnetu)
        {
            foreach (DokumentPozycjaKarnet item in this)
            {
                // Returns the first item with a matching Karnet.Id, or null when none matches.
                if (item.Karnet.Id == idKarnetu)
                {
                    return item;
                }
            }

            return null;
        }


        public List<int> GetKarnetyIdsArray()
        {
            List<int> karnetyIds = new List<int>();

            foreach (DokumentPozycjaKarnet pozycja in this)
            {
                // Adds one id per item in list order, with duplicates included.
                karnetyIds.Add(pozycja.Karnet.Id);
            }

            return karnetyIds;
        }


    }

}
