/*
 * Sends four kinds of printouts, Dokument, RaportWysylki, a client card history list and
 * ZleceniePrzygotowania, either to a Windows printer through DevExpress XtraReports layouts or to
 * a line printer. Driver.Typ is re-read on every call, and any type other than XTRA_REPORT_WINDOWS
 * takes the line-printer path. The Windows paths print to WindowsPrinter.Name and the line paths
 * use LinePrinter, so the property matching the driver type must be set before a Drukuj overload
 * runs. A false result marks a kind or operator with no layout for the chosen printer type, or a
 * line printer reporting failure.
 */
using System.Collections.Generic;
using DevExpress.XtraReports.UI;
using AlraRel.iKSORIS.Common.Dokumenty;
using AlraRel.iKSORIS.Common.Raporty;
using AlraRel.iKSORIS.Common.Wydruki.Dokumenty;
using AlraRel.iKSORIS.Common.Wydruki.DokumentyLinePrinter;
using AlraRel.IKSORIS.Printers;
using AlraRel.IKSORIS.Printers.LinePrinterInterface;

namespace AlraRel.iKSORIS.Common.Wydruki
{
    public class DocumentPrinter
    {
        /// <summary>
        /// Its Typ picks the printer path in Name and in every Drukuj overload, so it must be
        /// assigned before either is used.
        /// </summary>
        public SterownikDrukarkiDokumentow Driver { get; set; }

        /// <summary>
        /// Any non-Windows driver type yields the fixed label "Liniowa" and never reads
        /// LinePrinter.
        /// </summary>
        public string Name
        {
            get
            {
                if (Driver.Typ == DOCUMENT_PRINTER_TYPE.XTRA_REPORT_WINDOWS)
                    return WindowsPrinter.Name;
                else
                    return "Liniowa";
            }
        }

        /// <summary>
        /// Only the Windows branches read this, and only the line-printer branches read
        /// LinePrinter.
        /// </summary>
        public IPrinter WindowsPrinter { get; set; }
        public ILinePrinter LinePrinter { get; set; }

        /// <summary>
        /// Builds the printout from the document's DomyslnyWzorzec template and passes the copy
        /// count and tylkoKopie flag through. The Windows branch returns true even when
        /// CreateDokument yields null, so false can come only from the line printer's
        /// DokumentPrintFull.
        /// </summary>
        public bool Drukuj(Dokument dokument, int ilosc, bool tylkoKopie)
        {
            if (Driver.Typ == DOCUMENT_PRINTER_TYPE.XTRA_REPORT_WINDOWS)
            {
                DokumentXR drukDokumentu = DokumentXR.CreateDokument(dokument, dokument.DomyslnyWzorzec);
                if (drukDokumentu != null)
                {
                    drukDokumentu.DokumentPrintFull(ilosc, WindowsPrinter.Name, tylkoKopie);
                }
                return true;
            }
            else
            {
                DokumentLP drukDokumentu = DokumentLP.CreateDokument(dokument, dokument.DomyslnyWzorzec);
                if (drukDokumentu != null)
                {
                    return drukDokumentu.DokumentPrintFull(LinePrinter, ilosc, tylkoKopie);
                }
                return true;
            }
        }

        /// <summary>
        /// The Windows branch picks a report class by raport.Operator and casts raport to that
        /// operator's subtype with as; four operators are handled. The line-printer branch uses one
        /// factory for all operators.
        /// </summary>
        public bool Drukuj(Transakcje.RaportWysylki raport)
        {
            if (Driver.Typ == DOCUMENT_PRINTER_TYPE.XTRA_REPORT_WINDOWS)
            {
                if (raport.Operator == PaymentTerminalDesktop.PaymentGatewayFactory.PaymentOperator.FirstData)
                {
                    RaportyTransakcji.XtraReports.RaportTerminalaFirstDataXtraReports raportXr = new RaportyTransakcji.XtraReports.RaportTerminalaFirstDataXtraReports(raport as Transakcje.Operatorzy.RaportWysylkiFirstData);
                    if (raportXr != null)
                    {
                        raportXr.Print(WindowsPrinter.Name);
                    }
                    return true;
                }
                else if (raport.Operator == PaymentTerminalDesktop.PaymentGatewayFactory.PaymentOperator.Eservice)
                {
                    RaportyTransakcji.XtraReports.RaportTerminalaEserviceXtraReports raportXr = new RaportyTransakcji.XtraReports.RaportTerminalaEserviceXtraReports(raport as Transakcje.Operatorzy.RaportWysylkiEservice);
                    if (raportXr != null)
                    {
                        raportXr.Print(WindowsPrinter.Name);
                    }
                    return true;
                }
                else if (raport.Operator == PaymentTerminalDesktop.PaymentGatewayFactory.PaymentOperator.PEP)
                {
                    RaportyTransakcji.XtraReports.RaportTerminalaPepXtraReports raportXr = new RaportyTransakcji.XtraReports.RaportTerminalaPepXtraReports(raport as Transakcje.Operatorzy.RaportWysylkiPep);
                    if (raportXr != null)
                    {
                        raportXr.Print(WindowsPrinter.Name);
                    }
                    return true;
                }
                else if (raport.Operator == PaymentTerminalDesktop.PaymentGatewayFactory.PaymentOperator.WorldLine)
                {
                    RaportyTransakcji.XtraReports.RaportTerminalaWorldLineXtraReports raportXr = new RaportyTransakcji.XtraReports.RaportTerminalaWorldLineXtraReports(raport as Transakcje.Operatorzy.RaportWysylkiWorldLine);
                    if (raportXr != null)
                    {
                        raportXr.Print(WindowsPrinter.Name);
                    }
                    return true;
                }
                // Operator with no Windows report class: nothing is printed and the caller gets
                // false.
                return false;
            }
            else
            {
                // Create may return null, in which case nothing is printed but true is still
                // returned.
                RaportyTransakcji.LinePrinter.RaportTransakcjiLP raportLP = RaportyTransakcji.LinePrinter.RaportTransakcjiLP.Create(raport);
                if (raportLP != null)
                {
                    return raportLP.Print(LinePrinter);
                }
                return true;
            }
        }

        /// <summary>
        /// Only a Windows layout exists for the history list, so a line-printer driver gets false
        /// and nothing is printed.
        /// </summary>
        public bool Drukuj(List<KartyKlienta.KartaKlientaHistoria> historia)
        {
            if (Driver.Typ == DOCUMENT_PRINTER_TYPE.XTRA_REPORT_WINDOWS)
            {
                HistaoriaKartyKlientaXR historiaKartyKlientaXR = new HistaoriaKartyKlientaXR(historia);
                // GenerateRaport must run first because it binds the list and builds the tables.
                // DokumentPrintFull prints on another thread, so true means only that the job was
                // started.
                historiaKartyKlientaXR.GenerateRaport();
                historiaKartyKlientaXR.DokumentPrintFull(WindowsPrinter.Name);
                return true;
            }
            else
            {
                return false;
            }
        }

        public bool Drukuj(ZleceniePrzygotowania zlecenie)
        {
            if (Driver.Typ == DOCUMENT_PRINTER_TYPE.XTRA_REPORT_WINDOWS)
            {
                // Same generate-then-print order as the history report; the variable name is
                // reused from that method.
                ZleceniePrzygotowaniaXR historiaKartyKlientaXR = new ZleceniePrzygotowaniaXR(zlecenie);
                historiaKartyKlientaXR.GenerateRaport();
                historiaKartyKlientaXR.DokumentPrintFull(WindowsPrinter.Name);
                return true;
            }
            else
            {
                // The line-printer layout prints directly, and its Print result becomes the return
                // value.
                InneWydrukiLinePrinter.ZleceniePrzygotowaniaLP raportZleceniaLP = new InneWydrukiLinePrinter.ZleceniePrzygotowaniaLP(zlecenie);
                return raportZleceniaLP.Print(LinePrinter);
            }
        }
    }
}
