/*
 * Adds a text filter's width and input mask to BaseSettings.
 */
namespace AlraRel.iKSORIS.Raporty.Filters.Implementations
{
    public class TextFilterSettings : BaseSettings
    {
        public int Width { get; set; }
        public string Mask { get; set; } = "";
    }
}
