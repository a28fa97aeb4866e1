namespace AlraRel.iKSORIS.Raporty.Filters.Implementations
{
    /// <summary>
    /// Wartości filtra "dokument_formyplatnosci" (dof_id z t_dokumentyformyplatnosci) używane przez
    /// klasy raportów. RABAT = 9: jedyny identyfikator z zakresu 0-12 niezajęty przez
    /// DokumentyFormaPlatnosciEnum i Old_FormaPlatnosci (VOUCHER = 7).
    /// </summary>
    public enum FILTER_VALUE_FORMAPLATNOSCI
    {
        RABAT = 9
    }
}
