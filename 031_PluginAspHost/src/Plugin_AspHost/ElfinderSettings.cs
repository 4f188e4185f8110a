/*
 * Holds settings for the elFinder file manager, read from and written to XML attributes and
 * repeated elements. The DefaultValue attributes let the serializer leave out attributes that
 * still hold their defaults.
 */
using System.Xml;
using System.Xml.Serialization;

using System.ComponentModel;
using System.Collections.Generic;

namespace Plugin_AspHost
{
	[XmlRoot()]
	public class ElfinderSettings
	{
		/// <summary>
		/// Not serialized; it has to be set in code after loading.
		/// </summary>
		[XmlIgnore()]
		public string ArcAppPath;
		
		[XmlAttribute]
		[DefaultValue("/")]
		public string RootPath = "/";

		[XmlAttribute]
		[DefaultValue("/filesystem")]
		public string RootUrl = "/filesystem";

		[XmlAttribute]
		[DefaultValue("Alias")]
		public string RootAlias = "Alias";

		[XmlAttribute]
		[DefaultValue("true")]
		public string DotFiles = "true";

		[XmlAttribute]
		[DefaultValue("10")]
		public string UplMaxSize = "10";

		[XmlAttribute]
		[DefaultValue(".tmb")]
		public string TmbDir = ".tmb";

		[XmlAttribute]
		[DefaultValue(".thumbs")]
		public string TmbUrl = ".thumbs";

		[XmlAttribute]
		[DefaultValue(5)]
		public int TmbsAtOnce = 5;

		[XmlAttribute]
		[DefaultValue("allow,deny")]
		public string uploadOrder = "allow,deny";

		[XmlAttribute]
		[DefaultValue(0)]
		public int CacheDuration;
		
		[XmlElement]
		public List<string> DisabledCommands;
		
		[XmlElement]
		public List<string> DisabledMimeTypes;

		[XmlElement]
		public List<string> uploadDeny;
		
		[XmlElement]
		public List<string> uploadAllow;
		
		[XmlElement]
		public List<string> ArchivesMimeTypes;
		
		/// <summary>
		/// The lists start empty rather than null, so settings without these elements still give
		/// usable, empty lists.
		/// </summary>
		public ElfinderSettings()
		{
			this.DisabledCommands = new List<string>();
			this.DisabledMimeTypes = new List<string>();
			this.uploadDeny = new List<string>();
			this.uploadAllow = new List<string>();
			this.ArchivesMimeTypes = new List<string>();
		}
	}
}
