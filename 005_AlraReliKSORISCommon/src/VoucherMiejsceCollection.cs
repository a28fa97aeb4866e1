/*
 * Binding list of voucher-place assignments. It can look up an entry by voucher, count entries by
 * term and place or by term, place group and price-list item, and write the whole list as a braced
 * text form for the database.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text;

namespace AlraRel.iKSORIS.Common
{
    public class VoucherMiejsceCollection : BindingList<VoucherMiejsce>
    {
        public VoucherMiejsce GetByIdVouchera(int idVouchera)
        {
            // Copies the entries into a List so that Find can be used; returns the first entry
            // whose Bon id matches, or null when none does.
            List<VoucherMiejsce> lstWrapper = new List<VoucherMiejsce>(this);
            return lstWrapper.Find(vm => vm.Bon.Id == idVouchera);
        }
        public int GetIloscNaMiejsce(int idTerminu, int idMiejsca)
        {
            List<VoucherMiejsce> lstWrapper = new List<VoucherMiejsce>(this);
            List<VoucherMiejsce> sel = lstWrapper.FindAll(vm => vm.Termin.Id == idTerminu && vm.Miejsce.Id == idMiejsca);
                                   
            return sel.Count;
        }
        /// <summary>
        /// Counts only the entries that match all three ids at once.
        /// </summary>
        public int GetIloscWGrupieMiejsc(int idTerminu, int idGrupy, int idPozycjiCennika)
        {
            List<VoucherMiejsce> lstWrapper = new List<VoucherMiejsce>(this);
            List<VoucherMiejsce> sel = lstWrapper.FindAll(vm => vm.Termin.Id == idTerminu && vm.GrupaMiejsc.Id == idGrupy && vm.PozycjaCennika.Id == idPozycjiCennika);

            return sel.Count;
        }
        /// <summary>
        /// Wraps each item's GetSprzedazTerminVoucherString output in double quotes and joins them
        /// inside braces; an empty list gives {}.
        /// </summary>
        public string ToDatabaseString()
        {
            List<string> lst = new List<string>();
            foreach(VoucherMiejsce vm in this)
            {
                lst.Add("\"" + vm.GetSprzedazTerminVoucherString() + "\"");
            }
            StringBuilder sb = new StringBuilder();
            sb.Append("{");
            sb.Append(string.Join(",", lst.ToArray()));
            sb.Append("}");
            return sb.ToString();
                
        }
    }
}
