/*
 * Holds the per-date choices for a pass, where each entry pairs a Termin with a Wybrany flag and
 * optional place, unnumbered seat group and reserved place. Most queries look only at selected
 * entries on one object and ask whether they all share one place or group, or list the distinct
 * ones used. Single-value queries return 0 and list queries return an empty list when there is
 * nothing in common or nothing matches. WybierzTerminyMiejscaDlaObiektu sets Wybrany across the
 * whole list, so calling it first limits the "Wybrane" queries to one object.
 */
using System.Collections.Generic;
using System.ComponentModel;

namespace AlraRel.iKSORIS.Common.Karnety
{
    public class KarnetTerminMiejsceCollection : BindingList<KarnetTerminMiejsce>
    {
        public KarnetTerminMiejsceCollection()
        { }

        /// <summary>
        /// Adds one entry per date, in the order of terminy; Wybrany and the place fields keep
        /// their default values.
        /// </summary>
        public KarnetTerminMiejsceCollection(TerminCollection terminy)
        {
            foreach (Termin t in terminy)
            {
                KarnetTerminMiejsce ktm = new KarnetTerminMiejsce();
                ktm.Termin = t;
                Add(ktm);
            }
        }

        /// <summary>
        /// Returns the place Id shared by every selected entry on the object. The result is 0 when
        /// an entry has no place, when places differ, or when no entry is selected. For example,
        /// places 5 and 5 give 5, and places 5 and 7 give 0.
        /// </summary>
        public int GetIdMiejscaNaWszystkieTerminyWybrane(int idObiektu)
        {
            int res = 0;
            foreach (KarnetTerminMiejsce tm in this)
            {
                if (tm.Termin.Obiekt.Id == idObiektu && tm.Wybrany)
                {
                    if (tm.Miejsce == null)
                    {
                        return 0;
                    }
                    else if (res == 0)
                    {
                        res = tm.Miejsce.Id;
                    }
                    else if (tm.Miejsce.Id != res)
                    {
                        return 0;
                    }
                }
            }
            return res;
        }

        /// <summary>
        /// Collects distinct place Ids in the order first seen; selected entries without a place
        /// are skipped instead of ending the search.
        /// </summary>
        public List<int> GetMiejscaIdsNaCzescTerminowWybranych(int idObiektu)
        {
            List<int> res = new List<int>();
            foreach (KarnetTerminMiejsce tm in this)
            {
                if (tm.Termin.Obiekt.Id == idObiektu && tm.Wybrany && tm.Miejsce != null && !res.Contains(tm.Miejsce.Id))
                {
                    res.Add(tm.Miejsce.Id);
                }
            }
            return res;
        }

        /// <summary>
        /// Entries are picked by whether their date Id is in terminyIds, whatever their Wybrany
        /// flag, and each distinct place Id is added once.
        /// </summary>
        public List<int> GetMiejscaIdsNaCzescTerminow(List<int> terminyIds, int idObiektu)
        {
            List<int> res = new List<int>();
            foreach (KarnetTerminMiejsce tm in this)
            {
                if (terminyIds.Contains(tm.Termin.Id) && tm.Miejsce != null && !res.Contains(tm.Miejsce.Id))
                {
                    res.Add(tm.Miejsce.Id);
                }
            }
            return res;
        }

        /// <summary>
        /// Works like the place check above, but compares the Id of the seat group behind each
        /// entry's unnumbered group.
        /// </summary>
        public int GetIdGrupyNaWszystkieTerminy(int idObiektu)
        {
            int res = 0;
            foreach (KarnetTerminMiejsce tm in this)
            {
                if (tm.Termin.Obiekt.Id == idObiektu && tm.Wybrany)
                {
                    if (tm.GrupaMiejscNienumerowanych == null)
                    {
                        return 0;
                    }
                    else if (res == 0)
                    {
                        res = tm.GrupaMiejscNienumerowanych.GrupaMiejsc.Id;
                    }
                    else if (tm.GrupaMiejscNienumerowanych.GrupaMiejsc.Id != res)
                    {
                        return 0;
                    }
                }
            }
            return res;
        }

        /// <summary>
        /// Collects the distinct seat-group Ids of selected entries on the object, in the order
        /// first seen, and skips entries without a group.
        /// </summary>
        public List<int> GetGrupyIdsNaCzescTerminowWybranych(int idObiektu)
        {
            List<int> res = new List<int>();
            foreach (KarnetTerminMiejsce tm in this)
            {
                if (tm.Termin.Obiekt.Id == idObiektu && tm.Wybrany && tm.GrupaMiejscNienumerowanych != null && !res.Contains(tm.GrupaMiejscNienumerowanych.GrupaMiejsc.Id))
                {
                    res.Add(tm.GrupaMiejscNienumerowanych.GrupaMiejsc.Id);
                }
            }
            return res;
        }

        /// <summary>
        /// Returns false at the first selected entry on the object that has no group or has a
        /// different group. When no entry on the object is selected, it returns true.
        /// </summary>
        public bool IsGrupaNaWszystkieTerminy(int idGrupyMiejsc, int idObiektu)
        {
            foreach (KarnetTerminMiejsce tm in this)
            {
                if (tm.Termin.Obiekt.Id == idObiektu && tm.Wybrany)
                {
                    if (tm.GrupaMiejscNienumerowanych == null)
                    {
                        return false;
                    }
                   
                    else if (tm.GrupaMiejscNienumerowanych.GrupaMiejsc.Id != idGrupyMiejsc)
                    {
                        return false;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Returns true as soon as any one selected entry on the object uses the given seat group.
        /// </summary>
        public bool IsGrupaNaCzescTerminow(int idGrupyMiejsc, int idObiektu)
        {
            foreach (KarnetTerminMiejsce tm in this)
            {
                if (tm.Termin.Obiekt.Id == idObiektu && tm.Wybrany && tm.GrupaMiejscNienumerowanych != null && tm.GrupaMiejscNienumerowanych.GrupaMiejsc.Id == idGrupyMiejsc)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Works like the place check above, but uses MiejsceZRezerwacji, the reserved place.
        /// </summary>
        public int GetIdMiejscaZarezerwowanegoNaWszystkieTerminyWybrane(int idObiektu)
        {
            int res = 0;
            foreach (KarnetTerminMiejsce tm in this)
            {
                if (tm.Termin.Obiekt.Id == idObiektu && tm.Wybrany)
                {
                    if (tm.MiejsceZRezerwacji == null)
                    {
                        return 0;
                    }
                    else if (res == 0)
                    {
                        res = tm.MiejsceZRezerwacji.Id;
                    }
                    else if (tm.MiejsceZRezerwacji.Id != res)
                    {
                        return 0;
                    }
                }
            }
            return res;
        }

        /// <summary>
        /// Returns every entry's date in list order, selected or not.
        /// </summary>
        public TerminCollection GetTerminy()
        {
            TerminCollection terminy = new TerminCollection();
            foreach (KarnetTerminMiejsce tm in this)
            {
                terminy.Add(tm.Termin);
            }
            return terminy;
        }

        public TerminCollection GetTerminyWybrane()
        {
            TerminCollection terminy = new TerminCollection();
            foreach (KarnetTerminMiejsce tm in this)
            {
                if (tm.Wybrany)
                {
                    terminy.Add(tm.Termin);
                }
            }
            return terminy;
        }

        /// <summary>
        /// The new collection holds the same entry objects, so later changes to them show in both
        /// collections.
        /// </summary>
        public KarnetTerminMiejsceCollection GetTerminyMiejscaDlaObiektu(int idObiektu)
        {
            KarnetTerminMiejsceCollection collection = new KarnetTerminMiejsceCollection();
            foreach (KarnetTerminMiejsce kd in this)
            {
                if (kd.Termin.Obiekt.Id == idObiektu)
                {
                    collection.Add(kd);
                }
            }
            return collection;
        }

        /// <summary>
        /// Marks every entry on the object as selected and every other entry as not selected, then
        /// returns the object's entries. This changes the shared entries in place.
        /// </summary>
        public KarnetTerminMiejsceCollection WybierzTerminyMiejscaDlaObiektu(int idObiektu)
        {
            KarnetTerminMiejsceCollection collection = new KarnetTerminMiejsceCollection();
            foreach (KarnetTerminMiejsce kd in this)
            {
                if (kd.Termin.Obiekt.Id == idObiektu)
                {
                    kd.Wybrany = true;
                    collection.Add(kd);
                }
                else
                {
                    kd.Wybrany = false;
                }
            }
            return collection;
        }
    }
}
