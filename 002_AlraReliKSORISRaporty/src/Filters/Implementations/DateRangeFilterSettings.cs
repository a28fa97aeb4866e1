namespace AlraRel.iKSORIS.Raporty.Filters.Implementations
{
    /// <summary>
    /// SQL templates for one date filter; placeholders are replaced with named parameters built
    /// from the filter's DataName.
    /// </summary>
    public class DateRangeFilterSettings : BaseSettings
    {

        /// <summary>
        /// SQL wykonywany dla kryterium 'Od'
        /// $1 - parametr wejściowy 'od'
        /// </summary>
        public string SQL_Od
        {
            // Used when only the 'od' date is present, or when SQL is empty; $1 becomes the 'od'
            // parameter.
            get; set;
        } = null;

        /// <summary>
        /// SQL wykonywany dla kryterium 'Do'
        /// $1 - parametr wejściowy 'do'
        /// </summary>
        public string SQL_Do
        {
            // Used when only the 'do' date is present, or when SQL is empty; its own $1 becomes
            // the 'do' parameter, not $2.
            get; set;
        } = null;

        /// <summary>
        /// SQL wykonywany dla pełnego kryterium
        /// $1 - parametr wejściowy 'od'
        /// $2 - parametr wejściowy 'do'
        /// </summary>
        public string SQL
        {
            // Takes precedence whenever both dates are set and this text is not empty.
            get; set;
        } = null;

        /// <summary>
        /// Kryterium 'Od' przy resetowaniu
        /// </summary>
        public string Reset_SQL_Od
        {
            get; set;
        } = null;

        /// <summary>
        /// Kryterium 'Do' przy resetowaniu
        /// </summary>
        public string Reset_SQL_Do
        {
            get; set;
        } = null;

        /// <summary>
        /// Kryterium przy resetowaniu
        /// </summary>
        public string Reset_SQL
        {
            get; set;
        } = null;
    }
}
