/*
 * Defines the parking-ticket status codes 1 to 8 and pairs each with a Polish display name in the
 * shared static Statusy list.
 */
using System.Collections.Generic;


namespace AlraRel.iKSORIS.Common.Parking
{
    /// <summary>
    /// Status biletu parkingowego
    /// </summary>
    public class BiletParkingowyStatus
    {
        /// <summary>
        /// Entries follow the code order 1 to 8. The list is public and static, so every caller
        /// shares it and any change to it is seen everywhere. It can use the constants declared
        /// below because they are compile-time constants.
        /// </summary>
        public static List<BiletParkingowyStatus> Statusy = new List<BiletParkingowyStatus>() { new BiletParkingowyStatus(){Id= STATUS_NOWY, Nazwa="Nowy"}, 
                                                                                        new BiletParkingowyStatus(){Id =STATUS_ZAMOWIONY, Nazwa="Zamówiony"}, 
                                                                                        new BiletParkingowyStatus(){Id =STATUS_SPRZEDANY, Nazwa="Sprzedany"},
                                                                                        new BiletParkingowyStatus(){Id =STATUS_W_TRAKCIE_PRZEJAZDU, Nazwa="W trakcie przejazdu"},
                                                                                        new BiletParkingowyStatus(){Id =STATUS_W_STREFIE, Nazwa="W strefie"},
                                                                                        new BiletParkingowyStatus(){Id =STATUS_W_TRAKCIE_ROZLICZANIA, Nazwa="W trakcie rozliczania"},
                                                                                        new BiletParkingowyStatus(){Id =STATUS_ZAKONCZONY, Nazwa="Zakończony"},
                                                                                        new BiletParkingowyStatus(){Id =STATUS_ANULOWANY, Nazwa="Anulowany"}
                                                                                      };

        /// <summary>
        /// The codes run without gaps from Nowy to Anulowany. A new code also needs its own entry
        /// in Statusy to get a name.
        /// </summary>
        public const int STATUS_NOWY = 1;
        public const int STATUS_ZAMOWIONY = 2;
        public const int STATUS_SPRZEDANY = 3;
        public const int STATUS_W_TRAKCIE_PRZEJAZDU = 4;
        public const int STATUS_W_STREFIE = 5;
        public const int STATUS_W_TRAKCIE_ROZLICZANIA = 6;
        public const int STATUS_ZAKONCZONY = 7;
        public const int STATUS_ANULOWANY = 8;

        public int Id
        {
            get;
            set;
        }

        public string Nazwa
        {
            get;
            set;
        }

     }
}
