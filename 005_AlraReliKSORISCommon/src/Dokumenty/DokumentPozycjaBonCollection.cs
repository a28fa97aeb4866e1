/*
 * Filters, sums and searches a list of DokumentPozycjaBon as filled by DokumentPozycjaBon.GetData.
 * Each method walks the items in list order and reads their Bon or CenaBrutto.
 */
using AlraRel.Tools.Common;
using AlraRel.iKSORIS.Common.Database;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace AlraRel.iKSORIS.Common.Dokumenty
{
    public class DokumentPozycjaBonCollection : BindingList<DokumentPozycjaBon>
    {

        public DokumentPozycjaBonCollection GetPozycjeBonyDoZwrotu()
        {
            DokumentPozycjaBonCollection pozycje = new DokumentPozycjaBonCollection();

            foreach (DokumentPozycjaBon pozycja in this)
            {
                // Keeps the positions whose Bon.Status is 1. The returned collection is new but
                // holds the same item objects.
                if (new List<int> { 1 }.Contains(pozycja.Bon.Status))
                {
                    pozycje.Add(pozycja);
                }
            }

            return pozycje;
        }


        public decimal GetWartosc()
        {
            decimal result = 0;

            foreach (DokumentPozycjaBon pozycja in this)
            {
                // Adds up gross prices; an empty collection gives 0.
                result += pozycja.CenaBrutto;
            }

            return result;
        }

        public DokumentPozycjaBon GetByIdBonu(int idBonu)
        {
            foreach (DokumentPozycjaBon item in this)
            {
                // Scans the list in order and returns the first item whose Bon.Id matches, or null
                // when none does.
                if (item.Bon.Id == idBonu)
                {
                    return item;
                }
            }

            return null;
        }

        public List<int> GetBonyIdsArray()
        {
            List<int> bonyIds = new List<int>();

            foreach (DokumentPozycjaBon pozycja in this)
            {
                // Ids follow list order, and repeated ids are kept.
                bonyIds.Add(pozycja.Bon.Id);
            }

            return bonyIds;
        }


    }

}
