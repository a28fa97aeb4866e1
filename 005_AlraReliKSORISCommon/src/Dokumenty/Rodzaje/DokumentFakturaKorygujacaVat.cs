using AlraRel.iKSORIS.Common.Dokumenty;
using AlraRel.iKSORIS.Common.Exceptions;
using System;
using System.Data;
using System.Linq;

namespace AlraRel.iKSORIS.Common.Dokumenty.Rodzaje
{
    /// <summary>
    /// VAT correction invoice. Its cumulative totals follow the correction chain back to the state
    /// VAT sales invoice.
    /// </summary>
    public class DokumentFakturaKorygujacaVat : Dokument
    {
        public DokumentFakturaKorygujacaVat(DataRow row) : base(row)
        {
        }

        #region FakturaOryginalna
        DokumentFakturaVat _FakturaOryginalna = null;
        public DokumentFakturaVat FakturaOryginalna
        {
            get
            {
                // Loaded once. Any other base type throws, and a null lookup result fails while
                // the message is being built.
                if (_FakturaOryginalna == null)
                {
                    // The original invoice comes from IdOstatniegoDokumentuSprzedazy, independent
                    // of DokumentPoprzedni.
                    Dokument faktura = Dokument.GetDataById(IdOstatniegoDokumentuSprzedazy);
                    if (faktura is DokumentFakturaVat)
                    {
                        _FakturaOryginalna = faktura as DokumentFakturaVat;
                    }
                    else
                    {
                        throw new iKsorisException("Niepoprawny typ dokumentu jako podstawa korekty faktury", String.Format("GetFakturaOryginalna() : Id korekty:{0}, Id ojca:{1}, Id typu:{2}", this.Id, this.IdOstatniegoDokumentuSprzedazy, faktura.IdTypuDokumentu));
                    }
                }
                return _FakturaOryginalna;
            }
            set { _FakturaOryginalna = value; }
        }
        #endregion

        private Dokument _DokumentPoprzedni = null;
        public Dokument DokumentPoprzedni
        {
            get
            {
                // Filled only when exactly one predecessor id exists. Otherwise it is null and the
                // totals throw.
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
                // Ends the recursion at PanstwowaFakturaSprzedazyVat. Otherwise the predecessor
                // must be a correction invoice. Example: 123.00, then -23.00, then +10.00, gives
                // 110.00.
                if (DokumentPoprzedni.IdTypuDokumentu == (int)DokumentyTypEnum.FAKTURA_VAT)
                    return DokumentPoprzedni.WartoscBrutto + WartoscBrutto;
                else
                    return ((DokumentFakturaKorygujacaVat)DokumentPoprzedni).KorektaWartoscBrutto + WartoscBrutto;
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
                if (DokumentPoprzedni.IdTypuDokumentu == (int)DokumentyTypEnum.FAKTURA_VAT)
                    return DokumentPoprzedni.WartoscNetto + WartoscNetto;
                else
                    return ((DokumentFakturaKorygujacaVat)DokumentPoprzedni).KorektaWartoscNetto + WartoscNetto;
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
                if (DokumentPoprzedni.IdTypuDokumentu == (int)DokumentyTypEnum.FAKTURA_VAT)
                    return DokumentPoprzedni.WartoscVat + WartoscVat;
                else
                    return ((DokumentFakturaKorygujacaVat)DokumentPoprzedni).KorektaWartoscVat + WartoscVat;
            }
        }

        /// <summary>
        /// Per-rate summary from the database for this correction, cached.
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
                // Per-rate totals over the lines, each rounded to 2 places before summing. Built
                // fresh on each access.
                return new System.ComponentModel.BindingList<DokumentStawkaVatKwota>(PozycjeDokumentu.GroupBy(p => p.StawkaVAT).Select(g => new DokumentStawkaVatKwota(g.Key, g.Sum(p => Math.Round(p.WartoscBrutto, 2, MidpointRounding.AwayFromZero)), g.Sum(p => Math.Round(p.WartoscNetto, 2, MidpointRounding.AwayFromZero)), g.Sum(p => Math.Round(p.WartoscVat, 2, MidpointRounding.AwayFromZero)), g.Sum(p => Math.Round(p.AktWartoscBrutto, 2, MidpointRounding.AwayFromZero)), g.Sum(p => Math.Round(p.AktWartoscNetto, 2, MidpointRounding.AwayFromZero)), g.Sum(p => Math.Round(p.AktWartoscVat, 2, MidpointRounding.AwayFromZero)))).ToList());
            }
        }
    }
}
