using System.Collections.Generic;

namespace AlraRel.iKSORIS.Common
{
	/// <summary>
	/// Lista obiektów Kraj
	/// </summary>
	public class KrajCollection : List<Kraj>
	{
		/// <summary>
		/// Sprawdza czy kolekcja zawiera już element o danym id
		/// </summary>
		public bool ContainsId(int id)
		{
			// Linear scan, so each call costs one pass over the list.
			foreach (var el in this)
			{
				if (el.Id == id)
					return true;
			}

			return false;
		}
	}
}
