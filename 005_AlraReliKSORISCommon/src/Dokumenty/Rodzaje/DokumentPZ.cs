/*
 * PZ warehouse document built from a row; DokumentMagazynowy supplies all behaviour.
 */
using System.Data;
namespace AlraRel.iKSORIS.Common.Dokumenty.Rodzaje
{
    public class DokumentPZ : DokumentMagazynowy
    {
        public DokumentPZ(DataRow row) : base(row)
        {
        }
    }
}
