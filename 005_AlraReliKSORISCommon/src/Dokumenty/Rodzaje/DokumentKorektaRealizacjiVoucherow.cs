/*
 * Represents a correction of a voucher realization: it lazily resolves the DokumentRV it corrects
 * and prints the vouchers linked to it on the ticket printers. DrukujVouchery prints single
 * vouchers first, then whole packages, and only afterwards checks the printer messages.
 */
using AlraRel.IKSORIS.Printers;
using AlraRel.iKSORIS.Common.PakietyVoucherow;
using AlraRel.iKSORIS.Common.Wydruki;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace AlraRel.iKSORIS.Common.Dokumenty.Rodzaje
{
    public class DokumentKorektaRealizacjiVoucherow : Dokument
    {
        /// <summary>
        /// Cache for RVOryginalne; null means it has not been loaded yet.
        /// </summary>
        private DokumentRV _RVOryginalne;

        public DokumentKorektaRealizacjiVoucherow(DataRow row) : base(row)
        {

        }

        public DokumentRV RVOryginalne
        {
            get
            {
                // Loaded on first read from IdOstatniegoDokumentuSprzedazy. A parent of any other
                // type throws and nothing is cached, so the next read queries again.
                if (_RVOryginalne == null)
                {
                    Dokument dok = Dokument.GetDataById(IdOstatniegoDokumentuSprzedazy);

                    if (dok is DokumentRV)
                    {
                        _RVOryginalne = dok as DokumentRV;
                    }
                    else
                    {
                        throw new Exceptions.iKsorisException("Niepoprawny typ dokumentu jako podstawa korekty voucherów", String.Format("GetFakturaOryginalna() : Id korekty:{0}, Id ojca:{1}, Id typu:{2}", Id, IdOstatniegoDokumentuSprzedazy, dok.IdTypuDokumentu));
                    }
                }

                return _RVOryginalne;
            }
            // Assigning a value skips the database lookup.
            set { _RVOryginalne = value; }
        }

        /// <summary>
        /// Typed loader that throws rather than return a document of another kind.
        /// </summary>
        public static DokumentKorektaRealizacjiVoucherow GetDataById(int id)
        {
            Dokument dok = Dokument.GetDataById(id);
            if (dok is DokumentKorektaRealizacjiVoucherow)
            {
                return (DokumentKorektaRealizacjiVoucherow)dok;
            }
            else
            {
                throw new Exceptions.iKsorisException("Niewłaściwy rodzaj dokumentu", "Próbuje pobrać dokument KRV, a dokument jest typu:" + dok.TypDokumentu.Nazwa);
            }
        }

        public void DrukujVouchery()
        {
            BonCollection biletyDoWydrukowania = Bon.GetData(new AlraRel.Tools.Common.DBFilterData(new Dictionary<string, object>() { { "IdKorektyRealizacjiVoucherow", Id } }));

            // First pass: vouchers with no package, or whose package series has print type 2, are
            // printed one by one. Each printer receives only the vouchers whose series template it
            // supports. The buffer is cleared before and after, so nothing carries over between
            // printers.
            foreach (var item in PrinterManager.TicketPrinters)
            {
                item.Value.Clearbuffer();
                foreach (var bilet in biletyDoWydrukowania.Where(bon=> bon.Pakiet == null || bon.Pakiet.Seria.PakietTypWydruku == 2))
                {
                    if (PrinterManager.GetWzorceDlaDrukarki(item.Key).Contains(bilet.Seria.IdWzorcaWydruku))
                    {
                        item.Value.AddTicketToPrintBuffer(bilet);
                    }
                }
                item.Value.PrintTickets();
                item.Value.Clearbuffer();
            }

            List<PakietVoucherow> pakietyVoucherowKorekty= new List<PakietVoucherow>();
            foreach (var bilet in biletyDoWydrukowania.Where(b => b.Pakiet != null && b.Pakiet.Seria.PakietTypWydruku == 1))
            {
                // Print type 1 vouchers are reduced to distinct packages by package Id, so each
                // package prints once per matching printer.
                if (pakietyVoucherowKorekty.FirstOrDefault(pv=> pv.Id == bilet.Pakiet.Id) == null)
                {
                    pakietyVoucherowKorekty.Add(bilet.Pakiet);
                }
            }
            foreach (var item in PrinterManager.TicketPrinters)
            {
                item.Value.Clearbuffer();
                foreach (var pakiet in pakietyVoucherowKorekty)
                {
                    if (PrinterManager.GetWzorceDlaDrukarki(item.Key).Contains(pakiet.Seria.IdWzorcaWydruku))
                    {
                        item.Value.AddTicketToPrintBuffer(pakiet);
                    }
                }
                item.Value.PrintTickets();
                item.Value.Clearbuffer();
            }
            // Messages from both passes are checked together. The temporary messages are cleared
            // only when no ticket message exists, because the throw skips that line.
            string message = PrinterManager.GetMessageByType(PrinterMessageType.Ticket);
            if (message.Length > 0)
            {
                throw new Exceptions.iKsorisException(message);
            }

            PrinterManager.ClearTempMessages();
        }
    }
}
