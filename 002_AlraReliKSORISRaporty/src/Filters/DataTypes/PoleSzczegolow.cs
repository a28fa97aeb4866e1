/*
 * Groups a field's name and label with SQL fragments for select, group and where clauses.
 */
using System;

namespace AlraRel.iKSORIS.Raporty.Filters.DataTypes
{
    public class PoleSzczegolow
    {
        public String Name { get; set; }
        public String DisplayName { get; set; }
        public String SelectPart { get; set; }
        public String GroupPart { get; set; }
        public String WherePart { get; set; }
    }
}
