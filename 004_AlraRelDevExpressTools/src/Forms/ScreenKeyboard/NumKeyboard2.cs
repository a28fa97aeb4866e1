/*
 * Numeric on-screen keypad control that sizes its eighteen keys in one of two ways, picked by
 * SizeCalculationMode: from a fixed ButtonSize, or by splitting its own area into four columns and
 * five rows. The ButtonsSpacing and ButtonSize setters reapply key padding or key sizes inside a
 * layoutControl1 BeginUpdate/EndUpdate pair. Each then calls UpdateSize, which either pins the
 * control's own minimum and maximum size or clears them. On Load, if SetDefaultValues is true, it
 * applies 58x46 keys with a spacing of 1. In ControlSize mode every Resize recomputes key size
 * from the current Width and Height.
 */
using DevExpress.Utils;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;

namespace AlraRel.DevExpressTools.Forms.ScreenKeyboard
{
    public partial class NumKeyboard2 : DevExpress.XtraEditors.XtraUserControl
    {
        /// <summary>
        /// Key size applied on Load when SetDefaultValues is true.
        /// </summary>
        private Size DefaultButtonSize = new Size(58, 46);

        private int DefaultSpacing = 1;

        public NumKeyboard2()
        {
            // Starts true, so Load applies DefaultButtonSize and DefaultSpacing unless the flag is
            // turned off before Load runs.
            SetDefaultValues = true;
            InitializeComponent();
        }

        [DefaultValue(true)]
        public bool SetDefaultValues { get; set; }

        private SizeCalculationMode _SizeCalculationMode;
        /// <summary>
        /// Setting the mode recalculates at once: ButtonSize reapplies the stored _ButtonSize, and
        /// ControlSize derives key size from the control's current size.
        /// </summary>
        public SizeCalculationMode SizeCalculationMode
        {
            get { return _SizeCalculationMode; }
            set
            {
                _SizeCalculationMode = value;
                switch (_SizeCalculationMode)
                {
                    case SizeCalculationMode.ButtonSize:
                        UpdateButtonSize(_ButtonSize);
                        break;

                    case SizeCalculationMode.ControlSize:
                        UpdateSizeControl();
                        break;
                }
            }
        }

        private int _ButtonsSpacing;

        public int ButtonsSpacing
        {
            get { return _ButtonsSpacing; }
            set
            {
                _ButtonsSpacing = value;
                UpdateSpacing();
            }
            
        }

        /// <summary>
        /// Each key gets right and bottom padding equal to the gap. The bottom row (Back, Left,
        /// Down) has no bottom padding, Enter and Del have no right padding, and Right has none, so
        /// gaps fall only between keys. UpdateSize runs last because the outer size depends on the
        /// spacing.
        /// </summary>
        private void UpdateSpacing()
        {
            layoutControl1.BeginUpdate();
            item1.Padding = new DevExpress.XtraLayout.Utils.Padding(0, _ButtonsSpacing, 0, _ButtonsSpacing);
            item2.Padding = new DevExpress.XtraLayout.Utils.Padding(0, _ButtonsSpacing, 0, _ButtonsSpacing);
            item3.Padding = new DevExpress.XtraLayout.Utils.Padding(0, _ButtonsSpacing, 0, _ButtonsSpacing);
            item4.Padding = new DevExpress.XtraLayout.Utils.Padding(0, _ButtonsSpacing, 0, _ButtonsSpacing);
            item5.Padding = new DevExpress.XtraLayout.Utils.Padding(0, _ButtonsSpacing, 0, _ButtonsSpacing);
            item6.Padding = new DevExpress.XtraLayout.Utils.Padding(0, _ButtonsSpacing, 0, _ButtonsSpacing);
            item7.Padding = new DevExpress.XtraLayout.Utils.Padding(0, _ButtonsSpacing, 0, _ButtonsSpacing);
            item8.Padding = new DevExpress.XtraLayout.Utils.Padding(0, _ButtonsSpacing, 0, _ButtonsSpacing);
            item9.Padding = new DevExpress.XtraLayout.Utils.Padding(0, _ButtonsSpacing, 0, _ButtonsSpacing);
            item0.Padding = new DevExpress.XtraLayout.Utils.Padding(0, _ButtonsSpacing, 0, _ButtonsSpacing);
            itemComa.Padding = new DevExpress.XtraLayout.Utils.Padding(0, _ButtonsSpacing, 0, _ButtonsSpacing);
            itemUp.Padding = new DevExpress.XtraLayout.Utils.Padding(0, _ButtonsSpacing, 0, _ButtonsSpacing);
            itemBack.Padding = new DevExpress.XtraLayout.Utils.Padding(0, _ButtonsSpacing, 0, 0);
            itemLeft.Padding = new DevExpress.XtraLayout.Utils.Padding(0, _ButtonsSpacing, 0, 0);
            itemDown.Padding = new DevExpress.XtraLayout.Utils.Padding(0, _ButtonsSpacing, 0, 0);
            itemRight.Padding = new DevExpress.XtraLayout.Utils.Padding(0, 0, 0, 0);
            itemEnter.Padding = new DevExpress.XtraLayout.Utils.Padding(0, 0, 0, _ButtonsSpacing);
            itemDel.Padding = new DevExpress.XtraLayout.Utils.Padding(0, 0, 0, _ButtonsSpacing);
            layoutControl1.EndUpdate();
            UpdateSize();
        }

        private Size _ButtonSize;
        public Size ButtonSize
        {
            get { return _ButtonSize; }
            set
            {
                _ButtonSize = value;
                if (SizeCalculationMode == SizeCalculationMode.ButtonSize)
                {
                    UpdateButtonSize(_ButtonSize);
                }
            }
        }

        /// <summary>
        /// Setting MinimumSize and MaximumSize to the same value fixes each key's size. The loop
        /// also sizes enterButton, which is then overridden to span three rows: with 46-pixel keys
        /// and spacing 1, its height is 46*3 + 1*2 = 140.
        /// </summary>
        private void UpdateButtonSize(Size buttonSize)
        {
            layoutControl1.BeginUpdate();
            foreach(var button in Buttons)
            {
                button.MaximumSize = buttonSize;
                button.MinimumSize = buttonSize;
            }
            var enterSize = new Size(buttonSize.Width, buttonSize.Height *3 + ButtonsSpacing * 2);
            enterButton.MinimumSize = enterSize;
            enterButton.MaximumSize = enterSize;
            layoutControl1.EndUpdate();
            UpdateSize();
        }

        /// <summary>
        /// The keys have AllowFocus false. When the keypad itself gets focus, it passes focus
        /// forward to the next tab-stop control, searching nested controls and wrapping around.
        /// </summary>
        private void NumKeyboard_Enter(object sender, EventArgs e)
        {
            this.Parent.SelectNextControl(this, true, false, true, true);
        }

        /// <summary>
        /// Built on first access and then reused. It lists every key, enterButton included, so
        /// UpdateButtonSize can size them all in one loop.
        /// </summary>
        private List<DevExpress.XtraEditors.SimpleButton> _Buttons;
        private List<DevExpress.XtraEditors.SimpleButton> Buttons
        {
            get
            {
                if (_Buttons == null)
                {
                    _Buttons = new List<DevExpress.XtraEditors.SimpleButton>()
                    {
                        num1,
                        num2,
                        num3,
                        enterButton,
                        num4,
                        num5,
                        num6,
                        num7,
                        num8,
                        num9,
                        num0,
                        numSep,
                        up,
                        delete,
                        backspace,
                        left,
                        down,
                        right,
                    };
                }
                return _Buttons;
            }
        }

        /// <summary>
        /// ButtonSize is set first and ButtonsSpacing second; the spacing setter ends in
        /// UpdateSize, so the pinned outer size uses both values.
        /// </summary>
        private void NumKeyboard2_Load(object sender, EventArgs e)
        {
            if (SetDefaultValues)
            {
                this.ButtonSize = DefaultButtonSize;
                this.ButtonsSpacing = DefaultSpacing;
            }
        }

        /// <summary>
        /// Size.Empty removes the limits, so in ControlSize mode the control can be resized freely.
        /// Otherwise the size is fixed at four columns and five rows plus their gaps: with 58x46
        /// keys and spacing 1, that is 58*4+3 = 235 wide and 46*5+4 = 234 high.
        /// </summary>
        private void UpdateSize()
        {
            if (SizeCalculationMode == SizeCalculationMode.ControlSize)
            {
                this.MinimumSize = Size.Empty;
                this.MaximumSize = Size.Empty;
                return;
            }
            var width = ButtonSize.Width * 4 + ButtonsSpacing * 3;
            var height = ButtonSize.Height * 5 + ButtonsSpacing * 4;
            this.MinimumSize = new Size(width, height);
            this.MaximumSize = new Size(width, height);
        }

        private void NumKeyboard2_Resize(object sender, EventArgs e)
        {
            // In ButtonSize mode the size is pinned, so only ControlSize mode reacts to resizing.
            if (this.SizeCalculationMode == SizeCalculationMode.ControlSize)
            {
                UpdateSizeControl();
            }
        }

        private void UpdateSizeControl()
        {
            // Integer division drops remainders: a 278x226 control gives 69x45 keys.
            var buttonHeight = this.Height / 5;
            var buttonWidth = this.Width / 4;
            var buttonSize = new Size(buttonWidth, buttonHeight);
            // This runs UpdateSize, which in this mode leaves MinimumSize and MaximumSize unset so
            // the control can follow its own size.
            UpdateButtonSize(buttonSize);
        }
    }
}
