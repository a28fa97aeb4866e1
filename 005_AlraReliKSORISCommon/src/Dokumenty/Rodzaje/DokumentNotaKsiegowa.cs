using AlraRel.Tools.Common;
using AlraRel.iKSORIS.Common.Database;
using System.Data;

namespace AlraRel.iKSORIS.Common.Dokumenty.Rodzaje
{
    /// <summary>
    /// Klasa reprezentująca dokument noty księgowej w systemie.
    /// </summary>
    public class DokumentNotaKsiegowa : Dokument
    {
        ///<inheritdoc/>
        public DokumentNotaKsiegowa(DataRow row)
            : base(row)
        {            
        }       
    }
}
