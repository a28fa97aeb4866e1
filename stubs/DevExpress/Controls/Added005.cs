// Stand-in for DevExpress (no registry serves it): members that 005's printouts call, added by part 005.
using System;
using System.Drawing;

namespace DevExpress.Office.Utils
{
    public static partial class Units
    {
        /// <summary>A size measured in pixels at the given dpi, in hundredths of an inch.</summary>
        public static Size PixelsToHundredthsOfInch(Size value, float dpi)
        {
            return new Size(PixelsToHundredthsOfInch(value.Width, dpi), PixelsToHundredthsOfInch(value.Height, dpi));
        }
    }
}
