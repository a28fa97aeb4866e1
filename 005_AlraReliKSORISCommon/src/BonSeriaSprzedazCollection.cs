/*
 * Holds one sale entry per voucher series and reacts whenever a quantity changes. It first raises
 * OnTypyDokumentowChanged with the document types shared by every series that has a positive
 * quantity. Then it refreshes each entry's Zablokowany flag against that shared set, and last it
 * raises OnWartoscBonowChanged with the new total value. Only collections built by
 * GetFromBonSeriaCollection subscribe to the entries' quantity events.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AlraRel.iKSORIS.Common;
using AlraRel.Tools.Common;

namespace AlraRel.iKSORIS.Common
{
    public class BonSeriaSprzedazCollection : List<BonSeriaSprzedaz>
    {
		public delegate void TypyDokumentowChangedDelegate(int[] typy);
		public delegate void WartoscBonowChengedDelegate(decimal wartosc);

		public event TypyDokumentowChangedDelegate OnTypyDokumentowChanged;
		public event WartoscBonowChengedDelegate OnWartoscBonowChanged;

		/// <summary>
		/// Wires each new entry's OnIloscChange to this collection's handler; entries added later
		/// through Add are not wired.
		/// </summary>
		public static BonSeriaSprzedazCollection GetFromBonSeriaCollection(BonSeriaCollection bsc)
		{
			BonSeriaSprzedazCollection bssc = new BonSeriaSprzedazCollection();
			foreach (BonSeria bon in bsc)
			{
				BonSeriaSprzedaz bs = new BonSeriaSprzedaz(bon);
				bs.OnIloscChange +=new BonSeriaSprzedaz.IloscChangeDelegate(bssc.item_OnIloscChange);
				bssc.Add(bs);
			}
			return bssc;
		}
		
		/// <summary>
		/// The order matters: blocked flags are refreshed from the same type intersection that was
		/// just announced, and the value event fires last.
		/// </summary>
		public void item_OnIloscChange(BonSeriaSprzedaz bonseria)
        {
           if (OnTypyDokumentowChanged != null)
            {
                OnTypyDokumentowChanged(GetTypyDokumentow());
            }
            RefreshZablokowane();
           if (OnWartoscBonowChanged != null)
           {
               OnWartoscBonowChanged(GetWartosc());
           }
        }

		public decimal GetWartosc()
		{
			decimal wartosc = 0;
			foreach(BonSeriaSprzedaz bons in this)
			{
				wartosc += bons.Wartosc;
			}
			return wartosc;
		}

		public int GetIlosc()
		{
			int ilosc = 0;
			foreach (BonSeriaSprzedaz bons in this)
			{
				ilosc += bons.Ilosc;
			}
			return ilosc;
		}

        /// <summary>
        /// With a non-empty intersection, an entry is blocked unless one of its types is in it: for
        /// intersection {1,3}, a series with {2,3} stays unblocked and one with {2} is blocked. An
        /// empty intersection unblocks every entry.
        /// </summary>
        private void RefreshZablokowane()
        {
            Boolean zablokowany= true;
            List<int> typydokumentow = new List<int>(GetTypyDokumentow());
            foreach (BonSeriaSprzedaz bonsp in this)
            {
                List<int> typy= new List<int>(bonsp.BonSeria.TypyDokumentowSprzedazy);
                if (typydokumentow.Count > 0)
                {
                    foreach (int typdokumentu in typy)
                    {
                        if (typydokumentow.Contains(typdokumentu))
                        {
                            zablokowany = false;
                        }
                    }
                }
                else
                {
                    zablokowany = false;
                }
                bonsp.Zablokowany = zablokowany;
                // Resets the flag so each entry is judged on its own types.
                zablokowany = true;
            }
        }

     /// <summary>
     /// Intersects TypyDokumentowSprzedazy across entries with Ilosc above zero, keeping the first
     /// such series' order; {1,2,3} and {2,3,4} give {2,3}. With no positive quantities, the result
     /// is an empty array.
     /// </summary>
     public int[] GetTypyDokumentow()
		{
            List<int> result = null;
			foreach (BonSeriaSprzedaz bons in this)
			{
				if(bons.Ilosc > 0)
				{
					if (result == null)
					{
                        result = new List<int>(bons.BonSeria.TypyDokumentowSprzedazy);
					}
					else
					{
                        List<int> list2 = new List<int>(bons.BonSeria.TypyDokumentowSprzedazy);
						// Walks backwards so RemoveAt does not shift unvisited items and skip one.
						for (int i = result.Count - 1; i >= 0; i--)
						{
							if (!list2.Contains(result[i]))
							{
								result.RemoveAt(i);
							}
						}
					}
				}
			}
            if (result == null)
            {
                result = new List<int>();
            }
			return result.ToArray();
		}
    }
}
