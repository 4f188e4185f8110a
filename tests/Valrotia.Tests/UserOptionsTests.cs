using Xunit;
using Settings = Valrotia.DataHubWebView.ApplicationSettingsHelper;

namespace Valrotia.Tests
{
    /// <summary>
    /// The designer's user options (033's SaveUserOptions/RetrieveUserOptions), beneath the WPF main view:
    /// kept by the application settings in isolated storage.
    /// </summary>
    public class UserOptionsTests
    {
        [Fact]
        public void OptionsAreSavedAndReadBackInTheNextSession()
        {
            Assert.True(Settings.IsIsolatedStorageAvailable(false));
            Settings.SaveApplicationSetting("OPTION_UserOptionsTestGridSize", 12, false);
            Settings.SaveApplicationSetting("COOKIE_UserOptionsTestCookie", "tank 3", false);
            Settings.CommitApplicationSettings();

            // A new session reads the settings from the store again.
            Settings.ApplicationSettings = null;
            Settings.LoadApplicationSettings();
            Assert.Equal(12, Settings.GetApplicationSetting("OPTION_UserOptionsTestGridSize"));
            Assert.Equal("tank 3", Settings.GetApplicationSetting("COOKIE_UserOptionsTestCookie"));
            Assert.Null(Settings.GetApplicationSetting("OPTION_UserOptionsTestNeverSaved"));

            Settings.ApplicationSettings.Remove("OPTION_UserOptionsTestGridSize");
            Settings.ApplicationSettings.Remove("COOKIE_UserOptionsTestCookie");
            Settings.CommitApplicationSettings();
        }
    }
}
