/*
 * Two document printer kinds, numbered from 1, so zero matches no member.
 */
namespace AlraRel.iKSORIS.Common.Wydruki
{
    public enum DOCUMENT_PRINTER_TYPE 
    {
        XTRA_REPORT_WINDOWS = 1,
        LINE_PRINTER = 2,
    }
}
