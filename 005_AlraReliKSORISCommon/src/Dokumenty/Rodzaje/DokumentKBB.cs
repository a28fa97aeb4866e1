/*
 * Represents a KBB document whose base is a WBB document, which it resolves lazily by id.
 */
using System.Data;
using System;
using AlraRel.iKSORIS.Common.Exceptions;

namespace AlraRel.iKSORIS.Common.Dokumenty.Rodzaje
{
    public class DokumentKBB : Dokument
    {
        public DokumentKBB(DataRow row) : base(row)
        {
        }

        #region WBBOryginalne
        DokumentWBB _WBBOryginalne = null;
        public DokumentWBB WBBOryginalne
        {
            get
            {
                // Loads the document with IdOstatniegoDokumentuSprzedazy once and caches it. A
                // document of any other type raises iKsorisException carrying this id, the parent
                // id and the parent's type id.
                if (_WBBOryginalne == null)
                {
                    Dokument WBBOryginal = Dokument.GetDataById(IdOstatniegoDokumentuSprzedazy);
                    if (WBBOryginal is DokumentWBB)
                    {
                        _WBBOryginalne = WBBOryginal as DokumentWBB;
                    }
                    else
                    {
                        throw new iKsorisException("Niepoprawny typ dokumentu jako podstawa KBB", String.Format("GetFakturaOryginalna() : Id korekty:{0}, Id ojca:{1}, Id typu:{2}", this.Id, this.IdOstatniegoDokumentuSprzedazy, WBBOryginal.IdTypuDokumentu));
                    }
                }
                return _WBBOryginalne;
            }
            // Assigning a value skips the lookup; assigning null makes the next read load again.
            set { _WBBOryginalne = value; }
        }
        #endregion
    }
}
