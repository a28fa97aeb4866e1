/*
 * Parses an SVG transform attribute such as "translate(10,20) rotate(45)" into transform names and
 * their numeric arguments, then turns them into GDI+ matrices and applies them to a GraphicsPath.
 * Any exception while parsing leaves both collections empty, so the transform then does nothing.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace AlraRel.Tools.Svg
{
    public class SvgTransform
    {
        /// <summary>
        /// Index-aligned with _wsp: _type[i] names the transform whose arguments are _wsp[i].
        /// </summary>
        private string[] _type;
        private List<Single[]> _wsp;

        public SvgTransform(string input)
        {
            if (input != null)
            {
                try
                {
                    // typ captures the letters before a parenthesised group and val captures the
                    // group itself, parentheses included; these are stripped below.
                    string pattern = @"(?<typ>([a-zA-Z]*))(?<val>\(([\p{P}\p{N}\sEe]*)\))";
                    MatchCollection result = System.Text.RegularExpressions.Regex.Matches(input, pattern);
                    _wsp = new List<Single[]>();
                    List<String> _typeList = new List<String>();
                    foreach (Match match in result)
                    {
                        _typeList.Add(match.Groups["typ"].Value);
                        // Splitting on both spaces and commas, with empty entries removed, gives
                        // "10, 20" and "10 20" the same two values.
                        string[] wspD = match.Groups["val"].Value.Replace("(", "").Replace(")", "").Split(new char[] { ' ', ',' }, StringSplitOptions.RemoveEmptyEntries);
                        List<Single> wspT = new List<Single>();
                        foreach (string s in wspD)
                        {
                            wspT.Add(SvgElement.ParseFloatValue(s));
                        }
                        _wsp.Add(wspT.ToArray());
                    }
                    _type = _typeList.ToArray();
                }
                catch (Exception)
                {
                    _type = new string[0];
                    _wsp = new List<Single[]>();
                }
            }
            else
            {
                _type = new string[0];
                _wsp = new List<Single[]>();
            }
        }
        public SvgTransform()
        {
           _type = new string[0];
            _wsp = new List<Single[]>();
        }

        /// <summary>
        /// Zwraca macierz Matrix[] na podstawie listy transformacji
        /// </summary>
        public Matrix[] GetMatrixCollection()
        {
            List<Matrix> mtrx = new List<Matrix>();
            for (int i = 0; i < _type.Length; i++)
            {
                // Names not handled below, or empty ones, still add an identity matrix, so the
                // output stays aligned with _type.
                Matrix m = new Matrix();
                if (_type[i] == "rotate")
                {
                    // rotate(a cx cy) turns about the point (cx, cy); any other argument count
                    // turns about the origin.
                    if (_wsp[i].Length == 3)
                        m.RotateAt(_wsp[i][0], new PointF(_wsp[i][1], _wsp[i][2]));
                    else
                        m.RotateAt(_wsp[i][0], new PointF(0, 0));
                }
                else if (_type[i] == "matrix")
                {
                    // Needs all six values; fewer throw IndexOutOfRangeException.
                    m = new Matrix(_wsp[i][0], _wsp[i][1], _wsp[i][2], _wsp[i][3], _wsp[i][4], _wsp[i][5]);
                }
                else if (_type[i] == "translate")
                {
                    // With a single value the y offset is 0, so translate(5) moves by (5, 0).
                    m.Translate(_wsp[i][0], _wsp[i].Length > 1 ? _wsp[i][1] : 0);
                }
                else if (_type[i] == "scale")
                {
                    if (_wsp[i].Length == 2)
                    {
                        m.Scale(_wsp[i][0], _wsp[i][1]);
                    }
                    else
                    {
                        // A single value scales uniformly, so scale(2) becomes Scale(2, 2).
                        m.Scale(_wsp[i][0], _wsp[i][0]);
                    }
                }

                mtrx.Add(m);
            }

            return mtrx.ToArray();
        }
        public void Transform(GraphicsPath gp)
        {
            Matrix[] mc = GetMatrixCollection();
            // Matrices are applied from last to first, so the rightmost transform in the attribute
            // acts on the path first, as SVG defines.
            for (int k = mc.Length - 1; k >= 0; k--)
            {
                gp.Transform(mc[k]);
            }
        }
    }
}
