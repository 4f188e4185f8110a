using System;
using System.Linq;
using NGettext;
using NGettext.Loaders;

namespace RemoteConfig.Xlate
{
    public class CombiningMoLoader : MoLoader
    {
        public CombiningMoLoader(string domain, string localeFilePath) : base(domain, localeFilePath)
        {
        }

        protected override void Load(MoFile parsedMoFile, Catalog catalog)
        {
            base.Load(parsedMoFile, catalog);

            // Keys are copied first because the loop adds entries to the same dictionary.
            foreach (var translation in catalog.Translations.Keys.ToList())
            {
                if (translation.Contains((char) 004))
                {
                    var parts = translation.Split((char)004);
                    if (parts.Length > 1)
                    {
                        var key = parts[1];
                        // An existing plain entry wins, as does the first context seen.
                        if (!catalog.Translations.ContainsKey(key))
                        {
                            catalog.Translations.Add(key, catalog.Translations[translation]);
                        }
                    }
                }
            }

        }
    }
}
