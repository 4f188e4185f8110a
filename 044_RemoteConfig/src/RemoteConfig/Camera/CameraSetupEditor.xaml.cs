/*
 * Edits one camera's USB source and resolution. SetDataContext must run first: it stores the API
 * client, UI configuration, feature configuration and camera that every handler and fetch later
 * uses, and binds each part of the layout to its own object. Choosing a camera writes its moniker
 * and, if still blank, its name onto the camera, then fetches that camera's resolutions. Choosing
 * a resolution copies its name and size onto the camera. Fetched lists go into the feature
 * configuration, whose setters raise change notifications.
 */
using Valrotia;
using Valrotia.NancyApi.Api;
using Valrotia.NancyApi.Model;
using RemoteConfig.Extras;
using System;
using System.Windows;
using System.Windows.Controls;

namespace RemoteConfig.Camera
{
    public partial class CameraSetupEditor : UserControl
    {
        #region Data Members
        private Valrotia.NancyApi.Model.Camera _Setup;
        private CameraApi Api;
        private UiCameraConfig FeatureConfig;
        private Valrotia.NancyApi.Model.Camera ThisCamera;
        private UiConfig UiConfig;
        #endregion
        #region Properpties
        public Valrotia.NancyApi.Model.Camera Setup
        {
            get
            {
                return this._Setup;
            }
            set
            {
                this._Setup = value;
                OnCameraSetup();
            }
        }
        #endregion
        #region  Initialization
        public CameraSetupEditor()
        {
            InitializeComponent();
            this.Loaded += CameraSetupEditor_Loaded;
        }

        private void CameraSetupEditor_Loaded(object sender, System.Windows.RoutedEventArgs e)
        {

        }

        public void SetDataContext(UiConfig uiConfig, UiCameraConfig featureConfig, Valrotia.NancyApi.Model.Camera camera, CameraApi api)
        {
            Api = api;
            UiConfig = uiConfig;
            // The nested data contexts apply to their own subtrees: the control itself sees
            // uiConfig, LayoutRoot sees featureConfig, and ConfigRoot sees the camera.
            this.DataContext = uiConfig;
            LayoutRoot.DataContext = featureConfig;
            FeatureConfig = featureConfig;
            ThisCamera = camera;
            FillCameraSelection();
            ConfigRoot.DataContext = camera;
        }
        public void OnCameraSetup()
        {
            // This replaces the uiConfig context set in SetDataContext. A null _Setup makes the
            // Moniker read below throw.
            this.DataContext = _Setup;
            FillCameraSelection();
            SelectCamera(_Setup.Moniker);
            SelectResolution(_Setup.Resolution);
        }
        #endregion
        #region Events

        #endregion
        #region Control Handlers
        private void CBCameraSelect_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // AddedItems is empty when the selection is cleared, and then the camera is left
            // unchanged.
            if (e.AddedItems.Count > 0)
            {
                var first = e.AddedItems[0] as UsbCameraName;
                if (null != first)
                {
                    ThisCamera.Moniker = first.Moniker;
                    // A name the user has already entered is kept. Only a null or empty name takes
                    // the device name.
                    if (string.IsNullOrEmpty(ThisCamera.Name))
                    {
                        ThisCamera.Name = first.Name;
                    }
                    // Resolutions depend on the moniker just stored, so they are fetched again
                    // after every camera change.
                    FillResolutionSelection();
                }
            }
        }
        private void CBResolutionSelect_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.AddedItems.Count > 0)
            {
                var first = e.AddedItems[0] as UsbCameraResolution;
                if (null != first)
                {
                    ThisCamera.Resolution = first.Name;
                    ThisCamera.Height = first.Height;
                    ThisCamera.Width = first.Width;
                }
            }
        }
        private void BPreview_Click(object sender, RoutedEventArgs e)
        {
        }
        private void CBCameraSelect_DropDownOpened(object sender, EventArgs e)
        {
            // The list is fetched again each time the drop-down opens, so it reflects the cameras
            // connected at that moment.
            FillCameraSelection();
        }

        private void SelectCamera(string targetMoniker)
        {
        }
        private void SelectResolution(string targetResolution)
        {
        }
        #endregion

        #region Api Calls
        private async void FillCameraSelection()
        {
            // In a WPF event context, the code after await resumes on the UI thread, so the bound
            // property is set there.
            var cameraNames = await UiConfig.MakeApiCall(() => Api.GetUsbCamerasAsync());
            FeatureConfig.UsbCameraNames = cameraNames;
        }
        private async void FillResolutionSelection()
        {
            // ThisCamera is only set by SetDataContext. Until then, no fetch is made.
            if (null != ThisCamera)
            {
                var cameraResolutions = await UiConfig.MakeApiCall(() => Api.GetUsbResolutionsAsync(ThisCamera.Moniker));
                FeatureConfig.UsbCameraResolutions = cameraResolutions;
            }
        }
        #endregion

        private void CameraType_Checked(object sender, RoutedEventArgs e)
        {
            // Translation runs again over the whole control after a camera type is checked.
            PersistentWindow.TranslateControls(this, true);
        }
    }
}
