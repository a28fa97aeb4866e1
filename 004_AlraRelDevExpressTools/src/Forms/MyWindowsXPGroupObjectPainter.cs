/*
 * Group painter that skips only the background when Transparent is true and leaves all other group
 * drawing to the base painter. The flag can be changed after construction.
 */
using DevExpress.XtraLayout.Painting;
using DevExpress.XtraLayout.ViewInfo;

namespace AlraRel.DevExpressTools.Forms
{
    public class MyWindowsXPGroupObjectPainter : LayoutControlGroupPainter
    {
        public bool Transparent { get; set; }
        public MyWindowsXPGroupObjectPainter(bool transparent)
        {
            Transparent = transparent;
        }

        protected override void DrawBackground(BaseLayoutItemViewInfo e)
        {
            if (!Transparent)
            {
                base.DrawBackground(e);
            }
        }
    }
}
