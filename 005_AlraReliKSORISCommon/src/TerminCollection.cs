/*
 * Holds a list of Termin items and derives new views from it: the distinct Obiekt values, the ids
 * in list order, the items of one Obiekt, and a subset picked by a filter. Each query walks the
 * list once and returns a new collection, leaving this one unchanged.
 */
using System;
using System.Collections.Generic;

using AlraRel.Tools.Common;


namespace AlraRel.iKSORIS.Common
{
    public class TerminCollection : List<Termin>
    {
        public TerminCollection()
        {
            
        }

        public TerminCollection(List<Termin> tc)
            : base(tc)
        {
        }

        /// <summary>
        /// Keeps each Obiekt once, matched by its id, in order of first appearance; two Termin
        /// items that share Obiekt id 7 give a single entry.
        /// </summary>
        public ObiektCollection GetObiektCollection()
        {
            ObiektCollection oc = new ObiektCollection();
            foreach (Termin t in this)
            {
                if (!oc.HasObiekt(t.Obiekt.Id))
                {
                    oc.Add(t.Obiekt);
                }
            }
            return oc;
        }

        public List<int> GetTerminyIdsList()
        {
            List<int> ret = new List<int>();
            foreach (Termin t in this)
            {
                ret.Add(t.Id);
            }
            return ret;
        }
        public int[] GetTerminyIdsArray()
        {
            return GetTerminyIdsList().ToArray();
        }


        public TerminCollection GetTerminyDlaObiektu(int idObiektu)
        {
            TerminCollection rv = new TerminCollection();
            foreach (Termin t in this)
            {
                if (t.Obiekt.Id == idObiektu)
                {
                    rv.Add(t);
                }
            }
            return rv;
        }
        /// <summary>
        /// Acts only on the "TerOd&gt;" key and keeps a Termin when its TerminOd is not before the
        /// given DateTime, whose value must be a DateTime or the cast throws. Other keys are
        /// ignored, and an empty filter keeps every item.
        /// </summary>
        public TerminCollection Filter(DBFilterData filter)
        {
            TerminCollection rv = new TerminCollection();

            foreach (Termin t in this)
            {
                bool addTermin = true;
                foreach (KeyValuePair<string,object> f in filter)
                {
                    switch (f.Key)
                    {
                        case "TerOd>":
                            if (t.TerminOd < (DateTime)(f.Value))
                                addTermin = false;
                            break;

                        default: break;
                    }
                    
                }
                if (addTermin)
                    rv.Add(t);
            }

            return rv;
        }
    }
}
