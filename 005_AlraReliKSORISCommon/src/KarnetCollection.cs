using System.ComponentModel;
using System.Collections.Generic;

namespace AlraRel.iKSORIS.Common
{
	/// <summary>
	/// Lista obiektów Karnet
	/// </summary>
	public class KarnetCollection : BindingList<Karnet>
	{
		/// <summary>
		/// Dodaje wiele obiektów do kolekcji w sposób zoptymalizowany
		/// </summary>
		public void AddRange(IEnumerable<Karnet> enumerable)
		{
			// Suppresses one ListChanged per item; the single reset below tells bound controls to
			// reload the whole list.
			RaiseListChangedEvents = false;
			foreach (var item in enumerable)
			{
				base.Add(item);
			}
			RaiseListChangedEvents = true;
			// Needed because events were off during the adds; without it bound views miss the new
			// items.
			ResetBindings();
		}
	}
}
