/*
 * Wraps an existing ticket position for exchange and loads the list of other ticket price-list
 * positions the ticket could be switched to. Only the constructor that copies a
 * DokumentPozycjaBilet fills PozycjeCennika; the one taking a Bilet leaves it null.
 */
using AlraRel.Tools.Common;
using AlraRel.Tools.Forms;
using System.Collections.Generic;
using System.Linq;

namespace AlraRel.iKSORIS.Common.Dokumenty
{
    public class DokumentPozycjaBiletDoWymiany : DokumentPozycjaBilet
    {
        public List<PozycjaCennika> PozycjeCennika { get; set; }
        public PozycjaCennika NowaPozycjaCennika { get; set; }

        public DokumentPozycjaBiletDoWymiany(DokumentPozycjaBilet dpb) : base(dpb)
        {
            UstawDostepnePozycjeCennika();
        }

        public DokumentPozycjaBiletDoWymiany(Bilet bilet) : base(bilet)
        {
        }

        private void UstawDostepnePozycjeCennika()
        {
            var filter = PozycjaCennika.DefaultFilter();
            filter.AddValue("IdDostepnosci", Dostepnosc.Aktualna.Id);
            filter.AddValue("GrupyMiejsc", "");
            filter.AddValue("IdCennika", Bilet.Termin.IdCennika);
            filter.AddValue("Typ", (int)POZYCJA_CENNIKA_TYP.BILET); //nie przellewamy pominięcia ani miejsca na godziny, bo te nie wystepują dla tego typu dokumentu, a nowa wartość może być wybrana z pozostałych

            // Of the fetched positions, only those that are not deleted, are available, list the
            // ticket's seat group among GrupyMiejscIds, and differ from the current position are
            // kept, sorted by Kolejnosc.
            PozycjeCennika = AlraRel.iKSORIS.Common.PozycjaCennika.GetData(filter)
                    .Where(pc => !pc.Usunieta && pc.Dostepna && pc.GrupyMiejscIds.Contains(Bilet.GrupaMiejsc.Id) && pc.Id != PozycjaCennika.Id)
                    .OrderBy(p => p.Kolejnosc)
                    .ToList();
        }
    }
}
