/*
 * PW warehouse document built from a row; DokumentMagazynowy supplies all behaviour.
 */
using System.Data;

namespace AlraRel.iKSORIS.Common.Dokumenty.Rodzaje
{
    public class DokumentPW : DokumentMagazynowy
    {
        public DokumentPW(DataRow row) : base(row)
        {
        }
    }
}
