/*
 * RW warehouse document built from a row; DokumentMagazynowy supplies all behaviour.
 */
using System.Data;

namespace AlraRel.iKSORIS.Common.Dokumenty.Rodzaje
{
    public class DokumentRW : DokumentMagazynowy
    {
        public DokumentRW(DataRow row) : base(row)
        {
        }
    }
}
