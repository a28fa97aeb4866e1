/*
 * Reads and writes settings in one XML config file, addressed by folder and name. It keeps an
 * in-memory cache keyed by "folder/name". Reads come from the cache only when the caller passes
 * cached. Each write or removal updates the cache and then saves the whole file at once.
 */
using System;
using System.Collections.Generic;
using AlraRel.Tools.Configuration;
using System.Xml;

namespace AlraRel.iKSORIS.Common
{
    public class ConfigFileManager
    {
        private XmlConfig _ConfigFile;
        /// <summary>
        /// Values here may be strings, ints, bools or any object given to SetValue, so the string
        /// getters convert them with Convert.ToString. For example, 5 stored by GetValueInt is
        /// later read back as "5".
        /// </summary>
        private Dictionary<string, object> _ConfigCache;
        private string AppSettingsFileFullName;

        public ConfigFileManager(string filepath)
        {
            AppSettingsFileFullName = filepath;
            _ConfigFile = new XmlConfig(AppSettingsFileFullName, true);
            _ConfigCache = new Dictionary<string, object>();
        }



        public string GetValue(string folder, string name)
        {
            return GetValue(folder, name, false);
        }


        public string GetValue(string folder, string name, bool cached)
        {
            if (cached && _ConfigCache.ContainsKey(folder + "/" + name))
                return Convert.ToString(_ConfigCache[folder + "/" + name]);
            // The cache entry is written even when cached is false, so a later cached read returns
            // this value.
            _ConfigCache[folder + "/" + name] = _ConfigFile.Settings[folder][name].Value;
            return _ConfigFile.Settings[folder][name].Value;
        }


        public string GetValue(string folder, string name, bool cached, string defaultValue)
        {
            if (cached && _ConfigCache.ContainsKey(folder + "/" + name))
                return Convert.ToString(_ConfigCache[folder + "/" + name]);

            // Here the cache is filled only when cached is true.
            if (cached)
                _ConfigCache[folder + "/" + name] = _ConfigFile.Settings[folder][name].GetStringValue(defaultValue);
            return _ConfigFile.Settings[folder][name].GetStringValue(defaultValue);
        }

        public int GetValueInt(string folder, string name, int defaultValue)
        {
            return GetValueInt(folder, name, defaultValue, false);
        }

        public int GetValueInt(string folder, string name, int defaultValue, bool cached)
        {
            // Only a cached int is returned; any other cached object is read again from the file.
            if (cached && _ConfigCache.TryGetValue(folder + "/" + name, out object cachedValue) && cachedValue is int cachedInt)
                return cachedInt;

            if (cached)
                _ConfigCache[folder + "/" + name] = _ConfigFile.Settings[folder][name].GetIntValue(defaultValue);
            return _ConfigFile.Settings[folder][name].GetIntValue(defaultValue);
        }

        public bool GetValueBool(string folder, string name, bool defaultValue)
        {
            return GetValueBool(folder, name, defaultValue, false);
        }

        public bool GetValueBool(string folder, string name, bool defaultValue, bool cached)
        {
                       
            // Even on a cache hit, the value is read again from the file, and the cached entry is
            // not used for the result.
            if (cached && _ConfigCache.ContainsKey(folder + "/" + name))
            {
                return _ConfigFile.Settings[folder][name].GetBoolValue(defaultValue);
            }

            if (cached)
                _ConfigCache[folder + "/" + name] = _ConfigFile.Settings[folder][name].GetBoolValue(defaultValue);
            return _ConfigFile.Settings[folder][name].GetBoolValue(defaultValue);
            
        }

        public void SetValue(string folder, string name, string value)
        {
            SetValue(folder, name, (object)value);
        }

        public void SetValue(string folder, string name, object value)
        {
            if (_ConfigCache.ContainsKey(folder + "/" + name))
                _ConfigCache[folder + "/" + name] = value;
            else
                _ConfigCache.Add(folder + "/" + name, value);

            // A null is written to the file as an empty string, while the cache keeps null.
            // Convert.ToString turns that null into "" on a cached string read.
            if (value is null)
                _ConfigFile.Settings[folder][name].Value = "";
            else
                _ConfigFile.Settings[folder][name].Value = value.ToString();

            // Each call saves the whole file, so many writes in a row mean many saves.
            _ConfigFile.Save(AppSettingsFileFullName);
        }

        public void RemoveValue(string folder, string name)
        {
            if (_ConfigCache.ContainsKey(folder + "/" + name))
                _ConfigCache.Remove(folder + "/" + name);
            _ConfigFile.Settings[folder][name].Remove();
            _ConfigFile.Save(AppSettingsFileFullName);
        }

        public XmlNode GetNode(string path)
        {
           // The path is an XPath expression evaluated over the whole config document, and the
           // result is null when nothing matches.
           return _ConfigFile.GetXml().SelectSingleNode(path);
            
        }

        public void RemoveNode(XmlNode node)
        {
            // The node must have a parent. The cache is not touched, so cached values under the
            // removed node stay.
            node.ParentNode.RemoveChild(node);
            _ConfigFile.Save(AppSettingsFileFullName);
        }

    }
}
