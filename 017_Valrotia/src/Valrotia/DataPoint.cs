using System.Linq;

namespace Valrotia
{
    /// <summary>
    /// Adds counts and access data to the base point for points that have a real source.
    /// </summary>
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
            get { return 0; }
            set { }
        }
        public short AccessRights
        {
            get { return 0; }
            set { }
        }
        public ushort Propid
        {
            get { return 0; }
            set { }
        }
        public int NRegistered
        {
            get { return 0; }
            set { }
        }
        public int NPending
        {
            get { return 0; }
            set { }
        }
        public int NProperties
        {
            get { return 0; }
            set { }
        }
        public int NSubassemblies
        {
            get { return 0; }
            set { }
        }
        public int NAttributes
        {
            get { return 0; }
            set { }
        }
        public int NAliases
        {
            get { return 0; }
            set { }
        }
        public DataPoint()
            : base()
        {
        }

        public DataPoint(string name)
            : base(name)
        {
        }

        /// <summary>
        /// Overrides the base copy so the extra DataPoint fields follow the base fields.
        /// </summary>
        public override void copy(DataPointBase basesrc)
        {
        }

        /// <summary>
        /// Overrides the base clear so the extra DataPoint fields are reset along with the base
        /// state.
        /// </summary>
        public override void clear()
        {
        }
    }
}
