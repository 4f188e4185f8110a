/*
 * Composes an email body. The user picks a point in a tree and a PointAttribute, and Insert puts
 * matching text at the caret in TBBody. Name inserts the raw point name. Value, Timestamp and
 * Quality insert "<%= ... %>" expressions built from the escaped name.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows;
using Valrotia.NancyApi.Model;
using Valrotia.DataHubAPI;
using System.Windows.Controls;
using LispString = Valrotia.LispString;

namespace RemoteConfig.Email
{
   /// <summary>
   /// Interaction logic for EmailSelector.xaml
   /// </summary>
   public partial class EmailSelector : RemoteConfig.Logging.SelectorPane, INotifyPropertyChanged
   {
      private PointAttribute _pointAttribute;
      public PointAttribute PointAttribute
      {
         get => _pointAttribute;
         set
         {
            if (_pointAttribute == value) return;
            _pointAttribute = value;
            OnPropertyChanged( nameof( PointAttribute ) );
         }
      }
      public event PropertyChangedEventHandler PropertyChanged;

      public EmailSelector()
      {
         InitializeComponent();
         // Starts on Value, so Insert produces a value expression until the user picks another
         // attribute.
         PointAttribute = PointAttribute.Value;
      }

      #region Event Handlers

      private void BSubmit_Click( object sender, RoutedEventArgs e ) { }

      private void BSetPoint_Click( object sender, RoutedEventArgs e ) { }

      private DataPoint SelectedPoint;
      private void DCPoints_BranchSelectionChanged( object sender, object e )
      {
         // A branch that is not a DataPoint sets this to null, which disables Insert.
         SelectedPoint = e as DataPoint;
      }

      private void BChooseFile_Click( object sender, RoutedEventArgs e )
      {
      }

      /// <summary>
      /// With e as the escaped name, Value gives "&lt;%= $e %&gt;" and Timestamp gives "&lt;%=
      /// PointTimeString(#$e) %&gt;", because the "$" before each brace is literal text. Any other
      /// attribute leaves s null, and nothing is inserted.
      /// </summary>
      private void BInsertPoint_Click( object sender, RoutedEventArgs e )
      {
         string s = null;
         if (SelectedPoint != null)
         {
            var point = LispString.EscapedString( SelectedPoint.Name );
            switch (PointAttribute)
            {
               case PointAttribute.Name:
                  s = SelectedPoint.Name;
                  break;
               case PointAttribute.Value:
                  s = $"<%= ${point} %>";
                  break;
               case PointAttribute.Timestamp:
                  s = $"<%= PointTimeString(#${point}) %>";
                  break;
               case PointAttribute.Quality:
                  s = $"<%= PointQualityString(#${point}) %>";
                  break;
            }

            if (!string.IsNullOrEmpty( s ))
            {
               // Replaces any selected text and then moves the caret past the insertion, so
               // repeated inserts follow one another.
               TBBody.SelectedText = s;
               TBBody.Focus();
               TBBody.Select( TBBody.SelectionStart + TBBody.SelectionLength, 0 );
            }
         }
      }

      #endregion

      public virtual void OnPropertyChanged(string propertyName)
      {
         PropertyChanged?.Invoke( this, new PropertyChangedEventArgs( propertyName ) );
      }
   }
}
