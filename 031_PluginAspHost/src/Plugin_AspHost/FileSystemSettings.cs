/*
 * Holds the list of directory specs from XML together with upload limits, and picks the first spec
 * that accepts a given request.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using System.Xml.Serialization;

using System.ComponentModel;

namespace Plugin_AspHost
{
	[XmlRoot()]
	public class FileSystemSettings
	{
		[XmlElement( "Directory" )]
		public List<DirectorySpec> Directories { get; set; }
		
        [XmlAttribute]
        public string Version;

		[XmlIgnore()]
		public FileSystemThread Parent { get; set; }

		[XmlAttribute]
		[DefaultValue("10")]
		public string MaxUploadFileSizeInMB = "10";
		
		[XmlAttribute]
		public string ForbiddenFilenamePattern;

		
		/// <summary>
		/// List.Find returns the first spec in list order whose AppliesTo is true, or null if none
		/// does, so earlier Directory elements take precedence over later ones.
		/// </summary>
		public DirectorySpec FindApplicableSpec( string url,
		                                         FileSystemAccess accessFlags,
		                                         bool isGlobal,
                                                 bool acceptRoot,
                                                 bool ignoreAccessFlags = false,
                                                 bool ignorePatterns = false )
		{
			return this.Directories.Find(
                x => x.AppliesTo(   url,
                                    accessFlags,
                                    isGlobal,
                                    acceptRoot,
                                    ignoreAccessFlags,
                                    ignorePatterns ) );
        }
	}
}
