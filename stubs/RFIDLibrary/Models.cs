// Stand-in for AlraRel.RFIDLibrary (the RFID reader library, not available): only the card type
// that 005 takes as a parameter (Transponder.GetDataByCardAndUUID casts it to int for the query).
namespace AlraRel.RFIDLibrary.Models
{
    public enum RFID_CARD_TYPE
    {
    }
}
