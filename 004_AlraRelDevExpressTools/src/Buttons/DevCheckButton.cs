/*
 * Turns off the focus rectangle on a DevExpress CheckButton. DevCheckButton supplies
 * MyBaseButtonPainter, which clears the focus flag on the button info each time just before the
 * base painter draws the content.
 */
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraEditors.Drawing;
using DevExpress.XtraEditors.ViewInfo;
using DevExpress.Skins;
using DevExpress.LookAndFeel;

namespace AlraRel.DevExpressTools.Buttons
{
    public class DevCheckButton : CheckButton
    {
        protected override BaseControlPainter CreatePainter()
        {
            return new MyBaseButtonPainter();
        }
    }
    public class MyBaseButtonPainter : BaseButtonPainter
    {
        protected override void DrawContent(ControlGraphicsInfoArgs info)
        {
            (info.ViewInfo as BaseButtonViewInfo).ButtonInfo.DrawFocusRectangle = false;
            base.DrawContent(info);
        }
    }

}   
