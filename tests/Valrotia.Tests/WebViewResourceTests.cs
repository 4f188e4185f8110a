using System;
using System.Collections.Generic;
using System.Globalization;
using System.Threading;
using Valrotia.DataHubWebView;
using Commands = Valrotia.DataHubWebView.Literals.UI.Commands;
using Keys = Valrotia.DataHubWebView.Literals.LocalizationResources.Keys;
using Xunit;

namespace Valrotia.Tests
{
    /// <summary>
    /// The WebView's text and command lookups (010) by the keys its literals hold (007).
    /// </summary>
    public class WebViewResourceTests : IDisposable
    {
        readonly CultureInfo culture = Thread.CurrentThread.CurrentUICulture;

        public void Dispose()
        {
            ResourceManagerHelper.DynamicResourceDictionaries_TextStrings.Clear();
            ResourceManagerHelper.DynamicResourceDictionaries_Commands.Clear();
            ResourceManagerHelper.ChangeUICulture(culture);
        }

        [Fact]
        public void TextLookupsAnswerTheEnglishTextAndReportMissingKeys()
        {
            Assert.Equal("<Untitled Page>", ResourceManagerHelper.GetResourceTextString(Keys.PageProperties.UntitledPageText));
            Assert.Equal("Script Compile Error: {0}", ResourceManagerHelper.GetResourceTextString(Keys.LabelText.ScriptCompileError));

            string missing = null;
            EventHandler<ResourceManagerHelper.MissingResourceEventArgs> handler = (sender, e) => missing = e.ResourceId;
            ResourceManagerHelper.MissingResource += handler;
            try
            {
                Assert.Equal("String resource ID 'EX_TraceNotInitalized' not found", ResourceManagerHelper.GetResourceTextString(Keys.ExceptionMessages.TraceNotInitialized));
                Assert.Equal("EX_TraceNotInitalized", missing);
                Assert.Null(ResourceManagerHelper.GetResourceTextString(Keys.ExceptionMessages.TraceNotInitialized, true));
                Assert.Equal("", ResourceManagerHelper.GetResourceCommandText(Commands.File.Open));
            }
            finally
            {
                ResourceManagerHelper.MissingResource -= handler;
            }
        }

        [Fact]
        public void LoadedTranslationsComeFirstForTheUICultureAndItsParents()
        {
            CultureInfo german = new CultureInfo("de");
            ResourceManagerHelper.DynamicResourceDictionaries_TextStrings[german] = new Dictionary<string, string> { { Keys.LabelText.ScriptCompileError, "Skriptfehler: {0}" } };
            ResourceManagerHelper.DynamicResourceDictionaries_Commands[german] = new Dictionary<string, string> { { Commands.File.Open, "Öffnen..." } };

            ResourceManagerHelper.ChangeUICulture(new CultureInfo("de-AT"));
            Assert.Equal("Skriptfehler: {0}", ResourceManagerHelper.GetResourceTextString(Keys.LabelText.ScriptCompileError));
            Assert.Equal("<Untitled Page>", ResourceManagerHelper.GetResourceTextString(Keys.PageProperties.UntitledPageText));
            Assert.Equal("Öffnen", ResourceManagerHelper.GetResourceCommandText(Commands.File.Open, true));

            // The command cache is emptied on a culture change, so the German text does not stay.
            ResourceManagerHelper.ChangeUICulture(new CultureInfo("en-US"));
            Assert.Equal("", ResourceManagerHelper.GetResourceCommandText(Commands.File.Open));
        }
    }
}
