// Stand-in for the outside RFID reader library (AlraRel.RFIDLibrary, no registry serves it): 005 only names the
// card type enum as a parameter type (Transponder.GetDataByCardAndUUID) and passes it on as an int.
namespace AlraRel.RFIDLibrary.Models
{
    public enum RFID_CARD_TYPE
    {
    }
}
