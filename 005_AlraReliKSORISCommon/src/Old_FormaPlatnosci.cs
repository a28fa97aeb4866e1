/*
 * Describes payment forms with an Id, a Nazwa and a TypPodstawowy flag, and serves them as lists
 * or as combo items. The full list comes from iDB.instance.FormyPlatnosciGetDS. It is read once
 * and then cached in the static wczytane. The basic list is a fixed set of five entries, built
 * anew in code on each call. Get always searches the full list.
 */
using AlraRel.Tools.Common;
using AlraRel.Tools.Forms;
using AlraRel.iKSORIS.Common.Database;
using System.Collections.Generic;
using System.Data;

namespace AlraRel.iKSORIS.Common
{
    public class Old_FormaPlatnosci
    {
        /// <summary>
        /// No member has the value 6. Values 1 to 5 match the ids of the fixed basic list.
        /// </summary>
        public enum PodstawoweEnum
        {
            WSZYSTKIE = 0,
            GOTOWKA = 1,
            KARTA = 2,
            PRZELEW = 3,
            ZAPLACONO_PRZELEWEM = 4,
            BEZPLATNE = 5,
            VOUCHER = 7
        }

        /// <summary>
        /// Only GetFormyPlatnosci sets this, and only once, so database changes made after the
        /// first load are not picked up.
        /// </summary>
        private static List<Old_FormaPlatnosci> wczytane;

        private int _Id;
        private string _Nazwa;
        private bool _TypPodstawowy;

        public int Id
        {
            get { return _Id; }
            set { _Id = value; }
        }

        public string Nazwa
        {
            get { return _Nazwa; }
            set { _Nazwa = value; }
        }

        public bool TypPodstawowy
        {
            get { return _TypPodstawowy; }
            set { _TypPodstawowy = value; }
        }


        public Old_FormaPlatnosci()
        {

        }

        public Old_FormaPlatnosci(int id, string nazwa, bool typPodstawowy)
            : this()
        {
            Id = id;
            Nazwa = nazwa;
            TypPodstawowy = typPodstawowy;
        }

        /// <summary>
        /// Searches the full list, so the first call triggers the database load. Returns null when
        /// no id matches.
        /// </summary>
        public static Old_FormaPlatnosci Get(int id)
        {
            foreach (Old_FormaPlatnosci fp in GetFormyPlatnosci(false))
            {
                if (fp.Id == id)
                {
                    return fp;
                }
            }
            return null;
        }

        /// <summary>
        /// Pobiera liste combo
        /// </summary>
        /// <param name="podstawowe">true - zawiera tylko typ podstawowe, false -  wszystkie</param>
        /// <returns>Lista ComboBoxItem</returns>
        public static List<ComboBoxItem> GetComboBoxList(bool podstawowe)
        {
            List<ComboBoxItem> combos = new List<ComboBoxItem>();
            foreach (Old_FormaPlatnosci fp in GetFormyPlatnosci(podstawowe))
            {
                // The name is passed both as the display text and as the third argument.
                combos.Add(new ComboBoxItem(fp.Nazwa, fp.Id, fp.Nazwa));
            }
            return combos;
        }

        public static List<Old_FormaPlatnosci> GetFormyPlatnosci(bool podstawowe)
        {
            if (podstawowe)
            {
                return GetFormyPodstawowe();
            }
            else
            {
                if (wczytane == null)
                {
                    List<Old_FormaPlatnosci> lista = new List<Old_FormaPlatnosci>();
                    DataSet ds = (DataSet)iDB.instance.FormyPlatnosciGetDS().Result;
                    // Expects the FormyPlatnosci table to exist. The direct casts throw if dof_id
                    // or dof_nazwa is DBNull or of another type.
                    foreach (DataRow row in ds.Tables["FormyPlatnosci"].Rows)
                    {
                        Old_FormaPlatnosci fp = new Old_FormaPlatnosci();
                        fp.Id = (int)row["dof_id"];
                        fp.Nazwa = (string)row["dof_nazwa"];
                        // Only ids 1 to 5 count as basic: id 5 gives true, while id 7 (VOUCHER) or
                        // id 0 gives false.
                        fp.TypPodstawowy = (fp.Id > 0 && fp.Id<6)? true : false;
                        lista.Add(fp);
                    }

                    wczytane = lista;
                    return lista;
                }
                else
                {
                    return wczytane;
                }
            }
        }

        private static List<Old_FormaPlatnosci> GetFormyPodstawowe()
        {
            // A new list on every call, so callers can change it freely; WSZYSTKIE and VOUCHER are
            // not in it.
            return new List<Old_FormaPlatnosci>{ new Old_FormaPlatnosci(1, "Gotówka", true),
                                                                        new Old_FormaPlatnosci(2, "Karta", true),
                                                                        new Old_FormaPlatnosci(3, "Przelew", true),
                                                                        new Old_FormaPlatnosci(4, "Zapłacono przelewem", true),
                                                                        new Old_FormaPlatnosci(5, "Bezpłatne", true)};
        }
    }
}
