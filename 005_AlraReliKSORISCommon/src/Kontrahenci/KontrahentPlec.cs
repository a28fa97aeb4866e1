/*
 * Lazily builds, on first read of Lista, a shared static list of two sexes, id 1 Mężczyzna and id
 * 2 Kobieta, also reachable through the public _Lista field.
 */
using System.Collections.Generic;

namespace AlraRel.iKSORIS.Common.Kontrahenci
{
  public class KontrahentPlec
  {
    public static List<KontrahentPlec> _Lista = null;
    public static List<KontrahentPlec> Lista
    {
      get
      {
        if (_Lista == null)
        {
          _Lista = new List<KontrahentPlec>();
          _Lista.Add(new KontrahentPlec() { Id = 1, Nazwa = "Mężczyzna" });
          _Lista.Add(new KontrahentPlec() { Id = 2, Nazwa = "Kobieta" });
        }
        return _Lista;
      }
    }

    public int Id { get; set; }
    public string Nazwa { get; set; }
  }
}
