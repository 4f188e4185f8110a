/*
 * Contract for translating controls, either the whole view or from a given root, and for naming
 * the translation domains.
 */
using System.Collections.Generic;

namespace RemoteConfig
{
    public interface ITranslatable
    {
        void TranslateControls();

        void TranslateControls(System.Windows.DependencyObject rootControl);

        string TranslationDomain { get; }

        IEnumerable<string> TranslationDomains { get; }
    }
}
