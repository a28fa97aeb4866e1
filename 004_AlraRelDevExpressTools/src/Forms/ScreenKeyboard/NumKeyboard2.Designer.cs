namespace AlraRel.DevExpressTools.Forms.ScreenKeyboard
{
    partial class NumKeyboard2
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.enterButton = new AlraRel.DevExpressTools.Forms.ScreenKeyboard.OnScreenKey();
            this.layoutControl1 = new DevExpress.XtraLayout.LayoutControl();
            this.right = new AlraRel.DevExpressTools.Forms.ScreenKeyboard.OnScreenKey();
            this.delete = new AlraRel.DevExpressTools.Forms.ScreenKeyboard.OnScreenKey();
            this.num1 = new AlraRel.DevExpressTools.Forms.ScreenKeyboard.OnScreenKey();
            this.num2 = new AlraRel.DevExpressTools.Forms.ScreenKeyboard.OnScreenKey();
            this.down = new AlraRel.DevExpressTools.Forms.ScreenKeyboard.OnScreenKey();
            this.left = new AlraRel.DevExpressTools.Forms.ScreenKeyboard.OnScreenKey();
            this.num3 = new AlraRel.DevExpressTools.Forms.ScreenKeyboard.OnScreenKey();
            this.backspace = new AlraRel.DevExpressTools.Forms.ScreenKeyboard.OnScreenKey();
            this.up = new AlraRel.DevExpressTools.Forms.ScreenKeyboard.OnScreenKey();
            this.num5 = new AlraRel.DevExpressTools.Forms.ScreenKeyboard.OnScreenKey();
            this.numSep = new AlraRel.DevExpressTools.Forms.ScreenKeyboard.OnScreenKey();
            this.num6 = new AlraRel.DevExpressTools.Forms.ScreenKeyboard.OnScreenKey();
            this.num0 = new AlraRel.DevExpressTools.Forms.ScreenKeyboard.OnScreenKey();
            this.num7 = new AlraRel.DevExpressTools.Forms.ScreenKeyboard.OnScreenKey();
            this.num9 = new AlraRel.DevExpressTools.Forms.ScreenKeyboard.OnScreenKey();
            this.num8 = new AlraRel.DevExpressTools.Forms.ScreenKeyboard.OnScreenKey();
            this.num4 = new AlraRel.DevExpressTools.Forms.ScreenKeyboard.OnScreenKey();
            this.layoutControlGroup1 = new DevExpress.XtraLayout.LayoutControlGroup();
            this.item1 = new DevExpress.XtraLayout.LayoutControlItem();
            this.item2 = new DevExpress.XtraLayout.LayoutControlItem();
            this.item3 = new DevExpress.XtraLayout.LayoutControlItem();
            this.item4 = new DevExpress.XtraLayout.LayoutControlItem();
            this.item5 = new DevExpress.XtraLayout.LayoutControlItem();
            this.item6 = new DevExpress.XtraLayout.LayoutControlItem();
            this.item7 = new DevExpress.XtraLayout.LayoutControlItem();
            this.item8 = new DevExpress.XtraLayout.LayoutControlItem();
            this.item9 = new DevExpress.XtraLayout.LayoutControlItem();
            this.item0 = new DevExpress.XtraLayout.LayoutControlItem();
            this.itemComa = new DevExpress.XtraLayout.LayoutControlItem();
            this.itemUp = new DevExpress.XtraLayout.LayoutControlItem();
            this.itemBack = new DevExpress.XtraLayout.LayoutControlItem();
            this.itemLeft = new DevExpress.XtraLayout.LayoutControlItem();
            this.itemDel = new DevExpress.XtraLayout.LayoutControlItem();
            this.itemRight = new DevExpress.XtraLayout.LayoutControlItem();
            this.itemEnter = new DevExpress.XtraLayout.LayoutControlItem();
            this.itemDown = new DevExpress.XtraLayout.LayoutControlItem();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControl1)).BeginInit();
            this.layoutControl1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlGroup1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.item1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.item2)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.item3)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.item4)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.item5)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.item6)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.item7)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.item8)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.item9)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.item0)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.itemComa)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.itemUp)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.itemBack)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.itemLeft)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.itemDel)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.itemRight)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.itemEnter)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.itemDown)).BeginInit();
            this.SuspendLayout();
            // 
            // enterButton
            // 
            this.enterButton.AllowFocus = false;
            this.enterButton.Appearance.Font = new System.Drawing.Font("Tahoma", 13F);
            this.enterButton.Appearance.Options.UseFont = true;
            this.enterButton.Key = "{ENTER}";
            this.enterButton.Location = new System.Drawing.Point(161, 2);
            this.enterButton.Name = "enterButton";
            this.enterButton.Size = new System.Drawing.Size(115, 112);
            this.enterButton.StyleController = this.layoutControl1;
            this.enterButton.TabIndex = 17;
            this.enterButton.Text = "E\r\nN\r\nT\r\nE\r\nR";
            // 
            // layoutControl1
            // 
            this.layoutControl1.AllowCustomization = false;
            this.layoutControl1.Controls.Add(this.enterButton);
            this.layoutControl1.Controls.Add(this.right);
            this.layoutControl1.Controls.Add(this.delete);
            this.layoutControl1.Controls.Add(this.num1);
            this.layoutControl1.Controls.Add(this.num2);
            this.layoutControl1.Controls.Add(this.down);
            this.layoutControl1.Controls.Add(this.left);
            this.layoutControl1.Controls.Add(this.num3);
            this.layoutControl1.Controls.Add(this.backspace);
            this.layoutControl1.Controls.Add(this.up);
            this.layoutControl1.Controls.Add(this.num5);
            this.layoutControl1.Controls.Add(this.numSep);
            this.layoutControl1.Controls.Add(this.num6);
            this.layoutControl1.Controls.Add(this.num0);
            this.layoutControl1.Controls.Add(this.num7);
            this.layoutControl1.Controls.Add(this.num9);
            this.layoutControl1.Controls.Add(this.num8);
            this.layoutControl1.Controls.Add(this.num4);
            this.layoutControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.layoutControl1.Location = new System.Drawing.Point(0, 0);
            this.layoutControl1.Name = "layoutControl1";
            this.layoutControl1.OptionsCustomizationForm.DesignTimeCustomizationFormPositionAndSize = new System.Drawing.Rectangle(416, 154, 450, 400);
            this.layoutControl1.Root = this.layoutControlGroup1;
            this.layoutControl1.Size = new System.Drawing.Size(278, 226);
            this.layoutControl1.TabIndex = 20;
            this.layoutControl1.Text = "layoutControl1";
            // 
            // right
            // 
            this.right.AllowFocus = false;
            this.right.Appearance.Font = new System.Drawing.Font("Tahoma", 16F);
            this.right.Appearance.Options.UseFont = true;
            this.right.ImageOptions.Image = global::AlraRel.DevExpressTools.Ikony.Go_right;
            this.right.ImageOptions.Location = DevExpress.XtraEditors.ImageLocation.MiddleCenter;
            this.right.Key = "{RIGHT}";
            this.right.Location = new System.Drawing.Point(161, 160);
            this.right.Name = "right";
            this.right.Size = new System.Drawing.Size(115, 38);
            this.right.StyleController = this.layoutControl1;
            this.right.TabIndex = 16;
            // 
            // delete
            // 
            this.delete.AllowFocus = false;
            this.delete.Appearance.Font = new System.Drawing.Font("Tahoma", 16F);
            this.delete.Appearance.Options.UseFont = true;
            this.delete.Key = "{DELETE}";
            this.delete.Location = new System.Drawing.Point(161, 118);
            this.delete.Name = "delete";
            this.delete.Size = new System.Drawing.Size(115, 32);
            this.delete.StyleController = this.layoutControl1;
            this.delete.TabIndex = 15;
            this.delete.Text = "Del";
            // 
            // num1
            // 
            this.num1.AllowFocus = false;
            this.num1.Appearance.Font = new System.Drawing.Font("Tahoma", 16F);
            this.num1.Appearance.Options.UseFont = true;
            this.num1.Key = "1";
            this.num1.Location = new System.Drawing.Point(2, 2);
            this.num1.Name = "num1";
            this.num1.Size = new System.Drawing.Size(38, 32);
            this.num1.StyleController = this.layoutControl1;
            this.num1.TabIndex = 0;
            this.num1.Text = "1";
            // 
            // num2
            // 
            this.num2.AllowFocus = false;
            this.num2.Appearance.Font = new System.Drawing.Font("Tahoma", 16F);
            this.num2.Appearance.Options.UseFont = true;
            this.num2.Key = "2";
            this.num2.Location = new System.Drawing.Point(44, 2);
            this.num2.Name = "num2";
            this.num2.Size = new System.Drawing.Size(49, 32);
            this.num2.StyleController = this.layoutControl1;
            this.num2.TabIndex = 1;
            this.num2.Text = "2";
            // 
            // down
            // 
            this.down.AllowFocus = false;
            this.down.Appearance.Font = new System.Drawing.Font("Tahoma", 16F);
            this.down.Appearance.Options.UseFont = true;
            this.down.ImageOptions.Image = global::AlraRel.DevExpressTools.Ikony.Go_down;
            this.down.ImageOptions.Location = DevExpress.XtraEditors.ImageLocation.MiddleCenter;
            this.down.Key = "{DOWN}";
            this.down.Location = new System.Drawing.Point(97, 160);
            this.down.Name = "down";
            this.down.Size = new System.Drawing.Size(60, 38);
            this.down.StyleController = this.layoutControl1;
            this.down.TabIndex = 14;
            // 
            // left
            // 
            this.left.AllowFocus = false;
            this.left.Appearance.Font = new System.Drawing.Font("Tahoma", 16F);
            this.left.Appearance.Options.UseFont = true;
            this.left.ImageOptions.Image = global::AlraRel.DevExpressTools.Ikony.Go_left;
            this.left.ImageOptions.Location = DevExpress.XtraEditors.ImageLocation.MiddleCenter;
            this.left.Key = "{LEFT}";
            this.left.Location = new System.Drawing.Point(44, 160);
            this.left.Name = "left";
            this.left.Size = new System.Drawing.Size(49, 38);
            this.left.StyleController = this.layoutControl1;
            this.left.TabIndex = 13;
            // 
            // num3
            // 
            this.num3.AllowFocus = false;
            this.num3.Appearance.Font = new System.Drawing.Font("Tahoma", 16F);
            this.num3.Appearance.Options.UseFont = true;
            this.num3.Key = "3";
            this.num3.Location = new System.Drawing.Point(97, 2);
            this.num3.Name = "num3";
            this.num3.Size = new System.Drawing.Size(60, 32);
            this.num3.StyleController = this.layoutControl1;
            this.num3.TabIndex = 2;
            this.num3.Text = "3";
            // 
            // backspace
            // 
            this.backspace.AllowFocus = false;
            this.backspace.Appearance.Font = new System.Drawing.Font("Tahoma", 10F);
            this.backspace.Appearance.Options.UseFont = true;
            this.backspace.ImageOptions.Image = global::AlraRel.DevExpressTools.Ikony.BackSpace2;
            this.backspace.ImageOptions.Location = DevExpress.XtraEditors.ImageLocation.TopCenter;
            this.backspace.Key = "{BACKSPACE}";
            this.backspace.Location = new System.Drawing.Point(2, 160);
            this.backspace.Name = "backspace";
            this.backspace.Size = new System.Drawing.Size(38, 38);
            this.backspace.StyleController = this.layoutControl1;
            this.backspace.TabIndex = 12;
            this.backspace.Text = "Back";
            // 
            // up
            // 
            this.up.AllowFocus = false;
            this.up.Appearance.Font = new System.Drawing.Font("Tahoma", 16F);
            this.up.Appearance.Options.UseFont = true;
            this.up.ImageOptions.Image = global::AlraRel.DevExpressTools.Ikony.Go_up;
            this.up.ImageOptions.ImageToTextIndent = 0;
            this.up.ImageOptions.Location = DevExpress.XtraEditors.ImageLocation.MiddleCenter;
            this.up.Key = "{UP}";
            this.up.Location = new System.Drawing.Point(97, 118);
            this.up.Name = "up";
            this.up.Size = new System.Drawing.Size(60, 38);
            this.up.StyleController = this.layoutControl1;
            this.up.TabIndex = 11;
            // 
            // num5
            // 
            this.num5.AllowFocus = false;
            this.num5.Appearance.Font = new System.Drawing.Font("Tahoma", 16F);
            this.num5.Appearance.Options.UseFont = true;
            this.num5.Key = "5";
            this.num5.Location = new System.Drawing.Point(44, 38);
            this.num5.Name = "num5";
            this.num5.Size = new System.Drawing.Size(49, 32);
            this.num5.StyleController = this.layoutControl1;
            this.num5.TabIndex = 4;
            this.num5.Text = "5";
            // 
            // numSep
            // 
            this.numSep.AllowFocus = false;
            this.numSep.Appearance.Font = new System.Drawing.Font("Tahoma", 16F);
            this.numSep.Appearance.Options.UseFont = true;
            this.numSep.Key = ",";
            this.numSep.Location = new System.Drawing.Point(44, 118);
            this.numSep.Name = "numSep";
            this.numSep.Size = new System.Drawing.Size(49, 32);
            this.numSep.StyleController = this.layoutControl1;
            this.numSep.TabIndex = 10;
            this.numSep.Text = ",";
            // 
            // num6
            // 
            this.num6.AllowFocus = false;
            this.num6.Appearance.Font = new System.Drawing.Font("Tahoma", 16F);
            this.num6.Appearance.Options.UseFont = true;
            this.num6.Key = "6";
            this.num6.Location = new System.Drawing.Point(97, 38);
            this.num6.Name = "num6";
            this.num6.Size = new System.Drawing.Size(60, 32);
            this.num6.StyleController = this.layoutControl1;
            this.num6.TabIndex = 5;
            this.num6.Text = "6";
            // 
            // num0
            // 
            this.num0.AllowFocus = false;
            this.num0.Appearance.Font = new System.Drawing.Font("Tahoma", 16F);
            this.num0.Appearance.Options.UseFont = true;
            this.num0.Key = "0";
            this.num0.Location = new System.Drawing.Point(2, 118);
            this.num0.Name = "num0";
            this.num0.Size = new System.Drawing.Size(38, 32);
            this.num0.StyleController = this.layoutControl1;
            this.num0.TabIndex = 9;
            this.num0.Text = "0";
            // 
            // num7
            // 
            this.num7.AllowFocus = false;
            this.num7.Appearance.Font = new System.Drawing.Font("Tahoma", 16F);
            this.num7.Appearance.Options.UseFont = true;
            this.num7.Key = "7";
            this.num7.Location = new System.Drawing.Point(2, 74);
            this.num7.Name = "num7";
            this.num7.Size = new System.Drawing.Size(38, 32);
            this.num7.StyleController = this.layoutControl1;
            this.num7.TabIndex = 6;
            this.num7.Text = "7";
            // 
            // num9
            // 
            this.num9.AllowFocus = false;
            this.num9.Appearance.Font = new System.Drawing.Font("Tahoma", 16F);
            this.num9.Appearance.Options.UseFont = true;
            this.num9.Key = "9";
            this.num9.Location = new System.Drawing.Point(97, 74);
            this.num9.Name = "num9";
            this.num9.Size = new System.Drawing.Size(60, 32);
            this.num9.StyleController = this.layoutControl1;
            this.num9.TabIndex = 8;
            this.num9.Text = "9";
            // 
            // num8
            // 
            this.num8.AllowFocus = false;
            this.num8.Appearance.Font = new System.Drawing.Font("Tahoma", 16F);
            this.num8.Appearance.Options.UseFont = true;
            this.num8.Key = "8";
            this.num8.Location = new System.Drawing.Point(44, 74);
            this.num8.Name = "num8";
            this.num8.Size = new System.Drawing.Size(49, 32);
            this.num8.StyleController = this.layoutControl1;
            this.num8.TabIndex = 7;
            this.num8.Text = "8";
            // 
            // num4
            // 
            this.num4.AllowFocus = false;
            this.num4.Appearance.Font = new System.Drawing.Font("Tahoma", 16F);
            this.num4.Appearance.Options.UseFont = true;
            this.num4.Key = "4";
            this.num4.Location = new System.Drawing.Point(2, 38);
            this.num4.Name = "num4";
            this.num4.Size = new System.Drawing.Size(38, 32);
            this.num4.StyleController = this.layoutControl1;
            this.num4.TabIndex = 3;
            this.num4.Text = "4";
            // 
            // layoutControlGroup1
            // 
            this.layoutControlGroup1.EnableIndentsWithoutBorders = DevExpress.Utils.DefaultBoolean.True;
            this.layoutControlGroup1.GroupBordersVisible = false;
            this.layoutControlGroup1.Items.AddRange(new DevExpress.XtraLayout.BaseLayoutItem[] {
            this.item1,
            this.item2,
            this.item3,
            this.item4,
            this.item5,
            this.item6,
            this.item7,
            this.item8,
            this.item9,
            this.item0,
            this.itemComa,
            this.itemUp,
            this.itemBack,
            this.itemLeft,
            this.itemDel,
            this.itemRight,
            this.itemEnter,
            this.itemDown});
            this.layoutControlGroup1.Location = new System.Drawing.Point(0, 0);
            this.layoutControlGroup1.Name = "Root";
            this.layoutControlGroup1.Padding = new DevExpress.XtraLayout.Utils.Padding(0, 0, 0, 0);
            this.layoutControlGroup1.Size = new System.Drawing.Size(278, 226);
            this.layoutControlGroup1.TextVisible = false;
            // 
            // item1
            // 
            this.item1.Control = this.num1;
            this.item1.Location = new System.Drawing.Point(0, 0);
            this.item1.Name = "item1";
            this.item1.Size = new System.Drawing.Size(42, 36);
            this.item1.TextSize = new System.Drawing.Size(0, 0);
            this.item1.TextVisible = false;
            // 
            // item2
            // 
            this.item2.Control = this.num2;
            this.item2.Location = new System.Drawing.Point(42, 0);
            this.item2.Name = "item2";
            this.item2.Size = new System.Drawing.Size(53, 36);
            this.item2.TextSize = new System.Drawing.Size(0, 0);
            this.item2.TextVisible = false;
            // 
            // item3
            // 
            this.item3.Control = this.num3;
            this.item3.Location = new System.Drawing.Point(95, 0);
            this.item3.Name = "item3";
            this.item3.Size = new System.Drawing.Size(64, 36);
            this.item3.TextSize = new System.Drawing.Size(0, 0);
            this.item3.TextVisible = false;
            // 
            // item4
            // 
            this.item4.Control = this.num4;
            this.item4.Location = new System.Drawing.Point(0, 36);
            this.item4.Name = "item4";
            this.item4.Size = new System.Drawing.Size(42, 36);
            this.item4.TextSize = new System.Drawing.Size(0, 0);
            this.item4.TextVisible = false;
            // 
            // item5
            // 
            this.item5.Control = this.num5;
            this.item5.Location = new System.Drawing.Point(42, 36);
            this.item5.Name = "item5";
            this.item5.Size = new System.Drawing.Size(53, 36);
            this.item5.TextSize = new System.Drawing.Size(0, 0);
            this.item5.TextVisible = false;
            // 
            // item6
            // 
            this.item6.Control = this.num6;
            this.item6.Location = new System.Drawing.Point(95, 36);
            this.item6.Name = "item6";
            this.item6.Size = new System.Drawing.Size(64, 36);
            this.item6.TextSize = new System.Drawing.Size(0, 0);
            this.item6.TextVisible = false;
            // 
            // item7
            // 
            this.item7.Control = this.num7;
            this.item7.Location = new System.Drawing.Point(0, 72);
            this.item7.Name = "item7";
            this.item7.Size = new System.Drawing.Size(42, 44);
            this.item7.TextSize = new System.Drawing.Size(0, 0);
            this.item7.TextVisible = false;
            // 
            // item8
            // 
            this.item8.Control = this.num8;
            this.item8.Location = new System.Drawing.Point(42, 72);
            this.item8.Name = "item8";
            this.item8.Size = new System.Drawing.Size(53, 44);
            this.item8.TextSize = new System.Drawing.Size(0, 0);
            this.item8.TextVisible = false;
            // 
            // item9
            // 
            this.item9.Control = this.num9;
            this.item9.Location = new System.Drawing.Point(95, 72);
            this.item9.Name = "item9";
            this.item9.Size = new System.Drawing.Size(64, 44);
            this.item9.TextSize = new System.Drawing.Size(0, 0);
            this.item9.TextVisible = false;
            // 
            // item0
            // 
            this.item0.Control = this.num0;
            this.item0.Location = new System.Drawing.Point(0, 116);
            this.item0.Name = "item0";
            this.item0.Size = new System.Drawing.Size(42, 42);
            this.item0.TextSize = new System.Drawing.Size(0, 0);
            this.item0.TextVisible = false;
            // 
            // itemComa
            // 
            this.itemComa.Control = this.numSep;
            this.itemComa.Location = new System.Drawing.Point(42, 116);
            this.itemComa.Name = "itemComa";
            this.itemComa.Size = new System.Drawing.Size(53, 42);
            this.itemComa.TextSize = new System.Drawing.Size(0, 0);
            this.itemComa.TextVisible = false;
            // 
            // itemUp
            // 
            this.itemUp.Control = this.up;
            this.itemUp.Location = new System.Drawing.Point(95, 116);
            this.itemUp.Name = "itemUp";
            this.itemUp.Size = new System.Drawing.Size(64, 42);
            this.itemUp.TextSize = new System.Drawing.Size(0, 0);
            this.itemUp.TextVisible = false;
            // 
            // itemBack
            // 
            this.itemBack.Control = this.backspace;
            this.itemBack.Location = new System.Drawing.Point(0, 158);
            this.itemBack.Name = "itemBack";
            this.itemBack.Size = new System.Drawing.Size(42, 68);
            this.itemBack.TextSize = new System.Drawing.Size(0, 0);
            this.itemBack.TextVisible = false;
            // 
            // itemLeft
            // 
            this.itemLeft.Control = this.left;
            this.itemLeft.Location = new System.Drawing.Point(42, 158);
            this.itemLeft.Name = "itemLeft";
            this.itemLeft.Size = new System.Drawing.Size(53, 68);
            this.itemLeft.TextSize = new System.Drawing.Size(0, 0);
            this.itemLeft.TextVisible = false;
            // 
            // itemDel
            // 
            this.itemDel.Control = this.delete;
            this.itemDel.Location = new System.Drawing.Point(159, 116);
            this.itemDel.Name = "itemDel";
            this.itemDel.Size = new System.Drawing.Size(119, 42);
            this.itemDel.TextSize = new System.Drawing.Size(0, 0);
            this.itemDel.TextVisible = false;
            // 
            // itemRight
            // 
            this.itemRight.Control = this.right;
            this.itemRight.Location = new System.Drawing.Point(159, 158);
            this.itemRight.Name = "itemRight";
            this.itemRight.Size = new System.Drawing.Size(119, 68);
            this.itemRight.TextSize = new System.Drawing.Size(0, 0);
            this.itemRight.TextVisible = false;
            // 
            // itemEnter
            // 
            this.itemEnter.Control = this.enterButton;
            this.itemEnter.Location = new System.Drawing.Point(159, 0);
            this.itemEnter.Name = "itemEnter";
            this.itemEnter.Size = new System.Drawing.Size(119, 116);
            this.itemEnter.TextSize = new System.Drawing.Size(0, 0);
            this.itemEnter.TextVisible = false;
            // 
            // itemDown
            // 
            this.itemDown.Control = this.down;
            this.itemDown.Location = new System.Drawing.Point(95, 158);
            this.itemDown.Name = "itemDown";
            this.itemDown.Size = new System.Drawing.Size(64, 68);
            this.itemDown.TextSize = new System.Drawing.Size(0, 0);
            this.itemDown.TextVisible = false;
            // 
            // NumKeyboard2
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.layoutControl1);
            this.Name = "NumKeyboard2";
            this.Size = new System.Drawing.Size(278, 226);
            this.Load += new System.EventHandler(this.NumKeyboard2_Load);
            this.Enter += new System.EventHandler(this.NumKeyboard_Enter);
            this.Resize += new System.EventHandler(this.NumKeyboard2_Resize);
            ((System.ComponentModel.ISupportInitialize)(this.layoutControl1)).EndInit();
            this.layoutControl1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlGroup1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.item1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.item2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.item3)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.item4)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.item5)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.item6)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.item7)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.item8)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.item9)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.item0)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.itemComa)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.itemUp)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.itemBack)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.itemLeft)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.itemDel)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.itemRight)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.itemEnter)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.itemDown)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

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
        private DevExpress.XtraLayout.LayoutControl layoutControl1;
        private DevExpress.XtraLayout.LayoutControlGroup layoutControlGroup1;
        private DevExpress.XtraLayout.LayoutControlItem item1;
        private DevExpress.XtraLayout.LayoutControlItem item2;
        private DevExpress.XtraLayout.LayoutControlItem item3;
        private DevExpress.XtraLayout.LayoutControlItem item4;
        private DevExpress.XtraLayout.LayoutControlItem item5;
        private DevExpress.XtraLayout.LayoutControlItem item6;
        private DevExpress.XtraLayout.LayoutControlItem item7;
        private DevExpress.XtraLayout.LayoutControlItem item8;
        private DevExpress.XtraLayout.LayoutControlItem item9;
        private DevExpress.XtraLayout.LayoutControlItem item0;
        private DevExpress.XtraLayout.LayoutControlItem itemComa;
        private DevExpress.XtraLayout.LayoutControlItem itemUp;
        private DevExpress.XtraLayout.LayoutControlItem itemBack;
        private DevExpress.XtraLayout.LayoutControlItem itemLeft;
        private DevExpress.XtraLayout.LayoutControlItem itemDown;
        private DevExpress.XtraLayout.LayoutControlItem itemDel;
        private DevExpress.XtraLayout.LayoutControlItem itemRight;
        private DevExpress.XtraLayout.LayoutControlItem itemEnter;
    }
}
