/*
 * Lists the filter kinds. The named members take the values 0 to 19 in declaration order, and the
 * second block gives alias names that share those values. An alias and its target are the same
 * value, so a switch cannot have a case for both. Inserting a member shifts every later value and
 * its aliases with it.
 */
namespace AlraRel.iKSORIS.Raporty.Filters
{
    /// <summary>
    /// Typ filtra - wybiera kontrolkę tworzoną przez FilterManager.GetFilter.
    /// Drugie nazwy (FilterManager.Initialize) oznaczają ten sam typ.
    /// </summary>
    public enum FILTER_TYPE
    {
        /// <summary>
        /// 0 is the default for an unset field, and PUSTY names the same value.
        /// </summary>
        UNDEFINED = 0,
        MULTISELECTFILTER,
        COMBOFILTER,
        NUMERICRANGEFILTER,
        TEXTSEARCHFILTER,
        TEXTFILTER,
        /// <summary>
        /// DATE_RANGE and OKRES both equal this value, while ZAKRES_DAT_PELNY_WYMAGANY is a
        /// separate value.
        /// </summary>
        ZAKRES_DAT_PELNY,
        ZAKRES_DAT_PELNY_WYMAGANY,
        DATA,
        ZAKRES_GODZIN,
        POLA_GRUPOWANIA,
        POLA_GRUPOWANIA_PIVOT,
        POLE_SZCZEGOLOW,
        ADDITIONALFIELDS_BOOL,
        SLOWNIKI,
        KONTRAHENT_ZGODY,
        BASE_OBJECT_FILTER,
        WYDRUK_PIVOT,
        WYDRUK_WLASNY,
        ZAIKS,

        PUSTY = UNDEFINED,
        GODZ_FILTER = ZAKRES_GODZIN,
        MULTISELECT = MULTISELECTFILTER,
        COMBO = COMBOFILTER,
        DATE_RANGE = ZAKRES_DAT_PELNY,
        OKRES = ZAKRES_DAT_PELNY,
        DATE = DATA,
        TIME_RANGE = ZAKRES_GODZIN,
        TEXT_SEARCH = TEXTSEARCHFILTER,
        INPUT_TEXT = TEXTFILTER,
        NUMERIC_RANGE = NUMERICRANGEFILTER,
        TAG_DICTIONARY = SLOWNIKI,
        TAG_CHECKBOXES = ADDITIONALFIELDS_BOOL,
        SELECT_OTHER_DATA = BASE_OBJECT_FILTER,
        POLA_SZCZEGOLOW = POLE_SZCZEGOLOW,
        LABEL = ZAIKS
    }
}
