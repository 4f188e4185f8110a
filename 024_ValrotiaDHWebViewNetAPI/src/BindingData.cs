using System;

namespace Valrotia.DHWebViewNetAPI
{
    using Valrotia.DataHubAPI;

    /// <summary>
    /// A change listener of a point and the user data it is called with.
    /// </summary>
    public class BindingData
    {
        public DataPoint.PointChangedDelegate m_delegate { get; private set; }

        public Object m_userdata { get; private set; }

        public BindingData(DataPoint.PointChangedDelegate ev, Object userdata)
        {
            m_delegate = ev;
            m_userdata = userdata;
        }
    }
}
