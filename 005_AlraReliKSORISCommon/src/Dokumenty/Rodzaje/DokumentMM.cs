/*
 * MM warehouse document built from a row; DokumentMagazynowy supplies all behaviour.
 */
using System.Data;

namespace AlraRel.iKSORIS.Common.Dokumenty.Rodzaje
{
    public class DokumentMM : DokumentMagazynowy
    {
        public DokumentMM(DataRow row) : base(row)
        {
        }
    }
}
