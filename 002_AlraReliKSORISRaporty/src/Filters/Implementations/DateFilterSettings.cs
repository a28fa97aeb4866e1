/*
 * Date filter settings with an optional SQL template using $1.
 */
using AlraRel.iKSORIS.Common.Slowniki;
using System;

namespace AlraRel.iKSORIS.Raporty.Filters.Implementations
{
    public class DateFilterSettings: BaseSettings
    {
        public String SQL { get; set; }
    }
}
