using System;
using System.Xml;
using System.Drawing.Drawing2D;
using System.Drawing;

namespace AlraRel.Tools.Svg
{
    /// <summary>
    /// Element SVG drukujący określony kształ
    /// </summary>
    public class SvgRectElement : SvgElement
    {
        /// <summary>
        /// Kostruktor elementu SvgRectElement , inicjalizuje 
        /// </summary>
        /// <param name="node">Wejściowy parametr XML</param>
        public SvgRectElement(XmlNode node)
            : base(node)
        {
            // The region is built once at construction. After x, y, width, height or transform
            // change, Update must be called again.
            Update();
        }

        /// <summary>
        /// Metoda aktualizująca dane m.in region oraz ścieżkę
        /// </summary>
        public override void Update()
        {
            base.Update();
            // The region comes from the transformed path, so hit testing and filling use the
            // shape's on-screen position.
            Region = GetRegion();
            GetRoundedRect2(GetRectangle(), 0);
        }

        /// <summary>
        /// Metoda zwraca prostokąt na podstawie atrybutów XML
        /// Domyślnie współrzędne do poziomu Y są ujemne rosną w dół
        /// </summary>
        /// <returns></returns>
        private RectangleF GetRectangle()
        {
            float x;
            // A missing or unparsable value becomes 0. A rectangle without width or height
            // therefore has an empty area and never reports a hit.
            if (!HasAttribute("x") || !(float.TryParse(GetAttribute("x"), System.Globalization.NumberStyles.AllowLeadingWhite | System.Globalization.NumberStyles.AllowTrailingWhite | System.Globalization.NumberStyles.AllowLeadingSign | System.Globalization.NumberStyles.AllowDecimalPoint | System.Globalization.NumberStyles.AllowThousands | System.Globalization.NumberStyles.AllowExponent, System.Globalization.CultureInfo.InvariantCulture.NumberFormat, out x)))
            {
                x = 0f;
            }

            float y;
            if (!HasAttribute("y") || !(float.TryParse(GetAttribute("y"), System.Globalization.NumberStyles.AllowLeadingWhite | System.Globalization.NumberStyles.AllowTrailingWhite | System.Globalization.NumberStyles.AllowLeadingSign | System.Globalization.NumberStyles.AllowDecimalPoint | System.Globalization.NumberStyles.AllowThousands | System.Globalization.NumberStyles.AllowExponent, System.Globalization.CultureInfo.InvariantCulture.NumberFormat, out y)))
            {
                y = 0f;
            }

            float w;
            if (!HasAttribute("width") || !(float.TryParse(GetAttribute("width"), System.Globalization.NumberStyles.AllowLeadingWhite | System.Globalization.NumberStyles.AllowTrailingWhite | System.Globalization.NumberStyles.AllowLeadingSign | System.Globalization.NumberStyles.AllowDecimalPoint | System.Globalization.NumberStyles.AllowThousands | System.Globalization.NumberStyles.AllowExponent, System.Globalization.CultureInfo.InvariantCulture.NumberFormat, out w)))
            {
                w = 0f;
            }

            float h;
            if ((!HasAttribute("height") || !float.TryParse(GetAttribute("height"), System.Globalization.NumberStyles.AllowLeadingWhite | System.Globalization.NumberStyles.AllowTrailingWhite | System.Globalization.NumberStyles.AllowLeadingSign | System.Globalization.NumberStyles.AllowDecimalPoint | System.Globalization.NumberStyles.AllowThousands | System.Globalization.NumberStyles.AllowExponent, System.Globalization.CultureInfo.InvariantCulture.NumberFormat, out h)))
            {
                h = 0f;
            }

            return new RectangleF(x, y, w, h);
        }

        /// <summary>
        /// Metoda tworząca ścieżkę graficzną zaokrąglając narożiki kwadratu okręgu 
        /// </summary>
        /// <param name="baseRect">Inicjalizacja obszaru</param>
        /// <param name="radius">Współczynnik zaokrąglenia</param>
        /// <returns></returns>
        public static GraphicsPath GetRoundedRect2(RectangleF baseRect, float radius)
        {
            // if corner radius is less than or equal to zero, 
            // return the original rectangle 
            if (radius <= 0.0F)
            {
                GraphicsPath mPath = new GraphicsPath();
                mPath.AddRectangle(baseRect);
                mPath.CloseFigure();
                return mPath;
            }

            // if the corner radius is greater than or equal to 
            // half the width, or height (whichever is shorter) 
            // then return a capsule instead of a lozenge 
            if (radius >= (Math.Min(baseRect.Width, baseRect.Height)) / 2.0)
                return GetCapsule(baseRect);

            // the arc anle is (90 deg) like in unit circle 
            float diameter = radius * 2.0F;
            SizeF sizeF = new SizeF(diameter, diameter);
            // The arc box starts at the top-left corner and is then moved to each corner in turn,
            // clockwise, so the arcs join into a single outline.
            RectangleF arc = new RectangleF(baseRect.Location, sizeF);
            GraphicsPath path = new GraphicsPath();

            // top left arc   
            path.AddArc(arc, 180, 90);

            // top right arc   
            arc.X = baseRect.Right - diameter;
            path.AddArc(arc, 270, 90);

            // bottom right 
            arc.Y = baseRect.Bottom - diameter;
            path.AddArc(arc, 0, 90);

            // bottom left 
            arc.X = baseRect.Left;
            path.AddArc(arc, 90, 90);

            path.CloseFigure();
            return path;
        }

        /// <summary>
        /// Tworzenie kapsuły
        /// </summary>
        /// <param name="baseRect">Prostokat bazowy</param>
        /// <returns></returns>
        private static GraphicsPath GetCapsule(RectangleF baseRect)
        {
            float diameter;
            RectangleF arc;
            GraphicsPath path = new GraphicsPath();
            try
            {
                // The shorter side becomes the diameter of the end caps. For example, for 100 by
                // 40, caps of diameter 40 sit at x 0 and 60.
                if (baseRect.Width > baseRect.Height)
                {
                    // return horizontal capsule 
                    diameter = baseRect.Height;
                    SizeF sizeF = new SizeF(diameter, diameter);
                    arc = new RectangleF(baseRect.Location, sizeF);
                    path.AddArc(arc, 90, 180);
                    arc.X = baseRect.Right - diameter;
                    path.AddArc(arc, 270, 180);
                }
                else if (baseRect.Width < baseRect.Height)
                {
                    // return vertical capsule 
                    diameter = baseRect.Width;
                    SizeF sizeF = new SizeF(diameter, diameter);
                    arc = new RectangleF(baseRect.Location, sizeF);
                    path.AddArc(arc, 180, 180);
                    arc.Y = baseRect.Bottom - diameter;
                    path.AddArc(arc, 0, 180);
                }
                else // return circle   
                {
                    path.AddEllipse(baseRect);
                }
            }
            catch (System.Exception)
            {
                path.AddEllipse(baseRect);
            }
            finally
            {
                // The figure is closed in finally, so the path is closed on both the normal and
                // the fallback branch.
                path.CloseFigure();
            }
            return path;
        }

        /// <summary>
        /// Zwraca obszar obecnego prostokąta
        /// </summary>
        private Region GetRegion()
        {
            return new Region(GetPath());
        }

        /// <summary>
        /// Pobiera ścieżkę SVG dla prostokąta.
        /// </summary>
        /// <returns></returns>
        private GraphicsPath GetPath()
        {
            // A new path is built and transformed on every call. The caller owns it.
            GraphicsPath res = GetRoundedRect2(GetRectangle(), 0);
            Transform.Transform(res);
            return res;
        }

        /// <summary>
        /// Rysuje wypełnienie prostokąta oraz jego obrys (jeżeli jest ustawiony).
        /// </summary>
        /// <param name="g"></param>
        public override void Paint(Graphics g)
        {
            Region region = Region;
            // The fill goes through the cached transformed region. The brush is disposed right
            // after use.
            using (Brush brush = GetBrush())
                g.FillRegion(brush, region);

            // The outline is drawn only when "stroke" is set inside the style attribute; a plain
            // stroke attribute alone does not trigger it.
            if (Style.GetProperty("stroke") != "")
                using (Pen pen = GetPen())
                using (GraphicsPath path = GetPath())
                    g.DrawPath(pen, path);
        }

        /// <summary>
        /// Sprawdza, czy prostokąt zawiera punkt (w obszarze wypełnienia).
        /// </summary>
        /// <param name="point"></param>
        /// <returns></returns>
        public override bool Contains(Point point)
        {
            try
            {
                // Any exception from the region test counts as a miss, so hit testing never throws
                // to the caller.
                return Region.IsVisible(point);
            }
            catch { return false; }
        }
    }
}
