/*
 * Names two size modes: by button size or by control size.
 */
namespace AlraRel.DevExpressTools.Forms.ScreenKeyboard
{
    public enum SizeCalculationMode
    {
        ButtonSize,
        ControlSize
    }
}
