/*
 * Category id and name nested in ModelPiuCardGetResponse.
 */
namespace AlraRel.iKSORIS.Common.OpenApi.Iksoris.Models

{
    public class ModelPiuCardCategory
    {
        public int id { get; set; }

        public string name { get; set; }
    }
}
