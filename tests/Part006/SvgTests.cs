/*
 * Exercises the SVG parser used for venue plans: markup goes into SvgParser.Parse, GetElemsList
 * builds one element object per known tag, and SvgCollection wraps that list. The tests then check
 * each shape's type, colour, point hit tests and drawing on a Bitmap. Errors in an element surface
 * from GetElemsList, not from Parse.
 */
using System.Drawing;
using System.Linq;
using AlraRel.Tools.Svg;
using Xunit;

namespace Tests.Part006
{
    [Collection("WinForms")]
    public class SvgTests
    {
        /// <summary>
        /// Eight tags: seven shapes and an unknown tag, which the parser drops, leaving seven
        /// elements.
        /// </summary>
        const string Plan =
            "<rect id=\"A1\" x=\"0\" y=\"0\" width=\"20\" height=\"10\" style=\"fill:#ff0000\" hover_style=\"fill:blue\"/>" +
            "<circle cx=\"50\" cy=\"50\" r=\"10\" fill=\"rgb(0,128,0)\"/>" +
            "<ellipse cx=\"50\" cy=\"100\" rx=\"20\" ry=\"5\"/>" +
            "<polygon points=\"0,0 40,0 0,40\"/>" +
            "<polyline points=\"200,200 220,200 220,220\"/>" +
            "<line x1=\"0\" y1=\"300\" x2=\"50\" y2=\"300\" stroke=\"black\"/>" +
            "<path d=\"M 300 300 A 20 20 0 0 1 340 300 Z\"/>" +
            "<unknown/>";

        static SvgCollection Parse()
        {
            var parser = new SvgParser();
            parser.Parse(Plan);
            return new SvgCollection(parser.GetElemsList());
        }

        [Fact]
        public void ParsesVenuePlanIntoHitTestableShapes()
        {
            SvgCollection svg = Parse();

            // Element order follows the markup; the unknown tag has no entry.
            Assert.Equal(new[] { "SvgRectElement", "SvgCircle", "SvgEllipse", "SvgPolygonElement", "SvgPolylineElement", "SvgLineElement", "SvgPathElement" },
                svg.Elems.Select(e => e.GetType().Name).ToArray());
            SvgElement rect = svg.Elems[0];
            // Only the rect, the one element with an id and a hover_style, is expected among the
            // active elements.
            Assert.Same(rect, svg.GetActiveElements().Single());
            // The style fill #ff0000 and the attribute rgb(0,128,0) both become colours, compared
            // as ARGB integers.
            Assert.Equal(Color.FromArgb(255, 0, 0).ToArgb(), rect.GetColor().ToArgb());
            Assert.Equal(Color.FromArgb(0, 128, 0).ToArgb(), svg.Elems[1].GetColor().ToArgb());

            Assert.True(rect.Contains(new Point(5, 5)));
            // Circle centre 50,50, radius 10: 55,55 lies about 7.1 away and counts, 59,59 lies
            // about 12.7 away and does not.
            Assert.True(svg.Elems[1].Contains(new Point(55, 55)));
            Assert.False(svg.Elems[1].Contains(new Point(59, 59)));
            // Ellipse 50,100 with radii 20 and 5: for 65,100 (15/20)² is 0.56, inside; for 50,107
            // (7/5)² is 1.96, outside.
            Assert.True(svg.Elems[2].Contains(new Point(65, 100)));
            Assert.False(svg.Elems[2].Contains(new Point(50, 107)));
            // The triangle 0,0 40,0 0,40 holds points with x + y below 40: 10,10 gives 20, 30,30
            // gives 60.
            Assert.True(svg.Elems[3].Contains(new Point(10, 10)));
            Assert.False(svg.Elems[3].Contains(new Point(30, 30)));
            // upper half-disc of radius 20 centred at 320,300 (sweep flag 1 goes through y < 300)
            Assert.True(svg.Elems[6].Contains(new Point(320, 285)));
            // 320,305 lies in the lower half, which the arc does not cover.
            Assert.False(svg.Elems[6].Contains(new Point(320, 305)));
        }

        [Fact]
        public void TransformMovesTheShape()
        {
            var parser = new SvgParser();
            parser.Parse("<rect x=\"0\" y=\"0\" width=\"20\" height=\"10\" transform=\"translate(100,0)\"/>");
            SvgElement rect = parser.GetElemsList().Single();
            // translate(100,0) moves the rect to x 100 to 120, so 105,5 hits and the untransformed
            // 5,5 misses.
            Assert.True(rect.Contains(new Point(105, 5)));
            Assert.False(rect.Contains(new Point(5, 5)));
        }

        [Fact]
        public void TransformListAppliesItsLastItemFirst()
        {
            var parser = new SvgParser();
            parser.Parse("<rect x=\"0\" y=\"0\" width=\"20\" height=\"10\" transform=\"translate(100,0) rotate(90)\"/>");
            SvgElement rect = parser.GetElemsList().Single();
            // rotate(90) acts first, turning x 0..20, y 0..10 into x -10..0, y 0..20; the
            // translate then gives x 90..100, so 95,10 lies inside.
            Assert.True(rect.Contains(new Point(95, 10)));
        }

        [Fact]
        public void ShapesPaintOnBitmap()
        {
            SvgCollection svg = Parse();
            using (var bmp = new Bitmap(400, 400))
            using (var g = Graphics.FromImage(bmp))
            {
                foreach (SvgElement e in svg.Elems)
                    e.Paint(g);
                // The circle centre in green, a point on the black-stroked line, and a point
                // inside the path's half-disc, painted black though the path names no fill.
                Assert.Equal(Color.FromArgb(0, 128, 0).ToArgb(), bmp.GetPixel(50, 50).ToArgb());
                Assert.Equal(Color.Black.ToArgb(), bmp.GetPixel(25, 300).ToArgb());
                Assert.Equal(Color.Black.ToArgb(), bmp.GetPixel(320, 290).ToArgb());
                // Below the half-disc nothing is drawn, so the pixel keeps the new Bitmap's zero
                // alpha.
                Assert.Equal(0, bmp.GetPixel(320, 310).A);
            }
        }

        [Fact]
        public void TextSitsOnItsBaselineY()
        {
            var parser = new SvgParser();
            parser.Parse("<text x=\"10\" y=\"100\" style=\"font-size:40px\" fill=\"black\">H</text>");
            SvgElement text = parser.GetElemsList().Single();
            using (var bmp = new Bitmap(200, 200))
            using (var g = Graphics.FromImage(bmp))
            {
                text.Paint(g);
                int lowest = -1;
                // Rows are scanned top to bottom, so lowest ends as the last row holding a mostly
                // opaque pixel.
                for (int y = 0; y < bmp.Height; y++)
                    for (int x = 0; x < bmp.Width; x++)
                        if (bmp.GetPixel(x, y).A > 128)
                            lowest = y;
                // "H" has no descender, so it ends at the baseline y=100 (its outline pen may
                // reach one row further).
                Assert.InRange(lowest, 98, 101);
            }
        }

        [Fact]
        public void BrokenElementReportsItsMarkup()
        {
            var parser = new SvgParser();
            // matrix takes six numbers in SVG, so a single one cannot be read as a transform.
            parser.Parse("<path d=\"M 0 0 L 10 10\" transform=\"matrix(1)\"/>");
            // Parse itself does not throw here; the error comes when GetElemsList builds the
            // elements, and its message quotes the failing markup.
            var ex = Assert.ThrowsAny<System.Exception>(() => parser.GetElemsList());
            Assert.Contains("Błąd parsowania SVG", ex.Message);
            Assert.Contains("matrix(1)", ex.Message);
        }

        [Fact]
        public void CompactPathDataSplitsNumbersAtMinusSigns()
        {
            var parser = new SvgParser();
            // In 40-40 the minus starts a new number, so l moves by 40,-40 to 140,60, then by 0,40
            // to 140,100, and z closes at 100,100.
            parser.Parse("<path d=\"M100 100l40-40 0 40z\"/>");
            SvgElement triangle = parser.GetElemsList().Single();
            // At x 130 the slanted side runs at y 70, so 130,90 lies between it and y 100; at x
            // 110 it runs at y 90, leaving 110,70 above it.
            Assert.True(triangle.Contains(new Point(130, 90)));
            Assert.False(triangle.Contains(new Point(110, 70)));
        }
    }
}
