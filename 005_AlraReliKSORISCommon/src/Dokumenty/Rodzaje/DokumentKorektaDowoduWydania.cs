using AlraRel.iKSORIS.Common.Dokumenty;
using AlraRel.iKSORIS.Common.Exceptions;
using System;
using System.Data;
using System.Linq;

namespace AlraRel.iKSORIS.Common.Dokumenty.Rodzaje
{
    /// <summary>
    /// Correction of a delivery note. Its cumulative totals walk back through the chain of earlier
    /// corrections until they reach the document of type 10.
    /// </summary>
    public class DokumentKorektaDowoduWydania : Dokument
    {
        public DokumentKorektaDowoduWydania(DataRow row) : base(row)
        {
        }

        DokumentDowodWydania _KorygowanyDowodWydania = null;
        public DokumentDowodWydania KorygowanyDowodWydania
        {
            get
            {
                // Loaded once and cached. If GetDataById returns null, the else branch
                // dereferences it while building the message.
                if (_KorygowanyDowodWydania == null)
                {
                    // The corrected delivery note is taken from IdOstatniegoDokumentuSprzedazy,
                    // not from IdDokumentyPoprzednie.
                    Dokument paragon = Dokument.GetDataById(IdOstatniegoDokumentuSprzedazy);
                    if (paragon is DokumentDowodWydania)
                    {
                        _KorygowanyDowodWydania = paragon as DokumentDowodWydania;
                    }
                    else
                    {
                        throw new iKsorisException("Niepoprawny typ dokumentu jako podstawa korekty Dowodu Wydania", String.Format("GetFakturaOryginalna() : Id korekty:{0}, Id ojca:{1}, Id typu:{2}", Id, IdOstatniegoDokumentuSprzedazy, paragon.IdTypuDokumentu));
                    }
                }
                return _KorygowanyDowodWydania;
            }
            set { _KorygowanyDowodWydania = value; }
        }

        private Dokument _DokumentPoprzedni = null;
        public Dokument DokumentPoprzedni
        {
            get
            {
                // Only a single predecessor is loaded. With zero or several ids this stays null,
                // and the cumulative totals below would then throw.
                if (_DokumentPoprzedni == null && IdDokumentyPoprzednie.Length == 1)
                {
                    _DokumentPoprzedni = Dokument.GetDataById(IdDokumentyPoprzednie[0]);
                }
                return _DokumentPoprzedni;
            }
            set { _DokumentPoprzedni = value; }
        }

        /// <summary>
        /// Wartosc brutto z korekt i korekt korygowanych do wartosci brutto pierwotnego dokumentu
        /// Czyli jesli ten dokument jest korekta to zwraca wartoscBrutto tej korekty + wartosc brutto korekty od ktorej ten dokument jest korekta
        /// </summary>
        public decimal KorektaWartoscBrutto
        {
            get
            {
                // Recursion ends at type 10. Any other predecessor type that is not a
                // DokumentKorektaDowoduWydania makes the cast throw. Example: original 100.00,
                // then corrections of -20.00 and -5.00, gives 75.00.
                if (DokumentPoprzedni.IdTypuDokumentu == 10)
                    return DokumentPoprzedni.WartoscBrutto + WartoscBrutto;
                else
                    return ((DokumentKorektaDowoduWydania)DokumentPoprzedni).KorektaWartoscBrutto + WartoscBrutto;
            }
        }

        /// <summary>
        /// Wartosc netto z korekt i korekt korygowanych do wartosci netto pierwotnego dokumentu
        /// Czyli jesli ten dokument jest korekta to zwraca wartoscNetto tej korekty + wartosc netto korekty od ktorej ten dokument jest korekta
        /// </summary>
        public decimal KorektaWartoscNetto
        {
            get
            {
                if (DokumentPoprzedni.IdTypuDokumentu == 10)
                    return DokumentPoprzedni.WartoscNetto + WartoscNetto;
                else
                    return ((DokumentKorektaDowoduWydania)DokumentPoprzedni).KorektaWartoscNetto + WartoscNetto;
            }
        }

        /// <summary>
        /// Wartosc vat z korekt i korekt korygowanych do wartosci vat pierwotnego dokumentu
        /// Czyli jesli ten dokument jest korekta to zwraca wartoscVat tej korekty + wartoscVat korekty od ktorej ten dokument jest korekta
        /// </summary>
        public decimal KorektaWartoscVat
        {
            get
            {
                if (DokumentPoprzedni.IdTypuDokumentu == 10)
                    return DokumentPoprzedni.WartoscVat + WartoscVat;
                else
                    return ((DokumentKorektaDowoduWydania)DokumentPoprzedni).KorektaWartoscVat + WartoscVat;
            }
        }

        /// <summary>
        /// Per-rate summary read from the database for this correction, cached after the first
        /// read.
        /// </summary>
        private System.ComponentModel.BindingList<DokumentStawkaVatKwota> _KorektaStawkiVatPodsumowanie = null;
        public System.ComponentModel.BindingList<DokumentStawkaVatKwota> KorektaStawkiVatPodsumowanie
        {
            get
            {
                if (_KorektaStawkiVatPodsumowanie == null)
                {
                    _KorektaStawkiVatPodsumowanie = DokumentStawkaVatKwota.GetDataForKorekta(Id);
                }

                return _KorektaStawkiVatPodsumowanie;
            }
        }

        public System.ComponentModel.BindingList<DokumentStawkaVatKwota> KorektaStawkiVatPodsumowanieSumowanie
        {
            get
            {
                // Each line value is rounded to 2 places (0.005 becomes 0.01) before summing per
                // VAT rate, so the totals match the printed lines. It is rebuilt on every get.
                return new System.ComponentModel.BindingList<DokumentStawkaVatKwota>(PozycjeDokumentu.GroupBy(p => p.StawkaVAT).Select(g => new DokumentStawkaVatKwota(g.Key, g.Sum(p => Math.Round(p.WartoscBrutto, 2, MidpointRounding.AwayFromZero)), g.Sum(p => Math.Round(p.WartoscNetto, 2, MidpointRounding.AwayFromZero)), g.Sum(p => Math.Round(p.WartoscVat, 2, MidpointRounding.AwayFromZero)), g.Sum(p => Math.Round(p.AktWartoscBrutto, 2, MidpointRounding.AwayFromZero)), g.Sum(p => Math.Round(p.AktWartoscNetto, 2, MidpointRounding.AwayFromZero)), g.Sum(p => Math.Round(p.AktWartoscVat, 2, MidpointRounding.AwayFromZero)))).ToList());
            }
        }
    }
}
