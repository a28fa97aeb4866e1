/*
 * PIU card entrance, exposed as IPiuKartaUsluga, with id, name, description and an available
 * count.
 */
using AlraRel.iKSORIS.Common.PIU.KartyKlienta;

namespace AlraRel.iKSORIS.Common.OpenApi.Iksoris.Models
{
    public class ModelPiuCardEntrance: IPiuKartaUsluga
    {
        public int id { get; set; }

        public string name { get; set; }

        public string description { get; set; }

        public int available { get; set; }
    }
}
