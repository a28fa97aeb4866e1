/*
 * Card part of a PIU card response, including whether a PIN is required.
 */
namespace AlraRel.iKSORIS.Common.OpenApi.Iksoris.Models
{
    public class ModelPiuCard
    {
        public string number { get; set; }

        public string name { get; set; }

        public bool pin_required { get; set; }
    }

}
