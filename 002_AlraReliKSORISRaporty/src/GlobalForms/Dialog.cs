using System.Drawing;
using System.Windows.Forms;

namespace AlraRel.iKSORIS.Raporty.GlobalForms
{
    /// <summary>
    /// Wspólny układ okien dialogowych programu: stały rozmiar, bez maksymalizacji, pola z etykietą po lewej.
    /// </summary>
    internal static class Dialog
    {
        internal static void Ustaw(Form form, string tytul, Size rozmiar, FormStartPosition pozycja = FormStartPosition.CenterParent)
        {
            form.Text = tytul;
            form.FormBorderStyle = FormBorderStyle.FixedDialog;
            form.StartPosition = pozycja;
            form.MaximizeBox = false;
            form.MinimizeBox = false;
            form.ClientSize = rozmiar;
        }

        /// <summary>
        /// Etykieta i pole w wierszu y (przesuwanym o wysokość wiersza).
        /// </summary>
        internal static void DodajPole(Form form, string etykieta, Control pole, ref int y, int x, int szerokosc, int wysokoscWiersza = 30)
        {
            form.Controls.Add(new Label { Text = etykieta, Location = new Point(12, y + 3), AutoSize = true });
            pole.Location = new Point(x, y);
            pole.Width = szerokosc;
            form.Controls.Add(pole);
            y += wysokoscWiersza;
        }
    }
}
