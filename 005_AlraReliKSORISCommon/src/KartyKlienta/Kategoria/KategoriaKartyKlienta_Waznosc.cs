/*
 * Holds the validity setting of a client card category, read from kkk_waznosc. Id defaults to 1
 * when the row has no such column.
 */
using AlraRel.Tools.Common;
using AlraRel.Tools.Structures;
using System;

namespace AlraRel.iKSORIS.Common.KartyKlienta.Kategoria
{
    public class KategoriaKartyKlienta_Waznosc
    {
        public int Id { get; set; }
        public string Nazwa
        {
            get
            {
                // Nazwa is the string value of the matching KartaKlientaWaznosc member. When Id
                // matches no member, it is the number as text.
                if (Enum.IsDefined(typeof(KartaKlientaWaznosc), Id) == true)
                    return StringEnum.GetStringValue((KartaKlientaWaznosc)Id);
                else
                    return Id.ToString();
            }
        }

        public KategoriaKartyKlienta_Waznosc(System.Data.DataRow row)
        {
            if (DBHelper.ConstainsColumn("kkk_waznosc", row) == true)
                Id = DBHelper.GetIntVal("kkk_waznosc", row);
            else
                Id = 1;
        }
    }
}
