/*
 * Plain set of filter values for document lists; each date bound has an is... flag saying whether
 * that bound is used, and fKlient starts empty rather than null.
 */
using System;

namespace AlraRel.iKSORIS.Common
{
   public class DokumentyFilter
   {
      public DokumentyTypEnum fTyp;
      public string fKlient = string.Empty;
      public int fIdFormyPlatnosci;
      public string fNumer;
      public DateTime fDataWystawieniaOd;
      public bool isDataWystawieniaOd;
      public DateTime fDataWystawieniaDo;
      public bool isDataWystawieniaDo;
      public bool fTylkoMoje;
      public int idPracownika;
      public bool fTylkoNiezafiskalizowane;
      public int fZaplacone;
   }

}
