/*
 * Maps a row to a zone scheme's Id and Nazwa; a prefix is put before the column names, for example
 * "x_" reads x_scs_id.
 */
using System.Data;
using AlraRel.Tools.Common;
using AlraRel.iKSORIS.Common.Database;

namespace AlraRel.iKSORIS.Common.Kontrola
{
	public class SchematStref : BaseObject
	{
		public SchematStref(DataRow row) : this(row, "") { }
		public SchematStref(DataRow row, string prefix)
		{
			Id = DBHelper.GetIntVal(prefix + "scs_id", row);
			Nazwa = DBHelper.GetStringVal(prefix + "scs_nazwa", row);
		}
	}
}
