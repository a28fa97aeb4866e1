/*
 * Adds an SVG elliptical arc to a GraphicsPath. The constructor only stores the endpoint
 * parameters, keeping the radii as absolute values. AddToPath converts them to a centre and start
 * and sweep angles, then approximates the arc with cubic Béziers of equal angle, each at most 90°.
 * Equal endpoints add nothing, and a zero radius adds a straight line.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace AlraRel.Tools.Svg
{
    public enum SvgArcSize
    {
        Small,
        Large
    }

    public enum SvgArcSweep
    {
        Negative,
        Positive
    }

    /// <summary>
    /// Łuk eliptyczny polecenia A/a ścieżki SVG (punkt początkowy i końcowy, promienie, obrót osi,
    /// flagi dużego łuku i kierunku). Do ścieżki trafia jako krzywe Béziera, po jednej na każde
    /// rozpoczęte 90°.
    /// </summary>
    public class SvgArcSegment
    {
        private PointF _Start;
        private PointF _End;
        private float _RadiusX;
        private float _RadiusY;
        private float _Angle;
        private SvgArcSize _Size;
        private SvgArcSweep _Sweep;

        public SvgArcSegment(PointF start, float radiusX, float radiusY, float angle, SvgArcSize size, SvgArcSweep sweep, PointF end)
        {
            _Start = start;
            _End = end;
            _RadiusX = Math.Abs(radiusX);
            _RadiusY = Math.Abs(radiusY);
            _Angle = angle;
            _Size = size;
            _Sweep = sweep;
        }

        public void AddToPath(GraphicsPath path)
        {
            if (_Start == _End)
                return;
            if (_RadiusX == 0 || _RadiusY == 0)
            {
                path.AddLine(_Start, _End);
                return;
            }

            // Przejście z parametrów końcowych na środek elipsy i kąty (SVG 1.1, dodatek F.6.5).
            double phi = _Angle * Math.PI / 180.0;
            double cosPhi = Math.Cos(phi);
            double sinPhi = Math.Sin(phi);
            double dx2 = (_Start.X - _End.X) / 2.0;
            double dy2 = (_Start.Y - _End.Y) / 2.0;
            // x1 and y1 are the half-difference of the endpoints rotated by -phi, into the
            // ellipse's own axes.
            double x1 = cosPhi * dx2 + sinPhi * dy2;
            double y1 = -sinPhi * dx2 + cosPhi * dy2;

            double rx = _RadiusX;
            double ry = _RadiusY;
            // Za małe promienie są powiększane tak, aby łuk sięgał punktu końcowego.
            double lambda = (x1 * x1) / (rx * rx) + (y1 * y1) / (ry * ry);
            if (lambda > 1)
            {
                // Scaling by the square root of lambda makes the radii just reach the endpoint.
                // For example, going from (0,0) to (10,0) with radii 1 gives lambda 25, so the
                // radii become 5 and the arc is a half ellipse.
                rx *= Math.Sqrt(lambda);
                ry *= Math.Sqrt(lambda);
            }

            double numerator = rx * rx * ry * ry - rx * rx * y1 * y1 - ry * ry * x1 * x1;
            double denominator = rx * rx * y1 * y1 + ry * ry * x1 * x1;
            // After scaling, the numerator is zero or slightly negative from rounding, so the root
            // is set to 0 and the centre falls at the midpoint. The denominator is nonzero because
            // equal endpoints returned earlier.
            double root = numerator <= 0 ? 0 : Math.Sqrt(numerator / denominator);
            // There are two possible centres. Negating the root when the large-arc and sweep flags
            // agree picks the centre that gives the requested arc.
            if ((_Size == SvgArcSize.Large) == (_Sweep == SvgArcSweep.Positive))
                root = -root;
            double cx1 = root * rx * y1 / ry;
            double cy1 = -root * ry * x1 / rx;
            double cx = cosPhi * cx1 - sinPhi * cy1 + (_Start.X + _End.X) / 2.0;
            double cy = sinPhi * cx1 + cosPhi * cy1 + (_Start.Y + _End.Y) / 2.0;

            double theta1 = VectorAngle(1, 0, (x1 - cx1) / rx, (y1 - cy1) / ry);
            double dTheta = VectorAngle((x1 - cx1) / rx, (y1 - cy1) / ry, (-x1 - cx1) / rx, (-y1 - cy1) / ry);
            // The sweep angle's sign is made to match the sweep flag, adding or removing a full
            // turn.
            if (_Sweep == SvgArcSweep.Negative && dTheta > 0)
                dTheta -= 2 * Math.PI;
            else if (_Sweep == SvgArcSweep.Positive && dTheta < 0)
                dTheta += 2 * Math.PI;

            // The 1e-9 keeps an exact 90° from rounding up to two segments. For example, a sweep
            // of π gives 2 segments.
            int segments = (int)Math.Ceiling(Math.Abs(dTheta) / (Math.PI / 2) - 1e-9);
            if (segments < 1)
                segments = 1;
            double delta = dTheta / segments;
            // Długość ramion punktów kontrolnych dla łuku o kącie delta na okręgu jednostkowym.
            double t = 4.0 / 3.0 * Math.Tan(delta / 4);
            double theta = theta1;
            PointF from = _Start;
            for (int i = 0; i < segments; i++)
            {
                double cos1 = Math.Cos(theta), sin1 = Math.Sin(theta);
                double theta2 = theta + delta;
                double cos2 = Math.Cos(theta2), sin2 = Math.Sin(theta2);
                // Each control point is the unit-circle point moved along its tangent by t. Map
                // then scales it by rx and ry, rotates it by phi and moves it to the centre.
                PointF c1 = Map(cx, cy, rx, ry, cosPhi, sinPhi, cos1 - t * sin1, sin1 + t * cos1);
                PointF c2 = Map(cx, cy, rx, ry, cosPhi, sinPhi, cos2 + t * sin2, sin2 - t * cos2);
                // The last segment ends exactly at _End, so rounding cannot leave a gap before the
                // next path command.
                PointF to = i == segments - 1 ? _End : Map(cx, cy, rx, ry, cosPhi, sinPhi, cos2, sin2);
                path.AddBezier(from, c1, c2, to);
                from = to;
                theta = theta2;
            }
        }

        private static PointF Map(double cx, double cy, double rx, double ry, double cosPhi, double sinPhi, double ux, double uy)
        {
            double x = rx * ux;
            double y = ry * uy;
            return new PointF((float)(cosPhi * x - sinPhi * y + cx), (float)(sinPhi * x + cosPhi * y + cy));
        }

        private static double VectorAngle(double ux, double uy, double vx, double vy)
        {
            // Atan2 of the cross and dot products gives the signed angle from u to v, in (-π, π].
            return Math.Atan2(ux * vy - uy * vx, ux * vx + uy * vy);
        }
    }
}
