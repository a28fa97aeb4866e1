// Stand-in for DevExpress (no registry serves it): members that 005's reports call, added by part 005.
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace DevExpress.XtraReports.UI
{
    /// <summary>A row's cells enumerate as cells (RTowaryWMagazynie takes them with ToList()).</summary>
    public partial class XRTableCellCollection : IEnumerable<XRTableCell>
    {
        IEnumerator<XRTableCell> IEnumerable<XRTableCell>.GetEnumerator()
        {
            return InnerList.Cast<XRTableCell>().GetEnumerator();
        }
    }
}
