/*
 * Numeric on-screen keypad: each OnScreenKey carries a Key string that a click forwards with
 * SendKeys to whatever has input focus. The keys skip the base focus handling, and entering the
 * keypad hands focus on to the next control, so typing keeps landing in the editor. On resize, the
 * keys are laid out on a grid four cells wide and five high.
 */
using System;
using System.Windows.Forms;
using DevExpress.XtraEditors;

namespace AlraRel.DevExpressTools.Forms.ScreenKeyboard
{
    public partial class NumKeyboard : DevExpress.XtraEditors.XtraUserControl
    {
        private int _ControlKeysSpacing = 20;

        public NumKeyboard()
        {
            InitializeComponent();
        }

        private void NumKeyboard_Enter(object sender, EventArgs e)
        {
            // Moves focus forward from the keypad so the keypad never keeps it.
            Parent.SelectNextControl(this, true, false, true, true);
        }

        private void NumKeyboard_Resize(object sender, EventArgs e)
        {
            int h = this.Height / 5;
            int w = this.Width / 4;
            // Keeps keys no taller than wide, e.g. 332x295 gives w=83, h=59, while 200x295 gives
            // w=50 and h capped to 50.
            if (h > w) h = w; 
            foreach (Control c in this.Controls)
            {
                if (c is OnScreenKey)
                {
                    // Enter takes one column but spans the three top rows.
                    if(c.Name != "enterButton") c.Size = new System.Drawing.Size(w, h);
                    else c.Size = new System.Drawing.Size(w, 3 * h);

                }

            }
            // Digits fill a 3x3 grid row by row, e.g. i=5 gives column 4%3=1 and row 4/3=1, so (w,
            // h); the lookup relies on controls named num1 to num9.
            for (int i = 1; i <= 9; i++) this.Controls["num" + i.ToString()].Location = new System.Drawing.Point(w * ((i - 1) % 3), h * ((i-1)/3));
            num0.Location = new System.Drawing.Point(0, 3 * h);
            numSep.Location = new System.Drawing.Point(w, 3 * h);
            up.Location = new System.Drawing.Point(2 * w, 3 * h);
            down.Location = new System.Drawing.Point(2 * w, 4 * h);
            left.Location = new System.Drawing.Point(w, 4 * h);
            right.Location = new System.Drawing.Point(3 * w, 4 * h);
            delete.Location = new System.Drawing.Point(3 * w, 3 * h);
            backspace.Location = new System.Drawing.Point(0, 4 * h);
            enterButton.Location = new System.Drawing.Point(3 * w, 0);

        }



    }

    public partial class OnScreenKey : SimpleButton
    {
        private string _Key;

        public OnScreenKey() : base()
        {
            InitializeComponent();
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            System.Console.WriteLine("Mouse leave"); 
            base.OnMouseLeave(e);
        }

        protected override void OnEnter(EventArgs e)
        {
        }



        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            System.Console.WriteLine("Mouse down");
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            System.Console.WriteLine("Mouse up - "); 
            base.OnMouseUp(e);
        }

        protected override void OnClick(EventArgs e)
        {
            System.Console.WriteLine("click");

            // Key uses SendKeys syntax such as "{ENTER}"; a null or empty Key sends nothing.
            if (!string.IsNullOrEmpty(Key)) System.Windows.Forms.SendKeys.Send(Key);
            
        }

        protected override void OnMouseClick(MouseEventArgs e)
        {
            System.Console.WriteLine("Mouse click");
            base.OnMouseClick(e);
        }

        protected override void OnGotFocus(EventArgs e)
        {
        }

        /// <summary>
        /// Always reports unfocused.
        /// </summary>
        public override bool Focused        { get { return false; } }

        public string Key
        {
            get { return _Key; }
            set { _Key = value; }
        }


    }




}
