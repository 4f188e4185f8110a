/*
 * Holds the camera UI state that views bind to: the selected camera, the USB camera names, and the
 * resolutions for the current camera. Each setter ignores a value equal to the current one and
 * raises PropertyChanged only on a real change.
 */
using Valrotia.NancyApi.Model;
using System;
using System.ComponentModel;

namespace RemoteConfig.Camera
{
    public class UiCameraConfig : UiFeatureConfig<CameraConfig>, INotifyPropertyChanged
    {
        private Valrotia.NancyApi.Model.Camera _SelectedCamera;

        public Valrotia.NancyApi.Model.Camera SelectedCamera
        {
            get { return this._SelectedCamera; }
            set
            {
                // object.Equals uses the type's Equals override if there is one, otherwise
                // reference equality. Assigning an equal value raises nothing.
                if (object.Equals(this._SelectedCamera, value)) return;
                this._SelectedCamera = value;
                this.OnPropertyChanged("SelectedCamera");
            }
        }

        private CameraNames _UsbCameraNames;
        public CameraNames UsbCameraNames
        {
            get { return this._UsbCameraNames; }
            set
            {
                // The list is replaced as a whole. A new instance notifies bindings, but changes
                // made inside the same instance raise nothing here.
                if (object.Equals(this._UsbCameraNames, value)) return;
                this._UsbCameraNames = value;
                this.OnPropertyChanged("UsbCameraNames");
            }
        }
        private CameraResolutions _UsbCameraResolutions;
        public CameraResolutions UsbCameraResolutions
        {
            get { return this._UsbCameraResolutions; }
            set
            {
                // Set again after each camera change, so the resolution bindings follow the
                // selected device.
                if (object.Equals(this._UsbCameraResolutions, value)) return;
                this._UsbCameraResolutions = value;
                this.OnPropertyChanged("UsbCameraResolutions");
            }
        }
    }
}
