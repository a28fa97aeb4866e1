/*
 * Plain list type returned by DokumentSplata.GetData.
 */
using System.Collections.Generic;

namespace AlraRel.iKSORIS.Common.Dokumenty
{
    public class DokumentSplataCollection:List<DokumentSplata>
    {
    }
}
