/*
 * Builds a BiletZbiorczyPozycja_3_4 that covers a set of places. The constructor reads the first
 * and last place ids, the miejsca_ids list and wartosc from a DataRow, then loads both Miejsce
 * objects by id. Sektor is taken from the first place, and Liczba is the number of ids. Opis
 * describes the line from those loaded objects, either as a row and place range or as a group name
 * with a count.
 */
using AlraRel.Tools.Common;
using System;
using System.Collections.Generic;
using System.Data;

namespace AlraRel.iKSORIS.Common.BiletyZbiorcze.Pozycje
{
    public class BiletZbiorczyPozycja_3_4 : BiletZbiorczyPozycja
    {
        public int IdMiejscaPoczatkowe { get; set; }
        public int IdMiejscaKoncowe { get; set; }

        public List<int> MiejscaIds { get; set; }
        public Sektor Sektor { get; set; }


        public Miejsce MiejscePoczatkowe { get; set; }
        public Miejsce MiejsceKoncowe { get; set; }

        public override string Opis
        {
            get
            {
                List<string> pozycjaStrOpis;
                // A positive IdWizualizacji picks the range form. For example, with sector A,
                // RzadText 5, MiejsceText 1 and 10 and ten ids, the join gives "A Rząd: 5 Miejsca:
                // 1 - 10 (Liczba: 10 )". Zero or negative falls back to the group name and count.
                if (MiejscePoczatkowe.IdWizualizacji > 0)
                {

                    pozycjaStrOpis = new List<string>();

                    if (Sektor.Id > 0)
                    {
                        pozycjaStrOpis.Add(Sektor.Nazwa);
                    }
                    pozycjaStrOpis.Add("Rząd: " + MiejscePoczatkowe.RzadText);
                    pozycjaStrOpis.Add("Miejsca:");
                    pozycjaStrOpis.Add(MiejscePoczatkowe.MiejsceText);
                    pozycjaStrOpis.Add("-");
                    pozycjaStrOpis.Add(MiejsceKoncowe.MiejsceText);
                    pozycjaStrOpis.Add("(Liczba:");
                    pozycjaStrOpis.Add(MiejscaIds.Count.ToString());
                    pozycjaStrOpis.Add(")");

                    return string.Join(" ", pozycjaStrOpis.ToArray());
                }
                else
                {
                    pozycjaStrOpis = new List<string>();
                    pozycjaStrOpis.Add(MiejscePoczatkowe.GrupaMiejsc.Nazwa);
                    pozycjaStrOpis.Add("Liczba: " + MiejscaIds.Count);

                    return string.Join(" ", pozycjaStrOpis.ToArray());
                }
            }
        }


        public BiletZbiorczyPozycja_3_4(DataRow row) : base(row)
        {
            IdMiejscaPoczatkowe = DBHelper.GetIntVal("miejsce_pierwsze", row);
            IdMiejscaKoncowe = DBHelper.GetIntVal("miejsce_ostatnie", row);
            MiejscaIds = new List<int>(DBHelper.GetIntArrayVal("miejsca_ids", row));
            Wartosc = DBHelper.GetDecimalVal("wartosc", row);
            // Sektor below is read from the first loaded Miejsce, so both lookups must run before
            // it.
            MiejscePoczatkowe = Miejsce.GetDataById(IdMiejscaPoczatkowe);
            MiejsceKoncowe = Miejsce.GetDataById(IdMiejscaKoncowe);
            Sektor = MiejscePoczatkowe.Sektor;
            // The count of listed ids is used rather than the distance between the first and last
            // ids, so Liczba matches the count shown in Opis.
            Liczba = MiejscaIds.Count;
        }
    }
}
