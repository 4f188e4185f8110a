/*
 * Holds the UI state for bridging on top of the shared feature configuration: the bridge selected
 * in the editor and the number of enabled bridges, each raising a property change only when its
 * value changes.
 */
using System;
using System.ComponentModel;
using Valrotia.NancyApi.Client;
using Valrotia.NancyApi.Api;
using Valrotia.NancyApi.Model;

namespace RemoteConfig.Bridging
{
    /// <summary>
    /// Ui bridging config.
    /// </summary>
    public class UiBridgingConfig : UiFeatureConfig<BridgingConfiguration>, INotifyPropertyChanged
    {
		private Bridge cBridgeValue = null;
		public Bridge CurrentBridge
        {
            get { return cBridgeValue; }
            set
			{
                // Uses Object.Equals, so assigning the same bridge again raises no notification.
                if (Object.Equals (cBridgeValue, value))
                    return;

                cBridgeValue = value;
                OnPropertyChanged ("CurrentBridge");
            }
        }

		private int activeBridgeCount = 0;
		public int ActiveBridgeCount
        {
            get
            {
                return activeBridgeCount;
            }

            set
            {
                if (activeBridgeCount == value)
                    return;

                activeBridgeCount = value;
                OnPropertyChanged("ActiveBridgeCount");
            }
        }

        /// <summary>
        /// Clears the selection only; the active count and the configuration stay as they are.
        /// </summary>
        public override void Reset()
        {
            CurrentBridge = null;
        }
    }
}
