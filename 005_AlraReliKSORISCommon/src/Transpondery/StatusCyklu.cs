/*
 * Lists the six states of a cycle, each with a Display attribute whose Name holds a readable
 * label. Numbering starts at 1, so a default zero value matches no member.
 */
using System.ComponentModel.DataAnnotations;
namespace AlraRel.iKSORIS.Common.Transpondery
{
    public enum StatusCyklu
    {
        [Display(Name = "Nieaktywny")]
        Nieaktywny = 1,
        [Display(Name = "Aktywny")]
        Aktywny = 2,
        [Display(Name = "Rozliczony")]
        Rozliczony = 3,
        [Display(Name = "Zamknięty")]
        Zamkniety = 4,
        [Display(Name = "Zamknięty automatycznie")]
        ZamknietyAutomatycznie = 5,
        [Display(Name = "W trakcie rozliczania")]
        WTrakcieRozliczania = 6
    }
}
