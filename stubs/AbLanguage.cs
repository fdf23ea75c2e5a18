// Stand-in for the maker's AbLanguage library (not served by any registry): the Language object
// reads the program's string table, the resource dictionary of pccleaner.* strings that the start
// merges into the application's resources.
using System;
using System.Collections;
using AbLanguage.Model;

namespace AbLanguage.Model
{
    public class LanguageMeta { }
}

namespace AbLanguage
{
    public class Language
    {
        private readonly IDictionary _strings;

        public event Action<LanguageMeta> LanguageChanged;

        public Language(IDictionary strings)
        {
            _strings = strings;
        }

        /// <summary>
        /// The string stored under key, or the key itself when the table lacks it.
        /// </summary>
        public string GetTranslation(string key)
        {
            return _strings[key] as string ?? key;
        }
    }
}
