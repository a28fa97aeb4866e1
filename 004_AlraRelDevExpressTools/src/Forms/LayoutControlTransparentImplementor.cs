/*
 * Fills the layout control's paint style list and puts a skin style that can leave group
 * backgrounds unpainted in place of the standard skin style. The Transparent flag is held here and
 * handed to that style when InitializePaintStyles builds it. Later changes reach the style through
 * the setter.
 */
using DevExpress.LookAndFeel;
using DevExpress.XtraLayout;
using DevExpress.XtraLayout.Painting;
using DevExpress.XtraLayout.Registrator;

namespace AlraRel.DevExpressTools.Forms
{
    public class LayoutControlTransparentImplementor : LayoutControlImplementor
    {
        private bool _transparent;
        public bool Transparent
        {
            get { return _transparent; }
            set
            {
                _transparent = value;
                // The style stays null if InitializePaintStyles found no look-and-feel owner or
                // has not run yet. In that case the value is only kept for later.
                if (style != null)
                {
                    style.Transparent = _transparent;
                }
            }
        }
        private LayoutControlTransparentSkinPaintStyle style;

        public LayoutControlTransparentImplementor(ILayoutControlOwner owner, bool transparent) : base(owner)
        {
            _transparent = transparent;
        }
        protected override void InitializePaintStyles()
        {
            DevExpress.LookAndFeel.ISupportLookAndFeel owner = this.owner.GetISupportLookAndFeel();
            // Without a look-and-feel owner, no paint styles are added at all.
            if (owner != null)
            {
                PaintStyles.Add(new LayoutOffice2003PaintStyle(owner));
                PaintStyles.Add(new LayoutWindowsXPPaintStyle(owner));
                style = new LayoutControlTransparentSkinPaintStyle(owner, _transparent);
                PaintStyles.Add(style);
                PaintStyles.Add(new Style3DPaintStyle(owner));
                PaintStyles.Add(new UltraFlatPaintStyle(owner));
                PaintStyles.Add(new FlatPaintStyle(owner));
            }
            owner = null;
        }
    }
}
