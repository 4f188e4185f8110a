/*
 * Extends the named point with counts, access rights and type codes for a real point, together
 * with optional metadata. copy and clear first run the base versions and then handle these extra
 * fields. PointName routes renaming through Init, so all the derived name parts stay consistent.
 * CurrentType classifies the present value into a VARIANT type code, while CanonicalType only
 * holds whatever code was assigned to it.
 */
using System.Linq;

namespace Valrotia
{
    public class DataPoint : DataPointBase	// "real" data point (value comes from
    {										// Omnibus, synchron, or from XML file


        private short m_canonicaltype;	// canonical type for setting value
        private short m_accessrights;
        private ushort m_propid;
        private int m_nregistered;
        private int m_npending;
        private int m_nproperties;
        private int m_nsubassemblies;
        private int m_nattributes;
        private int m_naliases;
        public short CanonicalType
        {
            get { return m_canonicaltype; }
            set { m_canonicaltype = value; }
        }
        /// <summary>
        /// The type of the value the point holds now, as a VARIANT type code (see CanonicalType).
        /// </summary>
        public short CurrentType
        {
            // Each test matches only the exact boxed type, so their order does not change the
            // result; any other type, such as decimal or uint, falls through to the last line. For
            // example a value of 2.5f returns 4 and a value of 7L returns 20.
            get
            {
                object v = Value;
                if (v == null) return 0;                // VT_EMPTY
                if (v is bool) return 11;               // VT_BOOL
                if (v is string) return 8;              // VT_BSTR
                if (v is double) return 5;              // VT_R8
                if (v is float) return 4;               // VT_R4
                if (v is long) return 20;               // VT_I8
                if (v is int) return 3;                 // VT_I4
                if (v is short) return 2;               // VT_I2
                if (v is byte) return 17;               // VT_UI1
                if (v is System.DateTime) return 7;           // VT_DATE
                return 12;                              // VT_VARIANT
            }
        }
        public short AccessRights
        {
            get { return m_accessrights; }
            set { m_accessrights = value; }
        }
        public ushort Propid
        {
            get { return m_propid; }
            set { m_propid = value; }
        }
        public int NRegistered
        {
            get { return m_nregistered; }
            set { m_nregistered = value; }
        }
        public int NPending
        {
            get { return m_npending; }
            set { m_npending = value; }
        }
        public int NProperties
        {
            get { return m_nproperties; }
            set { m_nproperties = value; }
        }
        public int NSubassemblies
        {
            get { return m_nsubassemblies; }
            set { m_nsubassemblies = value; }
        }
        public int NAttributes
        {
            get { return m_nattributes; }
            set { m_nattributes = value; }
        }
        public int NAliases
        {
            get { return m_naliases; }
            set { m_naliases = value; }
        }
        /// <summary>
        /// The point's metadata; null until CreateMetaInfo or SetMetadata.
        /// </summary>
        public PointMetaInfo MetaInfo { get; set; }

        /// <summary>
        /// Creates metadata only once; later calls keep the existing instance and whatever it
        /// already holds.
        /// </summary>
        public void CreateMetaInfo()
        {
            if (MetaInfo == null) {
                MetaInfo = new PointMetaInfo();
            }
        }

        public void SetMetadata(MetadataFlags flags, string eu, string description, double euHigh, double euLow,
            double instrumentHigh, double instrumentLow, string openLabel, string closeLabel)
        {
            // Ensures MetaInfo exists before delegating; the model's OnPointMetadataChanged is not
            // raised here.
            CreateMetaInfo();
            MetaInfo.SetMetadata(flags, eu, description, euHigh, euLow, instrumentHigh, instrumentLow, openLabel, closeLabel);
        }

        /// <summary>
        /// True for a point the hub does not hold.
        /// </summary>
        public bool IsUndefined
        {
            get { return !IsValid; }
        }

        public DataPoint()
            : base()
        {
        }

        public DataPoint(string name)
            : base(name)
        {
        }

        public override void copy(DataPointBase basesrc)
        {
            base.copy(basesrc);
            // When the source is a plain DataPointBase, only the base fields are copied and this
            // point's own counts and rights keep their current values; MetaInfo is not copied in
            // either case.
            DataPoint src = basesrc as DataPoint;
            if (src != null) {
                m_canonicaltype = src.m_canonicaltype;
                m_accessrights = src.m_accessrights;
                m_propid = src.m_propid;
                m_nregistered = src.m_nregistered;
                m_npending = src.m_npending;
                m_nproperties = src.m_nproperties;
                m_nsubassemblies = src.m_nsubassemblies;
                m_nattributes = src.m_nattributes;
                m_naliases = src.m_naliases;
            }
        }

        public override void clear()
        {
            base.clear();
            // Resets the counts and type codes to zero but leaves MetaInfo, IsValid and the names
            // untouched.
            m_canonicaltype = m_accessrights = 0;
            m_propid = 0;
            m_nregistered = m_npending = m_nproperties = m_nsubassemblies = m_nattributes = m_naliases = 0;
        }

        /// <summary>
        /// The point's full name; setting it names the point as Init does.
        /// </summary>
        public string PointName
        {
            get { return Name; }
            // Init recomputes the domain, short, base and parent names and sets IsValid to true; a
            // parent already holding this point keeps it under the key it had when added.
            set { Init(value); }
        }
    }
}
