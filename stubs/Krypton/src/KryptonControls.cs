// Stand-in for ComponentFactory.Krypton.Toolkit (no registry serves it). Written from the calls in
// 006 CurrencyTextBox, NumericTextBox, Forms.DataGridView and ScreenKeyboard.OnScreenKey: plain
// WinForms controls without Krypton's palettes and rendering; only the members those files call.
using System;
using System.Windows.Forms;

namespace ComponentFactory.Krypton.Toolkit
{
    public enum PaletteState
    {
        Normal,
        Pressed
    }

    public class KryptonTextBox : TextBox
    {
    }

    public class KryptonRichTextBox : RichTextBox
    {
    }

    public class KryptonLabel : Label
    {
        public KryptonLabel()
        {
            AutoSize = true;
        }
    }

    public class KryptonPanel : Panel
    {
    }

    public class KryptonDataGridView : DataGridView
    {
    }

    /// <summary>
    /// Button whose look can be held in a given state (e.g. pressed) until ViewDrawButton.ClearFixedState.
    /// </summary>
    public class KryptonButton : Button
    {
        private readonly ViewDrawButton _ViewDrawButton;

        public KryptonButton()
        {
            _ViewDrawButton = new ViewDrawButton(this);
        }

        protected ViewDrawButton ViewDrawButton
        {
            get { return _ViewDrawButton; }
        }

        protected void SetFixedState(PaletteState state)
        {
            _ViewDrawButton.SetFixedState(state);
        }
    }

    public class ViewDrawButton
    {
        private readonly Button _Button;

        internal ViewDrawButton(Button button)
        {
            _Button = button;
        }

        internal void SetFixedState(PaletteState state)
        {
            _Button.FlatStyle = state == PaletteState.Pressed ? FlatStyle.Flat : FlatStyle.Standard;
        }

        public void ClearFixedState()
        {
            SetFixedState(PaletteState.Normal);
        }
    }
}
