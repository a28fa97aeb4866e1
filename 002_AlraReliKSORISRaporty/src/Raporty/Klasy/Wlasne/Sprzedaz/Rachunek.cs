/*
 * Keeps the inherited sales report but accepts only documents of type id 24 whose dok_anulowany is
 * not true, adds the cykl_rachunek grouping category, and replaces the document-type filters with
 * a price-list text search. FromPart keeps the base joins and appends LEFT JOINs from document to
 * cycle, ticket and price-list position.
 */
using AlraRel.Tools.Common;
using AlraRel.iKSORIS.Raporty.Filters;
using System.Collections.Generic;

namespace AlraRel.iKSORIS.Raporty.Raporty.Klasy.Wlasne.Sprzedaz
{
  public class Rachunek : SprzedazCalkowitaWlasny
  {
    public override List<string> getKategorieGrupowania()
    {
      List<string> retList = base.getKategorieGrupowania();
      retList.Add("cykl_rachunek");
      return retList;
    }

    public Rachunek()
    {
      _DostepneFiltry.Remove("dokument_typy");
      _DostepneFiltry.Remove("dokument_podtypy");
      AddStandardFilter("cykl_pozycjacennika_text_search");
    }

    /// <summary>
    /// The base WherePart is not called, so these two conditions are the only ones this step adds.
    /// A NULL dok_anulowany is treated as FALSE, so the document is kept.
    /// </summary>
    protected override void WherePart(DBQueryBuilder querybuilder, FilterData filtr)
    {
      querybuilder.AppendWhere("COALESCE(dok_anulowany,FALSE) = FALSE");
      querybuilder.AppendWhere("(" + "dok_idtypudokumentu  = " + 24 + ")");
    }

    protected override void FromPart(DBQueryBuilder querybuilder, FilterData filtr)
    {
      base.FromPart(querybuilder, filtr);
      // Each join reads a column brought in by the join before it, so the order must stay as
      // written. The joins are LEFT, so a document without a cycle still appears, with NULL cycle,
      // ticket and price-list columns.
      querybuilder.AppendJoin("LEFT JOIN t_cykle ON dok_idcyklu = cyk_id");
      querybuilder.AppendJoin("LEFT JOIN t_bilety ON cyk_idbiletu = bil_id");
      querybuilder.AppendJoin(@"LEFT JOIN (SELECT cpo_id as cykl_pozycjacennika_cpo_id, cpo_nazwa as cykl_pozycjacennika_cpo_nazwa, cpo_nazwanadokumencie as cykl_pozycjacennika_cpo_nazwanadokumencie, cpo_poladodatkowe as cykl_pozycjacennika_cpo_poladodatkowe FROM t_cennikipozycje ) cykl_pozycjacennika ON bil_idpozycjicennika = cykl_pozycjacennika.cykl_pozycjacennika_cpo_id ");
    }
  }
}
