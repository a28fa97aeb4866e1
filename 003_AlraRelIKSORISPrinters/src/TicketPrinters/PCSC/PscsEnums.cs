/*
 * Mirrors the PC/SC smart-card API constants as int-backed enums for scope, disconnect action,
 * sharing mode, protocol and card state.
 */
namespace AlraRel.IKSORIS.Printers.TicketPrinters.PCSC
{
    public enum SCOPE : int
    {
        User = 0,
        Terminal = 1,
        System = 2,
    }

    public enum DISCONNECT : int
    {
        Leave = 0,
        Reset = 1,
        Unpower = 2,
        Eject = 3,
    }

    public enum SHARE : int
    {
        Exclusive = 1,
        Shared = 2,
        Direct = 3,
    }

    public enum PROTOCOL : int
    {
        Undefined = 0x00000000,
        T0 = 0x00000001,
        T1 = 0x00000002,
        Raw = 0x00010000,
        /// <summary>
        /// 0x80000000 exceeds int.MaxValue, so unchecked wraps it to int.MinValue instead of
        /// failing to compile.
        /// </summary>
        Default = unchecked((int)(0x80000000)),
        T0orT1 = (T0 | T1),
    }

    /// <summary>
    /// These are bit flags; one reader state can combine several, e.g. PRESENT | INUSE = 0x120.
    /// </summary>
    internal enum CARD_STATE : int
    {
        UNAWARE = 0x00000000,
        IGNORE = 0x00000001,
        CHANGED = 0x00000002,
        UNKNOWN = 0x00000004,
        UNAVAILABLE = 0x00000008,
        EMPTY = 0x00000010,
        PRESENT = 0x00000020,
        ATRMATCH = 0x00000040,
        EXCLUSIVE = 0x00000080,
        INUSE = 0x00000100,
        MUTE = 0x00000200,
        UNPOWERED = 0x00000400,
    }
}
