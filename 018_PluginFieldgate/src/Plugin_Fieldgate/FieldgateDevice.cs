/*
 * Maps one device element of an XML document onto a plain object through XmlSerializer. The
 * element's three attributes (id, tag, type) and a long run of child elements each land in a
 * string property, and one nested param element becomes a FieldgateParams object. Every member is
 * a public get/set property over a private backing field, which is the shape XmlSerializer needs
 * to both read and write a member. The class declares no constructor, so the implicit
 * parameterless one is what the serializer uses to create the instance before filling it. Nothing
 * is parsed, checked or converted: text from the XML is stored exactly as read, and any attribute
 * or child element missing from the input leaves its property null.
 */
using System.Xml.Serialization;

namespace Plugin_Fieldgate
{
    /// <summary>
    /// The root name only applies when this type is the top of the document being read or written.
    /// Matching is case-sensitive, so a document whose root is Device or DEVICE is rejected by
    /// XmlSerializer with an InvalidOperationException instead of producing an empty object.
    /// </summary>
    [System.Xml.Serialization.XmlRootAttribute("device")]
    public class FieldgateDevice
    {

        /// <summary>
        /// Stays null unless the id attribute is present in the input. On serialization a null
        /// string property is left out of the output, so a device read without an id is written
        /// back without one.
        /// </summary>
        private string idField;

        /// <summary>
        /// Mapped as an attribute of the device element, not as a child. For example, reading
        /// &lt;device id="7" tag="T1"&gt;&lt;u4&gt;12.5&lt;/u4&gt;&lt;/device&gt; gives id "7", tag
        /// "T1", u4 "12.5", and null for type and for every other property.
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute("id")]
        public string id
        {
            get
            {
                return this.idField;
            }
            set
            {
                this.idField = value;
            }
        }

        private string tagField;

        /// <summary>
        /// Like id, this is an attribute of the device element. It is stored as raw text with no
        /// trimming, so surrounding spaces inside the quotes stay part of the value.
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute("tag")]
        public string tag
        {
            get
            {
                return this.tagField;
            }
            set
            {
                this.tagField = value;
            }
        }

        private string typeField;

        /// <summary>
        /// Held as a plain string rather than an enum. Any value in the attribute is therefore
        /// accepted as it stands and never causes a read error; callers that branch on it must
        /// handle unexpected values themselves.
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute("type")]
        public string type
        {
            get
            {
                return this.typeField;
            }
            set
            {
                this.typeField = value;
            }
        }

        private string hlsts4Field;

        /// <summary>
        /// Each XmlElement property binds to a child element with exactly this name. An empty
        /// element such as &lt;hlsts4/&gt; yields an empty string, not null, so code that must tell
        /// an absent value from an empty one has to test for both.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("hlsts4")]
        public string hlsts4
        {
            get
            {
                return this.hlsts4Field;
            }
            set
            {
                this.hlsts4Field = value;
            }
        }

        private string hltime4Field;

        /// <summary>
        /// The names hlsts, hltime, u and v each appear with the suffixes 4, 3, 2 and 1. Suffixes 4
        /// to 2 are declared together here, and suffix 1 is declared further down starting at
        /// hlsts1; the serializer matches each element by its full name, so the suffix alone
        /// decides which property receives it.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("hltime4")]
        public string hltime4
        {
            get
            {
                return this.hltime4Field;
            }
            set
            {
                this.hltime4Field = value;
            }
        }

        private string u4Field;

        /// <summary>
        /// The value stays text. If a caller treats it as a number, parsing with
        /// CultureInfo.InvariantCulture keeps "12.5" as twelve and a half; under a culture that
        /// uses a comma as decimal separator, a culture-dependent parse would read it differently
        /// or fail.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("u4")]
        public string u4
        {
            get
            {
                return this.u4Field;
            }
            set
            {
                this.u4Field = value;
            }
        }

        private string v4Field;

        /// <summary>
        /// Part of the suffix-4 set; a document that carries only some of the numbered elements
        /// leaves the others null.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("v4")]
        public string v4
        {
            get
            {
                return this.v4Field;
            }
            set
            {
                this.v4Field = value;
            }
        }

        private string hlsts3Field;

        [System.Xml.Serialization.XmlElementAttribute("hlsts3")]
        public string hlsts3
        {
            get
            {
                return this.hlsts3Field;
            }
            set
            {
                this.hlsts3Field = value;
            }
        }

        private string hltime3Field;

        [System.Xml.Serialization.XmlElementAttribute("hltime3")]
        public string hltime3
        {
            get
            {
                return this.hltime3Field;
            }
            set
            {
                this.hltime3Field = value;
            }
        }

        private string u3Field;

        [System.Xml.Serialization.XmlElementAttribute("u3")]
        public string u3
        {
            get
            {
                return this.u3Field;
            }
            set
            {
                this.u3Field = value;
            }
        }

        private string v3Field;

        [System.Xml.Serialization.XmlElementAttribute("v3")]
        public string v3
        {
            get
            {
                return this.v3Field;
            }
            set
            {
                this.v3Field = value;
            }
        }

        private string hlsts2Field;

        [System.Xml.Serialization.XmlElementAttribute("hlsts2")]
        public string hlsts2
        {
            get
            {
                return this.hlsts2Field;
            }
            set
            {
                this.hlsts2Field = value;
            }
        }

        private string hltime2Field;

        [System.Xml.Serialization.XmlElementAttribute("hltime2")]
        public string hltime2
        {
            get
            {
                return this.hltime2Field;
            }
            set
            {
                this.hltime2Field = value;
            }
        }

        private string u2Field;

        [System.Xml.Serialization.XmlElementAttribute("u2")]
        public string u2
        {
            get
            {
                return this.u2Field;
            }
            set
            {
                this.u2Field = value;
            }
        }

        private string v2Field;

        [System.Xml.Serialization.XmlElementAttribute("v2")]
        public string v2
        {
            get
            {
                return this.v2Field;
            }
            set
            {
                this.v2Field = value;
            }
        }

        /// <summary>
        /// Stored as text even when it looks numeric, so int.Parse on a missing element throws
        /// ArgumentNullException and on an empty element throws FormatException; int.TryParse
        /// avoids both.
        /// </summary>
        private string vstslvlField;

        [System.Xml.Serialization.XmlElementAttribute("vstslvl")]
        public string vstslvl
        {
            get
            {
                return this.vstslvlField;
            }
            set
            {
                this.vstslvlField = value;
            }
        }

        private string vstsField;

        [System.Xml.Serialization.XmlElementAttribute("vsts")]
        public string vsts
        {
            get
            {
                return this.vstsField;
            }
            set
            {
                this.vstsField = value;
            }
        }

        /// <summary>
        /// No date or time conversion happens here; the text passes through in whatever format the
        /// source wrote. Converting it to DateTime is left to callers, who must know that format.
        /// </summary>
        private string vtimeField;

        [System.Xml.Serialization.XmlElementAttribute("vtime")]
        public string vtime
        {
            get
            {
                return this.vtimeField;
            }
            set
            {
                this.vtimeField = value;
            }
        }

        /// <summary>
        /// The element names v1_100 and v1_lc contain an underscore, which is valid in XML names
        /// and is matched literally, so the input must use exactly these spellings.
        /// </summary>
        private string v1_100Field;

        [System.Xml.Serialization.XmlElementAttribute("v1_100")]
        public string v1_100
        {
            get
            {
                return this.v1_100Field;
            }
            set
            {
                this.v1_100Field = value;
            }
        }

        private string v1_lcField;

        [System.Xml.Serialization.XmlElementAttribute("v1_lc")]
        public string v1_lc
        {
            get
            {
                return this.v1_lcField;
            }
            set
            {
                this.v1_lcField = value;
            }
        }

        /// <summary>
        /// Another raw text value with no conversion; an absent stsext element leaves the property
        /// null.
        /// </summary>
        private string stsextField;

        [System.Xml.Serialization.XmlElementAttribute("stsext")]
        public string stsext
        {
            get
            {
                return this.stsextField;
            }
            set
            {
                this.stsextField = value;
            }
        }

        private string fnumField;

        [System.Xml.Serialization.XmlElementAttribute("fnum")]
        public string fnum
        {
            get
            {
                return this.fnumField;
            }
            set
            {
                this.fnumField = value;
            }
        }

        /// <summary>
        /// Kept as a string, so whatever form the device reports is preserved exactly and no
        /// parsing error can arise while reading the document.
        /// </summary>
        private string datecodeField;

        [System.Xml.Serialization.XmlElementAttribute("datecode")]
        public string datecode
        {
            get
            {
                return this.datecodeField;
            }
            set
            {
                this.datecodeField = value;
            }
        }

        /// <summary>
        /// Free text. XmlSerializer turns entities such as &amp;amp; into &amp; when reading and
        /// escapes them again when writing, so the property always holds the unescaped form.
        /// </summary>
        private string descField;

        [System.Xml.Serialization.XmlElementAttribute("desc")]
        public string desc
        {
            get
            {
                return this.descField;
            }
            set
            {
                this.descField = value;
            }
        }

        private string msgField;

        [System.Xml.Serialization.XmlElementAttribute("msg")]
        public string msg
        {
            get
            {
                return this.msgField;
            }
            set
            {
                this.msgField = value;
            }
        }

        /// <summary>
        /// Keeping this as a string preserves leading zeros: "00123" stays "00123", whereas storing
        /// it as an integer would turn it into 123 and change the value written back.
        /// </summary>
        private string sernoField;

        [System.Xml.Serialization.XmlElementAttribute("serno")]
        public string serno
        {
            get
            {
                return this.sernoField;
            }
            set
            {
                this.sernoField = value;
            }
        }

        private string hwrevField;

        [System.Xml.Serialization.XmlElementAttribute("hwrev")]
        public string hwrev
        {
            get
            {
                return this.hwrevField;
            }
            set
            {
                this.hwrevField = value;
            }
        }

        private string swrevField;

        [System.Xml.Serialization.XmlElementAttribute("swrev")]
        public string swrev
        {
            get
            {
                return this.swrevField;
            }
            set
            {
                this.swrevField = value;
            }
        }

        private string devrevField;

        [System.Xml.Serialization.XmlElementAttribute("devrev")]
        public string devrev
        {
            get
            {
                return this.devrevField;
            }
            set
            {
                this.devrevField = value;
            }
        }

        private string cmdrevField;

        [System.Xml.Serialization.XmlElementAttribute("cmdrev")]
        public string cmdrev
        {
            get
            {
                return this.cmdrevField;
            }
            set
            {
                this.cmdrevField = value;
            }
        }

        /// <summary>
        /// Element values are read as text content, so a value split across child markup or
        /// containing nested elements is not something this plain string member can hold.
        /// </summary>
        private string preamblField;

        [System.Xml.Serialization.XmlElementAttribute("preambl")]
        public string preambl
        {
            get
            {
                return this.preamblField;
            }
            set
            {
                this.preamblField = value;
            }
        }

        /// <summary>
        /// Like the other time-named elements, this stays unconverted text.
        /// </summary>
        private string stimeField;

        [System.Xml.Serialization.XmlElementAttribute("stime")]
        public string stime
        {
            get
            {
                return this.stimeField;
            }
            set
            {
                this.stimeField = value;
            }
        }

        private string pidField;

        [System.Xml.Serialization.XmlElementAttribute("pid")]
        public string pid
        {
            get
            {
                return this.pidField;
            }
            set
            {
                this.pidField = value;
            }
        }

        /// <summary>
        /// Start of the suffix-1 set that matches hlsts4, hltime4, u4 and v4 above. It is declared
        /// separately from the others but is bound by name in the same way.
        /// </summary>
        private string hlsts1Field;

        [System.Xml.Serialization.XmlElementAttribute("hlsts1")]
        public string hlsts1
        {
            get
            {
                return this.hlsts1Field;
            }
            set
            {
                this.hlsts1Field = value;
            }
        }

        private string hltime1Field;

        [System.Xml.Serialization.XmlElementAttribute("hltime1")]
        public string hltime1
        {
            get
            {
                return this.hltime1Field;
            }
            set
            {
                this.hltime1Field = value;
            }
        }

        private string u1Field;

        [System.Xml.Serialization.XmlElementAttribute("u1")]
        public string u1
        {
            get
            {
                return this.u1Field;
            }
            set
            {
                this.u1Field = value;
            }
        }

        private string v1Field;

        [System.Xml.Serialization.XmlElementAttribute("v1")]
        public string v1
        {
            get
            {
                return this.v1Field;
            }
            set
            {
                this.v1Field = value;
            }
        }

        /// <summary>
        /// Raw text; no range or format check is applied, so any content the element carries is
        /// accepted.
        /// </summary>
        private string chnField;

        [System.Xml.Serialization.XmlElementAttribute("chn")]
        public string chn
        {
            get
            {
                return this.chnField;
            }
            set
            {
                this.chnField = value;
            }
        }

        private string ctimeField;

        [System.Xml.Serialization.XmlElementAttribute("ctime")]
        public string ctime
        {
            get
            {
                return this.ctimeField;
            }
            set
            {
                this.ctimeField = value;
            }
        }

        /// <summary>
        /// The dev and man values are stored without normalising case or whitespace, so comparisons
        /// against them must allow for the exact text the source sent.
        /// </summary>
        private string devField;

        [System.Xml.Serialization.XmlElementAttribute("dev")]
        public string dev
        {
            get
            {
                return this.devField;
            }
            set
            {
                this.devField = value;
            }
        }

        private string manField;

        [System.Xml.Serialization.XmlElementAttribute("man")]
        public string man
        {
            get
            {
                return this.manField;
            }
            set
            {
                this.manField = value;
            }
        }

        /// <summary>
        /// Both unid and hunid are plain strings; the serializer does not enforce that either is
        /// present or unique across devices.
        /// </summary>
        private string unidField;

        [System.Xml.Serialization.XmlElementAttribute("unid")]
        public string unid
        {
            get
            {
                return this.unidField;
            }
            set
            {
                this.unidField = value;
            }
        }

        private string hunidField;

        [System.Xml.Serialization.XmlElementAttribute("hunid")]
        public string hunid
        {
            get
            {
                return this.hunidField;
            }
            set
            {
                this.hunidField = value;
            }
        }

        /// <summary>
        /// Null unless the input contains a param child element; code that reads param must check
        /// for null first.
        /// </summary>
        private FieldgateParams paramField;

        /// <summary>
        /// The element name comes from this attribute, not from any root name declared on
        /// FieldgateParams. The content inside &lt;param&gt; is mapped by that type's own
        /// serialization attributes.
        /// </summary>
        [System.Xml.Serialization.XmlElement("param")]
        public FieldgateParams param
        {
            get
            {
                return this.paramField;
            }
            set
            {
                this.paramField = value;
            }
        }
    }
}
