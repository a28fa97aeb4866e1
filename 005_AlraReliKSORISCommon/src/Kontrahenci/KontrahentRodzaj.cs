/*
 * Lazily builds, on first read of Lista, a shared static list of contractor kinds (0 Nieokreślony,
 * 1 Osoba fizyczna, 2 Podmiot), the same ids as the rodzaj blocks of KontrahentFormTool's built-in
 * layout.
 */
using System.Collections.Generic;

namespace AlraRel.iKSORIS.Common.Kontrahenci
{
  public class KontrahentRodzaj
  {
    public static List<KontrahentRodzaj> _Lista = null;
    public static List<KontrahentRodzaj> Lista
    {
      get
      {
        if (_Lista == null)
        {
          _Lista = new List<KontrahentRodzaj>();
          _Lista.Add(new KontrahentRodzaj() { Id = 0, Nazwa = "Nieokreślony" });
          _Lista.Add(new KontrahentRodzaj() { Id = 1, Nazwa = "Osoba fizyczna" });
          _Lista.Add(new KontrahentRodzaj() { Id = 2, Nazwa = "Podmiot" });
        }
        return _Lista;
      }
    }

    public int Id { get; set; }
    public string Nazwa { get; set; }
  }
}
