namespace AlraRel.Tools.Common
{
    /// <summary>
    /// Typ złożony bazy danych: pola wiersza jako gotowe literały SQL, w kolejności pól typu
    /// (DBHelper.ParseUserTypeArrayToDB składa z nich row(...)).
    /// </summary>
    public interface IUserType
    {
        string[] ToDBRowArray();
    }
}
