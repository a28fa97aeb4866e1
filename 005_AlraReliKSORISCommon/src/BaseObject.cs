/*
 * Base class for serializable domain objects. It provides an id, a virtual name, containers for
 * additional fields and dictionary values, and a helper that reads numbered field labels from the
 * settings XML. The additional-field properties create their containers when first read. The copy
 * constructor shares references with its source instead of duplicating them.
 */
using System;
using System.Collections.Generic;

namespace AlraRel.iKSORIS.Common
{
    [Serializable]
    public class BaseObject
    {
        public int Id { get; set; }

        public virtual string Nazwa { get; set; }

        public PolaDodatkowe.PolaDodatkoweWartosci PolaDodatkowe { get; set; }

        /// <summary>
        /// Returns labels keyed 1 to liczba, each read from the etykieta element whose name
        /// attribute is type followed by the index. For example, type "s" with liczba 2 looks up s1
        /// and s2. A missing label becomes "", and liczba below 1 gives an empty dictionary.
        /// </summary>
        public static Dictionary<int, string> LoadDataLabels(string type, string kartoteka, int liczba)
        {
            Dictionary<int, string> ret = new Dictionary<int, string>();
            for (int i = 1; i <= liczba; i++)
            {
                ret.Add(i, UstawieniaXml.GetStringOption("/obiekty/" + kartoteka + "/pola-dodatkowe/etykieta[@name='" + type + i.ToString() + "']", ""));
            }
            return ret;
        }

        AlraRel.Tools.Common.AdditionalField _StringField;
        public AlraRel.Tools.Common.AdditionalField StringField
        {
            get
            {
                if (_StringField == null) { _StringField = new AlraRel.Tools.Common.AdditionalField(); }
                return _StringField;
            }
            set { _StringField = value; }
        }

        AlraRel.Tools.Common.AdditionalField _TextField;
        public AlraRel.Tools.Common.AdditionalField TextField
        {
            get
            {
                if (_TextField == null) { _TextField = new AlraRel.Tools.Common.AdditionalField(); }
                return _TextField;
            }
            set { _TextField = value; }
        }
        AlraRel.Tools.Common.AdditionalBoolField _CheckBoxField = new AlraRel.Tools.Common.AdditionalBoolField();
        public AlraRel.Tools.Common.AdditionalBoolField CheckBoxField
        {
            get
            {
                if (_CheckBoxField == null) { _CheckBoxField = new AlraRel.Tools.Common.AdditionalBoolField(); }
                return _CheckBoxField;
            }
            set { _CheckBoxField = value; }
        }

        public Slowniki.WartosciSlownikow WartosciSlownikow { get; set; }

        public BaseObject()
        {
        }

        /// <summary>
        /// Copies the backing fields directly, bypassing the lazy getters, so a null container in
        /// the source stays null here until first read.
        /// </summary>
        public BaseObject(BaseObject bobject)
        {
            Id = bobject.Id;
            Nazwa = bobject.Nazwa;
            PolaDodatkowe = bobject.PolaDodatkowe;
            _StringField = bobject._StringField;
            _TextField = bobject._TextField;
            _CheckBoxField = bobject._CheckBoxField;
            WartosciSlownikow = bobject.WartosciSlownikow;
        }

        public virtual bool IsActive()
        {
            return true;
        }
    }
}
