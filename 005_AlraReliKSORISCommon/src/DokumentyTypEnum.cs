/*
 * Document type codes from 0 to 29, with 12 and 13 having no member. Most members carry a
 * StringValue display label. Like DokumentyFormaPlatnosciEnum it sits in the global namespace, so
 * callers need no using directive. The numbers are explicit, fixed codes rather than positions, so
 * a new member must take an unused value to keep existing ones intact.
 */
using AlraRel.Tools.Structures;

public enum DokumentyTypEnum
{
    [StringValue("Wszystkie")] WSZYSTKIE = 0,
    [StringValue("Paragon")] PARAGON = 1,
    [StringValue("Faktura VAT")] FAKTURA_VAT = 2,
    [StringValue("Faktura korygująca")] FAKTURA_KORYGJACA = 3,
    [StringValue("Zamówienie")] ZAMOWIENIE = 4,
    [StringValue("Wydanie biletów bezpłatnych")] WYDANIE_BIL_BEZPL = 5,
    [StringValue("Korekta biletów bezpłatnych")] KOREKTA_BIL_BAZPL = 6,
    [StringValue("Wpłata kasjera")] WPLATA = 7,
    [StringValue("Wypłata kasjera")] WYPLATA = 8,
    [StringValue("Przyjęcie zewnętrzne")] PZ = 9,
    [StringValue("Wydanie zewnętrzne")] WZ = 10,
    /// <summary>
    /// MM has no StringValue attribute, and neither do RW and PW below. Code that reads labels
    /// through this attribute must handle members without one.
    /// </summary>
    MM = 11,
    [StringValue("Zwrot bezpłatnych")] ZWROT_BEZPLATNYCH = 14,
    RW = 15,
    PW = 16,
    [StringValue("Faktura VAT zaliczka")] FAKTURA_VAT_ZALICZKA = 17,
    [StringValue("Realizacja voucherów")] RV = 18,
    [StringValue("Korekta realizacji voucherów")] KRV = 19,
    [StringValue("Korekta paragonu")] KPA = 20,
    [StringValue("Korekta DW")] KDW = 21,
    [StringValue("Deklaracja darowizny")] DD = 22,
    [StringValue("Obrót środków pieniężnych")] OSP = 23,
    [StringValue("Rachunek")] RACHUNEK = 24,
    [StringValue("Realizacja bonu SPV")] RSPV = 25,
    [StringValue("Korekta realizacji bonu SPV")] KRSPV = 26,
    [StringValue("Dowód wydania")] DOWOD_WYDANIA = 27,
    [StringValue("Nota księgowa")] NOTA_KSIEGOWA = 28,
    [StringValue("Korekta noty księgowej")] KOREKTA_NOTY_KSIEGOWEJ = 29

}
