/*
 * Body returned by ApiClient's PIU card lookups: the card, its category, lists of entrances and
 * discounts, and additional_data kept as a raw string.
 */
using System.Collections.Generic;

namespace AlraRel.iKSORIS.Common.OpenApi.Iksoris.Models
{
    public class ModelPiuCardGetResponse
    {
        public ModelPiuCard card { get; set; }

        public ModelPiuCardCategory category { get; set; }

        public List<ModelPiuCardEntrance> entrances { get; set; }

        public List<ModelPiuCardDiscount> discounts { get; set; }

        public string additional_data { get; set; }
    }
}
