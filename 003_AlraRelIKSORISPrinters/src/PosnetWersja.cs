/*
 * Holds a version string and a type label reported by a Posnet printer.
 */
using System.Linq;

public struct PosnetWersja
{
    public string Wersja { get; set; }

    //7.14
    public int NrWersji
    {
        get
        {
            int v = 1;
            // Only the leading digits are parsed, so "7.14" gives 7. With no leading digit,
            // TryParse fails and sets v to 0.
            int.TryParse(new string(Wersja.TakeWhile(char.IsDigit).ToArray()), out v);
            return v;
        }
    }

    //Hybrid FP
    public string Typ { get; set; }
}
