/*
 * Describes a ticket printer driver stored in t_sterownikidrukarek and loads these drivers from
 * the database. GetData builds a query that takes an optional Systemowe filter, runs it and turns
 * each row into a driver through the row constructor. The static Sterowniki property loads every
 * driver once, on its first read, and all callers then share that collection. Setting
 * KonfiguracjaString parses the XML into Konfiguracja, and DrukujJakoOsobneZadania reads its flag
 * from there. GetComboBoxItem turns a driver into a name and Id pair for combo boxes.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Xml;
using AlraRel.iKSORIS.Common.Database;
using AlraRel.IKSORIS.Printers;
using AlraRel.Tools.Common;
using AlraRel.Tools.Forms;

namespace AlraRel.iKSORIS.Common.Wydruki
{
    public class SterownikDrukarki : ITicketPrinterDriver, IComboBoxItemFactory
    {
        /// <summary>
        /// These are the number of std_string and std_text columns the constructor reads, and also
        /// the initial capacities of the two field lists.
        /// </summary>
        public static int STRING_FIELD_COUNT = 3;
        public static int TEXT_FIELD_COUNT = 2;

        private int _Id;
        private string _Nazwa;
        private int _Typ;
        private string _InstrukcjaKonfiguracji;
        private List<string> _StringFields = new List<string>(STRING_FIELD_COUNT);
        private List<string> _TextFields = new List<string>(TEXT_FIELD_COUNT);

        private string _KonfiguracjaString;
        private XmlDocument _Konfiguracja;
        private bool _Systemowy;

        /// <summary>
        /// This public backing field can be read directly, which skips the lazy load and may return
        /// null.
        /// </summary>
        public static SterownikDrukarkiCollection _Sterowniki;
        public static SterownikDrukarkiCollection Sterowniki
        {
            get
            {
                // The first read loads every driver with an empty filter. Later reads return the
                // same cached collection. Assigning null through the setter makes the next read
                // load it again.
                if (_Sterowniki == null)
                {
                    _Sterowniki = GetData(new DBFilterData());
                }

                return _Sterowniki;
            }
            set { _Sterowniki = value; }
        }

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

        public int Typ
        {
            get
            {
                return _Typ;
            }

            set
            {
                _Typ = value;
            }
        }

        public string InstrukcjaKonfiguracji
        {
            get
            {
                return _InstrukcjaKonfiguracji;
            }

            set
            {
                _InstrukcjaKonfiguracji = value;
            }
        }

        public string KonfiguracjaString
        {
            get
            {
                return _KonfiguracjaString;
            }

            set
            {
                _KonfiguracjaString = value;

                try
                {
                    // Each assignment replaces the document with a new one. A null or empty string
                    // leaves that document empty.
                    _Konfiguracja = new XmlDocument();
                    if (!string.IsNullOrEmpty(_KonfiguracjaString))
                    {
                        _Konfiguracja.LoadXml(_KonfiguracjaString);
                    }
                }
                catch (Exception ex)
                {
                    // When the XML does not parse, the error only goes to the console.
                    // KonfiguracjaString still holds the raw text, and Konfiguracja keeps the new
                    // document.
                    Console.WriteLine(ex.Message);
                    Console.WriteLine(ex.Source);
                }
            }
        }

        public XmlDocument Konfiguracja
        {
            get
            {
                return _Konfiguracja;
            }

            set
            {
                _Konfiguracja = value;
            }
        }

        public List<string> StringFields
        {
            get
            {
                return _StringFields;
            }

            set
            {
                _StringFields = value;
            }
        }

        public List<string> TextFields
        {
            get
            {
                return _TextFields;
            }

            set
            {
                _TextFields = value;
            }
        }

        public bool Systemowy
        {
            get
            {
                return _Systemowy;
            }

            set
            {
                _Systemowy = value;
            }
        }

        public bool DrukujJakoOsobneZadania
        {
            get
            {
                // For example, <root><drukujjakoosobnezadania>1</drukujjakoosobnezadania></root>
                // gives true. A value of "0", a value that does not parse such as "yes" (TryParse
                // leaves 0), or a missing node gives false.
                var nodeDruk = this.Konfiguracja.SelectSingleNode("/root/drukujjakoosobnezadania");

                if (nodeDruk == null)
                {
                    return false;
                }

                int druk = 0;
                int.TryParse(nodeDruk.InnerText, out druk);

                return druk == 1;
            }
        }

        public SterownikDrukarki(DataRow row)
        {
            _Id = DBHelper.GetIntVal("std_id", row);
            _Nazwa = DBHelper.GetStringVal("std_nazwa", row);
            _Typ = DBHelper.GetIntVal("std_typ", row);
            _InstrukcjaKonfiguracji = DBHelper.GetStringVal("std_instrukcjakonfiguracji", row);
            StringFields = DBHelper.GetStringTextField("std_string", STRING_FIELD_COUNT, row);
            TextFields = DBHelper.GetStringTextField("std_text", TEXT_FIELD_COUNT, row);
            Systemowy = DBHelper.GetBoolVal("std_systemowy", row);
            // The property is assigned last, through its setter rather than the field, so the XML
            // is parsed into Konfiguracja.
            this.KonfiguracjaString = DBHelper.GetStringVal("std_konfiguracja", row);

        }

        /// <summary>
        /// The results are sorted by std_nazwa. Systemowe is the only filter key this method
        /// handles; any other key is ignored, and an empty filter returns every driver.
        /// </summary>
        public static SterownikDrukarkiCollection GetData(DBFilterData filter)
        {
            SterownikDrukarkiCollection list = new SterownikDrukarkiCollection();

            DBQueryBuilder builder = new DBQueryBuilder();
            builder.AppendFrom("t_sterownikidrukarek");

            builder.AppendOrderBy("std_nazwa");
            foreach (var i in filter)
            {
                switch (i.Key)
                {
                    case "Systemowe":
                        // The filter column here is std_systemowy, the same one the constructor
                        // reads.
                        builder.AppendWhere(" std_systemowy = :Systemowe");
                        builder.SetParamValue("Systemowe", DBHelper.ParseBoolToDB(i.Value));
                        break;
                }
            }

            string query = builder.GetQuery();
            var res = iDB.instance.Query(query, "Sterowniki");
            DataSet dset = (DataSet)res.Result;

            // When the result has no "Sterowniki" table, an empty collection is returned.
            if (dset.Tables.Contains("Sterowniki"))
            {
                foreach (DataRow prow in dset.Tables["Sterowniki"].Rows)
                {
                    SterownikDrukarki sterownik = new SterownikDrukarki(prow);
                    list.Add(sterownik);
                }

            }
            return list;
        }

        public ComboBoxItem GetComboBoxItem()
        {
            return new ComboBoxItem(this.Nazwa, this.Id);
        }
    }
}
