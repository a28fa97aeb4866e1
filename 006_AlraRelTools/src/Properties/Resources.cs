using System.Drawing;

namespace AlraRel.Tools.Properties
{
    /// <summary>
    /// Zasoby biblioteki. Obrazu "loading" brak w kodzie źródłowym: na jego miejscu pusty obraz
    /// 100x100 (w takim rozmiarze pokazuje go Forms.DataGridView).
    /// </summary>
    internal static class Resources
    {
        internal static Bitmap loading
        {
            get { return new Bitmap(100, 100); }
        }
    }
}
