/*
 * Displays one document read-only: a header text block, a grid of line items and a grid of
 * payments. The constructor builds the layout and the columns. The caller must set Dokument before
 * showing the form, and OnLoad then fills the label and binds both grids. If Dokument is null, the
 * form opens with empty grids and the generic title. Columns bind by property name, so the names
 * passed to DodajKolumne must match properties on the bound item types, or those cells stay blank.
 */
using System;
using System.Windows.Forms;
using AlraRel.DevExpressTools.Translations;
using AlraRel.iKSORIS.Common;
using AlraRel.iKSORIS.Common.Dokumenty;
using DevExpress.XtraEditors;

namespace AlraRel.iKSORIS.Raporty.Dokumenty
{
    /// <summary>
    /// Szczegóły dokumentu: dane nagłówka, pozycje i płatności
    /// </summary>
    public class DokumentDetailsForm2 : XtraForm
    {
        private Label lblNaglowek;
        private DataGridView gridPozycje;
        private DataGridView gridSplaty;
        private Button btnZamknij;

        public DokumentDetailsForm2()
        {
            // The fixed 140 px height has to fit the nine header lines built in OnLoad.
            lblNaglowek = new Label { Dock = DockStyle.Top, Height = 140 };
            gridPozycje = NowaTabela(DockStyle.Fill);
            DodajKolumne(gridPozycje, "Nazwa", "{nazwa}".Translate("Nazwa"), null);
            DodajKolumne(gridPozycje, "Ilosc", "{ilosc}".Translate("Ilość"), "N0");
            DodajKolumne(gridPozycje, "CenaBrutto", "{cena_brutto}".Translate("Cena brutto"), "N2");
            DodajKolumne(gridPozycje, "WartoscBrutto", "{wartosc_brutto}".Translate("Wartość brutto"), "N2");
            gridSplaty = NowaTabela(DockStyle.Bottom);
            gridSplaty.Height = 110;
            // The configured date format string is reused as the cell format, so dates match those
            // in the header.
            DodajKolumne(gridSplaty, "Splata_Data", "{data}".Translate("Data"), Config.DateFormat);
            DodajKolumne(gridSplaty, "Splata_Numer", "{numer}".Translate("Numer"), null);
            DodajKolumne(gridSplaty, "FormaPlatnosci", "{forma_platnosci}".Translate("Forma płatności"), null);
            DodajKolumne(gridSplaty, "Kwota", "{kwota}".Translate("Kwota"), "N2");
            var lblSplaty = new Label { Text = "{platnosci}".Translate("Płatności"), Dock = DockStyle.Bottom, Height = 18 };
            btnZamknij = new Button { Text = "{zamknij}".Translate("Zamknij"), Dock = DockStyle.Bottom, DialogResult = DialogResult.OK };

            // WinForms docks controls in reverse order of addition. The Fill grid is added first,
            // so it takes whatever space is left. The close button is added last, so it lands at
            // the very bottom, below the payments grid and its caption. lblNaglowek takes the top
            // edge.
            Controls.Add(gridPozycje);
            Controls.Add(lblSplaty);
            Controls.Add(gridSplaty);
            Controls.Add(lblNaglowek);
            Controls.Add(btnZamknij);
            Text = "{szczegoly}".Translate("Szczegóły");
            StartPosition = FormStartPosition.CenterParent;
            Size = new System.Drawing.Size(700, 500);
            CancelButton = btnZamknij;
        }

        private static DataGridView NowaTabela(DockStyle dock)
        {
            // With AutoGenerateColumns off, only the columns added through DodajKolumne appear.
            // Fill mode shares the grid width among them.
            return new DataGridView
            {
                Dock = dock,
                ReadOnly = true,
                AllowUserToAddRows = false,
                AllowUserToDeleteRows = false,
                AutoGenerateColumns = false,
                AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill
            };
        }

        private static void DodajKolumne(DataGridView tabela, string pole, string naglowek, string format)
        {
            var kolumna = new DataGridViewTextBoxColumn { DataPropertyName = pole, HeaderText = naglowek };
            // With a null format the cell uses the value's default ToString, which is what the
            // name columns need.
            if (format != null)
                kolumna.DefaultCellStyle.Format = format;
            tabela.Columns.Add(kolumna);
        }

        /// <summary>
        /// OnLoad reads this once, so assigning it after the form is shown has no effect on what is
        /// displayed.
        /// </summary>
        public Dokument Dokument { get; set; }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // Without a document, the title, the header label and the grids keep their constructor
            // state.
            if (Dokument == null)
                return;

            Text = "{szczegoly}".Translate("Szczegóły") + " - " + Dokument.NumerPelny;
            // Builds one line per field. A missing Kontrahent gives an empty client name. The
            // value line puts gross first and then net and VAT, for example "Wartość: 1,230.00
            // (netto 1,000.00, VAT 230.00)"; separators depend on the current culture.
            lblNaglowek.Text = string.Join(Environment.NewLine, new[]
            {
                "{numer}".Translate("Numer") + ": " + Dokument.NumerPelny,
                "{typ}".Translate("Typ") + ": " + Dokument.TypDokumentuSkrot,
                "{data_wystawienia}".Translate("Data wystawienia") + ": " + Dokument.DataWystawienia.ToString(Config.DateFormat),
                "{data_sprzedazy}".Translate("Data sprzedaży") + ": " + Dokument.DataSprzedazy.ToString(Config.DateFormat),
                "{klient}".Translate("Klient") + ": " + (Dokument.Kontrahent != null ? Dokument.Kontrahent.Nazwa : string.Empty),
                "{forma_platnosci}".Translate("Forma płatności") + ": " + Dokument.FormaPlatosciNazwa,
                "{wartosc}".Translate("Wartość") + ": " + Dokument.WartoscBrutto.ToString("N2")
                    + " (" + "{netto}".Translate("netto") + " " + Dokument.WartoscNetto.ToString("N2")
                    + ", " + "{vat}".Translate("VAT") + " " + Dokument.WartoscVat.ToString("N2") + ")",
                "{status}".Translate("Status") + ": " + Dokument.StatusString,
                "{uwagi}".Translate("Uwagi") + ": " + Dokument.Uwagi
            });
            // Both grids bind directly to the document's collections, and properties without a
            // declared column are ignored.
            gridPozycje.DataSource = Dokument.PozycjeDokumentu;
            gridSplaty.DataSource = Dokument.Splaty;
        }
    }
}
