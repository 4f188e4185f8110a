/*
 * Shows the camera list with add, edit, remove and view buttons, and each button raises an event
 * carrying the selected camera (null for add) for the host to handle. Edit and View are enabled
 * only while a row is selected. Double-clicking a row follows the edit path.
 */
using System;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using Valrotia.NancyApi.Client;

namespace RemoteConfig.Camera
{
   /// <summary>
   /// Interaction logic for CameraListView.xaml
   /// </summary>
   public partial class CameraListView : UserControl
   {
      public event EventHandler<CameraClickEventArgs> AddClicked;
      public event EventHandler<CameraClickEventArgs> EditClicked;
      public event EventHandler<CameraClickEventArgs> RemoveClicked;
      public event EventHandler<CameraClickEventArgs> SelectionChanged;
      public event EventHandler<CameraClickEventArgs> PreviewClicked;

      public CameraListView()
      {
         InitializeComponent();
         // Called with null arguments to set the initial button state. No SelectionChanged handler
         // is attached yet at this point, since the host subscribes after construction.
         LVCameras_SelectionChanged( LVCameras, null );
      }

      #region Internal Event Handlers

      private void BAdd_Click( object sender, RoutedEventArgs e )
      {
         AddClicked?.Invoke( this, new CameraClickEventArgs( null ) );
      }

      private void BEdit_Click( object sender, RoutedEventArgs e )
      {
         if (LVCameras.SelectedItem != null)
            EditClicked?.Invoke( this, new CameraClickEventArgs( LVCameras.SelectedItem as Valrotia.NancyApi.Model.Camera ) );
      }

      private void BRemove_Click( object sender, RoutedEventArgs e )
      {
         if (LVCameras.SelectedItem != null)
            RemoveClicked?.Invoke( this, new CameraClickEventArgs( LVCameras.SelectedItem as Valrotia.NancyApi.Model.Camera ) );
      }

      private void LVCameras_SelectionChanged( object sender, SelectionChangedEventArgs e )
      {
         // Forwards every selection change, including a cleared selection as null, before updating
         // the buttons.
         SelectionChanged?.Invoke( this, new CameraClickEventArgs( LVCameras.SelectedItem as Valrotia.NancyApi.Model.Camera ) );

         // Only View and Edit follow the selection; Remove checks for a selection when it is
         // clicked.
         if (LVCameras.SelectedItems.Count > 0)
            BView.IsEnabled = BEdit.IsEnabled = true;
         else
            BView.IsEnabled = BEdit.IsEnabled = false;
      }

      private void BView_Click( object sender, RoutedEventArgs e )
      {
         if (LVCameras.SelectedItem != null)
            PreviewClicked?.Invoke( this, new CameraClickEventArgs( LVCameras.SelectedItem as Valrotia.NancyApi.Model.Camera ) );
      }

      #endregion

      #region XAML Event Handlers

      /// <summary>
      /// Reuses the edit handler, so a double-click does nothing when no row is selected.
      /// </summary>
      private void LVCameras_DoubleClick( object sender, RoutedEventArgs e )
      {
         BEdit_Click( sender, e );
      }
      #endregion
   }
}
