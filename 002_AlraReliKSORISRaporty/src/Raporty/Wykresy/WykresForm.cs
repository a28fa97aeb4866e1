/*
 * Shows a Wykres as a grouped bar chart, with a checklist of series on the left and a painted
 * panel on the right. Assigning Wykres refills the checklist with only the first series ticked.
 * Ticking a box or resizing the panel repaints it. Each paint recomputes the ticked series' values
 * from the data table, scales each axis number to its largest absolute value, and draws the
 * legend, bars and labels.
 */
using AlraRel.DevExpressTools.Translations;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace AlraRel.iKSORIS.Raporty.Wykresy
{
    /// <summary>
    /// Wykres słupkowy danych raportu: po lewej wybór serii, po prawej wykres rysowany na panelu.
    /// Serie na tej samej osi mają wspólną skalę.
    /// </summary>
    public class WykresForm : Form
    {
        /// <summary>
        /// The colour goes by a series' position among the ticked ones, not in Serie, so the tenth
        /// ticked series reuses the first colour.
        /// </summary>
        private static readonly Color[] KOLORY = { Color.SteelBlue, Color.IndianRed, Color.SeaGreen, Color.Goldenrod, Color.MediumPurple, Color.DarkOrange, Color.Teal, Color.SlateGray, Color.Crimson };

        /// <summary>
        /// Items are added in the order of Wykres.Serie, so an item's index is its series' index in
        /// Serie, which WybraneSerie relies on.
        /// </summary>
        private readonly CheckedListBox listSerie = new CheckedListBox();
        private readonly Panel panelWykres = new Panel();
        private Wykres _Wykres;

        public Wykres Wykres
        {
            get { return _Wykres; }
            set
            {
                _Wykres = value;
                listSerie.Items.Clear();
                if (_Wykres != null)
                {
                    Text = _Wykres.Tytul;
                    foreach (var seria in _Wykres.Serie)
                    {
                        // Count is zero only while the first item is added, so only the first
                        // series starts ticked.
                        listSerie.Items.Add(seria.Nazwa, listSerie.Items.Count == 0);
                    }
                }
                panelWykres.Invalidate();
            }
        }

        public WykresForm()
        {
            Text = "{wykres}".Translate("Wykres");
            Size = new Size(1000, 650);
            StartPosition = FormStartPosition.CenterParent;

            listSerie.Dock = DockStyle.Left;
            listSerie.Width = 240;
            listSerie.CheckOnClick = true;
            // ItemCheck przychodzi przed zmianą zaznaczenia, więc wykres jest odświeżany po niej; serie zaznaczane
            // w Wykres, zanim okno powstanie, nie mają czego odświeżać
            listSerie.ItemCheck += (s, e) => { if (IsHandleCreated) BeginInvoke(new Action(panelWykres.Invalidate)); };

            panelWykres.Dock = DockStyle.Fill;
            panelWykres.BackColor = Color.White;
            panelWykres.Paint += PanelWykres_Paint;
            // Bar sizes depend on the panel size, so the whole panel is repainted on resize, not
            // only the newly exposed strip.
            panelWykres.Resize += (s, e) => panelWykres.Invalidate();

            // The Fill panel is added before the Left list because docking lays out controls in
            // reverse order of addition. The list takes its 240-pixel strip first and the panel
            // fills the rest.
            Controls.Add(panelWykres);
            Controls.Add(listSerie);
        }

        /// <summary>
        /// Serie zaznaczone na liście
        /// </summary>
        public List<SeriaWykresu> WybraneSerie
        {
            get
            {
                var wybrane = new List<SeriaWykresu>();
                if (_Wykres == null)
                    return wybrane;
                foreach (int i in listSerie.CheckedIndices)
                {
                    wybrane.Add(_Wykres.Serie[i]);
                }
                return wybrane;
            }
        }

        private void PanelWykres_Paint(object sender, PaintEventArgs e)
        {
            if (_Wykres == null)
                return;
            Rysuj(e.Graphics, panelWykres.ClientRectangle);
        }

        private void Rysuj(Graphics g, Rectangle obszar)
        {
            var serie = WybraneSerie;
            var argumenty = _Wykres.GetArgumenty();
            using (var font = new Font(FontFamily.GenericSansSerif, 8))
            {
                // Leaves 70 pixels left and 20 right, 20 on top plus a 16-pixel legend line per
                // ticked series, and 70 below. For a 760×620 panel with two series the plot starts
                // at (70, 52) and is 670 wide and 498 high.
                var wykres = new Rectangle(obszar.Left + 70, obszar.Top + 20 + 16 * serie.Count, obszar.Width - 90, obszar.Height - 90 - 16 * serie.Count);
                // When there is no room, not even the axes are drawn.
                if (wykres.Width <= 0 || wykres.Height <= 0)
                    return;

                g.DrawLine(Pens.Black, wykres.Left, wykres.Bottom, wykres.Right, wykres.Bottom);
                g.DrawLine(Pens.Black, wykres.Left, wykres.Top, wykres.Left, wykres.Bottom);
                g.DrawString(_Wykres.OpisOsiX ?? string.Empty, font, Brushes.Black, wykres.Left, obszar.Bottom - 18);

                if (serie.Count == 0 || argumenty.Count == 0)
                    return;

                // skala każdej osi: maksimum wartości serii na tej osi
                var wartosci = serie.Select(s => _Wykres.GetWartosci(s)).ToList();
                var maksima = new Dictionary<int, double>();
                for (int i = 0; i < serie.Count; i++)
                {
                    // Absolute values are used, so a negative value becomes an upward bar of its
                    // magnitude.
                    double max = wartosci[i].Select(Math.Abs).DefaultIfEmpty(0).Max();
                    // Series on the same axis number share one maximum, e.g. maxima of 40 and 250
                    // on axis 1 both scale against 250.
                    maksima[serie[i].Os] = Math.Max(maksima.ContainsKey(serie[i].Os) ? maksima[serie[i].Os] : 0, max);
                }

                float szerokoscGrupy = (float)wykres.Width / argumenty.Count;
                // 80% of each group is split among the ticked series, with at least 1 pixel per
                // bar. For example, 670 pixels over 10 arguments gives 67-pixel groups and
                // 26.8-pixel bars for two series.
                float szerokoscSlupka = Math.Max(1, szerokoscGrupy * 0.8f / serie.Count);
                for (int i = 0; i < serie.Count; i++)
                {
                    var kolor = KOLORY[i % KOLORY.Length];
                    double max = maksima[serie[i].Os];
                    using (var pedzel = new SolidBrush(kolor))
                    {
                        g.FillRectangle(pedzel, obszar.Left + 70, obszar.Top + 6 + 16 * i, 10, 10);
                        g.DrawString(serie[i].Nazwa + " (" + serie[i].OpisOsi + ", max " + max.ToString("n2") + ")", font, Brushes.Black, obszar.Left + 84, obszar.Top + 4 + 16 * i);
                        for (int a = 0; a < argumenty.Count; a++)
                        {
                            // An axis maximum of 0 gives zero-height bars. Value lists line up
                            // with argument positions because both are read from the same rows of
                            // Dane.
                            float wysokosc = max == 0 ? 0 : (float)(Math.Abs(wartosci[i][a]) / max * wykres.Height);
                            float x = wykres.Left + a * szerokoscGrupy + szerokoscGrupy * 0.1f + i * szerokoscSlupka;
                            g.FillRectangle(pedzel, x, wykres.Bottom - wysokosc, szerokoscSlupka, wysokosc);
                        }
                    }
                }

                for (int a = 0; a < argumenty.Count; a++)
                {
                    // Labels are wrapped and cut to their group's width and 30 pixels of height.
                    g.DrawString(argumenty[a], font, Brushes.Black, new RectangleF(wykres.Left + a * szerokoscGrupy, wykres.Bottom + 2, szerokoscGrupy, 30));
                }
            }
        }
    }
}
