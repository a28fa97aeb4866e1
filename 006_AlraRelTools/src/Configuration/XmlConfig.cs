using System.IO;
using System.Xml;

namespace AlraRel.Tools.Configuration
{
    /// <summary>
    /// Plik ustawień XML z zagnieżdżonymi elementami pod korzeniem &lt;xml&gt;:
    /// Settings["Folder"]["Nazwa"] to element /xml/Folder/Nazwa, a jego tekst to wartość.
    /// </summary>
    public class XmlConfig
    {
        private const string ROOT_NAME = "xml";

        private XmlDocument _Document;
        private ConfigSetting _Settings;

        /// <summary>
        /// Pusty zestaw ustawień, tylko w pamięci.
        /// </summary>
        public XmlConfig()
        {
            _Document = new XmlDocument();
            _Document.AppendChild(_Document.CreateElement(ROOT_NAME));
            _Settings = new ConfigSetting(null, _Document.DocumentElement, ROOT_NAME);
        }

        /// <summary>
        /// Wczytuje plik; gdy go nie ma, a create jest ustawione, zaczyna od pustych ustawień
        /// (plik powstaje przy Save), w przeciwnym razie rzuca FileNotFoundException.
        /// </summary>
        public XmlConfig(string fileName, bool create) : this()
        {
            if (File.Exists(fileName))
            {
                _Document.Load(fileName);
                if (_Document.DocumentElement == null)
                    _Document.AppendChild(_Document.CreateElement(ROOT_NAME));
                _Settings = new ConfigSetting(null, _Document.DocumentElement, _Document.DocumentElement.Name);
            }
            else if (!create)
            {
                throw new FileNotFoundException("Brak pliku konfiguracji", fileName);
            }
        }

        public ConfigSetting Settings
        {
            get { return _Settings; }
        }

        public XmlDocument GetXml()
        {
            return _Document;
        }

        public void Save(string fileName)
        {
            string folder = Path.GetDirectoryName(Path.GetFullPath(fileName));
            if (!Directory.Exists(folder))
                Directory.CreateDirectory(folder);
            _Document.Save(fileName);
        }
    }

    /// <summary>
    /// Węzeł ustawień. Indeksowanie nigdy nie daje null: brakujący element powstaje w dokumencie
    /// dopiero przy zapisie wartości (Value, intValue, boolValue), odczyt niczego nie dopisuje.
    /// </summary>
    public class ConfigSetting
    {
        private ConfigSetting _Parent;
        private XmlElement _Element;
        private string _Name;

        internal ConfigSetting(ConfigSetting parent, XmlElement element, string name)
        {
            _Parent = parent;
            _Element = element;
            _Name = name;
        }

        public ConfigSetting this[string name]
        {
            get
            {
                XmlElement child = null;
                if (Element != null)
                    child = Element[name];
                return new ConfigSetting(this, child, name);
            }
        }

        /// <summary>
        /// Element tego węzła, jeżeli istnieje (ponownie wyszukany, gdy powstał przez inny obiekt).
        /// </summary>
        private XmlElement Element
        {
            get
            {
                if (_Element == null && _Parent != null && _Parent.Element != null)
                    _Element = _Parent.Element[_Name];
                return _Element;
            }
        }

        private XmlElement CreateElement()
        {
            if (Element == null)
            {
                XmlElement parent = _Parent.CreateElement();
                _Element = parent.OwnerDocument.CreateElement(_Name);
                parent.AppendChild(_Element);
            }
            return _Element;
        }

        /// <summary>
        /// Czy element istnieje w pliku.
        /// </summary>
        public bool IsSet
        {
            get { return Element != null; }
        }

        /// <summary>
        /// Tekst elementu; "" gdy elementu nie ma.
        /// </summary>
        public string Value
        {
            get { return Element == null ? "" : Element.InnerText; }
            set { CreateElement().InnerText = value ?? ""; }
        }

        public int intValue
        {
            get { return GetIntValue(0); }
            set { Value = value.ToString(); }
        }

        public bool boolValue
        {
            get { return GetBoolValue(false); }
            set { Value = value.ToString(); }
        }

        public string GetStringValue(string defaultValue)
        {
            return IsSet ? Value : defaultValue;
        }

        public int GetIntValue(int defaultValue)
        {
            int result;
            return int.TryParse(Value, out result) ? result : defaultValue;
        }

        public bool GetBoolValue(bool defaultValue)
        {
            bool result;
            return bool.TryParse(Value, out result) ? result : defaultValue;
        }

        public void RemoveChildren()
        {
            if (Element != null)
                Element.RemoveAll();
        }

        /// <summary>
        /// Usuwa element z dokumentu (korzenia nie usuwa).
        /// </summary>
        public void Remove()
        {
            if (Element != null && _Parent != null)
            {
                Element.ParentNode.RemoveChild(Element);
                _Element = null;
            }
        }
    }
}
