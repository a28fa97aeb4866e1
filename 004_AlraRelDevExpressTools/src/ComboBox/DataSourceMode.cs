/*
 * Names three filtering modes: default filter, custom filter or none.
 */
namespace AlraRel.DevExpressTools.ComboBox
{
    public enum DataSourceMode
    {
        DefaultFilter,
        CustomFilter,
        NoFilter
    }
}
