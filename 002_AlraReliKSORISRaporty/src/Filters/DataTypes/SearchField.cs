/*
 * Pairs a label shown to users with the searched field expression.
 */
namespace AlraRel.iKSORIS.Raporty.Filters.DataTypes
{
    public class SearchField
    {
        public string DisplayName { get; set; }
        public string FieldName { get; set; }
    }
}
