/*
 * Contract for one feature pane of the configuration UI. A pane reports its feature name and
 * whether it holds configuration, and exposes the settings object and its API. It refreshes,
 * writes, resets or clears the settings, reacts to selection, authorization and locale changes,
 * and validates before an apply.
 */
using RemoteConfig;
using System.Threading.Tasks;

namespace RemoteConfig
{
    public interface IConfigPane
    {
        bool HaveConfiguration { get; }
        string FeatureName { get; }

        // Settings object
        dynamic DataHubConfiguration { get; }

        object Api { get; }

        void AuthorizationChanged();

        Task<bool> RefreshConfiguration();

        Task<bool> RefreshConfiguration(bool onlyIfFeatureAvailable);
        
        Task WriteConfiguration();

        void ResetConfiguration();

        void ClearConfiguration();

        void TranslationLocaleChanged();

        void OnSelected();

        void OnDeselected();

        void TranslateControls();

        void TranslateControls(System.Windows.DependencyObject rootControl);

        bool ValidateApply();

        bool RefreshRemoteFeaturesOnWriteConfiguration { get; }
    }
}
