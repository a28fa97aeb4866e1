/*
 * Builds the operation of a client card history entry from a row. On database version 67.4 or
 * later it reads the kko_ columns; on older versions it derives the operation from kkh_operacja.
 */
using AlraRel.Tools.Common;
using AlraRel.Tools.Structures;
using AlraRel.iKSORIS.Common.Database;
using System;

namespace AlraRel.iKSORIS.Common.KartyKlienta.Historia
{
    public class KartaKlientaHistoria_Operacja : BaseObject
    {
        public KartaKlientaHistoria_Operacja(System.Data.DataRow row)
        {
            if (WersjaBazy.CheckMinimumVersion(67, 4) == true)
            {
                Id = DBHelper.GetIntVal("kko_id", row);
                Nazwa = DBHelper.GetStringVal("kko_nazwa", row);
            }
            else
            {
                if (DBHelper.ConstainsColumn("kkh_operacja", row) == true)
                    Id = DBHelper.GetIntVal("kkh_operacja", row);

                // When kkh_operacja is absent, Id is not set here. An Id with no
                // KartaKlientaHistoriaOperacja member gives an empty Nazwa.
                if (Enum.IsDefined(typeof(KartaKlientaHistoriaOperacja), Id) == true)
                    Nazwa = StringEnum.GetStringValue((KartaKlientaHistoriaOperacja)Id);
                else
                    Nazwa = "";
            }
        }
    }
}
