/*
 * Layout control that keeps a Transparent flag and forwards it to the implementor it creates,
 * which passes it on toward the group painter. The flag set before creation goes to the
 * implementor's constructor, and later changes go through its setter.
 */
using DevExpress.XtraLayout;

namespace AlraRel.DevExpressTools.Forms
{
    public class LayoutControlTransparent : LayoutControl
    {
        private LayoutControlTransparentImplementor implementor = null;
        private bool _transparent = false;
        public bool Transparent
        {
            get { return _transparent; }
            set
            {
                _transparent = value;
                // Null until CreateILayoutControlImplementorCore runs, so until then the value is
                // only stored.
                if (implementor != null)
                {
                    implementor.Transparent = _transparent;
                }
            }
        }

        public LayoutControlTransparent()
            : base()
        {
        }

        public LayoutControlTransparent(bool fAllowUseSplitters, bool fAllowTabbedGroups)
            : base(fAllowUseSplitters, fAllowTabbedGroups)
        {
        }


        protected override LayoutControlImplementor CreateILayoutControlImplementorCore()
        {
            implementor = new LayoutControlTransparentImplementor(this, _transparent);
            return implementor;
        }

    }
}
