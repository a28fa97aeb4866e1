using System;
using System.ComponentModel;
using System.Data;
using System.Linq;
using AlraRel.Tools.Common;
using AlraRel.iKSORIS.Common.Database;
using AlraRel.iKSORIS.Common.Exceptions;

namespace AlraRel.iKSORIS.Common.Dokumenty.Rodzaje
{
    /// <summary>
    /// Klasa reprezentująca dokument korekty noty księgowej w systemie.
    /// </summary>
    public class DokumentKorektaNotyKsiegowej : Dokument
    {
        /// <summary>
        /// Dokument noty księgowej powiązanej jako podstawa nady korektą noty.
        /// </summary>
        private DokumentNotaKsiegowa _NotaOryginalna;
        /// <summary>
        /// Dokument powiązany jako poprzednik dla korekty noty.
        /// </summary>
        private Dokument _DokumentPoprzedni;
        /// <summary>
        /// Tablica reprezentująca spodsumowanie kwot pozycji faktury według wystąpionej stawki vat.
        /// </summary>
        private BindingList<DokumentStawkaVatKwota> _KorektaStawkiVatPodsumowanie;

        /// <summary>
        /// Dokument noty księgowej powiązanej jako podstawa nady korektą noty.
        /// </summary>
        public DokumentNotaKsiegowa NotaOryginalna
        {
            // Loaded on first read and then cached. A cached value is never reloaded, even if
            // IdOstatniegoDokumentuSprzedazy changes later.
            get
            {
                if (_NotaOryginalna == null)
                {
                    // The original note is found through IdOstatniegoDokumentuSprzedazy, not
                    // through the previous-documents list. In a chain of corrections these two can
                    // point to different documents.
                    Dokument dok = GetDataById(IdOstatniegoDokumentuSprzedazy);
                    // Any document other than an accounting note raises iKsorisException with the
                    // correction id, parent id and type id.
                    if (dok is DokumentNotaKsiegowa)
                        _NotaOryginalna = dok as DokumentNotaKsiegowa;
                    else
                        throw new iKsorisException("Niepoprawny typ dokumentu jako podstawa korekty noty",
                        string.Format("NotaOryginalna : Id korekty:{0}, Id ojca:{1}, Id typu:{2}",
                        Id, IdOstatniegoDokumentuSprzedazy, dok.IdTypuDokumentu));
                }
                return _NotaOryginalna;
            }
            // The setter skips the type check done in the getter.
            set { _NotaOryginalna = value; }
        }
        /// <summary>
        /// Dokument powiązany jako poprzednik dla korekty noty.
        /// </summary>
        public Dokument DokumentPoprzedni
        {
            get
            {
                // Loaded only when exactly one previous document is linked. With zero or several,
                // the value stays null unless it is set from outside.
                if (_DokumentPoprzedni == null && IdDokumentyPoprzednie.Length == 1)
                {
                    _DokumentPoprzedni = GetDataById(IdDokumentyPoprzednie[0]);
                }
                return _DokumentPoprzedni;
            }
            set { _DokumentPoprzedni = value; }
        }
        ///<inheritdoc/>
        public DokumentKorektaNotyKsiegowej(DataRow row)
            : base(row)
        {
        }
        /// <summary>
        /// Wartość dokumentu brutto po zastosowaniu w korekcie noty. 
        /// </summary>
        public decimal KorektaWartoscBrutto
        {
            get
            {
                // Walks back through the chain of corrections to the note. Each level adds its own
                // signed delta. Example: a note of 100, a correction of -20 and then -5 gives 75.
                if (DokumentPoprzedni.IdTypuDokumentu == (int)DokumentyTypEnum.NOTA_KSIEGOWA)
                {
                    return DokumentPoprzedni.WartoscBrutto + WartoscBrutto;
                }
                else
                {
                    // A previous document that is not a note must be a correction of a note, or
                    // this cast throws InvalidCastException.
                    return ((DokumentKorektaNotyKsiegowej)DokumentPoprzedni).KorektaWartoscBrutto + WartoscBrutto;
                }
            }
        }
        /// <summary>
        /// Wartość dokumentu netto po zastosowaniu w korekcie noty. 
        /// </summary>
        public decimal KorektaWartoscNetto
        {
            get
            {
                if (DokumentPoprzedni.IdTypuDokumentu == (int)DokumentyTypEnum.NOTA_KSIEGOWA)
                {
                    return DokumentPoprzedni.WartoscNetto + WartoscNetto;
                }
                else
                {
                    return ((DokumentKorektaNotyKsiegowej)DokumentPoprzedni).KorektaWartoscNetto + WartoscNetto;
                }
            }
        }
        /// <summary>
        /// Wartość dokumentu vat po zastosowaniu w korekcie noty. 
        /// </summary>
        public decimal KorektaWartoscVat
        {
            get
            {
                if (DokumentPoprzedni.IdTypuDokumentu == (int)DokumentyTypEnum.NOTA_KSIEGOWA)
                {
                    return DokumentPoprzedni.WartoscVat + WartoscVat;
                }
                else
                {
                    return ((DokumentKorektaNotyKsiegowej)DokumentPoprzedni).KorektaWartoscVat + WartoscVat;
                }
            }
        }

        /// <summary>
        /// Podsumowanie korekty noty według stawek vat. 
        /// </summary>
        public BindingList<DokumentStawkaVatKwota> KorektaStawkiVatPodsumowanie
        {
            get
            {
                if (_KorektaStawkiVatPodsumowanie == null)
                {
                    // Fetched from the database on first read and cached per instance. Later edits
                    // to the items are not reflected here.
                    _KorektaStawkiVatPodsumowanie = DokumentStawkaVatKwota.GetDataForKorekta(Id);
                }
                return _KorektaStawkiVatPodsumowanie;
            }
        }
        /// <summary>
        /// Suma kwot poprzednich i obecnej korekty noty. 
        /// </summary>
        public BindingList<DokumentStawkaVatKwota> KorektaStawkiVatPodsumowanieSumowanie
        {
            get
            {
                // Rebuilt on every read as a new list grouped by VAT rate. Each position is
                // rounded to 2 places, away from zero, before summing. Example: 0.125 becomes
                // 0.13. Because of this, the sum can differ from rounding the total: two positions
                // of 0.004 sum to 0.00, not 0.01.
                return new BindingList<DokumentStawkaVatKwota>(
                    (from p in PozycjeDokumentu
                     group p by p.StawkaVAT into g
                     select new DokumentStawkaVatKwota(
                         g.Key,
                         g.Sum(p => Math.Round(p.WartoscBrutto, 2, MidpointRounding.AwayFromZero)),
                         g.Sum(p => Math.Round(p.WartoscNetto, 2, MidpointRounding.AwayFromZero)),
                         g.Sum(p => Math.Round(p.WartoscVat, 2, MidpointRounding.AwayFromZero)),
                         g.Sum(p => Math.Round(p.AktWartoscBrutto, 2, MidpointRounding.AwayFromZero)),
                         g.Sum(p => Math.Round(p.AktWartoscNetto, 2, MidpointRounding.AwayFromZero)),
                         g.Sum(p => Math.Round(p.AktWartoscVat, 2, MidpointRounding.AwayFromZero)))).ToList());
            }
        }  
    }
}
