/*
 * Sets out what a hosting application offers to page controls. IApplication carries events for
 * mode, culture, zoom, page and data-refresh changes, read-only state, command and dialog
 * requests, and type and enum lookups. Separate interfaces cover URL reading, point data and
 * history, tracing and mapping. A control makes requests through methods such as RequestCommand
 * and hears of changes through the events. Each argument class here sets its values once in the
 * constructor and exposes them only through getters, so a handler cannot change them.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Globalization;
using System.Collections.ObjectModel;

namespace Valrotia.DataHubWebView.Controls
{
    /// <summary>
    /// Callback for QueryHistory: the returned VQT points come as an enumerable, together with a
    /// userdata object of the same type QueryHistory accepts, so each query can be tagged by its
    /// caller.
    /// </summary>
    public delegate void HistoricalDataResultDelegate(object sender, IEnumerable<Valrotia.DHSilverlightAPI.IVqt> historicalPoints, object userdata);

    public interface IApplication
      {
         event EventHandler<EditorModeChangedEventArgs> EditorModeChanged;
         
          event EventHandler<CultureEventArgs> UICultureChanged;
         event EventHandler<ZoomEventArgs> ZoomChanged;

         event EventHandler PageSizeChanged;
         event EventHandler ViewableAreaChanged;
         event EventHandler ApplicationDataRefreshing;
         event EventHandler ApplicationDataRefreshed;
         /// <summary>
         /// PageLoading passes no arguments, while PageLoaded hands over the page in PageEventArgs;
         /// CurrentPage is the other way to reach it.
         /// </summary>
         event EventHandler PageLoading;
         event EventHandler<PageEventArgs> PageLoaded;

         // Accessors to data about the application.
         string ApplicationTitle{get;}
         string HostingBrowser{get;}
         bool IsMobileDevice { get; }
         string ScriptingLanguage { get; }
         string UserName{get;}	
         EditorModes EditorMode { get; }
         ReadOnlyObservableCollection<CultureInfo> AvailableCultures{get;}
         CultureInfo CurrentUICulture{get;}
         IList<string> AvailablePages { get; }
         /// <summary>
         /// Zoom is reported with the same ZoomEventArgs type that ZoomChanged delivers, so Text,
         /// Percent and IsBestFit read the same in both places.
         /// </summary>
         ZoomEventArgs CurrentZoom { get; }

         /// <summary>
         /// CommandRequestedEventArgs has public State and Reason fields, so either call can write
         /// an outcome back into e as well as return it.
         /// </summary>
         bool IsCommandPermitted(object sender, CommandRequestedEventArgs e);
         void RequestCommand(object sender, CommandRequestedEventArgs e);
         void RequestMessageDialog(object sender, string message, Severity severity);
         void RequestMessageDialog(object sender, string message, string title, Severity severity);
         void RequestWaitDialog(object sender, string message);
         void RequestWaitDialog(object sender, string message, string title);
         /// <summary>
         /// A wait dialog that the user may cancel; dialogCanceled is then called.
         /// </summary>
         void RequestWaitDialog(object sender, string message, string title, bool canCancel, Action<object> dialogCanceled = null);
         void DismissWaitDialog(object sender);
         void RequestToolTip(object sender, ToolTipEventArgs e);

         IPage CurrentPage { get; }
         IPageElement GetHostingElement(DependencyObject control);
         bool DoesOneOfMyChildrenHaveTheFocus(FrameworkElement requestingControl);

         /// <summary>
         /// IApplicationMappingServices gives Credential a getter but no setter.
         /// </summary>
         void SetMappingCredential(string credential);
         Uri GetWebServerRootUri();
         Uri GetInstallUri();
         Uri GetContentUri();
         bool IsAutoResolveUrisEnabled();
		 
		 /// <summary>
		 /// Enum lookups come in pairs, by type name or by Type; values are returned as int and
		 /// names either as objects or as strings.
		 /// </summary>
		 Type GetTypeFromTypeName(string typeName);
        IList<object> GetEnumNames(string name);
        IList<object> GetEnumNames(Type type);
        IList<string> GetEnumNamesAsStrings(string name);
        IList<string> GetEnumNamesAsStrings(Type type);
        IList<int> GetEnumValues(string name);
        IList<int> GetEnumValues(Type type);
    }

    public interface IApplicationConnection
    {
        void ReadFromUrl(string url, ReadDelegate callback, object userdata);
        /// <summary>
        /// The two ReadFromUrl overloads differ only in callback type, so the delegate the caller
        /// passes picks the overload; both take a userdata object.
        /// </summary>
        void ReadFromUrl(string url, ReadStreamDelegate callback, object userdata);
        void AsyncLoadImage(object target, string member, string url);
    }

    public interface IApplicationData
    {
        void StartHistoryLogging(string pointname);
        /// <summary>
        /// By their names the bounds are OLE Automation dates in UTC, a double where one day is
        /// 1.0, so a six-hour window spans 0.25.
        /// </summary>
        void QueryHistory(string pointname, double startOADateUTC, double endOADateUTC, HistoricalDataResultDelegate callback, object userdata);
        string[] GetPointNames(string queryString, PointQueryOptions option);
        Valrotia.DHSilverlightAPI.IVqt GetPoint(string pointName);
        IChartablePoint GetChartablePoint(string pointName);
        string EncodeChartablePoints(ICollection<IChartablePoint> chartablePoints);
        ObservableCollection<IChartablePoint> DecodeChartablePoints(string encodedString);
        /// <summary>
        /// With no mode given the binding is OneWay, so values flow only from the point to the
        /// target; TwoWay must be passed for writes to go back.
        /// </summary>
        System.Windows.Data.BindingExpressionBase BindToPoint(DependencyObject targetObject, DependencyProperty targetProperty, string pointName, bool asVqt, System.Windows.Data.BindingMode bindingMode = System.Windows.Data.BindingMode.OneWay, System.Windows.Data.UpdateSourceTrigger updateSourceTrigger = System.Windows.Data.UpdateSourceTrigger.Default);
    }

    public interface IApplicationDiagnostics
    {
        void TraceVerbose(string message);
        void TraceInformation(string message);
        void TraceWarning(string message);
        void TraceError(string message);
    }

    public interface IApplicationMappingServices
    {
        string Credential { get; }
        /// <summary>
        /// Location is the project's own stand-in for the Bing Maps Silverlight Control type.
        /// </summary>
        WebView.Stubs.Maps.MapControl.Location UserLocation { get;  }
   }

    public class EditorModeChangedEventArgs : EventArgs
    {
        private EditorModes m_EditorMode;
        private bool m_IsKioskView;

        public EditorModes EditorMode { get { return m_EditorMode; } }

        public bool IsKioskView { get { return m_IsKioskView; } }

        public EditorModeChangedEventArgs(EditorModes editorMode, bool isKioskView)
        {
            m_EditorMode = editorMode;
            m_IsKioskView = isKioskView;
        }
    }

    public class CultureEventArgs : EventArgs
    {
        private CultureInfo m_CultureInfo;

        public CultureInfo CultureInfo { get { return m_CultureInfo; } }

        public CultureEventArgs(CultureInfo cultureInfo)
        {
            m_CultureInfo = cultureInfo;
        }
    }

    public class ZoomEventArgs : EventArgs
    {
        private string m_Text;
        private double m_Percent;
        private bool m_IsBestFit;

        public string Text { get { return m_Text; } }
        public double Percent { get { return m_Percent; } }
        public bool IsBestFit { get { return m_IsBestFit; } }

        public ZoomEventArgs(string text, double percent, bool isBestFit)
        {
            m_Text = text;
            m_Percent = percent;
            m_IsBestFit = isBestFit;
        }
    }
}
