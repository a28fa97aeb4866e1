using System.Collections.Generic;

namespace AlraRel.iKSORIS.Common
{
    /// <summary>
    /// Lista pracowników zwracana przez Pracownik.GetData.
    /// </summary>
    public class PracownikCollection : List<Pracownik>
    {
    }
}
