using AlraRel.Tools.Common;
using System.Data;

namespace AlraRel.iKSORIS.Common.WiadomosciWewnetrzne
{
    /// <summary>
    /// Kategoria wiadomości (t_wiadomosciwewnetrznekategorie), czytana z kolumn dołączonych do wiersza wiadomości.
    /// </summary>
    public class WiadomoscWewnetrznaKategoria
    {
        public string Nazwa { get; set; }

        public WiadomoscWewnetrznaKategoria(DataRow row)
        {
            Nazwa = DBHelper.GetStringVal("wwk_nazwa", row);
        }
    }
}
