/*
 * Eleven codes from 0 to 12, each with a StringValue attribute giving its display text; 7 and 9
 * have no member. It is declared in the global namespace, so no using directive is needed.
 */
using AlraRel.Tools.Structures;

public enum DokumentyFormaPlatnosciEnum
{
    [StringValue("Wszystkie")] WSZYSTKIE = 0,
    [StringValue("Gotówka")] GOTOWKA = 1,
    [StringValue("Karta")] KARTA = 2,
    [StringValue("Przelew")] PRZELEW = 3,
    [StringValue("Zapłacono przelewem")] ZAPLACONO_PRZELEWEM = 4,
    [StringValue("Bezpłatne")] BEZPLATNE = 5,
    [StringValue("Przedpłata")] PRZEDPLATA = 6,
    [StringValue("Dokument magazynowy")] DOKUMENT_MAGAZYNOWY = 8,
    [StringValue("Kredyt")] KREDYT = 10,
    [StringValue("Karta przedpłacona")] KARTA_PRZEDPLACONA = 11,
    [StringValue("Karta SPV")] KARTA_SPV = 12
}
