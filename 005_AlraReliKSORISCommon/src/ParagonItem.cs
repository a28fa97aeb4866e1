/*
 * Carries an Id, a Numer and optional Uwagi text, with Numer and Uwagi defaulting to empty.
 */
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Repository;

namespace AlraRel.iKSORIS.Common
{
    public class ParagonItem
    {
        public int Id;
        public string Numer = "";
        public string Uwagi = "";

        public ParagonItem(int id, string numer)
        {
            Id = id;
            Numer = numer;
        }

        public override bool Equals(object obj)
        {
            // Equality rests on Id alone; any other object falls back to reference equality.
            if (obj is ParagonItem)
            {
                return Id.Equals(((ParagonItem) obj).Id);
            }
            return base.Equals(obj);
        }
    }
}
