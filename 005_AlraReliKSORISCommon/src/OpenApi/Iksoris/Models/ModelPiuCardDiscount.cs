/*
 * PIU card discount, exposed as IPiuKartaUsluga: a whole-number percent, an optional amount that
 * stays null when absent, and an available count.
 */
using AlraRel.iKSORIS.Common.PIU.KartyKlienta;

namespace AlraRel.iKSORIS.Common.OpenApi.Iksoris.Models
{
    public class ModelPiuCardDiscount: IPiuKartaUsluga
    {
        public int id { get; set; }

        public string name { get; set; }

        public string description { get; set; }

        public int percent { get; set; }

        public float? amount { get; set; }

        public int available { get; set; }
    }
}
