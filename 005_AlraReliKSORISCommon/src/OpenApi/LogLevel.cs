/*
 * Three levels with implicit values: DEBUG 0, LOG 1, ERROR 2.
 */
namespace AlraRel.iKSORIS.Common.OpenApi
{
    public enum LogLevel
    {
        DEBUG,
        LOG,
        ERROR
    }
}
