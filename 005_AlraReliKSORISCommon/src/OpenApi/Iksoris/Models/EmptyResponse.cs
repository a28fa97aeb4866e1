/*
 * Declares an internal class with no members.
 */
namespace AlraRel.iKSORIS.Common.OpenApi.Iksoris.Models
{
    class EmptyResponse
    {
    }
}
