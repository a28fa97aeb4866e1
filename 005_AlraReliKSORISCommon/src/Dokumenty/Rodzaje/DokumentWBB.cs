/*
 * Document type with no behaviour beyond the base Dokument row constructor.
 */
using System.Data;

namespace AlraRel.iKSORIS.Common.Dokumenty.Rodzaje
{
    public class DokumentWBB : Dokument
    {
        public DokumentWBB(DataRow row) : base(row)
        {

        }
    }
}
