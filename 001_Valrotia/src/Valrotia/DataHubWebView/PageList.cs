/*
 * Groups page configurations under one content type and user, and makes them enumerable as
 * PageConfig items. The ContentProperty attribute lets XAML place child elements straight into
 * Pages. The XML attributes make serialization write a PageList root holding a Pages array of
 * PageConfig elements. Enumeration delegates to that collection.
 */
using System.Collections;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using System.Windows.Threading;

namespace Valrotia.DataHubWebView
{
    /// <summary>
    /// Represents a list of pages of the same user, folder type or otherwise
    /// </summary>
    [ContentProperty("Pages")]
    [System.Xml.Serialization.XmlRoot(ElementName = "PageList", Namespace= "clr-namespace:Valrotia.DataHubWebView;assembly=DataHubWebViewApplicationInfrastructure" )]
    public class PageList : DependencyObject, IEnumerable<PageConfig>
    {
        #region Public members

        /// <summary>
        /// ContentType and User are registered without default metadata, so User starts null and
        /// ContentType starts at its enum's zero value.
        /// </summary>
        public static readonly DependencyProperty ContentTypeProperty =
            DependencyProperty.Register("ContentType", typeof(ContentItemType), typeof(PageList), null);

        public static readonly DependencyProperty UserProperty =
            DependencyProperty.Register("User", typeof(string), typeof(PageList), null);

        /// <summary>
        /// Pages starts null and is never created here; callers must assign it.
        /// </summary>
        public static readonly DependencyProperty PagesProperty =
            DependencyProperty.Register("Pages", typeof(Pages), typeof(PageList), null);

        public PageList() { }

        public ContentItemType ContentType
        {
            get { return (ContentItemType)GetValue(ContentTypeProperty); }
            set { SetValue(ContentTypeProperty, value); }
        }

        public string User
        {
            get { return (string)GetValue(UserProperty); }
            set { SetValue(UserProperty, value); }
        }

        [System.Xml.Serialization.XmlArray(ElementName = "Pages"), System.Xml.Serialization.XmlArrayItem(ElementName = "PageConfig")]
        public Pages Pages
        {
            get { return (Pages)GetValue(PagesProperty); }
            set { SetValue(PagesProperty, value); }
        }

        public IEnumerator<PageConfig> GetEnumerator()
        {
            // Enumeration passes straight through to Pages; a list whose Pages was
            // never assigned enumerates as empty.
            if (this.Pages == null)
                return new List<PageConfig>().GetEnumerator();
            return this.Pages.GetEnumerator();
        }
        /// <summary>
        /// The non-generic enumerator reuses the generic one, so both get the same empty-list
        /// handling when Pages is null.
        /// </summary>
        IEnumerator IEnumerable.GetEnumerator()
        {
            return this.GetEnumerator();
        }

        #endregion
    }
}
