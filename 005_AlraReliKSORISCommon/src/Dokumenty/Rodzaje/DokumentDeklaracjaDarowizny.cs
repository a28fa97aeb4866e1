using AlraRel.Tools.Common;
using AlraRel.iKSORIS.Common.Database;
using System.Data;

namespace AlraRel.iKSORIS.Common.Dokumenty.Rodzaje
{
    /// <summary>
    /// Klasa reprezentująca dokument deklaracji darowizny w systemie.
    /// </summary>
    public class DokumentDeklaracjaDarowizny : Dokument
    {
        ///<inheritdoc/>
        public DokumentDeklaracjaDarowizny(DataRow row)
            : base(row)
        {
        }        
    }
}
