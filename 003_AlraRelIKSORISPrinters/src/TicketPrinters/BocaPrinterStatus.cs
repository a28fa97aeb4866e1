/*
 * Maps numeric ticket printer status codes to names. BocaPrinterStatus holds two banks of the same
 * statuses, suffixed _1 and _2, while BocaPrinterStatusNormal holds a single unsuffixed set. A raw
 * code cast to either enum only yields a named member when that code is defined in the chosen
 * enum.
 */
namespace AlraRel.IKSORIS.Printers.TicketPrinters
{
    public enum BocaPrinterStatus
    {
        REJECT_BIN_WARNING_1 = 1,
        REJECT_BIN_ERROR_1 = 2,
        PAPER_JAM_PATH1_1 = 3,
        PAPER_JAM_PATH2_1 = 4,
        TEST_BUTTON_TICKET_ACK_1 = 5,
        TICKET_ACK_1 = 6,
        WRONG_FILE_IDENTIFIER_DURING_UPDATE_1 = 7,
        INVALID_CHECKSUM_1 = 8,
        VALID_CHECKSUM_1 = 9,
        OUT_OF_PAPER_PATH1_1 = 10,
        OUT_OF_PAPER_PATH2_1 = 11,
        PAPER_LOADED_PATH1_1 = 12,
        PAPER_LOADED_PATH2_1 = 13,
        ESCROW_JAM_1 = 14,
        LOW_PAPER_1 = 15, // rolka
        OUT_OF_PAPER_1 = 16,
        X_ON_1 = 17,
        POWER_ON_1 = 18,
        X_OFF_1 = 19,
        BAD_FLASH_MEMORY_1 = 20,
        NAK_1 = 21,
        RIBBON_LOW_1 = 22,
        RIBBON_OUT_1 = 23, // tasma
        PAPER_JAM_1 = 24, // zacmienie
        ILLEGAL_DATA_1 = 25,
        POWERUP_PROBLEM_1 = 26,
        /// <summary>
        /// No member here has the value 27, so casting 27 gives an unnamed value;
        /// DOWNLOADING_ERROR_1 is 28.
        /// </summary>
        DOWNLOADING_ERROR_1 = 28,
        CUTTER_JAM_1 = 29,
        STUCK_TICKET_or_CUTJAM_PATH1_1 = 30,
        CUTJAM_PATH2_1 = 31,

        /// <summary>
        /// Each _2 member is its _1 counterpart plus 48, e.g. REJECT_BIN_WARNING_2 is 1 + 48 = 49
        /// and CUTJAM_PATH2_2 is 31 + 48 = 79; 75 is likewise unused.
        /// </summary>
        REJECT_BIN_WARNING_2 = 49,
        REJECT_BIN_ERROR_2 = 50,
        PAPER_JAM_PATH1_2 = 51,
        PAPER_JAM_PATH2_2 = 52,
        TEST_BUTTON_TICKET_ACK_2 = 53,
        TICKET_ACK_2 = 54,
        WRONG_FILE_IDENTIFIER_DURING_UPDATE_2 = 55,
        INVALID_CHECKSUM_2 = 56,
        VALID_CHECKSUM_2 = 57,
        OUT_OF_PAPER_PATH1_2 = 58,
        OUT_OF_PAPER_PATH2_2 = 59,
        PAPER_LOADED_PATH1_2 = 60,
        PAPER_LOADED_PATH2_2 = 61,
        ESCROW_JAM_2 = 62,
        LOW_PAPER_2 = 63, // rolka
        OUT_OF_PAPER_2 = 64,
        X_ON_2 = 65,
        POWER_ON_2 = 66,
        X_OFF_2 = 67,
        BAD_FLASH_MEMORY_2 = 68,
        NAK_2 = 69,
        RIBBON_LOW_2 = 70,
        RIBBON_OUT_2 = 71, // tasma
        PAPER_JAM_2 = 72, // zacmienie
        ILLEGAL_DATA_2 = 73,
        POWERUP_PROBLEM_2 = 74,
        DOWNLOADING_ERROR_2 = 76,
        CUTTER_JAM_2 = 77,
        STUCK_TICKET_or_CUTJAM_PATH1_2 = 78,
        CUTJAM_PATH2_2 = 79

    }

    /// <summary>
    /// Values 1 through 26 equal those of the matching _1 members, so casting those codes between
    /// the two enums keeps the same status name.
    /// </summary>
    public enum BocaPrinterStatusNormal
    {
        REJECT_BIN_WARNING=1,
        REJECT_BIN_ERROR=2,
        PAPER_JAM_PATH1=3,
        PAPER_JAM_PATH2=4,
        TEST_BUTTON_TICKET_ACK=5,
        TICKET_ACK=6,
        WRONG_FILE_IDENTIFIER_DURING_UPDATE=7,
        INVALID_CHECKSUM=8,
        VALID_CHECKSUM=9,
        OUT_OF_PAPER_PATH1=10,
        OUT_OF_PAPER_PATH2=11,
        PAPER_LOADED_PATH1=12,
        PAPER_LOADED_PATH2=13,
        ESCROW_JAM=14,
        LOW_PAPER=15,
        OUT_OF_PAPER=16,
        X_ON=17,
        POWER_ON=18,
        X_OFF=19,
        BAD_FLASH_MEMORY=20,
        NAK=21,
        RIBBON_LOW=22,
        RIBBON_OUT=23,
        PAPER_JAM=24,
        ILLEGAL_DATA=25,
        POWERUP_PROBLEM=26,
        DOWNLOADING_ERROR=27,
        CUTTER_JAM=28,
        STUCK_TICKET_or_CUTJAM_PATH1=29,
        CUTJAM_PATH2=30
    }
}
