/*
 * Hosts the camera editor control in a dialog window. The dialog stores nothing of the camera
 * configuration itself and passes both its data context and the camera being set up to the
 * embedded CameraEditor. Clicking OK closes the dialog with a true DialogResult.
 */
using Valrotia;
using Valrotia.NancyApi.Api;
using Valrotia.NancyApi.Model;
using System.Windows;


namespace RemoteConfig.Camera
{
    public partial class CameraSetupDialog : PersistentWindow
    {
        #region Initialization

        private Valrotia.NancyApi.Model.Camera _CameraSetup;

        public override string TranslationDomain
        {
            get { return "camera";  }
        }
        public CameraSetupDialog()
        {
            InitializeComponent();
            // The key under which the window configuration is saved and restored.
            SetWindowConfiguration("CameraSetupDialogPosition");
        }
        private void CameraSetupDialog_Loaded(object sender, RoutedEventArgs e)
        {
        }
        /// <summary>
        /// Pass-through only, so the editor receives the configuration objects and API client it
        /// needs before any camera is assigned.
        /// </summary>
        public void SetDataContext(UiConfig uiConfig, UiCameraConfig featureConfig, Valrotia.NancyApi.Model.Camera camera, CameraApi api)
        {
            CameraEditor.SetDataContext(uiConfig, featureConfig, camera, api);
        }
        #endregion
        #region Properties
        public Valrotia.NancyApi.Model.Camera CameraSetup
        {
            get { return this._CameraSetup; }
            set
            {
                // An equal value returns early, so no change notification fires and the editor is
                // not reset.
                if (object.Equals(this._CameraSetup, value)) return;
                this._CameraSetup = value;
                this.OnPropertyChanged("CameraSetup");
                // Runs after notification, and setting the editor's Setup triggers its
                // OnCameraSetup, which rebinds the editor and refreshes the camera list.
                CameraEditor.Setup = value;
            }
        }
        #endregion
        
        #region Button Handlers

        private void OKButton_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = true;
        }
        #endregion
    }
}
