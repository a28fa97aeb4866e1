/*
 * Holds one category balance read from the JSON keys idkategorii and saldo, and fetches the full
 * category record on demand through KategoriaZasileniaKartyKlienta.GetDataById.
 */
using Newtonsoft.Json;
using AlraRel.Tools.Common;
using AlraRel.iKSORIS.Common.Database;

namespace AlraRel.iKSORIS.Common.KartyKlienta
{
    public class SaldoKategoria
    {
        [JsonProperty("idkategorii")]
        public int IdKategorii { get; set; }

        [JsonProperty("saldo")]
        public decimal Saldo { get; set; }

        #region Po odbiorze z serwisu WWW, faktyczne dane kategorii

        private KategoriaZasileniaKartyKlienta _Kategoria;

        public KategoriaZasileniaKartyKlienta Kategoria
        {
            get
            {
                // An id of zero or below skips the lookup. A null lookup result is not stored, so
                // each later access queries again.
                if (_Kategoria == null && IdKategorii > 0)
                {
                    _Kategoria = KategoriaZasileniaKartyKlienta.GetDataById(IdKategorii);
                }

                return _Kategoria;
            }
        }

        #endregion
    }
}
