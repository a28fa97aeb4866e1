using AlraRel.iKSORIS.Common.Dokumenty;
using AlraRel.iKSORIS.Common.Exceptions;
using System;
using System.Data;
using System.Linq;

namespace AlraRel.iKSORIS.Common.Dokumenty.Rodzaje
{
    /// <summary>
    /// Correction of a receipt. Its cumulative totals walk back through earlier receipt corrections
    /// until they reach the original receipt.
    /// </summary>
    public class DokumentKorektaParagonu : Dokument
    {
        public DokumentKorektaParagonu(DataRow row) : base(row)
        {
        }

        DokumentParagon _ParagonOryginalny = null;
        public DokumentParagon ParagonOryginalny
        {
            get
            {
                // Cached after the first load. A non-receipt base throws, and a null lookup result
                // fails while the message is being formatted.
                if (_ParagonOryginalny == null)
                {
                    // The base receipt comes from IdOstatniegoDokumentuSprzedazy, which can differ
                    // from the direct predecessor in a chain of corrections.
                    Dokument paragon = Dokument.GetDataById(IdOstatniegoDokumentuSprzedazy);
                    if (paragon is DokumentParagon)
                    {
                        _ParagonOryginalny = paragon as DokumentParagon;
                    }
                    else
                    {
                        throw new iKsorisException("Niepoprawny typ dokumentu jako podstawa korekty paragonu", String.Format("GetParagonOryginalny() : Id korekty:{0}, Id ojca:{1}, Id typu:{2}", Id, IdOstatniegoDokumentuSprzedazy, paragon.IdTypuDokumentu));
                    }
                }
                return _ParagonOryginalny;
            }
            set { _ParagonOryginalny = value; }
        }

        private Dokument _DokumentPoprzedni = null;
        public Dokument DokumentPoprzedni
        {
            get
            {
                // Loaded only when there is exactly one predecessor id. Otherwise it stays null
                // and the totals below fail.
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
                // Stops at the original receipt. Otherwise the predecessor must itself be a
                // DokumentKorektaParagonu or the cast throws. Example: 50.00 plus a correction of
                // -10.00 gives 40.00.
                if (DokumentPoprzedni.IdTypuDokumentu == (int)DokumentyTypEnum.PARAGON)
                    return DokumentPoprzedni.WartoscBrutto + WartoscBrutto;
                else
                    return ((DokumentKorektaParagonu)DokumentPoprzedni).KorektaWartoscBrutto + WartoscBrutto;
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
                if (DokumentPoprzedni.IdTypuDokumentu == (int)DokumentyTypEnum.PARAGON)
                    return DokumentPoprzedni.WartoscNetto + WartoscNetto;
                else
                    return ((DokumentKorektaParagonu)DokumentPoprzedni).KorektaWartoscNetto + WartoscNetto;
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
                if (DokumentPoprzedni.IdTypuDokumentu == (int)DokumentyTypEnum.PARAGON)
                    return DokumentPoprzedni.WartoscVat + WartoscVat;
                else
                    return ((DokumentKorektaParagonu)DokumentPoprzedni).KorektaWartoscVat + WartoscVat;
            }
        }

        /// <summary>
        /// Database per-rate summary for this correction id, fetched once.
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
                // Rounds each line to 2 decimals, away from zero, before summing per rate. Summing
                // first and rounding afterwards could differ by a cent. Recomputed on each access.
                return new System.ComponentModel.BindingList<DokumentStawkaVatKwota>(PozycjeDokumentu.GroupBy(p => p.StawkaVAT).Select(g => new DokumentStawkaVatKwota(g.Key, g.Sum(p => Math.Round(p.WartoscBrutto, 2, MidpointRounding.AwayFromZero)), g.Sum(p => Math.Round(p.WartoscNetto, 2, MidpointRounding.AwayFromZero)), g.Sum(p => Math.Round(p.WartoscVat, 2, MidpointRounding.AwayFromZero)), g.Sum(p => Math.Round(p.AktWartoscBrutto, 2, MidpointRounding.AwayFromZero)), g.Sum(p => Math.Round(p.AktWartoscNetto, 2, MidpointRounding.AwayFromZero)), g.Sum(p => Math.Round(p.AktWartoscVat, 2, MidpointRounding.AwayFromZero)))).ToList());
            }
        }

    }
}
