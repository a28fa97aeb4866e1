using DevExpress.XtraEditors;

namespace AlraRel.DevExpressTools.Forms.ScreenKeyboard
{
    partial class NumKeyboard : XtraUserControl
    {
        private System.ComponentModel.IContainer components = null;
        private OnScreenKey num1;
        private OnScreenKey num2;
        private OnScreenKey num3;
        private OnScreenKey num6;
        private OnScreenKey num5;
        private OnScreenKey num4;
        private OnScreenKey num9;
        private OnScreenKey num8;
        private OnScreenKey num7;
        private OnScreenKey num0;
        private OnScreenKey numSep;
        private OnScreenKey up;
        private OnScreenKey down;
        private OnScreenKey left;
        private OnScreenKey backspace;
        private OnScreenKey right;
        private OnScreenKey delete;
        private OnScreenKey enterButton;


        protected  override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.enterButton = new AlraRel.DevExpressTools.Forms.ScreenKeyboard.OnScreenKey();
            this.right = new AlraRel.DevExpressTools.Forms.ScreenKeyboard.OnScreenKey();
            this.delete = new AlraRel.DevExpressTools.Forms.ScreenKeyboard.OnScreenKey();
            this.down = new AlraRel.DevExpressTools.Forms.ScreenKeyboard.OnScreenKey();
            this.left = new AlraRel.DevExpressTools.Forms.ScreenKeyboard.OnScreenKey();
            this.backspace = new AlraRel.DevExpressTools.Forms.ScreenKeyboard.OnScreenKey();
            this.up = new AlraRel.DevExpressTools.Forms.ScreenKeyboard.OnScreenKey();
            this.numSep = new AlraRel.DevExpressTools.Forms.ScreenKeyboard.OnScreenKey();
            this.num0 = new AlraRel.DevExpressTools.Forms.ScreenKeyboard.OnScreenKey();
            this.num9 = new AlraRel.DevExpressTools.Forms.ScreenKeyboard.OnScreenKey();
            this.num8 = new AlraRel.DevExpressTools.Forms.ScreenKeyboard.OnScreenKey();
            this.num7 = new AlraRel.DevExpressTools.Forms.ScreenKeyboard.OnScreenKey();
            this.num6 = new AlraRel.DevExpressTools.Forms.ScreenKeyboard.OnScreenKey();
            this.num5 = new AlraRel.DevExpressTools.Forms.ScreenKeyboard.OnScreenKey();
            this.num4 = new AlraRel.DevExpressTools.Forms.ScreenKeyboard.OnScreenKey();
            this.num3 = new AlraRel.DevExpressTools.Forms.ScreenKeyboard.OnScreenKey();
            this.num2 = new AlraRel.DevExpressTools.Forms.ScreenKeyboard.OnScreenKey();
            this.num1 = new AlraRel.DevExpressTools.Forms.ScreenKeyboard.OnScreenKey();
            this.SuspendLayout();
            //
            // enterButton
            //
            this.enterButton.AllowFocus = false;
            this.enterButton.Appearance.Font = new System.Drawing.Font("Tahoma", 13F);
            this.enterButton.Appearance.Options.UseFont = true;
            this.enterButton.Key = "{ENTER}";
            this.enterButton.Location = new System.Drawing.Point(159, 3);
            this.enterButton.Name = "enterButton";
            this.enterButton.Size = new System.Drawing.Size(46, 126);
            this.enterButton.TabIndex = 17;
            this.enterButton.Text = "E\r\nN\r\nT\r\nE\r\nR";
            //
            // right
            //
            this.right.AllowFocus = false;
            this.right.Appearance.Font = new System.Drawing.Font("Tahoma", 16F);
            this.right.Appearance.Options.UseFont = true;
            this.right.Image = Ikony.Go_right;
            this.right.ImageLocation = DevExpress.XtraEditors.ImageLocation.MiddleCenter;
            this.right.Key = "{RIGHT}";
            this.right.Location = new System.Drawing.Point(159, 179);
            this.right.Name = "right";
            this.right.Size = new System.Drawing.Size(46, 38);
            this.right.TabIndex = 16;
            //
            // delete
            //
            this.delete.AllowFocus = false;
            this.delete.Appearance.Font = new System.Drawing.Font("Tahoma", 16F);
            this.delete.Appearance.Options.UseFont = true;
            this.delete.Key = "{DELETE}";
            this.delete.Location = new System.Drawing.Point(159, 135);
            this.delete.Name = "delete";
            this.delete.Size = new System.Drawing.Size(46, 38);
            this.delete.TabIndex = 15;
            this.delete.Text = "Del";
            //
            // down
            //
            this.down.AllowFocus = false;
            this.down.Appearance.Font = new System.Drawing.Font("Tahoma", 16F);
            this.down.Appearance.Options.UseFont = true;
            this.down.Image = Ikony.Go_down;
            this.down.ImageLocation = DevExpress.XtraEditors.ImageLocation.MiddleCenter;
            this.down.Key = "{DOWN}";
            this.down.Location = new System.Drawing.Point(107, 179);
            this.down.Name = "down";
            this.down.Size = new System.Drawing.Size(46, 38);
            this.down.TabIndex = 14;
            //
            // left
            //
            this.left.AllowFocus = false;
            this.left.Appearance.Font = new System.Drawing.Font("Tahoma", 16F);
            this.left.Appearance.Options.UseFont = true;
            this.left.Image = Ikony.Go_left;
            this.left.ImageLocation = DevExpress.XtraEditors.ImageLocation.MiddleCenter;
            this.left.Key = "{LEFT}";
            this.left.Location = new System.Drawing.Point(55, 179);
            this.left.Name = "left";
            this.left.Size = new System.Drawing.Size(46, 38);
            this.left.TabIndex = 13;
            //
            // backspace
            //
            this.backspace.AllowFocus = false;
            this.backspace.Appearance.Font = new System.Drawing.Font("Tahoma", 10F);
            this.backspace.Appearance.Options.UseFont = true;
            this.backspace.Image = Ikony.BackSpace2;
            this.backspace.ImageLocation = DevExpress.XtraEditors.ImageLocation.TopCenter;
            this.backspace.Key = "{BACKSPACE}";
            this.backspace.Location = new System.Drawing.Point(3, 179);
            this.backspace.Name = "backspace";
            this.backspace.Size = new System.Drawing.Size(46, 38);
            this.backspace.TabIndex = 12;
            this.backspace.Text = "Back";
            //
            // up
            //
            this.up.AllowFocus = false;
            this.up.Appearance.Font = new System.Drawing.Font("Tahoma", 16F);
            this.up.Appearance.Options.UseFont = true;
            this.up.Image = Ikony.Go_up;
            this.up.ImageLocation = DevExpress.XtraEditors.ImageLocation.MiddleCenter;
            this.up.ImageToTextIndent = 0;
            this.up.Key = "{UP}";
            this.up.Location = new System.Drawing.Point(107, 135);
            this.up.Name = "up";
            this.up.Size = new System.Drawing.Size(46, 38);
            this.up.TabIndex = 11;
            //
            // numSep
            //
            this.numSep.AllowFocus = false;
            this.numSep.Appearance.Font = new System.Drawing.Font("Tahoma", 16F);
            this.numSep.Appearance.Options.UseFont = true;
            this.numSep.Key = ",";
            this.numSep.Location = new System.Drawing.Point(55, 135);
            this.numSep.Name = "numSep";
            this.numSep.Size = new System.Drawing.Size(46, 38);
            this.numSep.TabIndex = 10;
            this.numSep.Text = ",";
            //
            // num0
            //
            this.num0.AllowFocus = false;
            this.num0.Appearance.Font = new System.Drawing.Font("Tahoma", 16F);
            this.num0.Appearance.Options.UseFont = true;
            this.num0.Key = "0";
            this.num0.Location = new System.Drawing.Point(3, 135);
            this.num0.Name = "num0";
            this.num0.Size = new System.Drawing.Size(46, 38);
            this.num0.TabIndex = 9;
            this.num0.Text = "0";
            //
            // num9
            //
            this.num9.AllowFocus = false;
            this.num9.Appearance.Font = new System.Drawing.Font("Tahoma", 16F);
            this.num9.Appearance.Options.UseFont = true;
            this.num9.Key = "9";
            this.num9.Location = new System.Drawing.Point(107, 91);
            this.num9.Name = "num9";
            this.num9.Size = new System.Drawing.Size(46, 38);
            this.num9.TabIndex = 8;
            this.num9.Text = "9";
            //
            // num8
            //
            this.num8.AllowFocus = false;
            this.num8.Appearance.Font = new System.Drawing.Font("Tahoma", 16F);
            this.num8.Appearance.Options.UseFont = true;
            this.num8.Key = "8";
            this.num8.Location = new System.Drawing.Point(55, 91);
            this.num8.Name = "num8";
            this.num8.Size = new System.Drawing.Size(46, 38);
            this.num8.TabIndex = 7;
            this.num8.Text = "8";
            //
            // num7
            //
            this.num7.AllowFocus = false;
            this.num7.Appearance.Font = new System.Drawing.Font("Tahoma", 16F);
            this.num7.Appearance.Options.UseFont = true;
            this.num7.Key = "7";
            this.num7.Location = new System.Drawing.Point(3, 91);
            this.num7.Name = "num7";
            this.num7.Size = new System.Drawing.Size(46, 38);
            this.num7.TabIndex = 6;
            this.num7.Text = "7";
            //
            // num6
            //
            this.num6.AllowFocus = false;
            this.num6.Appearance.Font = new System.Drawing.Font("Tahoma", 16F);
            this.num6.Appearance.Options.UseFont = true;
            this.num6.Key = "6";
            this.num6.Location = new System.Drawing.Point(107, 47);
            this.num6.Name = "num6";
            this.num6.Size = new System.Drawing.Size(46, 38);
            this.num6.TabIndex = 5;
            this.num6.Text = "6";
            //
            // num5
            //
            this.num5.AllowFocus = false;
            this.num5.Appearance.Font = new System.Drawing.Font("Tahoma", 16F);
            this.num5.Appearance.Options.UseFont = true;
            this.num5.Key = "5";
            this.num5.Location = new System.Drawing.Point(55, 47);
            this.num5.Name = "num5";
            this.num5.Size = new System.Drawing.Size(46, 38);
            this.num5.TabIndex = 4;
            this.num5.Text = "5";
            //
            // num4
            //
            this.num4.AllowFocus = false;
            this.num4.Appearance.Font = new System.Drawing.Font("Tahoma", 16F);
            this.num4.Appearance.Options.UseFont = true;
            this.num4.Key = "4";
            this.num4.Location = new System.Drawing.Point(3, 47);
            this.num4.Name = "num4";
            this.num4.Size = new System.Drawing.Size(46, 38);
            this.num4.TabIndex = 3;
            this.num4.Text = "4";
            //
            // num3
            //
            this.num3.AllowFocus = false;
            this.num3.Appearance.Font = new System.Drawing.Font("Tahoma", 16F);
            this.num3.Appearance.Options.UseFont = true;
            this.num3.Key = "3";
            this.num3.Location = new System.Drawing.Point(107, 3);
            this.num3.Name = "num3";
            this.num3.Size = new System.Drawing.Size(46, 38);
            this.num3.TabIndex = 2;
            this.num3.Text = "3";
            //
            // num2
            //
            this.num2.AllowFocus = false;
            this.num2.Appearance.Font = new System.Drawing.Font("Tahoma", 16F);
            this.num2.Appearance.Options.UseFont = true;
            this.num2.Key = "2";
            this.num2.Location = new System.Drawing.Point(55, 3);
            this.num2.Name = "num2";
            this.num2.Size = new System.Drawing.Size(46, 38);
            this.num2.TabIndex = 1;
            this.num2.Text = "2";
            //
            // num1
            //
            this.num1.AllowFocus = false;
            this.num1.Appearance.Font = new System.Drawing.Font("Tahoma", 16F);
            this.num1.Appearance.Options.UseFont = true;
            this.num1.Key = "1";
            this.num1.Location = new System.Drawing.Point(3, 3);
            this.num1.Name = "num1";
            this.num1.Size = new System.Drawing.Size(46, 38);
            this.num1.TabIndex = 0;
            this.num1.Text = "1";
            //
            // NumKeyboard
            //
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.enterButton);
            this.Controls.Add(this.right);
            this.Controls.Add(this.delete);
            this.Controls.Add(this.down);
            this.Controls.Add(this.left);
            this.Controls.Add(this.backspace);
            this.Controls.Add(this.up);
            this.Controls.Add(this.numSep);
            this.Controls.Add(this.num0);
            this.Controls.Add(this.num9);
            this.Controls.Add(this.num8);
            this.Controls.Add(this.num7);
            this.Controls.Add(this.num6);
            this.Controls.Add(this.num5);
            this.Controls.Add(this.num4);
            this.Controls.Add(this.num3);
            this.Controls.Add(this.num2);
            this.Controls.Add(this.num1);
            this.Name = "NumKeyboard";
            this.Size = new System.Drawing.Size(332, 295);
            this.Enter += new System.EventHandler(this.NumKeyboard_Enter);
            this.Resize += new System.EventHandler(this.NumKeyboard_Resize);
            this.ResumeLayout(false);


        }
    }
}
