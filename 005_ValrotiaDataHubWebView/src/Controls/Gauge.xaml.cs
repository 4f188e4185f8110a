using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using System.Collections.ObjectModel;

namespace Valrotia.DataHubWebView.Controls
{
  [TemplatePart( Name = "Pin", Type = typeof( ObservableCollection<FrameworkElement> ) )]
  [TemplatePart( Name = "Cover", Type = typeof( ObservableCollection<FrameworkElement> ) )]
  [TemplatePart( Name = "Needle", Type = typeof( ObservableCollection<FrameworkElement> ) )]
  [TemplatePart( Name = "Scale", Type = typeof( FrameworkElement ) )]
  [TemplatePart( Name = "Face", Type = typeof( FrameworkElement ) )]
  [TemplatePart( Name = "Ranges", Type = typeof( ObservableCollection<FrameworkElement> ) )]
  [TemplatePart( Name = "Labels", Type = typeof( ObservableCollection<FrameworkElement> ) )]
  public partial class Gauge : ContentControl
  {
  }
}
