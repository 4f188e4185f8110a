using System.Windows;

using System.Windows.Controls;
using System.Text;
using Valrotia.DataHubWebView.Resources;
using Valrotia.DataHubWebView;
using System;
using System.Windows.Browser;

namespace Valrotia.DataHubWebView
{
    // Inside the namespace, so DataHubAPI is the WebView API and not the namespace Valrotia.DataHubAPI.
    using Valrotia.DHSilverlightAPI;

    /// <summary>
    /// This class exists as a container for logo,text/version/etc.
    /// 
    /// To put it simply, this class is bindable, user-editable data for BrandingControl.
    /// 
    /// All of these values will be bound to the dependency properties on the BrandBar or
    /// any other control that may be using them.
    /// 
    /// </summary>
    public class Branding : DependencyObject
    {
        private string m_CopyrightNotice;
        private string m_PatentNotice;
        private string m_Version;
        private string m_SourceFolder;
        private string m_OemKey;
        
        private bool? m_AllowOEM;

        private string m_ProductName;
        private string m_ProductNameLong;
        private string m_ProductImageSource;
        private string m_DataHubProductName;
        private string m_LogoHyperlinkButtonImageSource;
        private string m_LogoHyperlinkButtonUrl;

        private string m_AboutDevelopedBy;
        private string m_AboutCopyright;
        private string m_AboutTrademarks;
        private string m_LegalUrl;
        /// <summary>
        /// The application name.
        /// Typically, this is the name of your XAP file
        /// (minus the ".XAP")
        /// </summary>
        public string ApplicationName { get; set; }

        /// <summary>
        /// Company name
        /// </summary>
        public string CompanyName { get; set; }

        /// <summary>
        /// Company image source uri
        /// </summary>
        public string CompanyImageSource { get; set; }

        /// <summary>
        /// Company image source small
        /// </summary>
        public string CompanyImageSourceSmall { get; set; }

        /// <summary>
        /// Company website
        /// </summary>
        public string CompanyUrl { get; set; }

        /// <summary>
        /// Web service name
        /// </summary>
        public string ServiceName { get; set; }

        /// <summary>
        /// OnlineHelpUrL
        /// </summary>
        public string OnlineHelpUrl { get; set; }

        /// <summary>
        /// Web service iconic image
        /// </summary>
        public string ServiceImageSource { get; set; }

        /// <summary>
        /// Text that appears in the 'About' box containing copyright notice
        /// </summary>
        public string CopyrightNotice
        {
            get { return m_CopyrightNotice; }
        }

        /// <summary>
        /// Sets the copyright notice.
        /// </summary>
        /// <param name="copyrightNotice">The copyright notice.</param>
        public void SetCopyrightNotice(string copyrightNotice)
        {
            m_CopyrightNotice = copyrightNotice;
        }

        /// <summary>
        /// Text that appears in the 'About' box containing patent notice
        /// </summary>
        public string PatentNotice
        {
            get { return m_PatentNotice; }
        }

        /// <summary>
        /// Sets the patent notice.
        /// </summary>
        /// <param name="patentNotice">The patent notice.</param>
        public void SetPatentNotice(string patentNotice)
        {
            m_PatentNotice = patentNotice;
        }

        /// <summary>
        /// Product version.  This setter is a placebo;
        /// use SetVersion instead.
        /// </summary>
        /// <value>The version.</value>
        public string Version
        {
            get { return m_Version; }
            // Assignments are ignored so that bindings cannot change the version; only SetVersion
            // writes it.
            set { return; }
        }

        public void SetVersion(string version)
        {
            m_Version = version;
        }

        /// <summary>
        /// Contains the foldername from which all datahub controls within this application should (or must) look for their static content (i.e. any images their logic may require)
        /// </summary>
        public string SourceFolder
        {
            get { return m_SourceFolder; }
            set { m_SourceFolder = value; }
        }

        /// <summary>
        /// Contains textstrings for localization
        /// </summary>
        public TextStrings Strings { get; set; }

        #region oem-supplied values
        #region oem-constants
        /// <summary>
        /// Gets or sets the oem key.
        /// </summary>
        /// <value>The oem key.</value>
        public string OemKey
        {
            get { return m_OemKey; }
            set
            {
                // Clearing the cache forces AllowOEM to compare the new key against the hash again
                // on the next read.
                m_AllowOEM = null;
                m_OemKey = value;
            }
        }

        /// <summary>
        /// Gets or sets the name of the product.
        /// </summary>
        /// <value>The name of the product.</value>
        public string ProductName
        {
            // Partner values read as null until the supplied key matches, so bindings fall back to
            // whatever the control shows for null.
            get { return AllowOEM ? m_ProductName : null; }
            set 
            {
                // The product name is part of the hashed text, so a new name must invalidate the
                // cached match.
                m_AllowOEM = null;
                m_ProductName = value; 
            }
        }

        /// <summary>
        /// Gets or sets the name of the product long.
        /// </summary>
        /// <value>The name of the product long.</value>
        public string ProductNameLong
        {
            // This field is not part of the hash, so its setter leaves the cached match alone.
            get { return AllowOEM ? m_ProductNameLong : null; }
            set { m_ProductNameLong = value; }
        }

        /// <summary>
        /// Gets or sets the product image source.
        /// </summary>
        /// <value>The product image source.</value>
        public string ProductImageSource
        {
            get { return AllowOEM ? m_ProductImageSource : null; }
            set { m_ProductImageSource = value; }
        }

        /// <summary>
        /// True while no partner branding applies (no OEM key that matches).
        /// </summary>
        public bool IsDefaultBranding
        {
            get { return !AllowOEM; }
        }

        /// <summary>
        /// The Help menu captions of the branded about commands; null without partner branding.
        /// </summary>
        public string HelpAboutProduct
        {
            get { return AllowOEM ? "About " + m_ProductName : null; }
        }

        public string HelpAboutCompany
        {
            get { return AllowOEM ? "About " + CompanyName : null; }
        }

        /// <summary>
        /// Gets or sets the data hub product name.
        /// </summary>
        /// <value>The data hub product name.</value>
        public string DataHubProductName
        {
            get { return AllowOEM ? m_DataHubProductName : null; }
            set { m_DataHubProductName = value; }
        }

        /// <summary>
        /// Gets or sets the logo hyperlink button image source.
        /// </summary>
        /// <value>The logo hyperlink button image source.</value>
        public string LogoHyperlinkButtonImageSource
        {
            get { return AllowOEM ? m_LogoHyperlinkButtonImageSource : null; }
            set { m_LogoHyperlinkButtonImageSource = value; }
        }

        /// <summary>
        /// Gets or sets the logo hyperlink button URL.
        /// </summary>
        /// <value>The logo hyperlink button URL.</value>
        public string LogoHyperlinkButtonUrl
        {
            get { return AllowOEM ? m_LogoHyperlinkButtonUrl : null; }
            set { m_LogoHyperlinkButtonUrl = value; }
        }

        /// <summary>
        /// Gets or sets the about developed by.
        /// </summary>
        /// <value>The about developed by.</value>
        public string AboutDevelopedBy
        {
            get { return AllowOEM ? m_AboutDevelopedBy : null; }
            set { m_AboutDevelopedBy = value; }
        }

        /// <summary>
        /// Gets or sets the about copyright.
        /// </summary>
        /// <value>The about copyright.</value>
        public string AboutCopyright
        {
            get { return AllowOEM ? m_AboutCopyright : null; }
            set { m_AboutCopyright = value; }
        }

        /// <summary>
        /// Gets or sets the about trademarks.
        /// </summary>
        /// <value>The about trademarks.</value>
        public string AboutTrademarks
        {
            get { return AllowOEM ? m_AboutTrademarks : null; }
            set { m_AboutTrademarks = value; }
        }

        public string LegalUrl
        {
            get { return AllowOEM ? m_LegalUrl : null; }
            set
            {
                // The legal link is part of the hashed text, so a new link must invalidate the
                // cached match.
                m_AllowOEM = null;
                m_LegalUrl = value;
            }
        }
        #endregion

        #region oem-functions

        /// <summary>
        /// Gets the image source from url.
        /// </summary>
        /// <param name="url">The URL.</param>
        /// <returns></returns>
        public string GetRootRelativeImageSource(string url)
        {
            // An empty folder is rejected too, since relative paths would then resolve against the
            // site root.
            if (string.IsNullOrEmpty(SourceFolder))
            {
                throw new Exception(String.Format("{0} SourceFolder cannot be null.", GetType().Name));
            }

            if (Uri.IsWellFormedUriString(url, UriKind.Absolute))
            {
                return url;
            }
            // A path that already begins with the folder, compared without regard to case, is
            // placed under "Content/Common/" rather than having the folder prefixed a second time.
            if (url.StartsWith(SourceFolder, StringComparison.OrdinalIgnoreCase))
            {
                return @"Content/Common/" + url;
            }
            // With folder "Images", "logo.png" becomes "Images/logo.png".
            return SourceFolder + "/" + url;
        }

        /// <summary>
        /// Turns the branding images named by file (in SourceFolder) into absolute URLs on the hub,
        /// which the image loader needs; images already given as absolute URLs stay as they are.
        /// </summary>
        public void SetImageUrls()
        {
            CompanyImageSource = GetImageUrl(CompanyImageSource);
            CompanyImageSourceSmall = GetImageUrl(CompanyImageSourceSmall);
            ServiceImageSource = GetImageUrl(ServiceImageSource);
            m_ProductImageSource = GetImageUrl(m_ProductImageSource);
            m_LogoHyperlinkButtonImageSource = GetImageUrl(m_LogoHyperlinkButtonImageSource);
        }

        private string GetImageUrl(string imageSource)
        {
            return string.IsNullOrEmpty(imageSource) ? imageSource : DataHubConnectionController.CreateDynamicURL(GetRootRelativeImageSource(imageSource));
        }

        #endregion

        /// <summary>
        /// Gets the oem key.
        /// </summary>
        /// <param name="branding">The branding.</param>
        /// <returns></returns>
        public static string GetOemKeyFromBranding(Branding branding)
        {
            var sb = new StringBuilder();
            if (branding == null)
            {
                sb.Append("#NA");
            }
            else
            {
                // Missing parts become "#NA" so that null and each field position give a stable
                // text, e.g. "Acme|#NA|#NA" when only the company is set.
                sb.Append(branding.CompanyName != null ? branding.CompanyName : "#NA");
                sb.Append("|");
                // The backing fields are read directly because the public getters return null
                // until the key matches, which would make the hash depend on its own result.
                sb.Append(branding.m_ProductName != null ? branding.m_ProductName : "#NA");
                sb.Append("|");
                sb.Append(branding.m_LegalUrl != null ? branding.m_LegalUrl : "#NA");
            }

            // The key a partner must supply is this hash of "company|product|legal link"; an
            // exact, case-sensitive match is needed.
            return DataHubAPI.ComputeMD5Hash(sb.ToString());
        }

        /// <summary>
        /// Gets a value indicating whether [allow OEM].
        /// </summary>
        /// <value><c>true</c> if [allow OEM]; otherwise, <c>false</c>.</value>
        private bool AllowOEM
        {
            get
            {
                if (!m_AllowOEM.HasValue)
                {
                    if (m_OemKey != null)
                    {
                        // The cached result is computed once per change of key, product name or
                        // legal link, because only those setters reset m_AllowOEM; changing
                        // CompanyName after the first read keeps the earlier answer.
                        m_AllowOEM = m_OemKey.Equals(GetOemKeyFromBranding(this), StringComparison.InvariantCulture);
                    }
                    else
                    {
                        // No key means no partner branding, and nothing is cached here, so a key
                        // set later is still checked on the next read.
                        return false;
                    }
                }
                return m_AllowOEM.Value;
            }
        }
        #endregion
    }
}
