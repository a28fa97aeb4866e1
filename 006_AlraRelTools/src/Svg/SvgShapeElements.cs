using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Text.RegularExpressions;
using System.Xml;

namespace AlraRel.Tools.Svg
{
    /// <summary>
    /// Wspólna część prostych kształtów SVG: ścieżka z atrybutów elementu, po transformacji,
    /// z której powstaje obszar do wypełnienia i trafień myszą. Obrys rysowany jest, gdy podano
    /// stroke (w atrybucie lub w style).
    /// </summary>
    public abstract class SvgShapeElement : SvgElement
    {
        protected SvgShapeElement(XmlNode node) : base(node)
        {
            Update();
        }

        /// <summary>
        /// Ścieżka kształtu w układzie elementu (przed transformacją).
        /// </summary>
        protected abstract GraphicsPath CreatePath();

        /// <summary>
        /// Czy kształt ma wnętrze do wypełnienia.
        /// </summary>
        protected virtual bool Filled
        {
            get { return true; }
        }

        public override void Update()
        {
            base.Update();
            GraphicsPath path = CreatePath();
            Transform.Transform(path);
            GraphicsPath = path;
            Region = new Region(path);
        }

        protected bool HasStroke
        {
            get { return HasAttribute("stroke") || Style.GetProperty("stroke") != ""; }
        }

        public override void Paint(Graphics g)
        {
            if (Filled)
                using (Brush brush = GetBrush())
                    g.FillRegion(brush, Region);
            if (!Filled || HasStroke)
                using (Pen pen = GetPen())
                    g.DrawPath(pen, GraphicsPath);
        }

        public override bool Contains(Point p)
        {
            try
            {
                return Region.IsVisible(p);
            }
            catch
            {
                return false;
            }
        }

        protected float GetFloat(string name)
        {
            return ParseFloatValue(GetAttribute(name));
        }

        /// <summary>
        /// Punkty z atrybutu points: liczby rozdzielone spacjami lub przecinkami, parami x,y;
        /// nieparzysta liczba na końcu jest pomijana.
        /// </summary>
        protected PointF[] GetPoints()
        {
            List<string> numbers = new List<string>();
            foreach (string s in Regex.Split(GetAttribute("points"), @"[\s,]+"))
                if (s.Length > 0)
                    numbers.Add(s);
            PointF[] points = new PointF[numbers.Count / 2];
            for (int i = 0; i < points.Length; i++)
                points[i] = new PointF(ParseFloatValue(numbers[2 * i]), ParseFloatValue(numbers[2 * i + 1]));
            return points;
        }
    }

    /// <summary>
    /// Element polyline: otwarta łamana z atrybutu points (wypełnienie jak dla figury domkniętej).
    /// </summary>
    public class SvgPolylineElement : SvgShapeElement
    {
        public SvgPolylineElement(XmlNode node) : base(node)
        {
        }

        protected override GraphicsPath CreatePath()
        {
            GraphicsPath path = new GraphicsPath();
            PointF[] points = GetPoints();
            if (points.Length > 1)
                path.AddLines(points);
            return path;
        }
    }

    /// <summary>
    /// Element polygon: łamana z atrybutu points, domknięta.
    /// </summary>
    public class SvgPolygonElement : SvgPolylineElement
    {
        public SvgPolygonElement(XmlNode node) : base(node)
        {
        }

        protected override GraphicsPath CreatePath()
        {
            GraphicsPath path = base.CreatePath();
            path.CloseAllFigures();
            return path;
        }
    }

    /// <summary>
    /// Element line: odcinek x1,y1 – x2,y2, bez wnętrza, zawsze rysowany piórem.
    /// </summary>
    public class SvgLineElement : SvgShapeElement
    {
        public SvgLineElement(XmlNode node) : base(node)
        {
        }

        protected override bool Filled
        {
            get { return false; }
        }

        protected override GraphicsPath CreatePath()
        {
            GraphicsPath path = new GraphicsPath();
            path.AddLine(GetFloat("x1"), GetFloat("y1"), GetFloat("x2"), GetFloat("y2"));
            return path;
        }
    }

    /// <summary>
    /// Element ellipse: środek cx,cy i promienie rx, ry.
    /// </summary>
    public class SvgEllipse : SvgShapeElement
    {
        public SvgEllipse(XmlNode node) : base(node)
        {
        }

        protected override GraphicsPath CreatePath()
        {
            float cx = GetFloat("cx"), cy = GetFloat("cy"), rx = GetFloat("rx"), ry = GetFloat("ry");
            GraphicsPath path = new GraphicsPath();
            if (rx > 0 && ry > 0)
                path.AddEllipse(cx - rx, cy - ry, 2 * rx, 2 * ry);
            return path;
        }
    }

    /// <summary>
    /// Element circle: środek cx,cy i promień r.
    /// </summary>
    public class SvgCircle : SvgShapeElement
    {
        public SvgCircle(XmlNode node) : base(node)
        {
        }

        protected override GraphicsPath CreatePath()
        {
            float cx = GetFloat("cx"), cy = GetFloat("cy"), r = GetFloat("r");
            GraphicsPath path = new GraphicsPath();
            if (r > 0)
                path.AddEllipse(cx - r, cy - r, 2 * r, 2 * r);
            return path;
        }
    }
}
