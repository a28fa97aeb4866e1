using DevExpress.LookAndFeel;
using DevExpress.XtraLayout.Painting;
using DevExpress.XtraLayout.Registrator;

namespace AlraRel.DevExpressTools.Forms
{
    /// <summary>
    /// Skin paint style that hands out a group painter honouring the Transparent flag.
    /// </summary>
    public class LayoutControlTransparentSkinPaintStyle : LayoutSkinPaintStyle
    {
        private bool _transparent;
        public bool Transparent
        {
            get { return _transparent; }
            set
            {
                _transparent = value;
                // The painter exists only after GetControlGroupPainter has run; until then the
                // stored value is applied when it is built.
                if (painter != null)
                {
                    painter.Transparent = _transparent;
                }
            }
        }
        private MyWindowsXPGroupObjectPainter painter;

        /// <summary>
        /// Initializes a new instance of the LayoutControlTransparentSkinPaintStyle class with the specified parameters.
        /// </summary>
        /// <param name="owner">Any object that implements the ISupportLookAndFeel interface.</param>
        /// <param name="transparent">Whether group backgrounds are left unpainted.</param>
        public LayoutControlTransparentSkinPaintStyle(DevExpress.LookAndFeel.ISupportLookAndFeel owner, bool transparent) : base(owner)
        {
            _transparent = transparent;
        }

        /// <summary>
        /// Returns a painter that paints group controls.
        /// </summary>
        /// <returns>A LayoutControlGroupPainter object representing a painter.</returns>
        public override LayoutControlGroupPainter GetControlGroupPainter()
        {
            painter = new MyWindowsXPGroupObjectPainter(_transparent);
            return painter;
        }
    }
}
