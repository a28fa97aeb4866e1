/*
 * Prints a corrective invoice that changes only party or payment data, as a before-and-after
 * comparison. The constructor turns on the original/copy marker and switches off header and footer
 * elements that this printout does not use, such as payment form, counterparty, VAT summary and
 * amount-due panel. BeforeStandardPanelsAdded calls MakeDetailBand. That method borrows section
 * panels from a report built for the original invoice to show the old values, then uses this
 * report's own panels for the new ones, and stacks everything in the detail band. Both
 * MakeDetailBand and the header note cast Dokument to DokumentFakturaKorygujacaVat, so any other
 * document type throws InvalidCastException.
 */
using System;
using System.Collections.Generic;
using DevExpress.XtraPrinting;
using DevExpress.XtraReports.UI;
using AlraRel.iKSORIS.Common.Dokumenty;
using AlraRel.iKSORIS.Common.Dokumenty.Rodzaje;


namespace AlraRel.iKSORIS.Common.Wydruki.Dokumenty.Rodzaje
{
    public class DokumentXR_FakturaKorygujacaDane : DokumentXR
    {
        public DokumentXR_FakturaKorygujacaDane(Dokument dokument, DokumentWzorzec wzorzec) : base(dokument, wzorzec)
        {
            this.ReportHeaderElements["OryginalKopia"] = true;

            // These elements are switched off. Only sections whose data actually changed are
            // printed, and they are built in MakeDetailBand.
            this.ReportHeaderElements["FormaPlatnosci"] = false;
            this.ReportHeaderElements["Kontrahent"] = false;
            this.ReportFooterElements["PodsumowanieStawekVAT"] = false;
            this.ReportFooterElements["DoZaplatyPanel"] = false;
            this.ReportFooterElements["Komentarz"] = false;
            this.ReportFooterElements["SpecyfikacjaBiletow"] = false;
            this.ReportFooterElements["DodatkoweLiniePrzedPodpisami"] = false;
        }

        protected override void BeforeStandardPanelsAdded()
        {
            base.BeforeStandardPanelsAdded();

            this.MakeDetailBand();
        }

        protected override void AddSekcjaNaglowekUwagiPodNumerem()
        {
            base.AddSekcjaNaglowekUwagiPodNumerem();

            // A direct cast, so a document of any other type throws InvalidCastException here.
            DokumentFakturaKorygujacaVat dokument = (DokumentFakturaKorygujacaVat)this.Dokument;

            // The reference line is added only when the template reports this header element as
            // visible.
            if (this.WzorzecDokumentu.IsVisible("naglowek", "uwagi_numeroryginalu", true))
            {
                // The label reads "Do faktury", the original's full number, "z dnia" and its issue
                // date, formatted with Config.DateFormatDokument.
                base.ReportHeaderControls.Add(GetLabel("naglowek", "uwagi_numeroryginalu", "Do faktury " + dokument.FakturaOryginalna.NumerPelny + " z dnia " + dokument.FakturaOryginalna.DataWystawienia.ToString(Config.DateFormatDokument), null));
            }
        }

        /// <summary>
        /// Builds a full-width label reading "BRAK" with 5 units of left padding. It is placed
        /// under a recipient or payer panel when that party's Id is 0.
        /// </summary>
        protected XRLabel LabelBrak()
        {
            XRLabel label = new XRLabel();
            label.Text = "BRAK";
            label.WidthF = base.PageUsableWidth;
            label.Padding = new PaddingInfo(5, 0, 0, 0);
            label.Font = new System.Drawing.Font(DEFAULTFONT, System.Drawing.FontStyle.Regular);
            return label;
        }

        protected void MakeDetailBand()
        {
            DokumentFakturaKorygujacaVat dkv = (DokumentFakturaKorygujacaVat)this.Dokument;
            DokumentFakturaVat dbefore = dkv.FakturaOryginalna;

            // A report for the original invoice, built with its default template. It only supplies
            // the "before" panels, so they show the original's data with the original's layout.
            DokumentXR dbeforeXr = DokumentXR.CreateDokument(dbefore, dbefore.DomyslnyWzorzec);

            var list = new List<XRControl>();

            // The first gray full-width bar, 20 high, heads the "before" section. It is added even
            // when no section below it differs.
            XRPanel panelDanePoKorekcie = new XRPanel();
            panelDanePoKorekcie.HeightF = 20f;
            panelDanePoKorekcie.WidthF = base.PageUsableWidth;
            panelDanePoKorekcie.BackColor = System.Drawing.Color.Gray;
            XRLabel labelDanePoKorekcie = new XRLabel();
            labelDanePoKorekcie.WidthF = base.PageUsableWidth;
            labelDanePoKorekcie.Text = "DANE PRZED KOREKTĄ";
            labelDanePoKorekcie.ForeColor = System.Drawing.Color.White;
            labelDanePoKorekcie.TextAlignment = TextAlignment.MiddleCenter;
            labelDanePoKorekcie.Font = new System.Drawing.Font(DEFAULTFONT, System.Drawing.FontStyle.Bold);
            panelDanePoKorekcie.Controls.Add(labelDanePoKorekcie);

            list.Add(panelDanePoKorekcie);

            // A section appears only when the party data id differs between the original and the
            // correction. Identical parties are left out of both halves.
            if (dbefore.Kontrahent.IdDanychKontrahenta != dkv.Kontrahent.IdDanychKontrahenta)
            {
                var panelKontrahentBefore = dbeforeXr.SekcjaKontrahentPanel("kontrahent", "KontrehentPrzedKorekta", dbefore.Kontrahent);
                list.Add(panelKontrahentBefore);
                list.Add(_BreakPanel);
            }

            if (dbefore.Odbiorca.IdDanychKontrahenta != dkv.Odbiorca.IdDanychKontrahenta)
            {
                var panelOdbiorcaBefore = dbeforeXr.SekcjaKontrahentPanel("odbiorca", "OdbiorcaPrzedKorekta", dbefore.Odbiorca);
                list.Add(panelOdbiorcaBefore);
                if (dbefore.Odbiorca.Id == 0)
                {
                    list.Add(LabelBrak());
                }
                list.Add(_BreakPanel);
            }

            if (dbefore.Platnik.IdDanychKontrahenta != dkv.Platnik.IdDanychKontrahenta)
            {
                var panelPlatnikBefore = dbeforeXr.SekcjaKontrahentPanel("platnik", "PlatnikPrzedKorekta", dbefore.Platnik);
                list.Add(panelPlatnikBefore);
                if (dbefore.Platnik.Id == 0)
                {
                    list.Add(LabelBrak());
                }
                list.Add(_BreakPanel);
            }

            // The payment panel is included only when the payment terms are not Equal between the
            // original and the correction.
            if (!dbefore.TerminPlatnosci.Equals(dkv.TerminPlatnosci))
            {
                var panelTerminPlatnosciBefore = dbeforeXr.SekcjaPlatnoscPanel("PlatnosciPrzedKorektą");
                list.Add(panelTerminPlatnosciBefore);
                list.Add(_BreakPanel);
            }


            // The heading variables are reused to build a second, separate bar that heads the
            // "after" section.
            panelDanePoKorekcie = new XRPanel();
            panelDanePoKorekcie.HeightF = 20f;
            panelDanePoKorekcie.WidthF = base.PageUsableWidth;
            panelDanePoKorekcie.BackColor = System.Drawing.Color.Gray;
            labelDanePoKorekcie = new XRLabel();
            labelDanePoKorekcie.WidthF = base.PageUsableWidth;
            labelDanePoKorekcie.Text = "DANE PO KOREKCIE";
            labelDanePoKorekcie.ForeColor = System.Drawing.Color.White;
            labelDanePoKorekcie.TextAlignment = TextAlignment.MiddleCenter;
            labelDanePoKorekcie.Font = new System.Drawing.Font(DEFAULTFONT, System.Drawing.FontStyle.Bold);
            panelDanePoKorekcie.Controls.Add(labelDanePoKorekcie);

            list.Add(panelDanePoKorekcie);


            // The same four conditions are evaluated again, so the "after" half lists the same
            // sections in the same order as the "before" half.
            if (dbefore.Kontrahent.IdDanychKontrahenta != dkv.Kontrahent.IdDanychKontrahenta)
            {
                var panelKontrahent = this.SekcjaKontrahentPanel("kontrahent", "KontrehentPoKorekcie", dkv.Kontrahent);
                list.Add(panelKontrahent);
                list.Add(_BreakPanel);
            }

            if (dbefore.Odbiorca.IdDanychKontrahenta != dkv.Odbiorca.IdDanychKontrahenta)
            {
                var panelOdbiorca = this.SekcjaKontrahentPanel("odbiorca", "OdbiorcaPoKorekcie", dkv.Odbiorca);
                list.Add(panelOdbiorca);
                // The Id check uses the corrected document's party, not the original's.
                if (dkv.Odbiorca.Id == 0)
                {
                    list.Add(LabelBrak());
                }
                list.Add(_BreakPanel);
            }

            if (dbefore.Platnik.IdDanychKontrahenta != dkv.Platnik.IdDanychKontrahenta)
            {
                var panelPlatnik = this.SekcjaKontrahentPanel("platnik", "PlatnikPoKorekcie", dkv.Platnik);
                list.Add(panelPlatnik);
                if (dkv.Platnik.Id == 0)
                {
                    list.Add(LabelBrak());
                }
                list.Add(_BreakPanel);
            }

            if (!dbefore.TerminPlatnosci.Equals(dkv.TerminPlatnosci))
            {
                var panelTerminPlatnosci = this.SekcjaPlatnoscPanel("PlatnosciPrzedKorektą");
                list.Add(panelTerminPlatnosci);
                list.Add(_BreakPanel);
            }

            // Stacks the controls top to bottom. Each TopF is the sum of the heights before it.
            // For example, a 20-high heading followed by a 60-high panel puts the panel at 20 and
            // the next control at 80. The band height ends at the total, which is 40 when nothing
            // differs and only the two headings remain.
            float controllShift = 0;
            foreach (var control in list)
            {
                control.TopF = controllShift;

                this._DetailBand.Controls.Add(control);

                controllShift += control.HeightF;
            }
            this._DetailBand.HeightF = controllShift;
        }
    }
}
