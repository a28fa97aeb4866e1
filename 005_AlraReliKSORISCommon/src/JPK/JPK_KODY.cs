/*
 * Three codes, RO, FP and WEW, numbered 1 to 3.
 */
namespace AlraRel.iKSORIS.Common.JPK
{
    public enum JPK_KODY
    {
        RO = 1,

        FP = 2,

        WEW = 3
    }
}
