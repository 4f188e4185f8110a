/*
 * View-model contract that holds a feature's configuration and its NGettext catalog; _ translates
 * English text, and property changes are notified.
 */
using NGettext;
using System.ComponentModel;

namespace RemoteConfig
{
    public interface IUiFeatureConfig<XmlConfigType> : INotifyPropertyChanged
    {
        XmlConfigType Config { get; set; }

        Catalog I18N { get; set; }

        string _(string english);

        void SetTranslation(string domain, string locale);

        void Reset();
    }
}
