/*
 * Response body of the CBDK lock check; ApiClient returns its hasLock.
 */
namespace AlraRel.iKSORIS.Common.OpenApi.Iksoris.Models
{
    public class ModelCBDK
    {
        public bool hasLock { get; set; }
    }
}
