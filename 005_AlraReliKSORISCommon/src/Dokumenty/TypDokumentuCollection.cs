/*
 * A list of TypDokumentu that can be filled from a sequence when built.
 */
namespace AlraRel.iKSORIS.Common.Dokumenty
{
	public class TypDokumentuCollection : System.Collections.Generic.List<TypDokumentu>
	{
		public TypDokumentuCollection()
		{
		}

		/// <summary>
		/// A null sequence makes AddRange throw ArgumentNullException.
		/// </summary>
		public TypDokumentuCollection(System.Collections.Generic.IEnumerable<TypDokumentu> items) => base.AddRange(items);
	}
}
