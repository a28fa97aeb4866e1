/*
 * Reads typed values out of DataRow columns with fixed fallbacks, and turns .NET values into SQL
 * literal text in PostgreSQL syntax (E'' strings, ::integer[] casts, hex bytea) for building
 * statements by concatenation. Readers check that the column exists and the cell is not DBNull,
 * and most also require an exact runtime type, returning a default otherwise. Writers take an
 * object plus a zeroValue that is returned for null, wrong-typed, zero, empty or DateTime.MinValue
 * input; the one-argument overloads mostly pass NULL. The GZIP pair is symmetric:
 * ParseStringGZIPToDB compresses then quotes, and GetStringGZIPVal reads the string then
 * decompresses it.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using AlraRel.Tools.Compression;

namespace AlraRel.Tools.Common {
	public class DBHelper {
		/// <summary>
		/// Type objects resolved once by name. Readers compare the cell's exact runtime type
		/// against them, with no widening: an Int64 cell read through GetIntVal gives 0, and a
		/// Single cell read through GetFloatVal gives 0.
		/// </summary>
		private static Type TYPE_INT32 = Type.GetType("System.Int32");
		private static Type TYPE_INT16 = Type.GetType("System.Int16");
		private static Type TYPE_INT64 = Type.GetType("System.Int64");
		private static Type TYPE_BOOL = Type.GetType("System.Boolean");
		private static Type TYPE_DECIMAL = Type.GetType("System.Decimal");
		private static Type TYPE_DOUBLE = Type.GetType("System.Double");
		private static Type TYPE_DATETIME = Type.GetType("System.DateTime");
		private static Type TYPE_INT32ARRAY = Type.GetType("System.Int32[]");
		private static Type TYPE_BYTEARRAY = Type.GetType("System.Byte[]");
        private static Type TYPE_CHAR = Type.GetType("System.Char");
        private static Type TYPE_STRINGARRAY = Type.GetType("System.String[]");

		/// <summary>
		/// Two single quotes. QuoteLiteral swaps each apostrophe for this, which is how SQL escapes
		/// a quote inside a literal.
		/// </summary>
		public const string EMPTY_STRING = "''";
		/// <summary>
		/// Unquoted SQL keyword text. It is the default zeroValue for most writers, so missing
		/// input becomes a SQL NULL in the statement.
		/// </summary>
		public const string NULL = "null";
        
        #region public static bool ConstainsColumn(string name, DataRow row)
        /// <summary>
        /// Checks only the table schema, so it is true even when this row's cell is DBNull.
        /// </summary>
        public static bool ConstainsColumn(string name, DataRow row) {			
			return row.Table.Columns.Contains(name);
		}
        #endregion
        #region public static string GetStringVal(string name, DataRow row)
        /// <summary>
        /// Returns "" both for a missing column and for DBNull, so callers can't tell the two
        /// apart.
        /// </summary>
        public static string GetStringVal(string name, DataRow row)
		{			
			if (row.Table.Columns[name] != null) {
                if (row.IsNull(name))
                {
					return "";
                }
                else
                {
					// The as-cast does no conversion: a non-string cell such as an int yields
					// null, not its text.
					return row[name] as string;
                }
			} else {
				return "";
			}
		}
        #endregion 

		#region public static Guid GetGuidVal(string name, DataRow row)
		public static Guid GetGuidVal(string name, DataRow row)
		{			
			DataColumn column = row.Table.Columns[name];
			// Unlike the other readers, this tests the column's declared DataType rather than the
			// cell's runtime type.
			if (column != null && column.DataType == Type.GetType("System.Guid") && !row.IsNull(name))
			{				
				return (Guid) row[name];
			} 
			else 
			{
				return Guid.Empty;
			}
		}
		#endregion 

		#region public static string GetStringGZIPVal(string name, DataRow row)
		/// <summary>
		/// A missing, DBNull or empty cell returns "" without calling the decompressor. Any other
		/// text must be in the form ParseStringGZIPToDB stores.
		/// </summary>
		public static string GetStringGZIPVal(string name, DataRow row) {
			string val = GetStringVal(name, row);
			if (val.Length == 0) {
				return "";
			}
			return GZIPCompression.DecompressString(val);
		}
		#endregion 

        #region public static string[] GetStringArrayVal(string name, DataRow row)
        public static string[] GetStringArrayVal(string name, DataRow row) {
            if (row.Table.Columns[name] != null) {                
                // A cell holding a List<string> or any other type gives an empty array, not a
                // conversion.
                if (row.IsNull(name) || row[name].GetType() != TYPE_STRINGARRAY) {
                    return new string[0];
                }
                return (string[])row[name];
            }
            return new string[0];
        }
        #endregion

		#region public static bool GetBoolVal(string name, DataRow row)
		public static bool GetBoolVal(string name, DataRow row) {			
			if (row.Table.Columns[name] != null) {				
				if (row.IsNull(name) || row[name].GetType() != TYPE_BOOL) {
					return false;
				}
				return (bool) row[name];
			} 
			return false;
		}
		#endregion

		#region public static decimal GetDecimalVal(string name, DataRow row)
		public static decimal GetDecimalVal(string name, DataRow row) {			
			if (row.Table.Columns[name] != null) {				
				if (row.IsNull(name) || row[name].GetType() != TYPE_DECIMAL) {
					return decimal.Zero;
				}
				return (decimal) row[name];
			} 
			return decimal.Zero;
		}
		#endregion
	    #region public static decimal? GetDecimalNullableVal(string name, DataRow row)
	    /// <summary>
	    /// A DBNull or non-decimal cell gives null here, whereas GetDecimalVal gives decimal.Zero
	    /// for the same cell.
	    /// </summary>
	    public static decimal? GetDecimalNullableVal(string name, DataRow row) {			
			if (row.Table.Columns[name] != null) {				
				if (row.IsNull(name) || row[name].GetType() != TYPE_DECIMAL) {
                    return null;
				}
				return (decimal) row[name];
			}	
		    return new decimal();
		} 
		#endregion 	

		#region public static float GetFloatVal(string name, DataRow row)
		public static float GetFloatVal(string name, DataRow row) {			
			if (row.Table.Columns[name] != null) {				
				// Only double cells are accepted; the value is unboxed as double and then narrowed
				// to float, so precision beyond float is lost.
				if (row.IsNull(name) || row[name].GetType() != TYPE_DOUBLE) {
					return (float)0.0;
				}
				return (float)(double) row[name];
			} 
			return (float)0.0;
		}
		#endregion
        
		#region public static int GetIntVal(string name, DataRow row)
		public static int GetIntVal(string name, DataRow row) {			
			if (row.Table.Columns[name] != null) {				
				if (row.IsNull(name) || row[name].GetType() != TYPE_INT32) {
					return 0;
				}
				return (int) row[name];
			} 
			return 0;
		}
		#endregion 

        #region public static int? GetIntNullableVal(string name, DataRow row)
        /// <summary>
        /// Returns null for a missing column, DBNull, or a cell that is not exactly Int32.
        /// </summary>
        public static int? GetIntNullableVal(string name, DataRow row) {			
			if (row.Table.Columns[name] != null) {				
				if (row.IsNull(name) || row[name].GetType() != TYPE_INT32) {
				    return null;
			    }
			    return (int)row[name];
			}
			return null;
        }
        #endregion

		#region public static short GetInt16Val(string name, DataRow row)
		public static short GetInt16Val(string name, DataRow row) {			
			if (row.Table.Columns[name] != null) {				
				if (row.IsNull(name) || row[name].GetType() != TYPE_INT16) {
					return 0;
				}
				return (short) row[name];
			} 
			return 0;
		}
		#endregion 		

		#region public static long GetInt64Val(string name, DataRow row)
		public static long GetInt64Val(string name, DataRow row) {			
			if (row.Table.Columns[name] != null) {				
				if (row.IsNull(name) || row[name].GetType() != TYPE_INT64) {
					return 0;
				}
				return (long) row[name];
			}	
			return 0;
		}
		#endregion 

		#region public static DateTime GetDateTimeVal(string name, DataRow row)
		/// <summary>
		/// DateTime.MinValue is the "no value" marker, and the date writers turn that same value
		/// back into zeroValue.
		/// </summary>
		public static DateTime GetDateTimeVal(string name, DataRow row) {			
			if (row.Table.Columns[name] != null) {				
				if (row.IsNull(name) || row[name].GetType() != TYPE_DATETIME) {
					return DateTime.MinValue;
				}
				return (DateTime) row[name];
			} 
			return DateTime.MinValue;
		}
		#endregion 
        
        #region public static DateTime? GetDateTimeNullableVal(string name, DataRow row)
        public static DateTime? GetDateTimeNullableVal(string name, DataRow row) {			
			if (row.Table.Columns[name] != null) {				
				if (row.IsNull(name) || row[name].GetType() != TYPE_DATETIME) {
                    return null;
				}
				return (DateTime) row[name];
			}
            return null;
		} 
		#endregion

		#region  public static int[] GetIntArrayVal(string name, DataRow row)
		public static int[] GetIntArrayVal(string name, DataRow row) {			
			if (row.Table.Columns[name] != null) {				
				if (row.IsNull(name) || row[name].GetType() != TYPE_INT32ARRAY) {
					return new int[0];
				}
				return (int[]) row[name];
			} 
			return new int[0];
		}
		#endregion 
        #region public static byte[] GetByteArrayVal(string name, DataRow row) 
        public static byte[] GetByteArrayVal(string name, DataRow row) {			
			if (row.Table.Columns[name] != null) {				
				if (row.IsNull(name) || row[name].GetType() != TYPE_BYTEARRAY) {
					return new byte[0];
				}
				return (byte[]) row[name];
			}             
            return new byte[0];
		}

		#endregion 
        #region public static char GetCharVal(string name, DataRow row)
        public static char GetCharVal(string name, DataRow row)
        {
            if (row.Table.Columns[name] != null)
            {
                if (row.IsNull(name) || row[name].GetType() != TYPE_CHAR)
                {
                    // char.Parse(" ") yields a space, which is the fallback character.
                    return char.Parse(" ");
                }
                return (char)row[name];
            }
            return char.Parse(" ");
        }
        #endregion 

		#region public static List<string> GetStringTextField(string prefix, int count, DataRow row)
		/// <summary>
		/// Reads the numbered columns prefix1 through prefixcount. For prefix "txt" and count 3 it
		/// reads txt1, txt2 and txt3; any missing or DBNull column adds "", so the list always has
		/// count entries, and count 0 or less gives an empty list.
		/// </summary>
		public static List<string> GetStringTextField(string prefix, int count, DataRow row) {			
            List<string> list = new List<string>();		    
			// is DB imamas nuo 1-os
			for (int i = 1; i <= count; i++) {
			    list.Add(GetStringVal(prefix + i, row));
			}
			return list;
		}
		#endregion 

		#region public static string ParseIntToDB(object value, string zeroValue)
		public static string ParseIntToDB(object value, string zeroValue) {
			if (value == null) {
				return zeroValue;
			}
			if (!(value is int)) {
				return zeroValue;
			}
			// Zero is written as zeroValue, so with the default a stored 0 becomes NULL and can't
			// be told apart from a missing value.
			if (((int)value) == 0) {
				return zeroValue;
			}
			return ((int)value).ToString();
		}
		#endregion 

		#region public static string ParseIntToDB(object value)
		public static string ParseIntToDB(object value) {
			return ParseIntToDB(value, NULL);
		}
		#endregion 
		#region public static string ParseIdToDB(object value)
		/// <summary>
		/// Same as ParseIntToDB(value): an id of 0 becomes NULL.
		/// </summary>
		public static string ParseIdToDB(object value) {
			return ParseIntToDB(value, NULL);
		}
		#endregion 

		#region public static string ParseInt64ToDB(object value, string zeroValue)
		public static string ParseInt64ToDB(object value, string zeroValue) {
			if (value == null) {
				return zeroValue;
			}
			// Boxed int and long are both accepted, and Convert.ToInt64 widens them. Other integer
			// types such as short fall to zeroValue.
			if (!(value is long) && !(value is int)) {
				return zeroValue;
			}
			if (Convert.ToInt64(value) == 0) {
				return zeroValue;
			}
			return Convert.ToInt64(value).ToString();
		}
		#endregion 

		#region public static string ParseInt64ToDB(object value)
		public static string ParseInt64ToDB(object value) {
			return ParseInt64ToDB(value, NULL);
		}
		#endregion 

		#region public static string ParseIntArrayToDB(object value, string zeroValue)
		public static string ParseIntArrayToDB(object value, string zeroValue) {
			if (value == null) {
				return zeroValue;
			}
			// Elements go into the literal as bare numbers. For {1, 2} the result is
			// ARRAY[1,2]::integer[], and an empty array gives ARRAY[]::integer[], not zeroValue.
			if (value is int[]) {
				List<string> list = new List<string>();
                foreach (int x in (int[]) value) {
                    list.Add(x.ToString());
                }
                return "ARRAY[" + String.Join(",", list.ToArray()) + "]::integer[]";
            }
		    // A List<int> gets the same rendering as int[]; any other collection type falls
		    // through to zeroValue.
		    if (value is List<int>) {
				List<string> list = new List<string>();
                foreach (int x in (value as List<int>)) {
                    list.Add(x.ToString());
                }
                return "ARRAY[" + String.Join(",", list.ToArray()) + "]::integer[]";
                
            }
            return zeroValue;
		}
		#endregion 

		public static string ParseIntArrayToDB(object value) {
			return ParseIntArrayToDB(value, NULL);
		}

		#region public static string ParseDecimalToDB(object value, string zeroValue)
		public static string ParseDecimalToDB(object value, string zeroValue) {
			if (value == null) {
				return zeroValue;
			}
			if (!(value is decimal)) {
				return zeroValue;
			}
			if (((decimal) value) == decimal.Zero) {
				return zeroValue;
			}
			// Invariant culture keeps '.' as the decimal separator whatever the thread culture.
			// "0.00" always gives two decimals, so 12.5m becomes 12.50 and any further digits are
			// rounded away.
			return ((decimal) value).ToString("0.00", CultureInfo.InvariantCulture);
		}
		#endregion 

		#region public static string ParseDecimalToDB(object value)
		public static string ParseDecimalToDB(object value) {
			// Unlike the other one-argument overloads, this one defaults to the text 0, so null
			// and zero decimals are written as 0, not NULL.
			return ParseDecimalToDB(value, "0");            
		}
		#endregion
        #region public static string ParseByteArrayToDB(object value, string zeroValue)
        public static string ParseByteArrayToDB(object value, string zeroValue) {
            if (value == null)
            {
				return zeroValue;
			}
			if (!(value is byte[])) {
				return zeroValue;
            }            

            // BitConverter gives "0A-FF"; stripping the dashes leaves "0AFF", which
            // decode(...,'hex') turns back into bytes.
            string str = BitConverter.ToString((byte[])value).Replace("-", string.Empty);

            // An empty array is not treated as zero and renders as decode(E'','hex')::bytea.
            return "decode(E'" + str + "','hex')::bytea";                                                                
        }
		#endregion 

		#region public static string ParseByteArrayToDB(object value)
		public static string ParseByteArrayToDB(object value) {
			return ParseByteArrayToDB(value, NULL);
		}
		#endregion 

		#region public static string ParseDateToDB(object value, string zeroValue)
		public static string ParseDateToDB(object value, string zeroValue) {
			if (value == null) {
				return zeroValue;
			}
			if (value is DateTime) {				
                if (((DateTime)value) == DateTime.MinValue) {
					return zeroValue;
				}
				// Only the date part is kept, as date('yyyy-MM-dd'); the time of day is dropped.
				return "date('" + ((DateTime)value).ToString("yyyy-MM-dd") + "')";
			}
            if (value is DateTime?) {				
                if ((!((DateTime?)value).HasValue) || (((DateTime?)value).Value == DateTime.MinValue)) {
					return zeroValue;
				}
                return "date('" + ((DateTime?)value).Value.ToString("yyyy-MM-dd") + "')";
                
			}
			return zeroValue;
		}
		#endregion 
        #region public static string ParseDateToDB(object value)
        public static string ParseDateToDB(object value)
        {
			return ParseDateToDB(value, NULL);
		}
		#endregion 

		#region public static string ParseDateTimeToDB(object value, string zeroValue)
		public static string ParseDateTimeToDB(object value, string zeroValue) {
			if (value == null) {
				return zeroValue;
			}
			if (value is DateTime) {				
                if (((DateTime)value) == DateTime.MinValue) {
					return zeroValue;
				}
				// Written as a quoted 'yyyy-MM-dd HH:mm' string with no cast, so seconds and
				// fractions are dropped.
				return "'" + ((DateTime)value).ToString("yyyy-MM-dd HH:mm") + "'";
			}
            if (value is DateTime?)
            {
                if ((!((DateTime?)value).HasValue) || (((DateTime?)value).Value == DateTime.MinValue))
                {
                    return zeroValue;
                }
                return "'" + ((DateTime?)value).Value.ToString("yyyy-MM-dd HH:mm") + "'";                
            }
			return zeroValue;
		}
		#endregion 

		#region public static string ParseDateTimeToDB(object value)
		public static string ParseDateTimeToDB(object value) {
			return ParseDateTimeToDB(value, NULL);
		}
		#endregion 

		#region public static string ParseTimeToDB(object value, string zeroValue)
		public static string ParseTimeToDB(object value, string zeroValue) {
			if (value == null) {
				return zeroValue;
			}
			if (!(value is DateTime)) {
				return zeroValue;
			}
			if (((DateTime) value) == DateTime.MinValue) {
				return zeroValue;
			}
			// Keeps only hours and minutes, as a time 'HH:mm' literal followed by a space. The
			// date part is ignored, but a MinValue input still returns zeroValue.
			return "time '" + ((DateTime)value).ToString("HH:mm") + "' ";
		}
		#endregion 

		#region public static string ParseTimeToDB(object value)
		public static string ParseTimeToDB(object value) {
			return ParseTimeToDB(value, NULL);
		}
		#endregion 

		#region public static string ParseStringToDB(object value, string zeroValue)
		public static string ParseStringToDB(object value, string zeroValue) {
			if (value == null) {
				return zeroValue;
			}
			if (!(value is string)) {
				return zeroValue;
			}
			// An empty string counts as no value and becomes zeroValue (NULL by default), not ''.
			if (((string) value) == "") {
				return zeroValue;
			}
			return QuoteLiteral((string)value);
		}
		#endregion

		/// <summary>
		/// Backslashes are doubled because the E prefix makes backslash an escape character, and
		/// apostrophes are doubled. For the text It's a\b the result is E'It''s a\\b'.
		/// </summary>
		private static string QuoteLiteral(string text) {
			return "E'" + text.Replace("\\", "\\\\").Replace("'", EMPTY_STRING) + "'";
		}

		#region public static string ParseStringGZIPToDB(object value, string zeroValue)
		public static string ParseStringGZIPToDB(object value, string zeroValue) {
			if (value == null) {
				return zeroValue;
			}
			if (!(value is string)) {
				return zeroValue;
			}
			if (((string)value) == "") {
				return zeroValue;
			}
			// The compressed text goes through the same quoting as plain strings before being
			// embedded.
			string compressed = GZIPCompression.CompressString((string)value);
			return QuoteLiteral(compressed);
		}
		#endregion

        #region public static string ParseUserTypeArrayToDB(IEnumerable<IUserType> list, string typeName)
        /// <summary>
        /// A null list gives NULL, but an empty list gives array[]::typeName. Each item becomes
        /// row(v1,v2,...) from its ToDBRowArray values, joined as returned with no quoting, so
        /// those values must already be SQL literals.
        /// </summary>
        public static string ParseUserTypeArrayToDB(IEnumerable<IUserType> list, string typeName) {
            if (list == null) {
                return DBHelper.NULL;
            }
            List<string> sl = new List<string>();
            foreach (var item in list) {
                sl.Add("row("+String.Join(",", item.ToDBRowArray()) + ")");
            }
            return String.Format("array[{0}]::{1}", String.Join(",", sl.ToArray()), typeName);
        }
		#endregion

        #region public static string ParseUserTypeArrayToDB(IUserType[] array, string typeName)
        /// <summary>
        /// Array overload with the same rendering as the IEnumerable one; for example two items
        /// give array[row(...),row(...)]::typeName.
        /// </summary>
        public static string ParseUserTypeArrayToDB(IUserType[] array, string typeName) {
            if (array == null) {
                return DBHelper.NULL;
            }
            List<string> sl = new List<string>();
            foreach (var item in array) {
                sl.Add("row(" + String.Join(",", item.ToDBRowArray()) + ")");
            }
            return String.Format("array[{0}]::{1}", String.Join(",", sl.ToArray()), typeName);

        }
        #endregion 
        #region public static string ParseStringToDB(object value)
        public static string ParseStringToDB(object value)
        {
			return ParseStringToDB(value, NULL);
		}
		#endregion 

		#region public static string ParseStringGZIPToDB(object value)
		public static string ParseStringGZIPToDB(object value) {
			return ParseStringGZIPToDB(value, NULL);
		}
		#endregion 

		#region public static string ParseStringArrayToDB(object value, string zeroValue)
		public static string ParseStringArrayToDB(object value, string zeroValue) {
			if (value == null) {
				return zeroValue;
			}
			if (!(value is string[]) && !(value is List<string>)) {
				return zeroValue;
			}
			List<string> list = new List<string>();
			if (value is string[]) {
				foreach (string s in (string[])value) {
					// Each element goes through ParseStringToDB, so null or "" elements become
					// NULL inside the array: {"a", ""} gives ARRAY[E'a',NULL]::varchar[].
					list.Add(ParseStringToDB(s));
				}
			} else {
				foreach(string s in (List<string>)value) {
					list.Add(ParseStringToDB(s));
				}
			}
			return "ARRAY[" + String.Join(",", list.ToArray()) + "]::varchar[]";
		}
		#endregion 

		public static string ParseStringArrayToDB(object value) {
			return ParseStringArrayToDB(value, NULL);
		}

        #region public static string ParseStringToSearch(object value)
        public static string ParseStringToSearch(object value) {
            // Splits on spaces, dropping empty pieces, so "red  car" gives
            // ARRAY[E'red',E'car']::varchar[]. Blank input gives an empty string[], which renders
            // as ARRAY[]::varchar[].
            return ParseStringArrayToDB(value.ToString().Split(new string[] {" "},StringSplitOptions.RemoveEmptyEntries), "ARRAY[]::TEXT[]");
        }
		#endregion

        #region public static string ParseBoolToDB(object value, string zeroValue)
        public static string ParseBoolToDB(object value, string zeroValue) {
            if (value == null) {
                return zeroValue;
            }
            if (!(value is bool)) {
                return zeroValue;
            }            
            // bool.ToString gives True or False. Unlike the numeric writers, false is written out
            // and not replaced by zeroValue.
            return ((bool)value).ToString();
        }
		#endregion 
	    
        #region public static string ParseBoolToDB(object value)
        public static string ParseBoolToDB(object value)
        {
			return ParseBoolToDB(value, NULL);
		}
		#endregion 
	}
}
