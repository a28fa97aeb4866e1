/*
 * Turns the extra fields configured for a given kartoteka into SQL fragments. The fragments read a
 * JSON column whose name the caller passes in, using the PostgreSQL -> and ->> operators. Each
 * field name goes through escapeSql before it is spliced between single quotes. TEXT, STRING and
 * HTML fields become search expressions. Every field except FILE is considered as a grouping
 * option, with a select expression that depends on its type.
 */
using AlraRel.iKSORIS.Common;
using AlraRel.iKSORIS.Common.PolaDodatkowe;
using AlraRel.iKSORIS.Raporty.Filters.DataTypes;
using System;
using System.Collections.Generic;
using System.Linq;

namespace AlraRel.iKSORIS.Raporty.Filters.Helpers
{
    internal class PolaDodatkoweHelper
    {
        /// <summary>
        /// Doubles single quotes so a name can sit inside a quoted SQL literal, e.g. a'b becomes
        /// a''b; null is returned unchanged.
        /// </summary>
        private static String escapeSql(String value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        public static List<SearchField> generateTextSearchFields(String field_pola_name, KARTOTEKA_ENUM kartoteka)
        {
            List<SearchField> tmp = new List<SearchField>();
            foreach(PoleDodatkowe pd in PoleDodatkowe.getPolaDlaKartoteki(kartoteka).Where(p => p.Typ == "TEXT" || p.Typ == "STRING" || p.Typ == "HTML"))
            {
                // column->'name' takes the field's nested JSON object and ->>'pl' reads its 'pl'
                // key as text.
                tmp.Add(new SearchField() { DisplayName = pd.Etykieta, FieldName = field_pola_name + "->'" + escapeSql(pd.Nazwa) + "'->>'pl'" });
            }
            return tmp;
        }

        public static List<PoleGrupowania> generatePolaGrupowania(String kategoria, String field_pola_name, KARTOTEKA_ENUM kartoteka)
        {
            // With empty subcategory and label, Pole is built from the field name and PoleNazwa is
            // the bare field label.
            return generatePolaGrupowania(kategoria, String.Empty, String.Empty, field_pola_name, kartoteka);
        }

        public static List<PoleGrupowania> generatePolaGrupowania(String kategoria, String podkaregoria, String podkategoriaEtykieta, String field_pola_name, KARTOTEKA_ENUM kartoteka)
        {
            List<PoleGrupowania> tmp = new List<PoleGrupowania>();
            foreach (PoleDodatkowe pd in PoleDodatkowe.getPolaDlaKartoteki(kartoteka).Where(p => p.Typ != "FILE"))
            {
                // Pole joins category and field name with underscores; when a subcategory is given
                // it uses the field Id instead of the name, and a subcategory label prefixes the
                // display name.
                PoleGrupowania pg = new PoleGrupowania()
                {
                    Kategoria = kategoria,
                    Pole = (String.IsNullOrEmpty(podkaregoria)) ? kategoria + "_" + pd.Nazwa : kategoria + "_" + podkaregoria + "_" + pd.Id,
                    PoleNazwa = (String.IsNullOrEmpty(podkategoriaEtykieta)) ? pd.Etykieta : podkategoriaEtykieta + " " + pd.Etykieta
                };
                String nazwa = escapeSql(pd.Nazwa);
                switch (pd.Typ)
                {
                    case "TEXT":
                    case "STRING":
                    case "HTML":
                        // COALESCE turns a missing key into '' rather than NULL.
                        pg.SQLSelect = "COALESCE(" + field_pola_name + "->'" + nazwa + "'->>'pl','')";
                        break;
                    case "DATETIME":
                        // DATETIME, DECIMAL and INT are read as raw text with ->>, with no nested
                        // 'pl' key.
                        pg.SQLSelect = "COALESCE(" + field_pola_name + "->>'" + nazwa + "','')";
                        break;
                    case "BOOL":
                        // A stored value equal to 'true' shows as TAK, and anything else, a
                        // missing key included, shows as NIE.
                        pg.SQLSelect = "COALESCE(CASE WHEN " + field_pola_name + "->>'" + nazwa + "' = 'true' THEN 'TAK' ELSE 'NIE' END,'')";
                        break;
                    case "DECIMAL":
                        pg.SQLSelect = "COALESCE(" + field_pola_name + "->>'" + nazwa + "','')";
                        break;
                    case "INT":
                        pg.SQLSelect = "COALESCE(" + field_pola_name + "->>'" + nazwa + "','')";
                        break;
                    // Other types get no SQLSelect here.
                    default:
                        break;
                }

                if (pg.SQLSelectValue != null && pg.SQLSelectValue.Length > 0)
                {
                    tmp.Add(pg);
                }
            }
            return tmp;
        }
    }
}
