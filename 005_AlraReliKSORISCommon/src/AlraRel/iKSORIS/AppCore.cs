/*
 * Two unrelated parts share this file. An Assembly extension reads the link timestamp from the
 * assembly's PE header on disk and returns it in a chosen time zone. Akcja holds one t_akcje row,
 * parses its XML column into an XmlDocument and offers typed XPath readers over it. GetById,
 * GetByName and Exists first look in one static AkcjaCollections cache, always under a lock on
 * that cache, and otherwise query the database through GetData. GetById and GetByName store what
 * they find in the cache; Exists does not.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Xml;

namespace AlraRel.iKSORIS
{
    public static class AssemblyExtension
    {
        /// <summary>
        /// Returns the link time converted from UTC into target, or into the local zone when target
        /// is null. Only the first 2048 bytes of assembly.Location are read, so the assembly must
        /// have been loaded from a file.
        /// </summary>
        public static DateTime GetLinkerTime(this Assembly assembly, TimeZoneInfo target = null)
        {
            string filePath = assembly.Location;
            // In the PE format, the DOS header stores the offset of the PE signature at byte 60.
            // The timestamp lies 8 bytes after the signature, past the 4-byte signature, the
            // 2-byte machine field and the 2-byte section count.
            const int c_PeHeaderOffset = 60;
            const int c_LinkerTimestampOffset = 8;

            byte[] b = new byte[2048];
            Stream s = null;

            try
            {
                s = new FileStream(filePath, FileMode.Open, FileAccess.Read);
                s.Read(b, 0, 2048);
            }
            finally
            {
                if (s != null)
                {
                    s.Close();
                }
            }

            // Example: if the four bytes at offset 60 hold 128, the timestamp is read from bytes
            // 136 to 139. If the computed offset leaves fewer than four bytes inside the 2048-byte
            // buffer, ToInt32 throws.
            int i = System.BitConverter.ToInt32(b, c_PeHeaderOffset);
            int secondsSince1970 = System.BitConverter.ToInt32(b, i + c_LinkerTimestampOffset);
            DateTime epoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

            // The field counts seconds since the Unix epoch in UTC; for example, 86400 gives the
            // moment one day after the epoch.
            DateTime linkTimeUtc = epoch.AddSeconds(secondsSince1970);

            var tz = target ?? TimeZoneInfo.Local;
            var localTime = TimeZoneInfo.ConvertTimeFromUtc(linkTimeUtc, tz);

            return localTime;
        }
    }
}

namespace AlraRel.iKSORIS.Common
{
    public class Akcja
    {
        private int _Id;

        /// <summary>
        /// A process-wide cache keyed by action id and filled lazily. Every access in this file
        /// happens inside lock(_Akcje), because a Dictionary is not thread-safe.
        /// </summary>
        private static AkcjaCollections _Akcje = new AkcjaCollections();

        private string _Modul;
        private string _Kontroler;
        private string _Akcja;
        private string _XML;
        private string _Opis;
        private int _Autoryzacja;

        /// <summary>
        /// Starts as an empty document, so the Get*Value readers fall back to their defaults until
        /// some XML is assigned.
        /// </summary>
        private XmlDocument _XmlDoc = new XmlDocument();

        public int Id
        {
            get { return _Id; }
            set { _Id = value; }
        }

        public string Modul
        {
            get { return _Modul; }
            set { _Modul = value; }
        }

        public string Kontroler
        {
            get { return _Kontroler; }
            set { _Kontroler = value; }
        }

        public string AkcjaNazwa
        {
            get { return _Akcja; }
            set { _Akcja = value; }
        }

        public string XML
        {
            get { return _XML; }
            set
            {
                _XML = value;
                // An empty string leaves the current document unchanged. Other text is stored
                // first, and a fresh document is assigned before LoadXml runs. If the text is
                // malformed, LoadXml throws XmlException, leaving XmlDoc empty while XML still
                // holds the rejected text.
                if (_XML != "")
                {
                    _XmlDoc = new XmlDocument();
                    _XmlDoc.LoadXml(_XML);
                }
            }
        }

        public string Opis
        {
            get { return _Opis; }
            set { _Opis = value; }
        }

        public XmlDocument XmlDoc
        {
            get { return _XmlDoc; }
            set { _XmlDoc = value; }
        }

        public int Autoryzacja
        {
            get { return _Autoryzacja; }
            set { _Autoryzacja = value; }
        }


        public Akcja(System.Data.DataRow row)
        {
            Id = AlraRel.Tools.Common.DBHelper.GetIntVal("akc_id", row);
            Modul = AlraRel.Tools.Common.DBHelper.GetStringVal("akc_modul", row);
            Kontroler = AlraRel.Tools.Common.DBHelper.GetStringVal("akc_kontroler", row);
            AkcjaNazwa = AlraRel.Tools.Common.DBHelper.GetStringVal("akc_akcja", row);
            Opis = AlraRel.Tools.Common.DBHelper.GetStringVal("akc_opis", row);
            XML = AlraRel.Tools.Common.DBHelper.GetStringVal("akc_xml", row);
            Autoryzacja = AlraRel.Tools.Common.DBHelper.GetIntVal("akc_autoryzacja", row);
        }

        /// <summary>
        /// Adds a parameterized condition for each recognized filter key (Modul, Kontroler, Akcja,
        /// Id) and silently skips any other key. Rows are keyed by akc_id, so a duplicate id makes
        /// Add throw. If no Akcje table comes back, the result is an empty collection.
        /// </summary>
        public static AkcjaCollections GetData(AlraRel.Tools.Common.DBFilterData filter)
        {
            AkcjaCollections items = new AkcjaCollections();

            AlraRel.Tools.Common.DBQueryBuilder queryBuilder = new AlraRel.Tools.Common.DBQueryBuilder();
            queryBuilder.AppendFrom("t_akcje");
            queryBuilder.AppendOrderBy("akc_id");
            foreach (var entry in filter)
            {
                switch (entry.Key)
                {
                    case "Modul":
                        queryBuilder.AppendWhere(" akc_modul = :Modul");
                        queryBuilder.AddParamName("Modul", AlraRel.Tools.Common.DBHelper.ParseStringToDB(entry.Value));
                        break;
                    case "Kontroler":
                        queryBuilder.AppendWhere(" akc_kontroler = :Kontroler");
                        queryBuilder.AddParamName("Kontroler", AlraRel.Tools.Common.DBHelper.ParseStringToDB(entry.Value));
                        break;
                    case "Akcja":
                        queryBuilder.AppendWhere(" akc_akcja = :Akcja");
                        queryBuilder.AddParamName("Akcja", AlraRel.Tools.Common.DBHelper.ParseStringToDB(entry.Value));
                        break;
                    case "Id":
                        queryBuilder.AppendWhere(" akc_id = :Id");
                        queryBuilder.AddParamName("Id", AlraRel.Tools.Common.DBHelper.ParseIntToDB(entry.Value));
                        break;
                }
            }
            queryBuilder.GetQuery();
            System.Data.DataSet dataSet = (System.Data.DataSet)iKSORIS.Common.Database.iDB.instance.Query(queryBuilder.GetQuery(), "Akcje").Result;
            if (dataSet.Tables.Contains("Akcje"))
            {
                foreach (System.Data.DataRow row in dataSet.Tables["Akcje"].Rows)
                {
                    Akcja akcja = new Akcja(row);
                    items.Add(akcja._Id, akcja);
                }
            }
            return items;
        }

        public static Akcja GetById(int id)
        {
            // The database is queried outside the lock so other threads are not blocked during the
            // round trip. If two threads load the same id, the store uses the indexer, which
            // overwrites instead of throwing on an existing key.
            bool brak;
            lock (_Akcje)
            {
                brak = !_Akcje.ContainsKey(id);
            }
            if (brak)
            {
                AlraRel.Tools.Common.DBFilterData filter = new AlraRel.Tools.Common.DBFilterData();
                filter.Add("Id", id);
                AkcjaCollections akcje = Akcja.GetData(filter);
                if (akcje.ContainsKey(id))
                {
                    lock (_Akcje)
                    {
                        _Akcje[id] = akcje[id];
                    }
                }
            }
            // Reads the cache again, so the caller gets whichever instance is cached. The result
            // is null when the id is in neither the cache nor the database.
            lock (_Akcje)
            {
                if (_Akcje.ContainsKey(id))
                {
                    return _Akcje[id];
                }
                else
                {
                    return null;
                }
            }
        }

        /// <summary>
        /// The cache is searched by controller and action only, while the database query also
        /// filters by Config.NAZWA_MODULU. Only an exact single match is cached and returned. Zero
        /// or several matches throw iKsorisException naming the controller and action.
        /// </summary>
        public static Akcja GetByName(string kontroler, string akcja)
        {
            Akcja akc;
            lock (_Akcje)
            {
                akc = _Akcje.GetByName(kontroler, akcja);
            }
            if (akc != null)
            {
                return akc;
            }

            AlraRel.Tools.Common.DBFilterData filter = new AlraRel.Tools.Common.DBFilterData();
            filter.Add("Modul", Config.NAZWA_MODULU);
            filter.Add("Kontroler", kontroler);
            filter.Add("Akcja", akcja);
            var items = Akcja.GetData(filter);
            if (items.Count == 1)
            {
                lock (_Akcje)
                {
                    _Akcje[items.GetList()[0].Id] = items.GetList()[0];
                }
                return items.GetList()[0];
            }
            throw new AlraRel.iKSORIS.Common.Exceptions.iKsorisException(string.Format("Nie znaleziono akcji {0} - {1}", kontroler, akcja));
        }


        /// <summary>
        /// Same lookup as GetByName, except that a database hit is not cached, and zero or several
        /// matches return false.
        /// </summary>
        public static bool Exists(string kontroler, string akcja)
        {
            bool jest;
            lock (_Akcje)
            {
                jest = _Akcje.GetByName(kontroler, akcja) != null;
            }
            if (jest)
            {
                return true;
            }
            // Nie znaleziona - sprawdzamy w bazie

            AlraRel.Tools.Common.DBFilterData filter = new AlraRel.Tools.Common.DBFilterData();
            filter.Add("Modul", Config.NAZWA_MODULU);
            filter.Add("Kontroler", kontroler);
            filter.Add("Akcja", akcja);
            var items = Akcja.GetData(filter);
            if (items.Count == 1)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// path is an XPath expression evaluated against XmlDoc. Only the exact texts "0", "false",
        /// "1" and "true" are recognized. Any other text, such as "True", returns def, as does a
        /// missing node.
        /// </summary>
        public bool GetBoolValue(string path, bool def)
        {
            XmlNode node = _XmlDoc.SelectSingleNode(path);
            if (node == null)
            {
                return def;
            }
            else if (node.InnerText == "0" || node.InnerText == "false")
            {
                return false;
            }
            else if (node.InnerText == "1" || node.InnerText == "true")
            {
                return true;
            }
            else
            {
                return def;
            }
        }

        public int GetIntValue(string path, int def)
        {
            XmlNode node = _XmlDoc.SelectSingleNode(path);
            if (node == null)
            {
                return def;
            }
            // Example: "12" gives 12, while "12a" or an empty element gives def.
            int val = def;
            if (Int32.TryParse(node.InnerText, out val))
            {
                return val;
            }
            else
            {
                return def;
            }
        }

        /// <summary>
        /// A node that exists always wins, so an empty element returns "" rather than def.
        /// </summary>
        public string GetStringValue(string path, string def)
        {
            XmlNode node = _XmlDoc.SelectSingleNode(path);
            if (node == null)
            {
                return def;
            }
            return node.InnerText;
        }
    }

    public class AkcjaCollections : Dictionary<int, Akcja>
    {
        public List<Akcja> GetList()
        {
            List<Akcja> items = new List<Akcja>();
            foreach (var c in this)
            {
                items.Add(c.Value);
            }
            return items;
        }

        /// <summary>
        /// Linear scan that returns the first entry whose controller and action name match by
        /// case-sensitive ordinal comparison, or null. The module is not compared.
        /// </summary>
        public Akcja GetByName(string kontroler, string akcja)
        {
            foreach (var c in this)
            {
                if (c.Value.Kontroler == kontroler && c.Value.AkcjaNazwa == akcja)
                {
                    return c.Value;
                }
            }
            return null;
        }
    }
}
