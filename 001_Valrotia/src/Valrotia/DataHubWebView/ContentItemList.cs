using System.Collections.Generic;
using System.Windows;
using System.Windows.Markup;

namespace Valrotia.DataHubWebView
{
    /// <summary>
    /// Just a strong type for list of <see cref="Valrotia.DataHubWebView.ContentItemFileInfo">ContentItemFileInfo</see>
    /// </summary>
    public class ContentItemListFileInfo : List<ContentItemFileInfo> { }

    /// <summary>
    /// The content items of one type (images, media, symbols, scripts...) that the server lists for
    /// a user, as read from WebView/GetContentItemList.dhreq.
    /// </summary>
    [ContentProperty("Items")]
    public class ContentItemList : DependencyObject, IEnumerable<ContentItemFileInfo>
    {
        public static readonly DependencyProperty ContentTypeProperty =
            DependencyProperty.Register("ContentType", typeof(ContentItemType), typeof(ContentItemList), null);

        public static readonly DependencyProperty UserProperty =
            DependencyProperty.Register("User", typeof(string), typeof(ContentItemList), null);

        public static readonly DependencyProperty ItemsProperty =
            DependencyProperty.Register("Items", typeof(ContentItemListFileInfo), typeof(ContentItemList), null);

        public ContentItemList() { }

        /// <summary>
        /// Content item type of the items in the list
        /// </summary>
        public ContentItemType ContentType
        {
            get { return (ContentItemType)GetValue(ContentTypeProperty); }
            set { SetValue(ContentTypeProperty, value); }
        }

        /// <summary>
        /// User that owns the list
        /// </summary>
        public string User
        {
            get { return (string)GetValue(UserProperty); }
            set { SetValue(UserProperty, value); }
        }

        /// <summary>
        /// The items in the list
        /// </summary>
        public ContentItemListFileInfo Items
        {
            get { return (ContentItemListFileInfo)GetValue(ItemsProperty); }
            set { SetValue(ItemsProperty, value); }
        }

        public IEnumerator<ContentItemFileInfo> GetEnumerator()
        {
            return Items.GetEnumerator();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return Items.GetEnumerator();
        }
    }
}
