/*
 * Tracks the current access level id, cached in Aktualna: it takes the workstation's IdDostepnosci
 * when a workstation is set and that id is positive, and falls back to id 1 otherwise.
 */
using AlraRel.Tools.Common;
using AlraRel.iKSORIS.Common.Database;

namespace AlraRel.iKSORIS.Common
{
	public class Dostepnosc
	{
		private static Dostepnosc _Aktualna = null;
		private int _Id;

		public static Dostepnosc Aktualna{
			get {
				if (_Aktualna == null) {
				    if (Stanowisko.IsSet && Stanowisko.Aktualne.IdDostepnosci > 0)
				    {
				        _Aktualna = new Dostepnosc(Stanowisko.Aktualne.IdDostepnosci);
				    }
				    else
				    {
				        _Aktualna = new Dostepnosc(1);
				    }
				}
				return _Aktualna;
			}
			set { _Aktualna = value; }
		}
		public int Id {
			get { return _Id; }
			set { _Id = value; }
		}

		public Dostepnosc(int id)
		{
			Id = id;
		}
	}

}
