/*
 * Holds the type of a client card category, read from kkk_typ. Id defaults to 1 when the row has
 * no such column.
 */
using AlraRel.Tools.Common;
using AlraRel.Tools.Structures;
using System;

namespace AlraRel.iKSORIS.Common.KartyKlienta.Kategoria
{
    public class KategoriaKartyKlienta_Typ
    {
        public int Id { get; set; }
        public string Nazwa
        {
            get
            {
                // Nazwa is the string value of the matching KartaKlientaTyp member. When Id
                // matches no member, it is the number as text.
                if (Enum.IsDefined(typeof(KartaKlientaTyp), Id) == true)
                    return StringEnum.GetStringValue((KartaKlientaTyp)Id);
                else
                    return Id.ToString();
            }
        }

        public KategoriaKartyKlienta_Typ(System.Data.DataRow row)
        {
            if (DBHelper.ConstainsColumn("kkk_typ", row) == true)
                Id = DBHelper.GetIntVal("kkk_typ", row);
            else
                Id = 1;
        }
    }
}
