/*
 * Tracks how many vouchers of one series are being sold, and works out their gross value as
 * quantity times the series' sale price. It raises OnIloscChange on every quantity assignment and
 * OnZablokowanyChange only when the blocked flag actually flips. The static ToDatabaseString turns
 * a list of these into one brace-delimited string of quoted (id,quantity) pairs.
 */
using System;
using System.Collections.Generic;

namespace AlraRel.iKSORIS.Common
{
	public class BonSeriaSprzedaz
	{   
		public delegate void IloscChangeDelegate(BonSeriaSprzedaz bonseria);
		public event IloscChangeDelegate OnIloscChange;

        public delegate void ZablokowanyChangeDelegate(BonSeriaSprzedaz bonseria);
        public event ZablokowanyChangeDelegate OnZablokowanyChange;

        private BonSeria _BonSeria;
        public BonSeria BonSeria
        {
            get { return _BonSeria; }
            set { _BonSeria = value; }
        }

		private int _Ilosc;
		public int Ilosc
		{
			get { return _Ilosc; }
			// Fires OnIloscChange on every assignment, even when the value is unchanged.
			set 
			{ 
				_Ilosc = value;
				if(OnIloscChange != null)
				{
					OnIloscChange(this);
				}
			}
		}

		public decimal Wartosc
		{
			// Requires BonSeria to be set; 3 vouchers at 20.00 give 60.00.
			get { return Ilosc * BonSeria.CenaSprzedazyBrutto; }
		}

        private bool _Zablokowany;
        public bool Zablokowany
        {
            get { return _Zablokowany; }
            set { if (_Zablokowany != value)
            {
                _Zablokowany = value;
                if (OnZablokowanyChange != null)
                {
                    OnZablokowanyChange(this);
                }
            }
            }
        }

		public BonSeriaSprzedaz(BonSeria bonseria)
		{
			_BonSeria = bonseria;
		}

        /// <summary>
        /// Produces "(id,quantity)", for example "(7,3)".
        /// </summary>
        public string ToDatabaseString()
        {
            return "(" + _BonSeria.Id.ToString() + "," + Ilosc.ToString() + ")";
        }

        /// <summary>
        /// A null list gives "null". Items with Ilosc of zero or below are skipped, so an empty or
        /// all-zero list gives "{}", and (7,3) plus (9,1) give {"(7,3)","(9,1)"}.
        /// </summary>
        public static String ToDatabaseString(List<BonSeriaSprzedaz> bonysprzedaz)
        {
            if (bonysprzedaz == null)
            {
                return "null";
            }
            String r = "{";
            foreach (BonSeriaSprzedaz bon in bonysprzedaz)
            {
                if (bon.Ilosc > 0)
                {
                    // A length of 1 means only "{" is present, so no comma goes before the first
                    // entry.
                    if (r.Length != 1)
                    {
                        r = r + ",\"" + bon.ToDatabaseString() + "\"";
                    }
                    else
                    {
                        r = r + "\"" + bon.ToDatabaseString() + "\"";
                    }
                }
            }
            r = r + "}";
            return r;
        }
	}
}
