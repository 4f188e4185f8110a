/*
 * Edits the camera feature configuration by reacting to CameraList events for add, edit, remove,
 * selection and preview on UiFeatureConfig.Config.Cameras. Edits work on a copy shown in
 * CameraSetupDialog, and the copy is written back only when the dialog returns true. A preview
 * opens one ViewWindow per camera and subscribes to that camera's "Image" data point. Each new
 * point value is decoded from base64 into a bitmap and sent to the window found through
 * PointToWindowMap. Closing a preview unregisters the point and removes both map entries, so the
 * next preview for that camera builds a new window.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Media.Imaging;
using Valrotia.DataHubAPI;
using Valrotia.NancyApi.Model;
using ViewWindow = Plugin_Camera.ViewWindow;

namespace RemoteConfig.Camera
{
   /// <summary>
   /// Interaction logic for CameraConfigControl.xaml
   /// </summary>
   public partial class CameraConfigControl : ConfigControlBase<CameraApiWrapper, CameraConfig, UiCameraConfig>
   {
      public override    string FeatureName => "Camera";
      public override    string TranslationDomain => "camera";

      /// <summary>
      /// Holds one open preview window per camera, keyed by the camera object; an entry is removed
      /// when its window closes.
      /// </summary>
      private Dictionary<Valrotia.NancyApi.Model.Camera, ViewWindow> PreviewWindows = new Dictionary<Valrotia.NancyApi.Model.Camera, ViewWindow>();
      /// <summary>
      /// Maps an image point's full name to its window, because the change callback receives only
      /// the point.
      /// </summary>
      private Dictionary<string, ViewWindow> PointToWindowMap = new Dictionary<string, ViewWindow>();

      public CameraConfigControl()
      {
         InitializeComponent();
         UiFeatureConfig = new UiCameraConfig();

         CameraList.EditClicked += CameraList_EditClicked;
         CameraList.AddClicked += CameraList_AddClicked;
         CameraList.RemoveClicked += CameraList_RemoveClicked;
         CameraList.SelectionChanged += CameraList_SelectionChanged;
         CameraList.PreviewClicked += CameraList_PreviewClicked;
      }

      /// <summary>
      /// Edits a copy so that cancelling the dialog leaves the camera untouched. A null camera
      /// means add, and the copy then starts from the API's default camera. The method is async
      /// void, so callers return before the dialog opens.
      /// </summary>
      private async void DoEditCamera( Valrotia.NancyApi.Model.Camera camera )
      {
         var c = new Valrotia.NancyApi.Model.Camera();
         if (camera != null)
            c.CopyFrom( camera );
         else
         {
            c = await UiConfig.MakeApiCall( () => FeatureApi.GetDefaultCameraAsync() );
         }

         var dlg = new CameraSetupDialog();
         dlg.SetDataContext( UiConfig, UiFeatureConfig, c,FeatureApi );
         if (dlg.ShowDialog() == true)
         {
            // An existing camera is updated in place, so the list keeps the same object; a new
            // camera is appended.
            if (camera != null)
               camera.CopyFrom( c );
            else
               UiFeatureConfig.Config.Cameras.Add( c );
         }
      }

      #region Overrides

      public override void ResetConfiguration()
      {
         base.ResetConfiguration();

         // Rebinds after the base reset so the layout shows the current UiFeatureConfig.
         LayoutRoot.DataContext = UiFeatureConfig;
      }

      #endregion

      private CameraProperty GetProperty( Valrotia.NancyApi.Model.Camera camera, string name )
      {
         return camera.Properties.FirstOrDefault( p => p.Name == name );
      }

      /// <summary>
      /// Builds "DataDomain:Prefix.PointName" from the camera property with the given name. For
      /// example, domain "dom", prefix "cam1" and PointName "img" give "dom:cam1.img"; with an
      /// empty prefix the result is "dom:img". Returns null when the camera has no property with
      /// that name.
      /// </summary>
      private DataPoint GetPoint( Valrotia.NancyApi.Model.Camera camera, string propertyName )
      {
         var prefix = string.IsNullOrEmpty( camera.PointPrefix ) ? "" : camera.PointPrefix + ".";
         var pointName = GetProperty( camera, propertyName );
         if (pointName == null)
            return null;
         var reference = camera.DataDomain + ":" + prefix + pointName.PointName;
         return UiConfig.DataConnection.Model.LookupOrCreatePoint( reference );
      }

      /// <summary>
      /// Reuses the camera's window if one is already open. Otherwise it creates the window, hooks
      /// its close handler and image point, and then shows, activates and sizes it to the image.
      /// </summary>
      public void ShowPreview( Valrotia.NancyApi.Model.Camera camera, Size imageSize )
      {
         if (camera == null)
            return;
         ViewWindow w;
         if (!PreviewWindows.ContainsKey( camera ))
         {
            w = new ViewWindow();

            if (!string.IsNullOrEmpty( camera.Name ))
               w.Title = camera.Name;

            w.Closing += Preview_Closing;
            PreviewWindows.Add( camera, w );

            var point = GetPoint( camera, "Image" );
            if (point != null)
            {
               UiConfig.DataConnection.Registrar.RegisterPoint( point, false );
               point.OnChanged += CameraImageOnChanged;
               PointToWindowMap.Add( point.FullName, w );
            }
         }
         else
            w = PreviewWindows[camera];

         w.Show();
         w.Activate();

         SizePreviewToImage( w, imageSize );
      }

      /// <summary>
      /// Treats the point's string value as base64 image bytes; decode or image errors are logged
      /// rather than thrown.
      /// </summary>
      private void CameraImageOnChanged( DataPointBase point, PointVQT previous, ChangeFlags flags )
      {
         var s = point.getStringValue();
         try
         {
            // preview window could have been closed
            if (PointToWindowMap.ContainsKey( point.FullName ))
            {
               var bits = new MemoryStream( Convert.FromBase64String( s ) );
               var bitmap = new BitmapImage();
               bitmap.BeginInit();
               // OnLoad reads the whole stream during EndInit, so the bitmap does not depend on
               // the stream afterwards.
               bitmap.CacheOption = BitmapCacheOption.OnLoad;
               bitmap.CreateOptions = BitmapCreateOptions.PreservePixelFormat;
               bitmap.StreamSource = bits;
               bitmap.EndInit();
               PointToWindowMap[point.FullName].SetImage( bitmap );
            }
         }
         catch (Exception ex)
         {
            UiConfig.Log.Error( ex.Message );
         }
      }

      /// <summary>
      /// Finds the camera that owns the closing window and undoes what ShowPreview set up: it
      /// unregisters the point, unhooks the handler and removes both map entries.
      /// </summary>
      private void Preview_Closing( object sender, CancelEventArgs e )
      {
         if (PreviewWindows.ContainsValue( sender as ViewWindow ))
         {
            var cam = PreviewWindows.FirstOrDefault( x => x.Value == sender as ViewWindow ).Key;
            var point = GetPoint( cam, "Image" );
            if (point != null)
            {
               UiConfig.DataConnection.Registrar.UnregisterPoint( point );
               point.OnChanged -= CameraImageOnChanged;
               if (PointToWindowMap.ContainsKey( point.FullName ))
                  PointToWindowMap.Remove( point.FullName );
            }
            PreviewWindows.Remove( cam );
         }
      }

      private void SizePreviewToImage( ViewWindow preview, Size imageSize )
      {
         if (preview == null)
            return;

         // Adds the window frame to the image size. For example, a 640x480 image with 4-pixel
         // borders and a 23-pixel caption gives 648 by 511.
         var extraWidth = SystemParameters.ResizeFrameVerticalBorderWidth * 2.0;
         var extraHeight = SystemParameters.ResizeFrameHorizontalBorderHeight * 2.0 + SystemParameters.CaptionHeight;

         preview.Width = imageSize.Width + extraWidth;
         preview.Height = imageSize.Height + extraHeight;
      }

      #region List Event Handlers

      private void CameraList_PreviewClicked( object sender, CameraClickEventArgs e )
      {
         if (UiFeatureConfig.SelectedCamera != null)
         {
            // Uses the selected camera and its configured Width and Height, not the camera carried
            // by the event.
            var size = new Size( UiFeatureConfig.SelectedCamera.Width.Value, UiFeatureConfig.SelectedCamera.Height.Value);
            ShowPreview( UiFeatureConfig.SelectedCamera, size );
         }
      }

      private void CameraList_SelectionChanged( object sender, CameraClickEventArgs e )
      {
         // SelectedCamera is set only here, and the edit, remove and preview handlers act on it.
         UiFeatureConfig.SelectedCamera = e.Camera;
      }

      private void CameraList_RemoveClicked( object sender, CameraClickEventArgs e )
      {
         if (UiFeatureConfig.SelectedCamera != null)
            UiFeatureConfig.Config.Cameras.Remove( UiFeatureConfig.SelectedCamera );
      }

      private void CameraList_AddClicked( object sender, CameraClickEventArgs e )
      {
         DoEditCamera( null );
      }

      private void CameraList_EditClicked( object sender, CameraClickEventArgs e )
      {
         if (UiFeatureConfig.SelectedCamera != null)
            DoEditCamera( UiFeatureConfig.SelectedCamera );
      }

      #endregion
   }
}
