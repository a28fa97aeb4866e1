/*
 * The statement kinds that DBQueryBuilder.GetQuery chooses between when it lays out the final SQL
 * text.
 */
namespace AlraRel.Tools.Common
{
    public enum DBQUERY_TYPE
    {
        SELECT,
        INSERT,
        UPDATE,
        DELETE,
        USER_DEFINED
    }
}
