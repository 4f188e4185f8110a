using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Text;
using Valrotia.DataHubWebView;
using Valrotia.DataHubWebView.Helpers;
using Xunit;
using Permission = Valrotia.DataHub.Serialization.Permission;
using PermissionRecord = Valrotia.DataHub.Serialization.PermissionRecord;

namespace Valrotia.Tests
{
    /// <summary>
    /// The WebView application infrastructure (001) beneath its WPF classes: the page data a page is
    /// saved and read back as, and the permissions the hub answers a login with.
    /// </summary>
    public class WebViewInfrastructureTests
    {
        const string Page = "<c:InterfaceLayout xmlns:c=\"clr-namespace:Valrotia.DataHubWebView;assembly=DataHubWebViewApplicationInfrastructure\" Version=\"2.0\" PageName=\"Pumps äöü\" />";

        static string Read(string reply)
        {
            return ZipHelper.GetStringFromEncodedStream(new MemoryStream(Encoding.UTF8.GetBytes(reply)));
        }

        [Fact]
        public void APageSavedZippedReadsBackAsDoOlderRawZipAndPlainPages()
        {
            // Saved as the page writer sends it: "zip" and the base64 of a zip archive.
            string saved = ZipHelper.Zip(Page);
            Assert.StartsWith("zip", saved);
            Assert.Equal(Page, Read(saved));

            // An older page file holds the zip archive itself ("PK..."); a plain page is its text.
            byte[] archive = System.Convert.FromBase64String(saved.Substring(3));
            Assert.Equal(Page, ZipHelper.GetStringFromEncodedStream(new MemoryStream(archive)));
            Assert.Equal(Page, Read(Page));
        }

        [Fact]
        public void APageStreamNotAtItsStartIsReadWhole()
        {
            // A stream the page was just written into still stands at its end.
            byte[] page = Encoding.UTF8.GetBytes(Page);
            var written = new MemoryStream();
            written.Write(page, 0, page.Length);
            Assert.Equal(Page, Valrotia.DataHubWebView.Helpers.ZipHelper.GetStringFromEncodedStream(written));
            Assert.Equal(page.Length, written.Position);
        }

        [Fact]
        public void AControlsLabelsCopyWithItFromItsPrototype()
        {
            // EditableObjectConfig copies each localization resource of the prototype this way.
            var resource = new LocalizationResource { UICulture = "de-DE", LabelKeys = new ObservableCollection<LabelKey> { new LabelKey { Key = "Level", Label = "Füllstand" } } };
            LocalizationResource copy = resource.Copy();
            Assert.Equal("de-DE", copy.UICulture);
            Assert.Equal("Füllstand", copy.LabelKeys.Single().Label);
            Assert.NotSame(resource.LabelKeys[0], copy.LabelKeys[0]);
        }

        [Fact]
        public void TheHubsPermissionsReadAsTheLoginReadsThem()
        {
            PermissionRecord record = SerializationHelper.DeserializeObject<PermissionRecord>(
                "<PermissionRecord Identity=\"Plant/ann\">" +
                "<Permission Name=\"WebView_DesignMode\" PermissionType=\"DataHub\" Value=\"true\" />" +
                "<Permission Name=\"WebView_RunMode\" PermissionType=\"datahub\" Value=\"0\" /></PermissionRecord>");
            Assert.Equal("Plant/ann", record.Identity);
            Permission design = record.Permissions[0];
            Assert.True(design.IsPermitted);
            Assert.False(record.Permissions[1].IsPermitted);
            Assert.Equal("DataHub||WebView_DesignMode", design.Key);

            // Equality follows the key (ignoring case) and the value (ignoring case), in lists too.
            var same = new Permission { Name = "webview_designmode", PermissionType = "DataHub", Value = "TRUE" };
            Assert.True(design.Equals(same));
            Assert.Contains(same, record.Permissions);
            Assert.False(design.Equals(record.Permissions[1]));
        }

        [Fact]
        public void AnOrganizationsContentLinkIsShadowedToTheRoot()
        {
            // As a page's background image link is switched before the page is used.
            Assert.Equal("/Images/pump.png", UriHelper.GetShadowedUriString("/Content/Organizations/Acme/Images/pump.png"));
        }
    }
}
