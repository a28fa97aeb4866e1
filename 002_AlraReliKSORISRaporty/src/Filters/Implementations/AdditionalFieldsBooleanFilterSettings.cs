/*
 * Names the kartoteka whose boolean fields are offered and the column storing them.
 */
using AlraRel.iKSORIS.Common;

namespace AlraRel.iKSORIS.Raporty.Filters.Implementations
{
	internal class AdditionalFieldsBooleanFilterSettings : BaseSettings
	{
		public KARTOTEKA_ENUM Kartoteka { get; set; }

		public string FieldName { get; set; }
	}
}
