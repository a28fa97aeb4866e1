/*
 * Translates strings and WinForms/DevExpress components into the current language. SetLang picks a
 * language and switches the thread cultures. It also loads a shared static dictionary, either from
 * a JSON cache file or from the GetDictionary callback. String keys written as {code} are looked
 * up in that dictionary, with an optional alternative dictionary as a fallback. For components,
 * the code picks the translation objects registered for that instance, or for its type or nearest
 * base type. Each of those objects then translates its component's string properties. A dictionary
 * must be loaded before translating, because lookups without one leave keys unchanged.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using DevExpress.Utils.Extensions;
using Newtonsoft.Json;
using System.Globalization;
using System.Threading;
using System.IO;

namespace AlraRel.DevExpressTools.Translations
{
 
    public static class TranslatorExtension
    {
        /// <summary>
        /// Type-based translations registered through AddControlTranslation(s). Several may share
        /// one Type, and all of them run for that type.
        /// </summary>
        private static List<IComponentTypedTranslation> _TypeTranslations = new List<IComponentTypedTranslation>();
        /// <summary>
        /// Per-instance overrides. When a component has an entry here, only that one translation
        /// runs and type registrations are ignored. Entries are only ever added in this class, so
        /// each registered component stays referenced here.
        /// </summary>
        private static Dictionary<Component, IComponentTranslation> _ObjectTranslations = new Dictionary<Component, IComponentTranslation>();


        /// <summary>
        /// Gets Dictionary string param is Lang. Must Be Set
        /// </summary>
        public static Func<String, Dictionary<String, String>> GetDictionary;

        /// <summary>
        /// Active language dictionary shared by every lookup. Codes are looked up in lower case,
        /// e.g. key {Save} is searched as save, so entries must be stored in lower case to be
        /// found. Null until a cache file is read or GetDictionary returns a value.
        /// </summary>
        static Dictionary<String, String> _Dictionary;


        /// <summary>
        /// If true, translation keys are shown instead of default values.
        /// </summary>
        public static Boolean Test { get; set; }


        /// <summary>
        /// Name of current language
        /// </summary>
        public static String Lang { get; private set; }



        /// <summary>
        /// Set Language for tranlation project.
        /// If the dictionary is not reloaded, it is read from the cache.
        /// </summary>
        /// <param name="lang">Language</param>
        /// <param name="reloadCache">If true load dictionary to memory</param>
        public static void SetLang(String lang, Boolean reloadCache)
        {

            // Language-change work runs only when the name differs, so calling again with the same
            // language and reloadCache false does nothing.
            if (lang != Lang)
            {
                // Assigned first because ReadCache and SetProgramCulture both read the new value.
                Lang = lang;
                if (!reloadCache)
                {
                    // Without a reload, the dictionary comes from CachePath/<lang>.txt. If that
                    // file is missing, the previously loaded dictionary stays in place and lookups
                    // keep returning the old language's words.
                    ReadCache(Lang);
                }
                SetProgramCulture();
            }


            // Runs even when the language did not change, so SetLang(Lang, true) refetches the
            // dictionary and rewrites the cache for the current language.
            if (reloadCache)
            {
                RefreshDictionary();
            }

        }

        /// <summary>
        /// Path to Cache direcory
        /// </summary>
        public static String CachePath { get; set; }





        static void SetProgramCulture()
        {
            // CreateSpecificCulture needs a culture name such as pl-PL, and an unrecognised name
            // makes it throw before any culture is changed.
            CultureInfo culture = CultureInfo.CreateSpecificCulture(Lang);

            // Sets both the calling thread and the default for threads created later, so number,
            // date and resource formatting follow the chosen language.
            Thread.CurrentThread.CurrentUICulture = culture;
            Thread.CurrentThread.CurrentCulture = culture;
            CultureInfo.DefaultThreadCurrentCulture = culture;
            CultureInfo.DefaultThreadCurrentUICulture = culture;
        }


        static Boolean ReadCache(String lang)
        {
            if (!string.IsNullOrWhiteSpace(CachePath))
            {

                // Cache files are JSON objects named after the language, e.g. CachePath\de-DE.txt.
                // An empty or whitespace CachePath turns reading and writing the cache off.
                var Path = System.IO.Path.Combine(CachePath, lang + ".txt");
                if (File.Exists(Path))
                {
                    _Dictionary = JsonConvert.DeserializeObject<Dictionary<String, String>>(File.ReadAllText(Path));
                    return true;
                }

            }

            return false;
        }



        static void CreateCache(String lang, Dictionary<String, String> values)
        {


            if (!string.IsNullOrWhiteSpace(CachePath))
            {

                var Path = System.IO.Path.Combine(CachePath, lang + ".txt");

                var Json = JsonConvert.SerializeObject(values);
                // Overwrites any existing file for the language. A null dictionary is serialized
                // as the JSON text null.
                File.WriteAllText(Path, Json);

            }


        }





        /// <summary>
        /// After Create or chanfe language call this method to reload dictionary with words
        /// </summary>
        public static void RefreshDictionary()
        {

            // Without a GetDictionary callback, the current dictionary is kept and only written
            // back to the cache.
            if (GetDictionary != null)
            {
                _Dictionary = GetDictionary?.Invoke(Lang);

            }


            // The cache is written after every refresh, so a later SetLang(lang, false) can start
            // from this copy without calling GetDictionary.
            CreateCache(Lang, _Dictionary);


        }


        /// <summary>
        /// Log Action for manage loggs from Translations (can be set to null)
        /// </summary>

        public static Action<String> LogAction;


        static string SafeStringFormat(string val,params object[] args)
        {
            try
            {
                // Format failures are logged and the unformatted text is returned instead of
                // throwing. Examples are {0} with no arguments, or a value such as {Save} that is
                // not a valid format item.
                return String.Format(val, args);
            }
            catch(Exception e)
            {
                LogAction?.Invoke("Błąd tłumaczenia:"+val+ " Ex:" + e.Message);
                return val;
            }
        }


        /// <summary>
        /// Check if string is translate key and if translation exits. Used to decide if we need pass any value as string translate or leert it as is
        /// </summary>
        public static Boolean TranslationExist(this String key)
        {
            LogAction?.Invoke("Translate string: " + key);
            if (_Dictionary == null)
            {
                LogAction?.Invoke("No dictionary.");

                return false;
            }

            // Only text wrapped in braces counts as a key, so plain text such as Save is reported
            // as having no translation.
            if (key.StartsWith("{") && key.EndsWith("}"))
            {

               
                // Strips the braces and lowers the case, so {Main.Save} becomes main.save.
                string code = key.Substring(1, key.Length - 2).ToLower();

                if (_Dictionary.ContainsKey(code))
                {
                    return true;

                }
                else
                {
                    return false;
                }


            }

            else
            {
                return false;
            }
        }

        /// <summary>
        /// Translate key with the main dictionary, then with the alternative dictionary.
        /// </summary>
        /// <param name="key">translation key.</param>
        /// <param name="args">Format params</param>
        public static String Translate(this String key,Dictionary<String,String> alternativedictionary, params object[] args)
        {
            LogAction?.Invoke("Translate string: " + key);
            if (_Dictionary == null)
            {
                LogAction?.Invoke("Brak słownika głównego");

            }

            // Text outside braces is returned unchanged, which lets literal or already translated
            // captions pass through.
            if (key.StartsWith("{") && key.EndsWith("}"))
            {

                var keylow = key.ToLower();

                // Lowercased key without its braces: {Ok} gives keylow {ok} and codet ok.
                string codet = keylow.Substring(1, key.Length - 2);

                // The main dictionary wins. The alternative dictionary is consulted only when the
                // main one is null or lacks the code.
                if (_Dictionary!=null && _Dictionary.ContainsKey(codet))
                {
                    var val= _Dictionary[codet];
                    LogAction?.Invoke("Translated " + key + "->" + val);
                    // Values go through String.Format only when arguments are given, so literal
                    // braces in a value stay as written when none are passed.
                    if (args.Length > 0)
                    {
                        return SafeStringFormat(val, args);

                    }
                    else
                    {
                        return val;
                    }

                }
                else if(alternativedictionary!=null)
                {
                    String valalt=null;
                    // The alternative dictionary is tried first by the bare code and then by the
                    // braced key, e.g. ok and then {ok}.
                    if (alternativedictionary.ContainsKey(codet))
                    {
                        valalt = alternativedictionary[codet];
                    }
                    else if (alternativedictionary.ContainsKey(keylow))
                    {
                        valalt = alternativedictionary[keylow];
                    }
                    if (valalt != null)
                    {
                        LogAction?.Invoke("TranslatedAD " + key + "->" + valalt);
                        if (args.Length > 0)
                        {
                            return SafeStringFormat(valalt, args);

                        }
                        else
                        {
                            return valalt;
                        }

                    }else
                    {
                        LogAction?.Invoke("Brak tłumaczenia: "+codet);
                        // A missing translation returns the original key with its braces, so the
                        // untranslated code shows in the UI.
                        return key;
                    }
                }
                else
                {
                    LogAction?.Invoke("Brak tłumaczenia: " + codet);
                    return key;
                }
            }

            else
            {
                return key;
            }



        }


        [Obsolete("Bezpieczniej używać metody z dodatkowym parametrem defaultValue")]
        public static String Translate(this String key, params object[] args)
        {
            // The cast makes the call bind to the dictionary overload rather than the defaultValue
            // overload, passing no alternative dictionary.
            return key.Translate((Dictionary<String, String>)null, args);
        }

        /// <summary>
        /// Translate value if value is translated string in route {}
        /// </summary>
        /// <param name="key">translation key.</param>
        /// <param name="defaultValue">Default Value if no translation key</param>
        /// <param name="args">Format params</param>
        public static String Translate(this String key, String defaultValue, params object[] args)
        {
            //Make tests
            if (Test)
            {
                // In test mode the key replaces the default, so untranslated entries show as their
                // {code} instead of readable text.
                defaultValue = key;
            }

            // Only the main dictionary is checked, because TranslationExist ignores alternative
            // dictionaries and null is passed on.
            if (key.TranslationExist())
            {
                return key.Translate((Dictionary<String, String>)null, args);

            }
            else
            {


                // From a normal params call, args is an empty array rather than null, so the
                // default still goes through SafeStringFormat. A default with unformattable
                // braces, such as the key in test mode, comes back unchanged after a logged error.
                if (args != null)
                {
                    return SafeStringFormat(defaultValue, args);

                }
                else
                {
                    return defaultValue;
                }

            }

        }


        /// <summary>
        /// Method translate all  Items in Componentn container based on creater Component translatin factories
        /// </summary>
        /// <param name="except">except Component</param>
        public static void Translate(this Component component, Dictionary<String, String> alternative_dictionary,Predicate<Component> except) {

            if (Test)
            {
                // Clears the caller's own dictionary object, so its contents are also gone for
                // later calls.
                alternative_dictionary?.Clear();
            }
            if (component == null)
            {
                return;
            }

            


            LogAction?.Invoke("Translate type:" + component.GetType().ToString() + " name:" + (component as Control)?.Name);
            // With except null, except?.Invoke gives null, !null stays null and ?? true yields
            // true, so the component is translated. A predicate returning true gives false and
            // skips the component.
            if (!except?.Invoke(component)??true)
            {
                // Uses the per-instance translation if there is one, otherwise every type
                // registration for the nearest registered type in the base chain.
                var translations = FindBestTranslations(component);
                if (translations.Count() == 0)
                {
                    LogAction?.Invoke("NO TRANSLATION type:" + component.GetType().ToString() + " name:" + (component as Control)?.Name);
                }

                translations.ForEach(t =>
                {
                
                    LogAction?.Invoke("#Translate" + " trtype:"+t.GetType().ToString()+" type:" + component.GetType().ToString() + " name:" + (component as Control)?.Name);
                    // Each translation receives the same predicate and alternative dictionary, so
                    // it can filter and translate whatever it visits in the same way.
                    t.Translate(component, except, alternative_dictionary);
                    
                });

              

            }
           
        }

        [Obsolete("Lepiej używać metody z parametrem alternative_dictionary")]
        public static void Translate(this Component component,params Component[] exceptComponents)
        {
            // Excludes components by membership in the array, so an empty array excludes nothing.
            component.Translate(null, c => exceptComponents.Contains(c));
        }

        public static void Translate(this Component component, Dictionary<String, String> alternative_dictionary, params Component[] exceptComponents)
        {
            component.Translate(alternative_dictionary,c => exceptComponents.Contains(c));
        }

        static IEnumerable<IComponentTranslation> FindBestTranslations(Component component)
        {
            IComponentTranslation objectTranslation;
            if (_ObjectTranslations.TryGetValue(component, out objectTranslation))
            {

                return new List<IComponentTranslation>() {objectTranslation };

            }
            else
            {
                return FindBestTranslations(component.GetType());
            }
        }

        static IEnumerable<IComponentTypedTranslation> FindBestTranslations(Type type)
        {
            // Types implementing ISelfTranslated get an empty result, so Translate only logs NO
            // TRANSLATION and leaves them alone.
            if (typeof(ISelfTranslated).IsAssignableFrom(type))
            {
                return new List<IComponentTypedTranslation>();

            }
            else
            {
                // Matches the exact type only. Base classes are reached by the recursion below: a
                // form derived from XtraForm with no registration of its own resolves to the
                // XtraForm registrations.
                var result = _TypeTranslations.Where(t => t.Type == type);

                // Stops at a type whose base is Object even when nothing matched, returning the
                // empty result.
                if (result.Count() > 0 || type.BaseType == typeof(Object))
                {
                    return result;
                }
                else
                {

                    return FindBestTranslations(type.BaseType);
                }
            }
        }


        public static void AddControlTranslations(IEnumerable<IComponentTypedTranslation> ctrs)
        {
            // Registrations are appended, so adding the same type twice makes both run.
            _TypeTranslations.AddRange(ctrs);
        }


        public static void AddControlTranslation(IComponentTypedTranslation ctr)
        {
            _TypeTranslations.Add(ctr);
        }


        public static void AddSpecificControlTranslation(this Component component, IComponentTranslation translation)
        {
            // The first registration for a component wins, and later calls for the same component
            // are ignored.
            if (!_ObjectTranslations.ContainsKey(component))
                _ObjectTranslations.Add(component, translation);
        }



    }
}
