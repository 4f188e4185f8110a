/*
 * After the base loader fills the catalog, each key of the form context\x04msgid is also stored
 * under its bare msgid, so lookups made without a context still find that translation.
 */
using System;
using System.Linq;
using NGettext.Loaders;

namespace Valrotia
{
    public class CombiningMoLoader : MoLoader
    {
        public CombiningMoLoader(string domain, string localeFilePath) : base(domain, localeFilePath)
        {

        }

        protected override void Load(MoFile parsedMoFile, NGettext.Catalog catalog)
        {
            base.Load(parsedMoFile, catalog);

            // The keys are copied to a list first because the loop adds entries to the same
            // dictionary it walks.
            foreach (string key in catalog.Translations.Keys.ToList())
            {
                if (key.Contains('\x004'))
                {
                    string[] segments = key.Split('\x004');

                    if (segments.Length > 1)
                    {
                        string basekey = segments[1];
                        // An existing bare entry is never overwritten; when several contexts share
                        // one msgid, whichever key is reached first supplies the bare entry.
                        if (!catalog.Translations.ContainsKey(basekey))
                        {
                            catalog.Translations.Add(basekey, catalog.Translations[key]);
                        }
                    }
                }
            }
        }
    }
}
