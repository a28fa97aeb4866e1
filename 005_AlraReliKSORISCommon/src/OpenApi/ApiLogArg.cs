/*
 * Holds a log message, a data text and a level that defaults to LOG.
 */
namespace AlraRel.iKSORIS.Common.OpenApi
{
	public class ApiLogArg
	{
		public string Message { get; set; }
		public string Data { get; set; }
		public LogLevel Level { get; set; } = LogLevel.LOG;
	}
}
