/*
 * Describes one configured content directory and decides whether a request URL may use it. The
 * directory's location is built from the parent of a named content cache's root folder, the
 * requesting user's organization taken from ParentThread, and Root, in which "{UserName}" can be
 * replaced by the user's name. AppliesTo checks a request in a fixed order: scope, URL match,
 * access flags, then per-operation checks. Those checks use regex patterns or test whether a
 * directory exists on disk, and UrlToFilename maps URLs to disk paths for them.
 */
using System;
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using Valrotia.DataHub;
using Valrotia;

using System.ComponentModel;

namespace Plugin_AspHost
{
    [XmlRoot()]
    public class DirectorySpec
    {
        /// <summary>
        /// Name passed to the content manager's named-cache lookup in ContentCache.
        /// </summary>
        [XmlAttribute]
        public string ContentCacheName;

        /// <summary>
        /// When true, the directory lives under Content\Organizations\&lt;organization&gt;;
        /// otherwise it lives under Content\Common. AppliesTo also uses it to pick request scope.
        /// </summary>
        [XmlAttribute]
        [DefaultValue(true)]
        public bool IsOrganizationRelative = true;
		
        [XmlAttribute]
        [DefaultValue(FileSystemAccess.Read)]
        public FileSystemAccess Access = FileSystemAccess.Read;
		
		/// <summary>
		/// Directory URL relative to FullDirectoryName; may contain "{UserName}", which
		/// DirectoryName substitutes.
		/// </summary>
		[XmlAttribute]
		public string Root;
		
		[XmlAttribute]
		[DefaultValue(false)]
		public bool IsUserSubdirectory;
		
		/// <summary>
		/// Lets a URL equal to the directory itself match in AppliesTo, but only when the caller
		/// also passes acceptRoot.
		/// </summary>
		[XmlAttribute]
		[DefaultValue(false)]
		public bool AllowRootManipulation;

		[XmlAttribute]
		[DefaultValue("WebContent_Read")]
		public string WebReadPermission = "WebContent_Read";
		
		[XmlAttribute]
		[DefaultValue("WebContent_UploadHtml")]
		public string WebWritePermission = "WebContent_UploadHtml";

		/// <summary>
		/// Regex that, on a match, grants read access in AppliesTo even when no directory exists at
		/// the URL.
		/// </summary>
		[XmlAttribute]
		[DefaultValue(null)]
		public string ReadablePattern;
		
		[XmlAttribute]
		[DefaultValue(null)]
		public string WritablePattern;
		
		[XmlAttribute]
		[DefaultValue(null)]
		public string ForbiddenPattern;		

		/// <summary>
		/// Supplies the user identity; while null, OrganizationName and UserName are empty strings.
		/// </summary>
		[XmlIgnore()]
		public FileSystemThread ParentThread;
		
		#region member properties
		
		[XmlIgnore()]
		public IContentCache ContentCache
		{
			get
			{
				return ManagerAccessor.ContentManager.GetNamedCache( ContentCacheName );
			}
		}
		
		[XmlIgnore()]
		public string OrganizationName
		{
			get
			{
				if ( ( ParentThread == null ) || ( ParentThread.UserIdentity == null ) )
					return string.Empty;
				return ParentThread.UserIdentity.OrganizationName;
			}
		}

		[XmlIgnore()]
		public string UserName
		{
			get
			{
				if ( ( ParentThread == null ) || ( ParentThread.UserIdentity == null ) )
					return string.Empty;
				return ParentThread.UserIdentity.UserName;
			}
		}

		[XmlIgnore()]
		public string FullDirectoryName
		{
			get
			{
				// Example: a cache root of C:\Site\wwwroot has parent C:\Site, so an organization
				// OrgA gives C:\Site\Content\Organizations\OrgA.
				string parent = ContentCache.RootDirectoryInfo.Parent.FullName;
				string directoryName;
				
				if ( this.IsOrganizationRelative == true )
				{
					directoryName = Path.Combine( parent, @"Content\Organizations", this.OrganizationName );
				}
				else
				{
					directoryName = Path.Combine( parent, @"Content\Common" );
				}
				
				return directoryName;
			}
		}
		
		[XmlIgnore()]
		public string FullDirectoryPath
		{
			get
			{
				// The two parts are joined with no separator in between, e.g. "...\OrgA" + "/docs"
				// gives "...\OrgA/docs" before conversion.
				return PathHelper.ConvertToFilePath( string.Format( "{0}{1}", this.FullDirectoryName, this.DirectoryName ) );
			}
		}
		
		[XmlIgnore()]
		public string FullUrl
		{
			get
			{
				// Strips the cache root's parent prefix, e.g. C:\Site\Content\Common becomes
				// \Content\Common.
				return this.FullDirectoryName.Substring( this.ContentCache.RootDirectoryInfo.Parent.FullName.Length );
			}
		}

		[XmlIgnore()]
		public string DirectoryName
		{
			get
			{
				if ( IsUserSubdirectory && ( !string.IsNullOrEmpty( UserName ) ) )
					return Root.Replace( "{UserName}", UserName );
				
				return Root;
			}
		}
		#endregion
		
		#region methods
	
		public bool AppliesTo( string url,
		                       FileSystemAccess accessFlags,
		                       bool isGlobal,
		                       bool acceptRoot,
		                       bool ignoreAccessFlags = false,
		                       bool ignorePatterns = false )
		{
			// Organization-relative specs answer only non-global requests, and common specs answer
			// only global ones.
			if ( isGlobal == this.IsOrganizationRelative )
				return false;
			
			// A child URL always passes this step; the directory URL itself passes only if both
			// root flags allow it.
			if ( ( !this.IsThisUrl( url ) || !this.AllowRootManipulation || !acceptRoot ) &&
			     !this.IsChildUrl( url ) )
			{
				return false;
			}

            if (ignoreAccessFlags)
                return true;
			
			// Every requested flag must be granted; a zero flag set passes here and then falls
			// through to the final false.
			if ( ( this.Access & accessFlags ) != accessFlags )
				return false;

            // CreateDir is tested first, so any flag set containing it only requires the parent
            // directory of the URL to exist.
            if ( ( accessFlags & FileSystemAccess.CreateDir ) != 0 )
            {
                if ( Directory.Exists( UrlToFilename( Path.GetDirectoryName( url ) ) ) )
                    return true;

                return false;
            }
            
            if ( ( accessFlags & ( FileSystemAccess.Write | FileSystemAccess.Delete | FileSystemAccess.CreateFile ) ) != 0 )
            {
                if ( ignorePatterns )
                    return true;

                if (    ( WritablePattern != null )
                     && ( System.Text.RegularExpressions.Regex.IsMatch( url, WritablePattern ) == true ) )
                {
                    return true;
                }

                // Without a pattern match, only a URL that names an existing directory qualifies;
                // a plain file URL does not.
                if ( Directory.Exists( UrlToFilename( url ) ) )
                    return true;

                return false;
            }

            if ( ( accessFlags & FileSystemAccess.Read ) != 0 )
            {
                if ( ignorePatterns )
                    return true;

                if (    ( ReadablePattern != null )
                     && ( System.Text.RegularExpressions.Regex.IsMatch( url, ReadablePattern ) == true ) )
                {
                    return true;
                }

                if ( Directory.Exists( UrlToFilename( url ) ) )
                    return true;

                return false;
            }
            
			return false;			
		}
		
		public string UrlToFilename( string url )
		{
			string pathPart = url;
			// Leading separators are stripped because Path.Combine would otherwise treat
			// "/docs/a.txt" as rooted and drop FullDirectoryName.
			while ( pathPart.Length > 0 && ( pathPart[0] == Path.AltDirectorySeparatorChar || pathPart[0] == Path.DirectorySeparatorChar ) )
			{
				pathPart = pathPart.Substring( 1 );
			}
			
			return PathHelper.ConvertToFilePath( Path.Combine( this.FullDirectoryName, pathPart ) );
		}
		
		public bool IsThisUrl( string url )
		{
			// Case-insensitive, unlike the prefix test in IsChildUrl.
			return url.Equals( this.DirectoryName, StringComparison.InvariantCultureIgnoreCase );
		}
		
		public bool IsChildUrl( string url )
		{
			if ( ( url.Length > this.DirectoryName.Length ) &&
				 ( this.DirectoryName.Equals( url.Substring( 0, this.DirectoryName.Length ) ) ) )
			{
				// Requiring a separator at the boundary keeps "/docs2" from counting as a child of
				// "/docs".
				if ( ( url[this.DirectoryName.Length] == Path.DirectorySeparatorChar ) || 
				     ( url[this.DirectoryName.Length] == Path.AltDirectorySeparatorChar ) )
				{
					return true;
				}
			}
			
			return false;
		}

		public override string ToString()
		{
			return string.Format( "{0}: [{1}] {2} ({3})", this.GetType().Name, this.ContentCacheName, this.DirectoryName, this.IsOrganizationRelative == true ? "org-specific" : "common" );
		}
		#endregion
	}
}
