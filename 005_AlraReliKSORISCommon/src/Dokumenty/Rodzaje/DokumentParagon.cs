/*
 * Represents a fiscal receipt. Fiskalizacja validates it, builds the fiscal positions and
 * payments, prints on the fiscal printer (with the buyer's NIP when enabled), and records
 * fiscalization only after a successful print. The return section finds the latest return document
 * based on a receipt and totals the returned amounts per VAT rate.
 */
using AlraRel.IKSORIS.Printers;
using AlraRel.IKSORIS.Printers.FiscalPrintersInterfaces;
using AlraRel.iKSORIS.Common.Wydruki;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;

namespace AlraRel.iKSORIS.Common.Dokumenty.Rodzaje
{
    public class DokumentParagon : Dokument
    {
        /// <summary>
        /// Cache for ZwrotStawkiVatPodsumowanie, filled on first read.
        /// </summary>
        private BindingList<DokumentStawkaVatKwota> _ZwrotStawkiVatPodsumowanie;

        public DokumentParagon(DataRow row) : base(row)
        {

        }


        /// <summary>
        /// Modes 1 and 2 print and then record; other modes only record. Unlike the invoice, there
        /// is no date check.
        /// </summary>
        public override bool Fiskalizacja(int trybFiskalizacji, decimal wplata = 0)
        {
            if (this.Wystawca.IdFirmy != Stanowisko.Aktualne.Wystawca.IdFirmy)
            {
                throw new Exceptions.iKsorisException("Dokument został wystawiony przez inną firmę - nie można dokonać fiskalizacji");
            }

            if (!CzyOpcjaFiskalizacja())
            {
                throw new Exceptions.iKsorisException("Paragon nie może być zafiskalizowany");
            }

            if (trybFiskalizacji == 1 || trybFiskalizacji == 2)
            {
                List<IPozycjaParagonu> PozycjeFiskalne = new List<IPozycjaParagonu>();
                foreach (var item in this.PozycjeDokumentu)
                {
                    // Zero-value positions are skipped, and descriptions are rebuilt by the same
                    // template rule as on the invoice.
                    if (item.WartoscBrutto != 0)
                    {
                        if (this.DomyslnyWzorzec.IsVisible("pozycje", "pozycje_opisy", false))
                        {
                            string opis = "";
                            string wzorzec = "";
                            if (item.Typ == 1)
                            {
                                wzorzec = this.DomyslnyWzorzec.GetValueDlaPozycji("pozycje", "pozycje_opisy", "wzorzec_bilet", "");
                                if (!String.IsNullOrEmpty(wzorzec))
                                {
                                    opis = item.ParseBiletPattern(wzorzec);
                                }
                            }

                            opis = opis.Trim();
                            if (item.UwagiNaDokumencie.Length > 0)
                            {
                                opis = opis + " " + item.UwagiNaDokumencie;
                            }
                            item.OpisTowaru = opis;
                        }

                        PozycjeFiskalne.Add(item);
                    }
                }

                List<Wplata> PlatnosciFiskalne = new List<Wplata>();
                // When more was tendered than is due, a single payment in the document's payment
                // form carries the change. For example, with DoZaplaty 47.50 and wplata 50, Kwota
                // is 47.50, Przyjeto is 50 and Reszta is 2.50.
                if (wplata > 0 && wplata > DoZaplaty && DoZaplaty > 0)
                {
                    Wplata w = new Wplata();
                    w.FormaPlatnosci = FormaPlatnosci;
                    w.Kwota = DoZaplaty;
                    w.Przyjeto = wplata;
                    w.Reszta = (wplata - DoZaplaty);
                    PlatnosciFiskalne.Add(w);
                }
                else
                {
                    // Otherwise each split with a positive amount becomes a payment with no
                    // change; zero and negative splits are dropped.
                    foreach (var item in this.Splaty)
                    {
                        Wplata w = new Wplata();
                        w.FormaPlatnosci = item.FormaPlatnosci;
                        w.Kwota = item.Kwota;
                        w.Przyjeto = item.Kwota;
                        if (w.Kwota > 0)
                        {
                            PlatnosciFiskalne.Add(w);
                        }
                    }

                    // The fallback is one payment in the document's payment form for DoZaplaty, or
                    // for the gross value when nothing remains due. For example, DoZaplaty 0 with
                    // a gross value of 30.00 gives one payment of 30.00.
                    if (PlatnosciFiskalne.Count == 0)
                    {
                        Wplata w = new Wplata();
                        w.FormaPlatnosci = FormaPlatnosci;
                        if (DoZaplaty > 0)
                        {
                            w.Kwota = DoZaplaty;
                            w.Przyjeto = DoZaplaty;
                        }
                        else
                        {
                            w.Kwota = WartoscBrutto;
                            w.Przyjeto = WartoscBrutto;
                        }

                        PlatnosciFiskalne.Add(w);
                    }
                }


                bool resultat = false;

                // The NIP variant is used only when the receipt holds a NIP value, the printer
                // implements and enables the NIP extension, and the setting is on. Otherwise the
                // plain print is used.
                if (!String.IsNullOrEmpty(Paragon_NIP_Wartosc) 
                    && PrinterManager.FiskalPrinter is IFiscalPrinterParagonNIPExtension 
                    && (PrinterManager.FiskalPrinter as IFiscalPrinterParagonNIPExtension).IsParagonNIPEnabled() 
                    && UstawieniaParametry.GetBoolValue("dokumenty|paragon|nip_na_paragonie", false))
                {
                    resultat = (PrinterManager.FiskalPrinter as IFiscalPrinterParagonNIPExtension).DrukujZNIP(NumerPelny, KodKreskowyGet().ToString(), Pracownik.Symbol, Pracownik.Symbol, this.WartoscBrutto, PozycjeFiskalne, this.FormaPlatnosci, PlatnosciFiskalne, Paragon_NIP_Wartosc);
                }
                else
                {
                    resultat = PrinterManager.FiskalPrinter.Drukuj(NumerPelny, KodKreskowyGet().ToString(), Pracownik.Symbol, Pracownik.Symbol, this.WartoscBrutto, PozycjeFiskalne, this.FormaPlatnosci, PlatnosciFiskalne);
                }

                // A false result throws and leaves fiscalization unrecorded.
                if (resultat)
                {
                    FiskalizacjaZapisz(trybFiskalizacji);
                    return true;
                }
                else
                {
                    throw new Exceptions.iKsorisException("Nieznany błąd wydruku", "Nieznany błąd wydruku");
                }
            }
            else
            {
                FiskalizacjaZapisz(trybFiskalizacji);
                return true;
            }
        }


        /// <summary>
        /// Same conditions as the invoice, except that any fiscal printer is accepted.
        /// </summary>
        public override bool CzyOpcjaFiskalizacja()
        {
            if (this.Wystawca.IdFirmy != Stanowisko.Aktualne.Wystawca.IdFirmy)
            {
                return false;
            }

            if (Status != 0)
            {
                return false;
            }

            if (PozycjeDokumentu.Count == 0)
            {
                return false;
            }

            if (WartoscBrutto == 0)
            {
                return false;
            }

            return true;
        }


        #region Paragon zwrotowy

        /// <summary>
        /// Pobiera ostatni dokument zwrotu utworzony na podstawie paragonu.
        /// </summary>
        public Dokument GetOstatniDokumentSprzedazy(int idparagonu)
        {
            // Selects type 20 documents whose parent id equals idparagonu, newest creation time
            // first, limited to one row. The row is wrapped as a plain Dokument rather than a
            // subtype, and null is returned when no row or table comes back. The receipt's own Id
            // is not used.
            AlraRel.Tools.Common.DBQueryBuilder qb = new AlraRel.Tools.Common.DBQueryBuilder();
            qb.AppendFrom("t_dokumenty");
            qb.AppendWhere(" dok_idtypudokumentu = 20 AND dok_idostatniegodokumentusprzedazy = :IdParagonu ");
            qb.AppendOrderBy(" dok_datautworzenia DESC LIMIT 1 ");
            qb.SetParamValue("IdParagonu", AlraRel.Tools.Common.DBHelper.ParseIntToDB(idparagonu));

            string sql = qb.GetQuery();
            DataSet ds = (DataSet)AlraRel.iKSORIS.Common.Database.iDB.instance.Query(sql, "t_dokumenty").Result;

            if (ds.Tables.Contains("t_dokumenty"))
            {
                DataRowCollection rows = ds.Tables["t_dokumenty"].Rows;

                if (rows.Count == 0)
                {
                    return null;
                }
                else
                {
                    Dokument dok = new Dokument(rows[0]);
                    return dok;
                }
            }
            return null;
        }

        /// <summary>
        /// Pobiera podsumowanie VAT na dokumencie zwrotu paraegonu.
        /// </summary>
        public BindingList<DokumentStawkaVatKwota> ZwrotStawkiVatPodsumowanie
        {
            get
            {
                if (_ZwrotStawkiVatPodsumowanie == null)
                {
                    // Loaded once for this receipt's Id and kept for later reads.
                    _ZwrotStawkiVatPodsumowanie = DokumentStawkaVatKwota.GetDataForParagonZwrotu(Id);
                }
                return _ZwrotStawkiVatPodsumowanie;
            }
        }

        /// <summary>
        /// Podsumowanie vat bez wzorca.
        /// </summary>
        public BindingList<DokumentStawkaVatKwota> ZwrotStawkiVatPodsumowanieSumowanie
        {
            get
            {
                // Rebuilt on every read. Gross is summed as is, while net and VAT are rounded per
                // position to 2 decimals, away from zero, before summing. For example, two
                // positions with net 10.005 round to 10.01 each and total 20.02.
                return new BindingList<DokumentStawkaVatKwota>(PozycjeDokumentu
                       .GroupBy(p => p.StawkaVAT)
                       .Select(g => new DokumentStawkaVatKwota(
                           g.Key,
                           g.Sum(p => p.ZwrotWartoscBrutto),
                           g.Sum(p => Math.Round(p.ZwrotWartoscNetto, 2, MidpointRounding.AwayFromZero)),
                           g.Sum(p => Math.Round(p.ZwrotWartoscVat, 2, MidpointRounding.AwayFromZero)))
                       ).ToList());
            }
        }
        #endregion 
    }
}
