/*
 * Holds sale rows bound for the database and turns lists of them into single text values. Each row
 * class writes itself as a parenthesised, comma-separated tuple. Each collection wraps those
 * tuples in double quotes and joins them inside braces, the PostgreSQL array-literal form, so a
 * whole list goes to the database as one argument. SprzedazTerminBiletyCollection can also be
 * filled from four ids and sorted before it is rendered.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

using AlraRel.iKSORIS.Common;
using AlraRel.Tools.Common;

namespace AlraRel.iKSORIS.Common.Database.DataTypes
{
    /// <summary>
    /// Utworzona na potrzeby Ses.TerminyWybierzDlaPunktuSprzedazyGet
    /// IdTerminu,IdBiletu,IdMiejsca,IdPozycjiCennika
    /// </summary>
    public class SprzedazTerminBilet
    {
        public int IdTerminu;
        public int IdBiletu;
        public int IdMiejsca;
        public int IdPozycjiCennika;

        public int IdVouchera;
        public int IdRabatu;
        public int IdKartyRabatowej;
        public int IdKoduRabatowego;
        public int IdUczestnika;

        public bool KartaSPV;

        /// <summary>
        /// Zwraca w formie (IdTerminu, IdBiletu, IdMiejsca, IdPozycjiCennika, IdVouchera, IdRabatu, IdKoduRabatowego, IdKartyRabatowej, IdUczestnika, KartaSPV)
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            // The tuple is positional, and the slot order comes from this concatenation, not from
            // the order the fields are declared in: IdKoduRabatowego is written before
            // IdKartyRabatowej. The first four ids are written as plain numbers, while the other
            // ids and KartaSPV go through DBHelper conversions. So ids 10,20,30,40 start the text
            // as (10,20,30,40, followed by the converted values.
            return "(" + IdTerminu.ToString() + "," + IdBiletu.ToString() + "," + IdMiejsca.ToString() + "," + IdPozycjiCennika.ToString() + "," +
                       DBHelper.ParseIntToDB(IdVouchera) + "," + DBHelper.ParseIntToDB(IdRabatu) + "," + DBHelper.ParseIntToDB(IdKoduRabatowego) + "," + DBHelper.ParseIntToDB(IdKartyRabatowej) + "," + DBHelper.ParseIntToDB(IdUczestnika) + "," +
                       DBHelper.ParseBoolToDB(KartaSPV) + ")";
        }
    }

    /// <summary>
    /// Kolekcja obiektów SprzedazTerminBilet
    /// </summary>
    public class SprzedazTerminBiletyCollection : List<SprzedazTerminBilet>
    {
        /// <summary>
        /// Fills only the four leading ids; the other ids stay 0 and KartaSPV stays false. The
        /// inner call resolves to List.Add because it passes a SprzedazTerminBilet.
        /// </summary>
        public void Add(int IdTerminu, int IdBiletu, int IdMiejsca, int IdPozycjiCennika)
        {
            SprzedazTerminBilet sprz = new SprzedazTerminBilet();
            sprz.IdTerminu = IdTerminu;
            sprz.IdBiletu = IdBiletu;
            sprz.IdMiejsca = IdMiejsca;
            sprz.IdPozycjiCennika = IdPozycjiCennika;
            this.Add(sprz);
        }

        /// <summary>
        /// Hides List.Sort() and sorts in place, with larger IdTerminu first, e.g. term 9 before
        /// term 4. Within one term, a row with IdBiletu 0 comes before a row with a positive
        /// IdBiletu. Two positive IdBiletu values order ascending; otherwise rows order by
        /// IdMiejsca, then IdPozycjiCennika, both ascending.
        /// </summary>
        public void Sort()
        {
            this.Sort((b1, b2) =>
            {
                if (b1.IdTerminu == b2.IdTerminu)
                {
                    if (b1.IdBiletu > 0 && b2.IdBiletu == 0) return 1;
                    else if (b1.IdBiletu == 0 && b2.IdBiletu > 0) return -1;
                    else if (b1.IdBiletu <= 0 || b2.IdBiletu <= 0)
                    {
                        if (b1.IdMiejsca == b2.IdMiejsca)
                        {
                            return b1.IdPozycjiCennika.CompareTo(b2.IdPozycjiCennika);
                        }
                        else
                        {
                            return b1.IdMiejsca.CompareTo(b2.IdMiejsca);
                        }
                    }
                    else
                    {
                        return b1.IdBiletu.CompareTo(b2.IdBiletu);
                    }
                }
                else if (b1.IdTerminu > b2.IdTerminu)
                {
                    return -1;
                }
                else
                {
                    return 1;
                }
            });
        }

        /// <summary>
        /// Each tuple is put in double quotes and the quoted tuples are joined with commas inside
        /// braces, so two rows give {"(1,...)","(2,...)"} and an empty collection gives {}.
        /// </summary>
        public string ToDatabaseString()
        {
            List<string> parametryProcedury = new List<string>();

            foreach (SprzedazTerminBilet b in this)
            {
                parametryProcedury.Add("\"" + b.ToString() + "\"");
            }

            StringBuilder sb = new StringBuilder();
            sb.Append("{");
            sb.Append(String.Join(",", parametryProcedury.ToArray()));
            sb.Append("}");

            return sb.ToString();
        }
    }

    public class SprzedazTerminRezerwacja
    {
        public int IdTerminu;
        public int IdRezerwacji;
        public int ZwalniajNiewykorzystaneBilety;

        /// <summary>
        /// Zwraca w formie (IdTerminu, IdRezerwacji, ZwalniajNiewykorzystaneBilety)
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            // ZwalniajNiewykorzystaneBilety is written as its integer value, so the tuple holds
            // three plain numbers, e.g. (5,12,1).
            return "(" + IdTerminu.ToString() + "," + IdRezerwacji.ToString() + "," + ZwalniajNiewykorzystaneBilety.ToString() + ")";
        }
    }

    /// <summary>
    /// Kolekcja obiektów SprzedazRezerwacja
    /// </summary>
    public class SprzedazTerminRezerwacjeCollection : List<SprzedazTerminRezerwacja>
    {
        /// <summary>
        /// Quotes and wraps reservation tuples the same way
        /// SprzedazTerminBiletyCollection.ToDatabaseString does; an empty list yields {}.
        /// </summary>
        public string ToDatabaseString()
        {
            List<string> parametryProcedury = new List<string>();

            foreach (SprzedazTerminRezerwacja b in this)
            {
                parametryProcedury.Add("\"" + b.ToString() + "\"");
            }

            StringBuilder sb = new StringBuilder();
            sb.Append("{");
            sb.Append(String.Join(",", parametryProcedury.ToArray()));
            sb.Append("}");

            return sb.ToString();
        }
    }
}
