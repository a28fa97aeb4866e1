/*
 * Holds one row of t_wzorcebiletowsterowniki: the template text Wzorzec that one driver,
 * IdSterownika, uses for one print template, IdWzorca. GetDataZeSterownikami builds these objects
 * from the joined rows and attaches each one to its template by IdWzorca.
 */
using System.Data;
using AlraRel.Tools.Common;

namespace AlraRel.iKSORIS.Common.Wydruki
{
    public class WzorzecWydrukuSterownik
    {
        private int _Id;

        public int Id
        {
            get { return _Id; }
            set { _Id = value; }
        }
        private int _IdWzorca;

        public int IdWzorca
        {
            get { return _IdWzorca; }
            set { _IdWzorca = value; }
        }
        private int _IdSterownika;

        public int IdSterownika
        {
            get { return _IdSterownika; }
            set { _IdSterownika = value; }
        }
        private string _Wzorzec;

        public string Wzorzec
        {
            get { return _Wzorzec; }
            set { _Wzorzec = value; }
        }

        /// <summary>
        /// Only the wbs_ columns are read, so the joined row's wzb_ columns make no difference
        /// here.
        /// </summary>
        public WzorzecWydrukuSterownik(DataRow row)
        {
            Id = DBHelper.GetIntVal("wbs_id", row);
            IdWzorca = DBHelper.GetIntVal("wbs_idwzorca", row);
            IdSterownika = DBHelper.GetIntVal("wbs_idsterownika", row);
            Wzorzec = DBHelper.GetStringVal("wbs_wzorzec", row);
        }

    }
}
