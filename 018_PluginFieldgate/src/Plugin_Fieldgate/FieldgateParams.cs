/*
 * Holds one set of named string values that XmlSerializer reads from or writes to an XML element
 * named param. Each private field backs exactly one public property, and each property maps to a
 * child element with the same name as the property. No value is parsed, checked or converted: the
 * text of each element is kept as a string, so callers must interpret any number or time
 * themselves. An absent element leaves its property null, and a null property is left out on
 * serialization, so unset values round-trip as absent elements.
 */
using System.Xml.Serialization;

namespace Plugin_Fieldgate
{
	/// <summary>
	/// Summary description for FieldgateParams.
	/// </summary>
	[XmlRoot("param")]
	public class FieldgateParams
	{
		/// <summary>
		/// These are the backing fields for the properties below. They are private, so the
		/// serializer never reads them directly, and the XML names come only from the XmlElement
		/// attributes on the properties.
		/// </summary>
		private string _dch;
		private string _dch4;
		private string _dch3;
		private string _dch2;
		private string _i4;
		private string _i3;
		private string _i2;
		private string _o4;
		private string _o3;
		private string _o2;
		private string _atime;
		private string _atime4;
		private string _alt;
		private string _so;
		private string _atime3;
		private string _atime2;
		private string _si;
		private string _t1ch4;
		private string _t1ch3;
		private string _t2ch;
		private string _t1ch2;
		private string _max;
		private string _swsts4;
		private string _swsts3;
		private string _swsts2;
		private string _swsts;
		private string _val;
		private string _t1ch;
		private string _lo;
		private string _ll;
		private string _max4;
		private string _o;
		private string _t2ch4;
		private string _t2ch3;
		private string _si4;
		private string _si3;
		private string _si2;
		private string _i;
		private string _so4;
		private string _so3;
		private string _so2;
		private string _min;
		private string _c;
		/// <summary>
		/// Each property passes its value straight to its field with no validation. An empty dch
		/// element gives an empty string, not null, so a caller must treat null and empty as two
		/// separate cases.
		/// </summary>
		[XmlElement("dch")] public string dch { get { return _dch; } set { _dch = value; } }
		[XmlElement("dch4")] public string dch4 { get { return _dch4; } set { _dch4 = value; } }
		[XmlElement("dch3")] public string dch3 { get { return _dch3; } set { _dch3 = value; } }
		[XmlElement("dch2")] public string dch2 { get { return _dch2; } set { _dch2 = value; } }
		/// <summary>
		/// Suffixed properties, such as i2 through i4, are separate values with no link to the
		/// unsuffixed one. Setting one does not fill or check the others.
		/// </summary>
		[XmlElement("i4")] public string i4 { get { return _i4; } set { _i4 = value; } }
		[XmlElement("i3")] public string i3 { get { return _i3; } set { _i3 = value; } }
		[XmlElement("i2")] public string i2 { get { return _i2; } set { _i2 = value; } }
		[XmlElement("o4")] public string o4 { get { return _o4; } set { _o4 = value; } }
		[XmlElement("o3")] public string o3 { get { return _o3; } set { _o3 = value; } }
		[XmlElement("o2")] public string o2 { get { return _o2; } set { _o2 = value; } }
		[XmlElement("atime")] public string atime { get { return _atime; } set { _atime = value; } }
		[XmlElement("atime4")] public string atime4 { get { return _atime4; } set { _atime4 = value; } }
		[XmlElement("alt")] public string alt { get { return _alt; } set { _alt = value; } }
		[XmlElement("so")] public string so { get { return _so; } set { _so = value; } }
		[XmlElement("atime3")] public string atime3 { get { return _atime3; } set { _atime3 = value; } }
		[XmlElement("atime2")] public string atime2 { get { return _atime2; } set { _atime2 = value; } }
		[XmlElement("si")] public string si { get { return _si; } set { _si = value; } }
		[XmlElement("t1ch4")] public string t1ch4 { get { return _t1ch4; } set { _t1ch4 = value; } }
		[XmlElement("t1ch3")] public string t1ch3 { get { return _t1ch3; } set { _t1ch3 = value; } }
		[XmlElement("t2ch")] public string t2ch { get { return _t2ch; } set { _t2ch = value; } }
		[XmlElement("t1ch2")] public string t1ch2 { get { return _t1ch2; } set { _t1ch2 = value; } }
		[XmlElement("max")] public string max { get { return _max; } set { _max = value; } }
		[XmlElement("swsts4")] public string swsts4 { get { return _swsts4; } set { _swsts4 = value; } }
		[XmlElement("swsts3")] public string swsts3 { get { return _swsts3; } set { _swsts3 = value; } }
		[XmlElement("swsts2")] public string swsts2 { get { return _swsts2; } set { _swsts2 = value; } }
		[XmlElement("t1ch")] public string t1ch { get { return _t1ch; } set { _t1ch = value; } }
		[XmlElement("lo")] public string lo { get { return _lo; } set { _lo = value; } }
		[XmlElement("ll")] public string ll { get { return _ll; } set { _ll = value; } }
		[XmlElement("max4")] public string max4 { get { return _max4; } set { _max4 = value; } }
		[XmlElement("o")] public string o { get { return _o; } set { _o = value; } }
		[XmlElement("t2ch4")] public string t2ch4 { get { return _t2ch4; } set { _t2ch4 = value; } }
		[XmlElement("t2ch3")] public string t2ch3 { get { return _t2ch3; } set { _t2ch3 = value; } }
		[XmlElement("si4")] public string si4 { get { return _si4; } set { _si4 = value; } }
		[XmlElement("si3")] public string si3 { get { return _si3; } set { _si3 = value; } }
		[XmlElement("si2")] public string si2 { get { return _si2; } set { _si2 = value; } }
		[XmlElement("i")] public string i { get { return _i; } set { _i = value; } }
		[XmlElement("so4")] public string so4 { get { return _so4; } set { _so4 = value; } }
		[XmlElement("so3")] public string so3 { get { return _so3; } set { _so3 = value; } }
		[XmlElement("so2")] public string so2 { get { return _so2; } set { _so2 = value; } }
		[XmlElement("min")] public string min { get { return _min; } set { _min = value; } }
		[XmlElement("c")] public string c { get { return _c; } set { _c = value; } }
		/// <summary>
		/// Output order follows the order the properties are declared in, not the field order. So
		/// swsts and val are written after c as the last two elements, and moving these lines
		/// changes the element order in serialized XML.
		/// </summary>
		[XmlElement("swsts")] public string swsts { get { return _swsts; } set { _swsts = value; } }
		[XmlElement("val")] public string val { get { return _val; } set { _val = value; } }
	}
}
