/*
 * Participant-place pairs that can be written as one braced text literal for the database.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Text;

namespace AlraRel.iKSORIS.Common
{
    public class UczestnikMiejsceCollection: ObservableCollection<UczestnikMiejsce>
    {
        
        /// <summary>
        /// Each entry becomes a quoted tuple of term id, place id, price-list item id and
        /// participant id. For term 5 that gives {"(5,12,3,77)","(5,13,3,78)"}, and an empty
        /// collection gives {}.
        /// </summary>
        public string ToDBString(int IdTerminu)
        {
            List<string> lstDBString = new List<string>();
            foreach (UczestnikMiejsce um in this)
            {

                lstDBString.Add("\"(" + IdTerminu.ToString() + "," + um.IdMiejsca.ToString() + "," + um.PozycjaCennika.Id.ToString() + "," + um.Uczestnik.Id.ToString() + ")\"");
            }
            StringBuilder retDBString = new StringBuilder();
            retDBString.Append("{");
            retDBString.Append(string.Join(",", lstDBString.ToArray()));
            retDBString.Append("}");

            return retDBString.ToString();
        }
    }
}
