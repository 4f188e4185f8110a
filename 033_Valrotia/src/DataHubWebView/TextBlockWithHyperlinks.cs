using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

namespace DataHubWebView
{
    /// <summary>
    /// This is a special textblock that can have HTML style hyperlinks in its text string.  This hyperlink format is:
    /// "[a    href='https://docs.example/users-guide.pdf']Users Guide[/a]"
    /// When a string looks like this, an embedded hyperlink will be placed inline with the surrounding text.
    /// </summary>
    public class TextBlockWithHyperlinks : TextBlock
    {
        /// <summary>
        /// This regular expression detects the presence of an embedded hyperlink in the text.
        /// </summary>
        Regex regexContainsHyperlink = new Regex(@"\[a\s+href='(?<link>[^']+)'\](?<text>.*?)\[/a\]", RegexOptions.Compiled);
        /// <summary>
        /// The lazy textBeforeLink group stops at the next link on a line, so each link yields
        /// its own match carrying the text that precedes it.
        /// </summary>
        Regex regexAllHyperlinks = new Regex(@"(?<textBeforeLink>.*?)(\[a\s+href='(?<link>[^']+)'\](?<text>.*?)\[/a\])", RegexOptions.Compiled | RegexOptions.Multiline);
        /// <summary>
        /// With Multiline, each line of the text becomes one match, so links never span lines and
        /// each line is followed by a LineBreak.
        /// </summary>
        Regex regexSingleline = new Regex(@"^.*$", RegexOptions.Compiled | RegexOptions.Multiline);

        /// <summary>
        /// The EndInit method is called only AFTER an initial text property setting has happened (if it happens).
        /// From then on, every change of the text property is checked for embedded hyperlinks.
        /// </summary>
        public override void EndInit()
        {
            // Tell the dependency object (text block) to informe us of changes to the text property
            var dependencyPropDesc = DependencyPropertyDescriptor.FromProperty(TextBlock.TextProperty, typeof(TextBlock));

            // Hooked in EndInit so the initial Text set during XAML loading is not processed; only
            // later changes are. The handler is never removed.
            dependencyPropDesc.AddValueChanged(this,
                (sender, args) =>
                {
                    // when the property changes, check the text string for embedded hyperlinks
                    // and rebuild the inlines with clickable links.
                    var text = (sender as TextBlock)?.Text;
                    if (text != null)
                    {
                        // Text without link markup is left as the plain Text value, untouched.
                        if (regexContainsHyperlink.IsMatch(text))
                        {
                            ReplaceTextWithHyperlinks(text);
                        }
                    }
                });
            
            base.EndInit();

        }

        private void ReplaceTextWithHyperlinks(string textWithHyperlinks)
        {
            // Rebuilding from scratch replaces the whole content, so the plain Text is superseded
            // by these inlines.
            Inlines.Clear();

            foreach (Match m in regexSingleline.Matches(textWithHyperlinks))
            {
                MatchCollection allLinksInString = regexAllHyperlinks.Matches(m.Value);

                if (allLinksInString.Count > 0)
                {
                    // this line holds one or more hyperlinks.  Handle each of them
                    foreach (Match link in allLinksInString)
                    {
                        var textBeforeLink = link.Groups["textBeforeLink"].Value;
                        var url = link.Groups["link"].Value;
                        var linkText = link.Groups["text"].Value;

                        if (!String.IsNullOrEmpty(textBeforeLink))
                        {
                            Inlines.Add(textBeforeLink);
                        }

                        if (!String.IsNullOrEmpty(url))
                        {
                            Hyperlink hyperlink = new Hyperlink();
                            // new Uri throws for a relative or malformed href, which aborts the
                            // rebuild partway.
                            hyperlink.NavigateUri = new Uri(url);
                            // The text group always succeeds when the link matches, so an empty
                            // link text gives an empty hyperlink rather than falling back to the
                            // URL.
                            hyperlink.Inlines.Add(linkText ?? url);

                            hyperlink.RequestNavigate += (o, e) =>
                            {
                                // Opens the link with the shell's default handler for that URI.
                                Process.Start(e.Uri.ToString());
                            };

                            Inlines.Add(hyperlink);
                        }
                    }
                }
                else
                {
                    Inlines.Add(m.Value);
                }
                Inlines.Add(new LineBreak{});
            }

            // Drops the LineBreak added after the final line, so "a\nb" ends as a, break, b with
            // nothing trailing.
            if (this.Inlines.LastInline.GetType() == typeof(LineBreak))
            {
                Inlines.Remove(Inlines.LastInline);
            }
        }
    }
}
