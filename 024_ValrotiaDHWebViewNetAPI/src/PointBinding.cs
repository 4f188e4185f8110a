
namespace Valrotia.DHWebViewNetAPI
{
    // Inside the namespace, so these names win over the plugin framework's Valrotia.DataPoint and kin.
    using Valrotia.DataHubAPI;

    /// <summary>
    /// Information about a point being bound
    /// </summary>
    public class PointBinding
    {
        /// <summary>
        /// The name of the point
        /// </summary>
        public string m_name { get; private set; }
        
        /// <summary>
        /// Information about the binding handler
        /// </summary>
        public BindingData m_data { get; private set; }
        
        /// <summary>
        /// The index of the match in a regex match
        /// </summary>
        public int m_index { get; private set; }

        /// <summary>
        /// Constructs a new instance
        /// </summary>
        /// <param name="name">The name of the point</param>
        /// <param name="ev">What method the point event was bound to</param>
        /// <param name="userdata">The userdata attached to the event</param>
        /// <param name="index">The index of the match in a regex match</param>
        public PointBinding(string name, DataPoint.PointChangedDelegate ev, object userdata, int index)
        {
            // m_index records which regex match produced this binding.
            m_name = name;
            // The handler and its userdata are stored together, in the same BindingData form that
            // DataHubPoint uses for its listeners.
            m_data = new BindingData(ev, userdata);
            m_index = index;
        }
    }
}
