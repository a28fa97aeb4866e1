/*
 * Restricts the inherited ticket sales report to documents with type id 27 or 21 and adds a
 * wz_status_realizacji filter. The constructor limits the dokument_typy choices to those same two
 * ids, so the query condition and the filter list must change together.
 */
using DevExpress.XtraPivotGrid;
using AlraRel.Tools.Common;
using AlraRel.DevExpressTools.Translations;
using AlraRel.iKSORIS.Common;
using AlraRel.iKSORIS.Common.Dokumenty;
using AlraRel.iKSORIS.Raporty.Filters;
using AlraRel.iKSORIS.Raporty.Filters.DataTypes;
using AlraRel.iKSORIS.Raporty.Filters.Implementations;
using AlraRel.iKSORIS.Raporty.Raporty.Wydruki.Base;
using AlraRel.iKSORIS.Raporty.Wykresy;
using System;
using System.Data;
using System.Linq;

namespace AlraRel.iKSORIS.Raporty.Raporty.Klasy.Wlasne.Sprzedaz
{
  public class WZBiletyWlasny : SprzedazBiletyWlasny
  {
    protected override void WherePart(DBQueryBuilder querybuilder, FilterData filtr)
    {
      // The base conditions are kept, and this type condition is appended after them.
      base.WherePart(querybuilder, filtr);
      querybuilder.AppendWhere("(" + "dok_idtypudokumentu  = " + 27 + " OR " + "dok_idtypudokumentu  = " + 21 + ")");
    }

    bool requireBilety(FilterData filter)
    {
      // True if any chosen grouping field has Kategoria "bilet".
      if (filter.DBParams.GetStringListToObject("pola_grupowania").Intersect(PoleGrupowania.DostepnePola.ToList().Where(pg => pg.Value.Kategoria == "bilet").Select(pg => pg.Key)).Count() > 0)
      {
        return true;
      }
      return false;
    }

    public WZBiletyWlasny()
    {
      AddStandardFilter("wz_status_realizacji");

      ((MultiSelectFilterSettings)_DostepneFiltry["dokument_typy"].Settings).Data = TypDokumentu.GetWszystkieTypy().Where(td => td.Id == 27 || td.Id == 21).Cast<BaseObject>().ToList();
    }
  }
}
