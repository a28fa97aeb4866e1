/*
 * Base for printable ticket objects: it holds a ticket's ids, status, dates and linked price
 * position, seat, seat group, participant and cycle. On first read it loads the ticket's term and
 * assigned discount codes from the database. GetPattern picks a print template through the
 * subclass's GetIdWzorcaWydruku and fills it in through ParserZnacznikow. PodmienZnacznik turns
 * one matched marker into text and hands names it does not handle to the shared parser. For
 * printing, the ticket lists itself, plus any of its discount codes that have their own print
 * template.
 */
using AlraRel.iKSORIS.Common.Kontrahenci;
using AlraRel.iKSORIS.Common.Rabaty;
using AlraRel.iKSORIS.Common.Transpondery;
using AlraRel.Tools.Common;
using AlraRel.iKSORIS.Common.Wydruki;
using AlraRel.IKSORIS.Printers;
using System.Drawing;
using AlraRel.iKSORIS.Common.Dokumenty;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace AlraRel.iKSORIS.Common
{
    public abstract class BiletBase : IPrintableTicket, IKodowalnyObiekt
    {
        private Termin _Termin;
        private List<KodRabatowy> _PrzydzieloneKodyRabatowe;

        public abstract string StatusString { get; }
        public abstract int GetIdWzorcaWydruku(int wzorzecalternatywny);


        public BiletBase() { }

        /// <summary>
        /// Reading bilet.Termin and bilet.PrzydzieloneKodyRabatowe runs their getters, so copying
        /// makes the source ticket load its term and discount codes from the database if it has not
        /// done so yet.
        /// </summary>
        protected BiletBase(BiletBase bilet)
        {
            this.Id = bilet.Id;
            this.IdTerminu = bilet.IdTerminu;
            this.IdMiejsca = bilet.IdMiejsca;
            this.Status = bilet.Status;
            this.IdPozycjiCennika = bilet.IdPozycjiCennika;
            this.PozycjaCennika = bilet.PozycjaCennika;
            this.Miejsce = bilet.Miejsce;
            this.IdGrupyMiejsc = bilet.IdGrupyMiejsc;
            this.Identyfikator = bilet.Identyfikator;
            this.DataModyfikacji = bilet.DataModyfikacji;
            this.DataUtworzenia = bilet.DataUtworzenia;
            this.Termin = bilet.Termin;
            this.GrupaMiejsc = bilet.GrupaMiejsc;
            this.Uczestnik = bilet.Uczestnik;
            this.PrzydzieloneKodyRabatowe = bilet.PrzydzieloneKodyRabatowe;
            this.IdCyklu = bilet.IdCyklu;
            this.Cykl = bilet.Cykl;
        }

        public int Id { get; set; }

        public int IdTerminu { get; set; }

        public int IdMiejsca { get; set; }

        public int Status { get; set; }

        public int IdPozycjiCennika { get; set; }
        public PozycjaCennika PozycjaCennika { get; set; }

        public Miejsce Miejsce { get; set; }

        public int IdGrupyMiejsc { get; set; }

        public string Identyfikator { get; set; }

        public DateTime DataModyfikacji { get; set; }

        public DateTime DataUtworzenia { get; set; }

        public Termin Termin
        {
            get
            {
                // The term is looked up by IdTerminu once and then kept, and a value given to the
                // setter replaces it. If the lookup yields null, each later read queries again.
                if (_Termin == null)
                    _Termin = Termin.GetDataById(this.IdTerminu);
                return _Termin;
            }
            set { _Termin = value; }
        }

        public GrupaMiejsc GrupaMiejsc { get; set; }

        public Uczestnik Uczestnik { get; set; }

        public List<KodRabatowy> PrzydzieloneKodyRabatowe
        {
            get
            {
                // The codes are those whose linked-ticket id equals this Id, so Id must be set
                // before the first read. After that the list is kept until the setter replaces it.
                if (_PrzydzieloneKodyRabatowe == null)
                    _PrzydzieloneKodyRabatowe = KodRabatowy.GetData(new DBFilterData { { "IdBiletuPowiazanego", Id } });
                return _PrzydzieloneKodyRabatowe;
            }
            set
            {
                _PrzydzieloneKodyRabatowe = value;
            }
        }

        public int IdCyklu { get; set; }
        public Cykl Cykl { get; set; }

        public KodKreskowy KodKreskowyGet()
        {
            // The barcode is built from the ticket type BILET, the ticket Id and Identyfikator, so
            // two tickets differ in code whenever either value differs.
            return new KodKreskowy(KodKreskowyTypEnum.BILET, this.Id, this.Identyfikator);
        }

        public string MiejsceString
        {
            get
            {
                if (this.Miejsce != null)
                {
                    return this.Miejsce.Nazwa;
                }
                else
                {
                    return "";
                }
            }
        }


        public string PozycjaCennikaString
        {
            get
            {
                if (this.PozycjaCennika != null)
                {
                    return this.PozycjaCennika.Nazwa;
                }
                else
                {
                    return "";
                }
            }
        }

        protected string GetLine(string value, int line)
        {
            if (line == 0)
                return value;

            string[] lines = value.Replace("\r", "").Split('\n');
            if (lines.Length >= line)
                return lines[line - 1];
            return "";
        }

        public virtual string PodmienZnacznik(Match m)
        {
            String zmiennna = m.Groups["name"].Value;
            int numerpola = 0;
            // TryParse leaves 0 when a group is missing or not a number. A max_len of 0 means no
            // length limit.
            Int32.TryParse(m.Groups["numerpola"].Value, out numerpola);
            int numerlinii = 0;
            Int32.TryParse(m.Groups["numerlinii"].Value, out numerlinii);
            int maxlen = 0;
            Int32.TryParse(m.Groups["max_len"].Value, out maxlen);

            String retVal = "";

            switch (zmiennna)
            {
                case "KOD":
                    retVal = this.KodKreskowyGet().ToString();
                    break;
                case "KOD128":
                    retVal = BarCode.BarcodeConverter128.StringToBarcode(this.KodKreskowyGet().ToString());
                    break;
                case "ID":
                    retVal = this.Id.ToString();
                    break;
                case "GODZ_SPRZEDAZY":
                    retVal = this.DataModyfikacji.ToString("HH:mm");
                    break;
                case "DATA_SPRZEDAZY":
                    retVal = this.DataModyfikacji.ToString("yyyy-MM-dd");
                    break;
                // This case returns right away, so max_len is not applied. A seat group with a
                // non-zero unnumbered-seat id gives "False", and GrupaMiejsc must be set.
                case "NUMEROWANE_BOOL":
                    if (this.GrupaMiejsc.IdMiejscaNienumerowanego != 0)
                    {
                        return "False";
                    }

                    return "True";
                default:
                    // Any other marker name goes to the shared parser, and its result is also
                    // returned without the max_len cut.
                    return ParserZnacznikow.podmienZnacznik(this, m);

            }

            // Only the cases above reach this point. For example, with max_len 5 and Id 1234567,
            // the ID marker gives "12345".
            if (maxlen > 0 && maxlen < retVal.Length)
            {
                return retVal.Substring(0, maxlen);
            }
            return retVal;

        }

        public string GetPattern(AlraRel.IKSORIS.Printers.ITicketPrinterDriver driver, int wzorzecalternatywny, Func<string, string> escapeFunc = null, Dictionary<string, string> additionaData = null)
        {
            // The template chosen for this driver and template id is parsed with this ticket as
            // its data source, together with the optional escape function and extra values.
            return ParserZnacznikow.Parse(PrinterManager.GetPattern(driver, this.GetIdWzorcaWydruku(wzorzecalternatywny)), this, escapeFunc, additionaData);
        }

        public Bitmap GetSystemImage(int number)
        {
            return null;
        }

        public IList<AlraRel.IKSORIS.Printers.IPrintableTicket> GetPrintableTickets()
        {
            return new List<AlraRel.IKSORIS.Printers.IPrintableTicket>() { this };
        }

        public IList<AlraRel.IKSORIS.Printers.IPrintableTicket> GetPrintableAdditionalTickets()
        {
            List<AlraRel.IKSORIS.Printers.IPrintableTicket> result = new List<AlraRel.IKSORIS.Printers.IPrintableTicket>();
            // Reading PrzydzieloneKodyRabatowe may load the codes here. Only codes whose discount
            // has a print template id above 0 are added, and the list is empty when there are
            // none.
            if (PrzydzieloneKodyRabatowe.Where(kb => (kb.Rabat.IdWzorcaWydruku > 0)).Count() > 0)
            {
                result.AddRange(PrzydzieloneKodyRabatowe.Where(kb => (kb.Rabat.IdWzorcaWydruku > 0)));
            }
            return result;
        }
    }
}
