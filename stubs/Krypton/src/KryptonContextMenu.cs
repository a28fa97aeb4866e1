// Stand-in for ComponentFactory.Krypton.Toolkit (no registry serves it): a context menu of check
// items, shown as a plain ContextMenuStrip at the mouse position. Only what 006 Forms.DataGridView calls.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;

namespace ComponentFactory.Krypton.Toolkit
{
    public class KryptonContextMenuCheckBox
    {
        private bool _Checked;

        public string Text { get; set; }
        public object Tag { get; set; }
        /// <summary>
        /// AutoClose is never read in this stub: a click on a menu item closes the strip as a
        /// ToolStripMenuItem does by default, unlike Krypton, where a false AutoClose keeps the
        /// menu open.
        /// </summary>
        public bool AutoClose { get; set; }

        public bool Checked
        {
            get { return _Checked; }
            set
            {
                if (_Checked == value)
                    return;
                _Checked = value;
                if (CheckedChanged != null)
                    CheckedChanged(this, EventArgs.Empty);
            }
        }

        public event EventHandler CheckedChanged;
    }

    public class KryptonContextMenu : Component
    {
        private readonly List<KryptonContextMenuCheckBox> _Items = new List<KryptonContextMenuCheckBox>();
        private ContextMenuStrip _Strip;

        public List<KryptonContextMenuCheckBox> Items
        {
            get { return _Items; }
        }

        public void Show(object caller)
        {
            if (_Strip != null)
                _Strip.Dispose();
            _Strip = new ContextMenuStrip();
            foreach (KryptonContextMenuCheckBox item in _Items)
            {
                KryptonContextMenuCheckBox source = item;
                ToolStripMenuItem menuItem = new ToolStripMenuItem(item.Text);
                menuItem.Checked = item.Checked;
                menuItem.CheckOnClick = true;
                menuItem.CheckedChanged += (s, e) => source.Checked = menuItem.Checked;
                _Strip.Items.Add(menuItem);
            }
            _Strip.Show(Cursor.Position);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && _Strip != null)
                _Strip.Dispose();
            base.Dispose(disposing);
        }
    }
}
