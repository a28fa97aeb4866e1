/*
 * Settings for Initialize; CodesMode is the command sent and defaults to <S8>.
 */
namespace AlraRel.IKSORIS.Printers.TicketPrinters
{
    public class BocaInitializationSettings
    {
        public string CodesMode { get; set; } = "<S8>";
    }
}
