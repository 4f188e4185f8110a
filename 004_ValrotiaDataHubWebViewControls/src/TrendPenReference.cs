using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;

namespace Valrotia.DataHubWebView.Controls
{
   /// <summary>
   /// TrendPenReference is a collection of markup properties used by the TrendControl
   /// to store information regarding a TrendPen in Xml.
   /// </summary>
   public class TrendPenReference : DependencyObject
   {
      /// <summary>
      /// TrendPen Object
      /// </summary>
      public TrendPen TrendPen { get; set; }

      public TrendPenReference(TrendPen trendPen)
      {
         TrendPen = trendPen;
      }
   }
}
