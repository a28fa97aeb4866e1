using System;
using System.Drawing;

namespace AlraRel.Tools.Svg
{
    /// <summary>
    /// Przeliczanie długości między jednostkami GraphicsUnit. Piksel (także Display i World)
    /// liczony jest przy 90 dpi, tak jak jednostki SVG w SvgTextElement.GetEmSize (1in = 90px).
    /// </summary>
    public static class Converter
    {
        private const float DPI = 90f;

        public static float ToGraphicsUnit(float value, GraphicsUnit from, GraphicsUnit to)
        {
            if (from == to)
                return value;
            return value * UnitsPerInch(to) / UnitsPerInch(from);
        }

        private static float UnitsPerInch(GraphicsUnit unit)
        {
            switch (unit)
            {
                case GraphicsUnit.Inch:
                    return 1f;
                case GraphicsUnit.Point:
                    return 72f;
                case GraphicsUnit.Document:
                    return 300f;
                case GraphicsUnit.Millimeter:
                    return 25.4f;
                case GraphicsUnit.Pixel:
                case GraphicsUnit.Display:
                case GraphicsUnit.World:
                    return DPI;
            }
            throw new ArgumentOutOfRangeException("unit");
        }
    }
}
