/*
 * Contract for a service with a Name, a partner id, contact data and a Komunikat text. It also
 * provides a session, an availability id and TestPolaczenia. For a term, it blocks numbered places
 * one call at a time and unnumbered ones as a list. It can check voucher codes, clear the basket,
 * and realise it with buyer details, three consent flags and places with their voucher codes. Only
 * voucherSprawdzAsync and koszykRealizujAsync return tasks; the rest complete synchronously.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

namespace AlraRel.iKSORIS.Common.PIU.BenefitKasa
{
    public interface IPiuKasaService
    {
        string Name { get; }
        int IdPartnera { get; set; }
        string DaneKontaktowe { get; set; }
        string Komunikat { get; set; }

        string getSesion();
        int getIdDostepnosci();
        bool TestPolaczenia();

        void miejsceNumerowaneZablokujDlaTerminu(int idTerminu, int idWizualizacji, int idMiejsca, int idGrupy, int idPozycjiCennika, int ilosc);
        Wynik miejsceNienumerowaneZablokujDlaTerminu(int idTerminu, List<MiejsceNienumerowane> miejsca);
        Task<WynikData> voucherSprawdzAsync(int idTerminu, List<KodVoucher> kody);
        Wynik wyczyscKoszyk();
        Task<WynikRealizuj> koszykRealizujAsync(
            string uzytkownikImie,
            string uzytkownikNazwisko,
            string uzytkownikEmail,
            string uzytkownikTelefon,
            bool uzytkownikZgoda1,
            bool uzytkownikZgoda2,
            bool uzytkownikZgoda3,
            List<MiejsceZKodamiVoucherow> miejsca);
    }
}
