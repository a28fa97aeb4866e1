/*
 * Lists the code pages a user can pick for printing and maps a picked id to a .NET Encoding. The
 * static list is built lazily with three entries with ids 0 to 2. Each entry becomes a combo box
 * item built from its Nazwa and Id, so the id stored for a choice is the one GetEncoding takes.
 */
using System.Collections.Generic;
using System.Text;
using AlraRel.Tools.Forms;

namespace AlraRel.IKSORIS.Printers
{
    public class StronaKodowa : IComboBoxItemFactory
    {

        private static List<StronaKodowa> _StronyKodowe;
        /// <summary>
        /// Lista dostepnych stron kodowej gdzie key = id strony kodowej, value = jej nazwa/opis
        /// </summary>
        public static List<StronaKodowa> StronyKodowe
        {
            get
            {
                // A null list, at first use or after the setter was given null, is rebuilt with
                // the three default entries; a list set from outside is returned as it is.
                if (_StronyKodowe == null)
                {
                    _StronyKodowe = new List<StronaKodowa>();
                    _StronyKodowe.Add(new StronaKodowa(0, "Windows 1250"));
                    _StronyKodowe.Add(new StronaKodowa(1, "ISO-8859-2"));
                    _StronyKodowe.Add(new StronaKodowa(2, "Mazowia"));
                }
                return _StronyKodowe;
            }
            set
            {
                _StronyKodowe = value;
            }
        }

        private int _Id;
        /// <summary>
        /// Unikalny identyfikator strony kodowej
        /// </summary>
        public int Id
        {
            get
            {
                return _Id;
            }
            set
            {
                _Id = value;
            }
        }
        private string _Nazwa;
        /// <summary>
        /// Czytelna wartoœæ przydatna dla zwi¹zku w oknie systemowym
        /// </summary>
        public string Nazwa
        {
            get
            {
                return _Nazwa;
            }
            set
            {
                _Nazwa = value;
            }
        }

        public StronaKodowa()
        {
           
        }

        public StronaKodowa(int id, string nazwa)
        {
            this.Id = id;
            this.Nazwa = nazwa;
        }

        public static Encoding GetEncoding(int id)
        {
            // Mazovia is the starting value, so id 2 and every id other than 0 or 1 both give the
            // Mazovia encoding.
            Encoding encoding = MazoviaEncoding.Mazovia;
            switch (id)
            {
                case 0:
                    encoding = Encoding.GetEncoding("Windows-1250");
                    break;
                case 1:
                    encoding = Encoding.GetEncoding("iso-8859-2");
                    break;
                case 2:
                    encoding = MazoviaEncoding.Mazovia;
                    break;
            }
            return encoding;
        }

        public ComboBoxItem GetComboBoxItem()
        {
            // Pairs Nazwa with Id so a selected item carries the id that GetEncoding accepts.
            return new ComboBoxItem(Nazwa, Id);
        }
    }
}
