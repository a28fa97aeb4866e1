/*
 * Plain data holder for an external parking ticket: two strings and two nullable dates, with no
 * logic or validation.
 */
namespace AlraRel.iKSORIS.Common.SystemyParkingowe
{
    using System;
    
    using AlraRel.Tools.Common;

    public class BiletParkingowyZewnetrzny
    {
        public string Numer { get; set; }
		public string KodKreskowy { get; set; }

		public DateTime? DataWjazdu { get; set; }
		public System.DateTime? WyjazdDo { get; set; }

		public BiletParkingowyZewnetrzny()
		{
		}
    }
}
