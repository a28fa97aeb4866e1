/*
 * Turns SVG path data and image attributes into GDI+ GraphicsPath and Region objects, which are
 * used for drawing and hit testing, and groups elements into a collection. Each element's Update
 * runs the base update and then rebuilds Region and GraphicsPath, each from a fresh geometry build
 * passed through the element's Transform. Paint and Contains only read those cached values, so
 * Update must run again after attributes change. The path element parses the "d" attribute command
 * by command into lines and Bézier curves, and hands arcs to SvgArcSegment. The image element uses
 * its x/y/width/height rectangle. SvgCollection links every element back to itself through
 * ParentCollection and filters elements by attribute.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Globalization;
using System.IO;
using System.Text.RegularExpressions;
using System.Xml;

namespace AlraRel.Tools.Svg
{
    #region Elements

    /// <summary>
    /// Класс, представляющий элемент Path
    /// </summary>
    public class SvgPathElement : SvgElement
    {
        /// <summary>
        /// Runs Update right after the base constructor, so Region and GraphicsPath are ready as
        /// soon as the element exists.
        /// </summary>
        public SvgPathElement(XmlNode node) : base(node)
        {
            Update();
        }

        /// <summary>
        /// Обновить представление элемента
        /// </summary>
        public override void Update()
        {
            // The base update runs first, then the geometry is rebuilt. GetRegion parses "d" on
            // its own, so Region and GraphicsPath come from two separate parses of the same data.
            base.Update();
            Region = GetRegion();
            GraphicsPath = GetGraphicsPath();
        }

        /// <summary>
        /// Получить графический путь в соответствии с атрибутом d
        /// </summary>
        /// <returns></returns>
        private GraphicsPath GetGraphicsPath()
        {
            // Parses "d" in untransformed coordinates, then passes the path through the element's
            // Transform before returning it.
            var path = GetPathFromD(GetAttribute("d"));
            Transform.Transform(path);
            return path;
        }

        /// <summary>
        /// Функция, возвращающая путь в соответствии с атрибутом d
        /// </summary>
        /// <param name="d">Значение атрибута d</param>
        /// <returns></returns>
        public static GraphicsPath GetPathFromD(string d)
        {
            // Running state for the parse. p is the current point, tmpp is the control point that
            // S and T may reflect, and subpathStart is where z returns to. lastControlSet records
            // whether the previous command was a cubic, which S may continue smoothly.
            // lastQControlSet does the same for a quadratic, which T may continue.
            var path = new GraphicsPath();
            List<PointF> points = new List<PointF>();
            PointF p = new PointF(0, 0);
            PointF tmpp = new PointF(0, 0);
            PointF subpathStart = new PointF(0, 0);
            bool lastControlSet = false;
            bool lastQControlSet = false;
            
            // The zero-width lookahead splits before each command letter and keeps the letter at
            // the start of its piece. "M10 20L30 40z" gives "", "M10 20", "L30 40", "z", and the
            // leading empty piece is skipped below.
            var regex = new Regex(@"(?=[MmZzLlHhVvCcSsQqTtAa])");

            foreach (string s in regex.Split(d))
            {
                if (s.Length <= 0)
                {
                    continue;
                }
                // The first character selects the command and the rest holds its numbers. A piece
                // whose first character matches no case, such as whitespace before the first
                // command, falls through the switch and is ignored.
                string cmd = s[0].ToString();
                string dat = s.Substring(1, s.Length - 1);

                // разбиваем строку на компоненты
                const string regexString = @"[\s*,?]|(?<=[\d.])(?=-)";
                // The character class splits on any single whitespace, '*', ',' or '?' character,
                // so runs of separators leave empty strings that removeEmpty drops; a minus sign
                // after a digit or point also starts a new token, so "10-5" gives two tokens.
                string[] a = Regex.Split(dat, regexString);
                // Removes the empty strings that splitting on consecutive separators leaves
                // behind, so each index holds one number.
                a = removeEmpty(a);

                switch (cmd)
                {
                    case "M":
                        // StartFigure keeps the new subpath from being joined to the previous
                        // figure.
                        path.StartFigure();

                        if (a.Length > 1)
                        {
                            // With fewer than two numbers the current point stays where it was,
                            // but it still becomes the subpath start.
                            p = new PointF(ParseFloatValue(a[0]), ParseFloatValue(a[1]));
                        }
                        subpathStart = p;
                        if (a.Length <= 2)
                        {
                            lastControlSet = false;
                            lastQControlSet = false;
                            continue;
                        }
                        // Extra coordinate pairs after the first are implicit absolute line-to
                        // points. "M 0 0 10 0 10 10" adds the lines (0,0)-(10,0)-(10,10), and a
                        // trailing unpaired number is ignored.
                        points.Add(p);
                        // implicit lineto commands
                        for (int j = 2; j < a.Length - 1; j += 2)
                        {
                            points.Add(new PointF(ParseFloatValue(a[j]), ParseFloatValue(a[j + 1])));
                            p = new PointF(ParseFloatValue(a[j]), ParseFloatValue(a[j + 1]));
                        }
                        path.AddLines(points.ToArray());
                        points = new List<PointF>();
                        lastControlSet = false;
                        lastQControlSet = false;
                        break;
                    case "m":
                        path.StartFigure();

                        if (a.Length > 1)
                        {
                            // Relative to the current point. Because p starts at (0,0), a leading
                            // m acts like M.
                            p = new PointF(p.X + ParseFloatValue(a[0]), p.Y + ParseFloatValue(a[1]));
                        }
                        subpathStart = p;
                        if (a.Length <= 2)
                        {
                            lastControlSet = false;
                            lastQControlSet = false;
                            continue;
                        }
                        points.Add(p);
                        // implicit lineto commands
                        for (int j = 2; j < a.Length - 1; j += 2)
                        {
                            // Each implicit pair is relative to the point before it, because p
                            // advances inside the loop. Starting at the origin, "m 5 5 10 0 0 10"
                            // gives (5,5), (15,5), (15,15).
                            points.Add(new PointF(p.X + ParseFloatValue(a[j]), p.Y + ParseFloatValue(a[j + 1])));
                            p = new PointF(p.X + ParseFloatValue(a[j]), p.Y + ParseFloatValue(a[j + 1]));
                        }
                        path.AddLines(points.ToArray());
                        points = new List<PointF>();
                        lastControlSet = false;
                        lastQControlSet = false;
                        break;
                    case "z":
                        // Closes the figure and moves the current point back to the subpath start,
                        // so the next relative command measures from there. Only the cubic flag is
                        // reset here.
                        path.CloseFigure();
                        p = subpathStart;
                        lastControlSet = false;
                        break;
                    case "Z":
                        path.CloseFigure();
                        p = subpathStart;
                        lastControlSet = false;
                        break;
                    case "L":
                        if (a.Length < 2)
                        {
                            lastControlSet = false;
                            lastQControlSet = false;
                            continue;
                        }
                        // The list starts with the current point so that AddLines draws from it.
                        // Each coordinate pair adds one point, and an odd trailing number is
                        // dropped.
                        points.Add(p);
                        for (int j = 0; j < a.Length - 1; j += 2)
                        {
                            points.Add(new PointF(ParseFloatValue(a[j]), ParseFloatValue(a[j + 1])));
                            p = new PointF(ParseFloatValue(a[j]), ParseFloatValue(a[j + 1]));
                        }
                        path.AddLines(points.ToArray());
                        points = new List<PointF>();
                        lastControlSet = false;
                        lastQControlSet = false;
                        break;
                    case "l":
                        if (a.Length < 2)
                        {
                            lastControlSet = false;
                            lastQControlSet = false;
                            continue;
                        }
                        points.Add(p);
                        for (int j = 0; j < a.Length - 1; j += 2)
                        {
                            // Each pair is offset from the previous end point. From (10,10), "l 5
                            // 0 0 5" gives (15,10), then (15,15).
                            points.Add(new PointF(p.X + ParseFloatValue(a[j]), p.Y + ParseFloatValue(a[j + 1])));
                            p = new PointF(p.X + ParseFloatValue(a[j]), p.Y + ParseFloatValue(a[j + 1]));
                        }
                        path.AddLines(points.ToArray());
                        points = new List<PointF>();
                        lastControlSet = false;
                        lastQControlSet = false;
                        break;
                    // Vertical lines keep the current X and take each number as a new Y. From
                    // (3,4), "V 9 1" draws (3,4)-(3,9)-(3,1).
                    case "V":
                        if (a.Length < 1)
                        {
                            lastControlSet = false;
                            lastQControlSet = false;
                            continue;
                        }
                        points.Add(p);
                        for (int j = 0; j < a.Length; j++)
                        {
                            points.Add(new PointF(p.X, ParseFloatValue(a[j])));
                            p = new PointF(p.X, ParseFloatValue(a[j]));
                        }
                        path.AddLines(points.ToArray());
                        points = new List<PointF>();
                        lastControlSet = false;
                        lastQControlSet = false;
                        break;
                    case "v":
                        if (a.Length < 1)
                        {
                            lastControlSet = false;
                            lastQControlSet = false;
                            continue;
                        }
                        points.Add(p);
                        for (int j = 0; j < a.Length; j++)
                        {
                            // Each number is added to the Y reached so far, so "v 2 2" from (0,0)
                            // ends at (0,4).
                            points.Add(new PointF(p.X, p.Y + ParseFloatValue(a[j])));
                            p = new PointF(p.X, p.Y + ParseFloatValue(a[j]));
                        }
                        path.AddLines(points.ToArray());
                        points = new List<PointF>();
                        lastControlSet = false;
                        lastQControlSet = false;
                        break;
                    // Horizontal lines keep the current Y and take each number as a new X.
                    case "H":
                        if (a.Length < 1)
                        {
                            lastControlSet = false;
                            lastQControlSet = false;
                            continue;
                        }
                        points.Add(p);
                        for (int j = 0; j < a.Length; j++)
                        {
                            points.Add(new PointF(ParseFloatValue(a[j]), p.Y));
                            p = new PointF(ParseFloatValue(a[j]), p.Y);
                        }
                        path.AddLines(points.ToArray());
                        points = new List<PointF>();
                        lastControlSet = false;
                        lastQControlSet = false;
                        break;
                    case "h":
                        if (a.Length < 1)
                        {
                            lastControlSet = false;
                            lastQControlSet = false;
                            continue;
                        }
                        points.Add(p);
                        for (int j = 0; j < a.Length; j++)
                        {
                            // Each number is added to the X reached so far.
                            points.Add(new PointF(p.X + ParseFloatValue(a[j]), p.Y));
                            p = new PointF(p.X + ParseFloatValue(a[j]), p.Y);
                        }
                        path.AddLines(points.ToArray());
                        points = new List<PointF>();
                        lastControlSet = false;
                        lastQControlSet = false;
                        break;
                    case "C":
                        // With fewer than six numbers nothing is drawn, yet lastControlSet is
                        // still set to true, and tmpp keeps its earlier value.
                        if (a.Length < 6)
                        {
                            lastControlSet = true;
                            lastQControlSet = false;
                            continue;
                        }
                        // AddBeziers takes a start point followed by three points per curve, so p
                        // goes first and each group of six numbers adds two control points and an
                        // end point. Numbers left over beyond a multiple of six are ignored.
                        points.Add(p);
                        for (int j = 0; j < a.Length - 5; j += 6)
                        {
                            points.Add(new PointF(ParseFloatValue(a[j]), ParseFloatValue(a[j + 1])));
                            points.Add(new PointF(ParseFloatValue(a[j + 2]), ParseFloatValue(a[j + 3])));
                            PointF tmpp2 = new PointF(ParseFloatValue(a[j + 2]), ParseFloatValue(a[j + 3]));
                            points.Add(new PointF(ParseFloatValue(a[j + 4]), ParseFloatValue(a[j + 5])));
                            p = new PointF(ParseFloatValue(a[j + 4]), ParseFloatValue(a[j + 5]));
                            // tmpp is the second control point reflected about the end point,
                            // ready for a following S. With control (20,10) and end (30,0), tmpp
                            // becomes (40,-10).
                            tmpp = new PointF(2 * p.X - tmpp2.X, 2 * p.Y - tmpp2.Y);
                        }
                        path.AddBeziers(points.ToArray());
                        points = new List<PointF>();
                        lastControlSet = true;
                        lastQControlSet = false;
                        break;
                    case "c":
                        if (a.Length < 6)
                        {
                            lastControlSet = true;
                            lastQControlSet = false;
                            continue;
                        }
                        points.Add(p);
                        for (int j = 0; j < a.Length - 5; j += 6)
                        {
                            // Both control points and the end point are offsets from the segment's
                            // start point. p is only advanced after they are computed, and the
                            // next group of six measures from the new end.
                            points.Add(new PointF(p.X + ParseFloatValue(a[j]), p.Y + ParseFloatValue(a[j + 1])));
                            points.Add(new PointF(p.X + ParseFloatValue(a[j + 2]), p.Y + ParseFloatValue(a[j + 3])));
                            PointF tmpp2 = new PointF(p.X + ParseFloatValue(a[j + 2]), p.Y + ParseFloatValue(a[j + 3]));
                            points.Add(new PointF(p.X + ParseFloatValue(a[j + 4]), p.Y + ParseFloatValue(a[j + 5])));
                            p = new PointF(p.X + ParseFloatValue(a[j + 4]), p.Y + ParseFloatValue(a[j + 5]));
                            tmpp = new PointF(2 * p.X - tmpp2.X, 2 * p.Y - tmpp2.Y);
                        }
                        path.AddBeziers(points.ToArray());
                        points = new List<PointF>();
                        lastControlSet = true;
                        lastQControlSet = false;
                        break;
                    case "S":
                        // With fewer than four numbers the command is skipped and lastControlSet
                        // is left unchanged.
                        if (a.Length < 4)
                        {
                            lastQControlSet = false;
                            continue;
                        }
                        points.Add(p);
                        for (int j = 0; j < a.Length - 3; j += 4)
                        {
                            // A smooth curve uses the reflected control point only when the
                            // previous command was a cubic. Otherwise the first control point is
                            // the current point itself.
                            if (lastControlSet)
                            {
                                points.Add(tmpp);
                            }
                            else
                            {
                                points.Add(p);
                            }
                            points.Add(new PointF(ParseFloatValue(a[j]), ParseFloatValue(a[j + 1])));
                            PointF tmpp2 = new PointF(ParseFloatValue(a[j]), ParseFloatValue(a[j + 1]));
                            points.Add(new PointF(ParseFloatValue(a[j + 2]), ParseFloatValue(a[j + 3])));
                            p = new PointF(ParseFloatValue(a[j + 2]), ParseFloatValue(a[j + 3]));
                            tmpp = new PointF(2 * p.X - tmpp2.X, 2 * p.Y - tmpp2.Y);
                            // Set inside the loop, so the second and later segments of the same S
                            // always reflect the previous segment's control point.
                            lastControlSet = true;
                        }
                        path.AddBeziers(points.ToArray());
                        points = new List<PointF>();
                        lastQControlSet = false;
                        break;
                    case "s":
                        if (a.Length < 4)
                        {
                            lastQControlSet = false;
                            continue;
                        }
                        points.Add(p);
                        for (int j = 0; j < a.Length - 3; j += 4)
                        {
                            if (lastControlSet)
                            {
                                points.Add(tmpp);
                            }
                            else
                            {
                                points.Add(p);
                            }
                            // Offsets are taken from the segment's start point, which is the end
                            // of the previous segment in this loop.
                            points.Add(new PointF(p.X + ParseFloatValue(a[j]), p.Y + ParseFloatValue(a[j + 1])));
                            PointF tmpp2 = new PointF(p.X + ParseFloatValue(a[j]), p.Y + ParseFloatValue(a[j + 1]));
                            points.Add(new PointF(p.X + ParseFloatValue(a[j + 2]), p.Y + ParseFloatValue(a[j + 3])));
                            p = new PointF(p.X + ParseFloatValue(a[j + 2]), p.Y + ParseFloatValue(a[j + 3]));
                            tmpp = new PointF(2 * p.X - tmpp2.X, 2 * p.Y - tmpp2.Y);
                            lastControlSet = true;
                        }
                        path.AddBeziers(points.ToArray());
                        points = new List<PointF>();
                        lastQControlSet = false;
                        break;
                    case "Q":
                        // Short input draws nothing but still marks the last command as a
                        // quadratic, leaving tmpp unchanged.
                        if (a.Length < 4)
                        {
                            lastControlSet = false;
                            lastQControlSet = true;
                            continue;
                        }
                        points.Add(p);
                        for (int j = 0; j < a.Length - 3; j += 4)
                        {
                            PointF c1 = new PointF(ParseFloatValue(a[j]), ParseFloatValue(a[j + 1]));
                            PointF cc1 = new PointF(c1.X * 2/3 + p.X * 1/3, (c1.Y * 2/3) + (p.Y * 1/3));
                            points.Add(cc1);
                            p = new PointF(ParseFloatValue(a[j + 2]), ParseFloatValue(a[j + 3]));
                            PointF cc2 = new PointF((c1.X * 2/3) + p.X * 1/3, (c1.Y * 2/3) + (p.Y * 1/3));
                            points.Add(cc2);
                            points.Add(p);
                            // Keeps the original quadratic control point, not the cubic ones, so
                            // that a following T can reflect it.
                            tmpp = c1;
                        }
                        path.AddBeziers(points.ToArray());
                        points = new List<PointF>();
                        lastControlSet = false;
                        lastQControlSet = true;
                        break;
                    case "q":
                        if (a.Length < 4)
                        {
                            lastControlSet = false;
                            lastQControlSet = true;
                            continue;
                        }
                        points.Add(p);
                        for (int j = 0; j < a.Length - 3; j += 4)
                        {
                            // The control point and the end point are both offsets from the same
                            // start point, because p is replaced only after the first cubic
                            // control point is computed.
                            PointF c1 = new PointF(p.X + ParseFloatValue(a[j]), p.Y + ParseFloatValue(a[j + 1]));
                            PointF cc1 = new PointF(c1.X * 2/3 + p.X * 1/3, (c1.Y * 2/3) + (p.Y * 1/3));
                            points.Add(cc1);
                            p = new PointF(p.X + ParseFloatValue(a[j + 2]), p.Y + ParseFloatValue(a[j + 3]));
                            PointF cc2 = new PointF((c1.X * 2/3) + p.X * 1/3, (c1.Y * 2/3) + (p.Y * 1/3));
                            points.Add(cc2);
                            points.Add(p);
                            tmpp = c1;
                        }
                        path.AddBeziers(points.ToArray());
                        points = new List<PointF>();
                        lastControlSet = false;
                        lastQControlSet = true;
                        break;
                    case "T":
                        // Short input skips drawing and leaves lastQControlSet unchanged.
                        if (a.Length < 2)
                        {
                            lastControlSet = false;
                            continue;
                        }
                        points.Add(p);
                        for (int j = 0; j < a.Length - 1; j += 2)
                        {
                            if (lastQControlSet)
                            {
                                // After a quadratic, the control point is tmpp reflected about the
                                // current point, and it is stored back into tmpp so the next T
                                // reflects again. With tmpp (30,0) and p (60,0), the new control
                                // point is (90,0).
                                tmpp = new PointF(2 * p.X - tmpp.X, 2 * p.Y - tmpp.Y);
                                PointF cc1 = new PointF(tmpp.X * 2 / 3 + p.X * 1 / 3, (tmpp.Y * 2 / 3) + (p.Y * 1 / 3));
                                points.Add(cc1);
                                p = new PointF(ParseFloatValue(a[j]), ParseFloatValue(a[j + 1]));
                                PointF cc2 = new PointF(tmpp.X * 2 / 3 + p.X * 1 / 3, (tmpp.Y * 2 / 3) + (p.Y * 1 / 3));
                                points.Add(cc2);
                                points.Add(p);
                                lastQControlSet = true;
                            }
                            else
                            {
                                // With no preceding quadratic the control point is the current
                                // point, so both cubic control points equal the start and the
                                // segment is a straight line.
                                tmpp = p;
                                points.Add(p);
                                points.Add(p);
                                p = new PointF(ParseFloatValue(a[j]), ParseFloatValue(a[j + 1]));
                                points.Add(p);
                                lastQControlSet = true;
                            }
                        }
                        path.AddBeziers(points.ToArray());
                        points = new List<PointF>();
                        lastControlSet = false;
                        break;
                    case "t":
                        if (a.Length < 2)
                        {
                            lastControlSet = false;
                            continue;
                        }
                        points.Add(p);
                        for (int j = 0; j < a.Length - 1; j += 2)
                        {
                            if (lastQControlSet)
                            {
                                tmpp = new PointF(2 * p.X - tmpp.X, 2 * p.Y - tmpp.Y);
                                PointF cc1 = new PointF(tmpp.X * 2/3 + p.X * 1/3, (tmpp.Y * 2/3) + (p.Y * 1/3));
                                points.Add(cc1);
                                // The end point is an offset from the current point, which is read
                                // before p is replaced.
                                p = new PointF(p.X + ParseFloatValue(a[j]), p.Y + ParseFloatValue(a[j + 1]));
                                PointF cc2 = new PointF(tmpp.X * 2/3 + p.X * 1/3, (tmpp.Y * 2/3) + (p.Y * 1/3));
                                points.Add(cc2);
                                points.Add(p);
                                lastQControlSet = true;
                            }
                            else
                            {
                                tmpp = p;
                                points.Add(p);
                                points.Add(p);
                                p = new PointF(p.X + ParseFloatValue(a[j]), p.Y + ParseFloatValue(a[j + 1]));
                                points.Add(p);
                                lastQControlSet = true;
                            }
                        }
                        path.AddBeziers(points.ToArray());
                        points = new List<PointF>();
                        lastControlSet = false;
                        break;
                    case "a":
                        // Each arc takes seven numbers: rx, ry, rotation, large-arc flag, sweep
                        // flag, x, y. Numbers beyond a multiple of seven are ignored.
                        for (int j = 0; j < a.Length/7; j++)
                        {
                            if (a.Length >= (j*7 + 7))
                            {
                                var rx = ParseFloatValue(a[(j*7) + 0]);
                                var ry = ParseFloatValue(a[(j*7) + 1]);
                                var xAxisRotation = ParseFloatValue(a[(j*7) + 2]);
                                // A flag counts as set only when its token is exactly "1". Any
                                // other text, including "1.0", is treated as 0.
                                var largeArcFlag = a[(j*7) + 3] == "1";
                                var sweepFlag = a[(j*7) + 4] == "1";
                                var x = ParseFloatValue(a[(j*7) + 5]);
                                var y = ParseFloatValue(a[(j*7) + 6]);
                                // The relative end point is the current point plus (x, y). The
                                // segment is drawn from p into the path, and p then moves to that
                                // end.
                                SvgArcSegment seg = new SvgArcSegment(p, rx, ry, xAxisRotation,
                                                                      largeArcFlag ? SvgArcSize.Large : SvgArcSize.Small,
                                                                      sweepFlag ? SvgArcSweep.Positive : SvgArcSweep.Negative,
                                                                      new PointF(p.X + x, p.Y + y));
                                seg.AddToPath(path);
                                p = new PointF(p.X + x, p.Y + y);
                            }
                        }
                        lastControlSet = false;
                        lastQControlSet = false;
                        break;
                    case "A":
                        for (int j = 0; j < a.Length/7; j++)
                        {
                            if (a.Length >= (j*7 + 7))
                            {
                                float rx = ParseFloatValue(a[(j*7) + 0]);
                                float ry = ParseFloatValue(a[(j*7) + 1]);
                                float xAxisRotation = ParseFloatValue(a[(j*7) + 2]);
                                bool largeArcFlag = a[(j*7) + 3] == "1";
                                bool sweepFlag = a[(j*7) + 4] == "1";
                                float x = ParseFloatValue(a[(j*7) + 5]);
                                float y = ParseFloatValue(a[(j*7) + 6]);
                                // Same as the relative arc, except the end point is taken as
                                // absolute coordinates.
                                SvgArcSegment seg = new SvgArcSegment(p, rx, ry, xAxisRotation,
                                                                      largeArcFlag ? SvgArcSize.Large : SvgArcSize.Small,
                                                                      sweepFlag ? SvgArcSweep.Positive : SvgArcSweep.Negative, new PointF(x, y));
                                seg.AddToPath(path);
                                p = new PointF(x, y);
                            }
                        }
                        lastControlSet = false;
                        lastQControlSet = false;
                        break;
                }
            }
            return path;
        }

        /// <summary>
        /// Функция, возвращающая область, в которой элемешт определен
        /// </summary>
        /// <returns></returns>
        private Region GetRegion()
        {
            // Builds the region from its own freshly parsed and transformed path, so the region
            // matches the drawn outline.
            return new Region(GetGraphicsPath());
        }

        /// <summary>
        /// Метод, отвечающий за то, чтобы отобрзить элемент
        /// </summary>
        /// <param name="g"></param>
        public override void Paint(Graphics g)
        {
            var region = Region;
            var path = GraphicsPath;

            // Fills the region first and then strokes the outline, so the stroke is drawn on top.
            // The brush and the pen are each disposed once they have been used.
            using (var brush = GetBrush())
            {
                g.FillRegion(brush, region);
            }
            using (var pen = GetPen())
            {
                g.DrawPath(pen, path);
            }
        }

        /// <summary>
        /// Функция для удаления пустых элементов строки
        /// </summary>
        /// <param name="input">Исходная строка</param>
        /// <returns></returns>
        static string[] removeEmpty(string[] input)
        {
            // Keeps the non-empty strings in their original order and drops null and empty ones.
            List<string> output = new List<string>();
            foreach (string s in input)
            {
                if (!string.IsNullOrEmpty(s))
                {
                    output.Add(s);
                }
            }
            return output.ToArray();
        }

        /// <summary>
        /// Проверка наличия точки в элементе
        /// </summary>
        /// <param name="p">Точка</param>
        /// <returns>Нахождение точки в элементе</returns>
        public override bool Contains(Point p)
        {
            // Hit test against the cached region in the element's transformed coordinates. The
            // answer reflects the last Update.
            return Region.IsVisible(p);
        }
    }    
    #endregion

    #region Collection_svg_object

    /// <summary>
    /// Общие атрибуты коллекции объектов SVG
    /// </summary>
    public class SvgCollectionAttributes
    {
        /// <summary>
        /// Путь к изображениям
        /// </summary>
        public string ImagesPath
        {
            // A plain property over the backing field. No path checks are made.
            get { return _ImagesPath; }
            set { _ImagesPath = value; }
        }
        /// <summary>
        /// Starts as an empty string rather than null.
        /// </summary>
        private string _ImagesPath = string.Empty;
    }

    /// <summary>
    /// Image element whose geometry is the rectangle from x, y, width and height, passed through
    /// the element's Transform. Painting draws the bitmap named by xlink:href.
    /// </summary>
    public class SvgImageElement : SvgElement
    {
        /// <summary>
        /// Like the path element, runs Update in the constructor so geometry exists before the
        /// first Paint or Contains.
        /// </summary>
        public SvgImageElement(XmlNode node) : base(node)
        {
            Update();
        }

        /// <summary>
        /// Обновить представление элемента
        /// </summary>
        public override void Update()
        {
            // The base update runs first, and then the region and path are rebuilt, each from its
            // own rectangle computation.
            base.Update();
            Region = GetRegion();
            GraphicsPath = GetGraphicsPath();
        }

        /// <summary>
        /// Вычисление прямоугольника, в котором размещен графический объект
        /// </summary>
        /// <returns></returns>
        private RectangleF GetRectangle()
        {
            // Each of x, y, width and height is parsed with invariant culture. A missing attribute
            // or a value that fails to parse, such as "100px", becomes 0.
            float x;
            if (!HasAttribute("x") || !float.TryParse(GetAttribute("x"), NumberStyles.Float | NumberStyles.AllowThousands, NumberFormatInfo.InvariantInfo, out x))
                x = 0;
            float y;
            if (!HasAttribute("y") || !float.TryParse(GetAttribute("y"), NumberStyles.Float | NumberStyles.AllowThousands, NumberFormatInfo.InvariantInfo, out y))
                y = 0;
            float width;
            if (!HasAttribute("width") || !float.TryParse(GetAttribute("width"), NumberStyles.Float | NumberStyles.AllowThousands, NumberFormatInfo.InvariantInfo, out width))
                width = 0;
            float height;
            if (!HasAttribute("height") || !float.TryParse(GetAttribute("height"), NumberStyles.Float | NumberStyles.AllowThousands, NumberFormatInfo.InvariantInfo, out height))
                height = 0;
            return new RectangleF(x, y, width, height);
        }

        /// <summary>
        /// Графический путь, согласно прямоугольнику
        /// </summary>
        /// <param name="baseRect">Прямоугольник</param>
        /// <param name="radius">Радиус закругления</param>
        /// <returns></returns>
        private static GraphicsPath GetRoundedRect2(RectangleF baseRect, float radius)
        {
            // A radius of zero or less gives a plain rectangle path. This is the only branch used
            // here, because GetGraphicsPath passes 0.
            if (radius <= 0.0F)
            {
                var mPath = new GraphicsPath();
                mPath.AddRectangle(baseRect);
                mPath.CloseFigure();
                return mPath;
            }
            // A radius of at least half the shorter side cannot fit four corner arcs, so a capsule
            // shape is used instead.
            if (radius >= (Math.Min(baseRect.Width, baseRect.Height) / 2.0))
            {
                return GetCapsule(baseRect);
            }
            // The four corner arcs run clockwise from the top-left corner. For a 100x50 rectangle
            // at the origin with radius 10, the 20x20 arc box sits at (0,0), (80,0), (80,30) and
            // (0,30), and CloseFigure joins the straight edges between them.
            float diameter = radius * 2.0f;
            var sizeF = new SizeF(diameter, diameter);
            var arc = new RectangleF(baseRect.Location, sizeF);
            var path = new GraphicsPath();
            path.AddArc(arc, 180, 90);
            arc.X = baseRect.Right - diameter;
            path.AddArc(arc, 270, 90);
            arc.Y = baseRect.Bottom - diameter;
            path.AddArc(arc, 0, 90);
            arc.X = baseRect.Left;
            path.AddArc(arc, 90, 90);
            path.CloseFigure();
            return path;
        }

        /// <summary>
        /// Графический путь со спец. типом закругления
        /// </summary>
        /// <param name="baseRect">Прямоугольник</param>
        /// <returns></returns>
        private static GraphicsPath GetCapsule(RectangleF baseRect)
        {
            float diameter;
            RectangleF arc;
            var path = new GraphicsPath();
            try
            {
                // A wide rectangle gets half circles on its left and right ends, with a diameter
                // equal to the height, and the two arcs are joined by straight top and bottom
                // edges.
                if (baseRect.Width > baseRect.Height)
                {
                    diameter = baseRect.Height;
                    var sizeF = new SizeF(diameter, diameter);
                    arc = new RectangleF(baseRect.Location, sizeF);
                    path.AddArc(arc, 90, 180);
                    arc.X = baseRect.Right - diameter;
                    path.AddArc(arc, 270, 180);
                }
                else if (baseRect.Width < baseRect.Height)
                {
                    // A tall rectangle gets half circles at the top and bottom, with a diameter
                    // equal to the width.
                    diameter = baseRect.Width;
                    var sizeF = new SizeF(diameter, diameter);
                    arc = new RectangleF(baseRect.Location, sizeF);
                    path.AddArc(arc, 180, 180);
                    arc.Y = baseRect.Bottom - diameter;
                    path.AddArc(arc, 0, 180);
                }
                else
                {
                    // Equal sides give a full ellipse, which is a circle here.
                    path.AddEllipse(baseRect);
                }
            }
            catch (Exception)
            {
                // Any exception while adding arcs falls back to an ellipse filling the rectangle.
                path.AddEllipse(baseRect);
            }
            finally
            {
                // The figure is closed whichever branch ran, including the fallback.
                path.CloseFigure();
            }
            return path;
        }

        /// <summary>
        /// Графический путь, согласно атрибутам изображения
        /// </summary>
        /// <returns></returns>
        private GraphicsPath GetGraphicsPath()
        {
            // Builds the rectangle with zero rounding, then passes it through the element's
            // Transform, just as the path element does.
            var path = GetRoundedRect2(GetRectangle(), 0);
            Transform.Transform(path);
            return path;
        }

        /// <summary>
        /// Область, согласно найденному графическому пути
        /// </summary>
        /// <returns></returns>
        private Region GetRegion()
        {
            // The region comes from its own call to GetGraphicsPath, so it is the transformed
            // rectangle.
            return new Region(GetGraphicsPath());
        }

        /// <summary>
        /// Графический метод для отображения объекта
        /// </summary>
        /// <param name="g"></param>
        public override void Paint(Graphics g)
        {
            try
            {
                // A new bitmap is loaded on each paint and disposed after drawing; load or draw
                // failures are swallowed so the element just stays blank.
                using (var img = new Bitmap(GetImagePath(GetAttribute("xlink:href"))))
                {
                    g.DrawImage(img, GraphicsPath.PathPoints);
                }
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// Проверка наличия точки в области объекта
        /// </summary>
        /// <param name="p"></param>
        /// <returns></returns>
        public override bool Contains(Point p)
        {
            // Any exception from the region test is reported as the point being outside.
            try
            {
                return Region.IsVisible(p);
            }
            catch
            {
                return false;
            }
        }
    }

    /// <summary>
    /// Класс, представляющий коллекцию объектов формата SVG
    /// </summary>
    public class SvgCollection
    {
        /// <summary>
        /// The list is held by reference, and every element in it has ParentCollection pointing to
        /// this collection.
        /// </summary>
        private List<SvgElement> _elems;

        /// <summary>
        /// Массив объектов SVG
        /// </summary>
        public List<SvgElement> Elems
        {
            get { return _elems; }
            // Replacing the list relinks every element in the new list to this collection. The old
            // list's elements keep their ParentCollection reference.
            set
            {
                _elems = value;
                foreach (SvgElement elem in _elems)
                {
                    elem.ParentCollection = this;
                }
            }
        }


        private SvgCollectionAttributes _Attributes = new SvgCollectionAttributes();
        /// <summary>
        /// Общие атрибуты коллекции объектов SVG
        /// </summary>
        public SvgCollectionAttributes Attributes
        {
            get { return _Attributes; }
            set { _Attributes = value; }
        }

        /// <summary>
        /// Конструктор
        /// </summary>
        /// <param name="elems">Элементы</param>
        /// <param name="attr">Атрибуты</param>
        public SvgCollection(List<SvgElement> elems, SvgCollectionAttributes attr)
        {
            // Stores the caller's list without copying it and links each element. attr then
            // replaces the default attributes object as given.
            _elems = elems;
            foreach (SvgElement elem in _elems)
            {
                elem.ParentCollection = this;
            }
            _Attributes = attr;
        }

        /// <summary>
        /// Конструктор
        /// </summary>
        /// <param name="elems">Элементы</param>
        public SvgCollection(List<SvgElement> elems)
        {
            // Same linking as the other constructor, but keeps the default attributes object,
            // whose ImagesPath is empty.
            _elems = elems;
            foreach (SvgElement elem in _elems)
            {
                elem.ParentCollection = this;
            }
        }

        /// <summary>
        /// Получение списка объектов, у которых встречается имя атрибута
        /// </summary>
        /// <param name="attrName">Имя атрибута</param>
        /// <returns></returns>
        private List<SvgElement> GetListWithAttribute(string attrName)
        {
            // Returns a new list of the elements that have the named attribute, in collection
            // order. Changing the returned list does not change the collection.
            var newList = new List<SvgElement>();
            foreach (SvgElement elem in _elems)
            {
                if (elem.HasAttribute(attrName))
                {
                    newList.Add(elem);
                }
            }
            return newList;
        }

        /// <summary>
        /// Получение списка объектов, у которых активируется блок
        /// </summary>
        /// <returns></returns>
        public List<SvgElement> GetActiveElements()
        {
            // Collects the elements carrying a "hover_style" attribute into a new list on each
            // call, keeping collection order. The result is empty when no element has it.
            var newList = new List<SvgElement>();
            foreach (SvgElement elem in _elems)
            {
                if (elem.HasAttribute("hover_style"))
                {
                    newList.Add(elem);
                }
            }
            return newList;
        }
    }

    #endregion
}
