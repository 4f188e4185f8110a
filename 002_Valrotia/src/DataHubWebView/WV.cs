namespace Valrotia.DataHubWebView
{
   using System;
   using System.Collections;
   using System.Collections.Generic;
   using System.IO;
   using System.Linq;
   using System.Net;
   using System.Windows;
   using System.Windows.Browser;
   using System.Windows.Threading;
   using System.Xml.Linq;
   using System.Xml.XPath;
   using Valrotia.DataHubWebView.Controls;
   using Valrotia.DHSilverlightAPI;
   [Scripting.SSharp.Runtime.Promote(true)]
   public partial class WV
   {
      // There can only be one WV instance (per App domain), similar to just about 
      // every static class in .NET that needs to refer to instance variables (that are shared)
      [Scripting.SSharp.Runtime.Promote(false)]
      static WV _Instance = null;

      // Set when the instance is created
      [Scripting.SSharp.Runtime.Promote(false)]
      static Scripting.SSharp.Runtime.ScriptContext Context { get; set; }
      static IApplication m_Application = null;
      static IApplicationConnection m_ApplicationConnection;
      static IApplicationData m_ApplicationData;
      static IApplicationDiagnostics m_ApplicationDiagnostics;
      static IApplicationOptions m_ApplicationOptions;

      /// <summary>
      /// This runs once, before the first use of any static member. If the main window content
      /// isn't an IApplication, or doesn't implement one of the narrower interfaces, the matching
      /// field stays null for the whole app domain.
      /// </summary>
      static WV()
      {
         m_Application = Application.Current?.MainWindow?.Content as IApplication;
         m_ApplicationConnection = m_Application as IApplicationConnection;
         m_ApplicationData = m_Application as IApplicationData;
         m_ApplicationDiagnostics = m_Application as IApplicationDiagnostics;
         m_ApplicationOptions = m_Application as IApplicationOptions;
      }

      WV()
      {
      }

      /// <summary>Initializes the WV singleton instance with the specified script context.</summary>
      /// <param name="context">A ScriptContext within whose context the WV singleton will interact in.</param>
      /// <returns>WV Singleton instance object.</returns>
      [Scripting.SSharp.Runtime.Promote(false)]
      internal static WV CreateInstance(Scripting.SSharp.Runtime.ScriptContext context)
      {
         // A second call throws, so Context is set only once, by the first successful call.
         if (_Instance == null) { _Instance = new WV(); } else { throw new Exception("WV singleton has already been created!"); }
         Context = context;
         return _Instance;
      }

      /// <summary>Gets the WV singleton instance.</summary>
      /// <returns>WV Singleton instance.</returns>
      [Scripting.SSharp.Runtime.Promote(false)]
      public static WV GetInstance() { return _Instance; }

      /// <summary>
      /// Null when the main window content isn't an IApplication.
      /// </summary>
      public static IApplication App { get { return m_Application; } }

      /// <summary>Queries the application to determine whether or not a command is permitted for the WebView.</summary>
      /// <param name="cmd">The command to query permission for ("Alarms", "Play", etc).</param>
      public static bool IsCommandPermitted(string cmd) { return IsCommandPermitted(cmd, null); }

      /// <summary>Queries the application to determine whether or not a command is permitted for the WebView.</summary>
      /// <param name="cmd">The command to query permission for ("Alarms", "Play", etc).</param>
      /// <param name="arg">An optional object to be included with the query.</param>
      public static bool IsCommandPermitted(string cmd, object arg)
      {
         // A null or empty command returns false without asking the application. Commands are sent
         // with a "COMMAND_" prefix, so "Play" is queried as "COMMAND_Play".
         return !string.IsNullOrEmpty(cmd)
              ? m_Application.IsCommandPermitted(_Instance, new CommandRequestedEventArgs("COMMAND_" + cmd, arg))
              : false;
      }

      /// <summary>Attempts to execute the command on the application.</summary>
      /// <param name="cmd">The command to execute ("Alarms", "Play", etc).</param>
      /// <returns>The reason the command failed, if there is a failure.</returns>
      public static string ExecuteCommand(string cmd) { return ExecuteCommand(cmd, null); }

      /// <summary>Attempts to execute the command on the application.</summary>
      /// <param name="cmd">The command to execute ("Alarms", "Play", etc).</param>
      /// <param name="arg">An optional object to be included with the query.</param>
      /// <returns>The reason the command failed, if there is a failure.</returns>
      public static string ExecuteCommand(string cmd, object arg)
      {
         // Null means success, or that no command was sent because cmd was empty. Otherwise the
         // application's Reason is returned.
         string retStr = null;

         if (!string.IsNullOrEmpty(cmd))
         {
            var args = new CommandRequestedEventArgs("COMMAND_" + cmd, arg);
            m_Application.RequestCommand(_Instance, args);
            // Only Handled and Executed count as success. Every other state returns the Reason and
            // also reports it as a runtime error.
            switch (args.State)
            {
               case CommandExecutionState.Handled:
               case CommandExecutionState.Executed:
                  break;
               default:
                  retStr = args.Reason;
                  ScriptHelper.Debug(null, ScriptMessageType.RunTimeError, args.Reason);
                  break;
            }
         }

         return retStr;
      }

      /// <summary>Returns the list of loaded Symbol Set file names (exluding filename extension).</summary>
      /// <returns>List of loaded Symbol Set file names.</returns>
      public static IList<string> GetSymbolSets() { return SymbolMapHelper.GetSymbolSets(); }

      /// <summary>Gets the Symbol Map for the specified Symbol Set.</summary>
      /// <param name="symbolSet">The name of the Symbol Set to get the Symbol Map for.</param>
      /// <returns>Symbol Map for the specified Symbol Set if found, null otherwise.</returns>
      public static SymbolMap GetSymbolMap(string symbolSet) { return SymbolMapHelper.GetSymbolMapBySymbolSet(symbolSet, null); }

      /// <summary>Gets the collection of symbol categories based on the specified symbol set.</summary>
      /// <param name="symbolSet">The name of the symbol set to get filtered categories of the symbol map for.</param>
      /// <returns>A list of symbol categories.</returns>
      public static IList<string> GetSymbolCategories(string symbolSet)
      {
         return SymbolMapHelper.GetSymbolCategoriesBySymbolSet(symbolSet);
      }

      /// <summary>Gets the Symbol for the specified Symbol SymbolId from the specified Symbol Set.</summary>
      /// <param name="symbolSet">The Symbol Set to retrieve/search the Symbol from.</param>
      /// <param name="symboldId">The SymbolId (SymbolId) to search for and retrieve.</param>
      /// <returns>The requested Symbol within the Symbol Set if found, null otherwise.</returns>
      public static Symbol GetSymbolByID(string symbolSet, string symboldId)
      {
         return SymbolMapHelper.GetSymbolByID(symbolSet, symboldId);
      }

      /// <summary>Gets the collection of Symbols for the specified SymbolId from the specified Symbol Set.</summary>
      /// <param name="symbolSet">The Symbol Set to retrieve/search the Symbols from.</param>
      /// <param name="symboldId">The SymbolId (SymbolId) to search for and retrieve.</param>
      /// <returns>A collection of Symbols within the Symbol Set if found, null otherwise.</returns>
      public static IList<Symbol> GetSymbolsByID(string symbolSet, string symboldId)
      {
         return SymbolMapHelper.GetSymbolsByID(symbolSet, symboldId);
      }

      /// <summary>Gets all symbols in the symbol set that match the specified filter values.</summary>
      /// <param name="symbolSet">The name of the symbol set to get symbols from.</param>
      /// <param name="categoryFilter">The symbol category to filter symbols by.
      /// <para>Defaults to <c>null</c> to apply no category filter.</para>
      /// </param>
      /// <param name="searchText">The excerpt of text to filter symbols by. This filter search is applied against the symbol Name and SymbolId only.
      /// <para>Defaults to <c>null</c> to apply no search text filter.</para>
      /// </param>
      /// <returns>A list of symbols.</returns>
      public static IList<Symbol> GetMatchingSymbols(string symbolSet, string categoryFilter = null, string searchText = null)
      {
         var symbols = SymbolMapHelper.GetSymbols(symbolSet, categoryFilter, searchText);
         // Never returns null: an empty list stands in for a missing result, and matches are
         // ordered by Name.
         return symbols == null
              ? new List<Symbol>()
              : symbols.OrderBy(sym => { return sym.Name; }).ToList();
      }

      /// <summary>Gets all symbols in the symbol set that match the specified filter values.</summary>
      /// <param name="symbolSet">The name of the symbol set to get symbols from.</param>
      /// <param name="categoryFilter">The symbol category to filter symbols by.
      /// <para>Defaults to <c>null</c> to apply no category filter.</para>
      /// </param>
      /// <param name="nameFilter">The excerpt of text to filter symbol names by.
      /// <para>Defaults to <c>null</c> to apply no name filter.</para>
      /// </param>
      /// <param name="descriptionFilter">The excerpt of text to filter symbol descriptions by.
      /// <para>Defaults to <c>null</c> to apply no description filter.</para>
      /// </param>
      /// <returns>A list of symbols.</returns>
      public static IList<Symbol> GetMatchingSymbols(string symbolSet, string categoryFilter = null, string nameFilter = null, string descriptionFilter = null)
      {
         var symbols = SymbolMapHelper.GetSymbols(symbolSet, categoryFilter, nameFilter, descriptionFilter);
         // Never returns null: an empty list stands in for a missing result, and matches are
         // ordered by Name.
         return symbols == null
              ? new List<Symbol>()
              : symbols.OrderBy(sym => { return sym.Name; }).ToList();
      }


      /// <summary>Shows a message box with the specified message.</summary>
      /// <param name="message">The message to display in the message box.</param>
      public static void MsgBox(object message)
      {
         // A null message is shown as an empty string. The severity defaults to Info.
         MsgBox(message == null ? string.Empty : message.ToString(), null, Severity.Info);
      }

      /// <summary>Shows a message box with the specified message.</summary>
      /// <param name="message">The message to display in the message box.</param>
      /// <param name="title">The title for the message box.</param>
      public static void MsgBox(object message, string title)
      {
         MsgBox(message == null ? string.Empty : message.ToString(), title, Severity.Info);
      }

      /// <summary>Shows a message box with the given message, title, and severity.</summary>
      /// <param name="message">The message to display in the message box.</param>
      /// <param name="title">The title for the message box.</param>
      /// <param name="severity">The severity of the message to display.</param>
      public static void MsgBox(object message, string title, object severity)
      {
         // The severity may be an enum value, an int or a name. Anything that isn't a defined
         // Severity falls back to Info.
         m_Application.RequestMessageDialog(
              _Instance, message == null ? string.Empty : message.ToString(), title,
              ParseEnum(severity, Severity.Info)
         );
      }

      /// <summary>Shows a 'Please Wait' message box with the specified message.</summary>
      /// <param name="message">The message to display in the 'Please Wait' message box.</param>
      public static void WaitBox(object message)
      {
         WaitBox(message == null ? string.Empty : message.ToString(), null);
      }

      /// <summary>Shows a 'Please Wait' message box with the specified message and title.</summary>
      /// <param name="message">The message to display in the 'Please Wait' message box.</param>
      /// <param name="title">The title for the 'Please Wait' message box.</param>
      public static void WaitBox(object message, string title)
      {
         m_Application.RequestWaitDialog(_Instance, message == null ? string.Empty : message.ToString(), title);
      }

      /// <summary>Closes the open 'Please Wait' message box.</summary>
      public static void CloseWaitBox()
      {
         m_Application.DismissWaitDialog(_Instance);
      }

      /// <summary>Gets a collection of data point names from the Application's data repository based on the specified data query criteria.</summary>
      /// <param name="queryString">The string to use for data query using the specified option.</param>
      /// <param name="queryOption">One of the <see cref="PointQueryOptions"/> to use for the data query.</param>
      /// <returns>A collection of data point names.</returns>
      public static string[] GetPointNames(string queryString, PointQueryOptions queryOption)
      {
         return m_ApplicationData.GetPointNames(queryString, queryOption);
      }

      /// <summary>Gets a data point from the Application's repository.</summary>
      /// <param name="pointName">The full name of the data point to get from the server.</param>
      public static Valrotia.DHSilverlightAPI.IVqt GetPoint(string pointName)
      {
         return m_ApplicationData.GetPoint(pointName);
      }

      /// <summary>Writes a message to the registered TraceListeners in the Trace.Listeners collection using the specified message with the trace level set to verbose.</summary>
      /// <param name="message">The message to write.</param>
      public static void TraceVerbose(string message)
      {
         m_ApplicationDiagnostics.TraceVerbose(message);
      }

      /// <summary>Writes a message to the registered TraceListeners in the Trace.Listeners collection using the specified message with the trace level set to informational.</summary>
      /// <param name="message">The message to write.</param>
      public static void TraceInformation(string message)
      {
         m_ApplicationDiagnostics.TraceInformation(message);
      }

      /// <summary>Writes a message to the registered TraceListeners in the Trace.Listeners collection using the specified message with the trace level set to warning.</summary>
      /// <param name="message">The message to write.</param>
      public static void TraceWarning(string message)
      {
         m_ApplicationDiagnostics.TraceWarning(message);
      }

      /// <summary>Writes a message to the registered TraceListeners in the Trace.Listeners collection using the specified message with the trace level set to error.</summary>
      /// <param name="message">The message to write.</param>
      public static void TraceError(string message)
      {
         m_ApplicationDiagnostics.TraceError(message);
      }

      /// <summary>Determines whether or not an <seealso cref="IOptionCategory"/> has been registered by the specified key value.</summary>
      /// <param name="categoryKey">The key to search for in the options registry.</param>
      /// <returns>True if the IOptionCategory has been registered with the specified key value; otherwise, false is returned.</returns>
      public static bool IsOptionCategoryRegistered(string categoryKey)
      {
         return m_ApplicationOptions.IsOptionCategoryRegistered(categoryKey);
      }

      /// <summary>Determines whether or not the application has, at least, 'ReadOnly' access to the IOptionCategory.</summary>
      /// <param name="categoryKey">The key of the IOptionCategory to check access for.</param>
      /// <returns>True if the IOptionCategory may at least be 'ReadOnly' accessible; otherwise, false is returned.</returns>
      public static bool CanAccessOptionCategory(string categoryKey)
      {
         return m_ApplicationOptions.CanAccessOptionCategory(categoryKey);
      }

      /// <summary>Registers a <seealso cref="IOptionCategory"/> with the specified item values.</summary>
      /// <param name="categoryKey">The Key of the IOptionCategory to register.</param>
      /// <param name="label">The title of the IOptionCategory to register.</param>
      /// <param name="allowResetToDefault">A value indicating whether the IOptionCategory can have its options
      /// reset to default values.</param>
      public static void RegisterOptionCategory(string categoryKey, string label, bool allowResetToDefault)
      {
         // Categories registered from script are always registered as ReadOnly.
         m_ApplicationOptions.RegisterOptionCategory(categoryKey, label, OptionAccessibility.ReadOnly, allowResetToDefault);
      }

      /// <summary>Unregisters an <seealso cref="IOptionCategory"/> by the specified key value.</summary>
      /// <param name="categoryKey">The key of the IOptionCategory to unregister.</param>
      public static void UnregisterOptionCategory(string categoryKey)
      {
         m_ApplicationOptions.UnregisterOptionCategory(categoryKey);
      }

      /// <summary>Registers a new IOption item for the specified IOptionGroupListingItem.</summary>
      /// <param name="categoryKey">The name of the IOptionCategory to register the new IOption for.</param>
      /// <param name="optionKey">The key of Option.</param>
      /// <param name="label">The display title of the Option.</param>
      /// <param name="defaultValue">The default value of the Option.</param>
      public static void RegisterOption(string categoryKey, string optionKey, string label, object defaultValue)
      {
         // Options registered from script are always typed as object.
         m_ApplicationOptions.RegisterOption(categoryKey, optionKey, label, typeof(object), defaultValue);
      }

      /// <summary>Unregisters an IOption item by the specified key from the given IOptionCategory.</summary>
      /// <param name="categoryKey">The key of the containing IOptionCategory.</param>
      /// <param name="optionKey">The key of the IOption to unregister.</param>
      public static void UnregisterOption(string categoryKey, string optionKey)
      {
         m_ApplicationOptions.UnregisterOption(categoryKey, optionKey);
      }

      /// <summary>Gets the value associated with the specified options IOptionCategory and key values.</summary>
      /// <param name="categoryKey">The key of the IOptionCategory to search for.</param>
      /// <param name="optionKey">The key of the IOption to search for.</param>
      /// <returns>A IOption value object.</returns>
      public static object GetOptionValue(string categoryKey, string optionKey)
      {
         return m_ApplicationOptions.GetOptionValue(categoryKey, optionKey);
      }

      /// <summary>Sets the value associated with the specified options IOptionCategory and key values.</summary>
      /// <param name="categoryKey">The key of the IOptionCategory.</param>
      /// <param name="optionKey">The key of the IOption.</param>
      /// <param name="value">The new value of the IOption.</param>
      public static void SetOptionValue(string categoryKey, string optionKey, object value)
      {
         m_ApplicationOptions.SetOptionValue(categoryKey, optionKey, value);
      }

      /// <summary>Contains the ability for the user preferences data to be persisted across launches of the application.</summary>
      /// <param name="name">The key value to get/set data for.</param>
      public static object GetCookie(string name)
      {
         return m_ApplicationOptions.GetCookie(name);
      }

      /// <summary>Contains the ability for the user preferences data to be persisted across launches of the application.</summary>
      /// <param name="name">The key value to get/set data for.</param>
      /// <param name="value">The data value to set.</param>
      public static void SetCookie(string name, object value)
      {
         m_ApplicationOptions.SetCookie(name, value);
      }

      /// <summary>Gets a list of available color sets.</summary>
      /// <returns>A collection of ColorDetail.</returns>
      public static IList<Valrotia.DataHubWebView.ColorDetail> GetColorSet() { return ColorHelper.GetColorSet(); }

      /// <summary>Gets a ColorDetail that best represents the specified color string.</summary>
      /// <param name="colorString">A hexadecimal color representation or a color name.</param>
      /// <returns>A Color as ColorDetail. Null if the color can't be determined.</returns>
      public static ColorDetail GetColorDetail(string colorString) { return ColorHelper.GetColorDetail(colorString); }

      /// <summary>Gets the Type of the specified string declaration for the current instance.</summary>
      /// <param name="typeName">The name of the Type to find.
      /// <para>Or a string containing the assembly-qualified name of the type to get.</para>
      /// </param>
      /// <returns>The Type that matches the specified typeName.
      /// <para>Or null if the Type cannot be found.</para>
      /// </returns>
      public static Type GetTypeFromTypeName(string typeName)
      {
         return m_Application.GetTypeFromTypeName(typeName);
      }

      /// <summary>Gets a list of the names of the constants in the specified enumeration.</summary>
      /// <param name="type">A Type that represents an enumeration.</param>
      /// <returns>A list of the names of the constants in enumType.</returns>
      /// <exception cref="ArgumentNullException">The typeName cannot be null.</exception>
      /// <exception cref="ArgumentException">The Type specified is not an enumeration.</exception>
      public static IList<object> GetEnumNames(Type type)
      {
         return m_Application.GetEnumNames(type);
      }

      /// <summary>Gets a list of the names of the constants in the specified string declaration for the enumeration.</summary>
      /// <param name="typeName">The name of the enumeration constants to get.
      /// <para>Or a string containing the assembly-qualified name of the enumeration constants to get.</para>
      /// </param>
      /// <returns>A list of the names of the constants in the enumeration specified.</returns>
      /// <exception cref="ArgumentNullException">The typeName cannot be null.</exception>
      /// <exception cref="ArgumentException">The Type specified is not an enumeration.</exception>
      public static IList<string> GetEnumNamesAsStrings(string typeName)
      {
         return m_Application.GetEnumNamesAsStrings(typeName);
      }

      /// <summary>Gets a list of the names of the constants in the specified enumeration.</summary>
      /// <param name="type">A Type that represents an enumeration.</param>
      /// <returns>A list of the names of the constants in enumType.</returns>
      /// <exception cref="ArgumentNullException">The enumType cannot be null.</exception>
      /// <exception cref="ArgumentException">The Type specified is not an enumeration.</exception>
      public static IList<string> GetEnumNamesAsStrings(Type type)
      {
         return m_Application.GetEnumNamesAsStrings(type);
      }

      /// <summary>Gets a list of the values of the constants in the specified string declaration for the enumeration.</summary>
      /// <param name="typeName">The name of the enumeration constants to get.
      /// <para>Or a string containing the assembly-qualified name of the enumeration constants to get.</para>
      /// </param>
      /// <returns>A list of the values of the constants in the enumeration specified.</returns>
      /// <exception cref="ArgumentNullException">The typeName cannot be null.</exception>
      /// <exception cref="ArgumentException">The Type specified is not an enumeration.</exception>
      public static IList<int> GetEnumValues(string typeName)
      {
         return m_Application.GetEnumValues(typeName);
      }

      /// <summary>Gets a list of the values of the constants in the specified enumeration.</summary>
      /// <param name="type">A Type that represents an enumeration.</param>
      /// <returns>A list of the values of the constants in enumType.</returns>
      /// <exception cref="ArgumentNullException">The enumType cannot be null.</exception>
      /// <exception cref="ArgumentException">The Type specified is not an enumeration.</exception>
      public static IList<int> GetEnumValues(Type type)
      {
         return m_Application.GetEnumValues(type);
      }

      /// <summary>Creates a new WebViewTimer and provides the eventHandler the WebViewTimer will execute when it's Tick event is raised.</summary>
      /// <param name="eventHandler">The method that should get executed when the WebViewTimer's Tick event is raised.</param>
      public static WebViewTimer CreateTimer(object eventHandler) { return CreateTimer(eventHandler, null); }

      /// <summary>Creates a new WebViewTimer and provides the eventHandler the WebViewTimer will execute when it's Tick event is raised.</summary>
      /// <param name="eventHandler">The method that should get executed when the WebViewTimer's Tick event is raised.</param>
      /// <param name="owner">The object that owns the created WebViewTimer (can be null).</param>
      public static WebViewTimer CreateTimer(object eventHandler, object owner)
      {
         // A null handler throws before any timer or page subscription is created.
         if (eventHandler == null)
         {
            throw new ScriptHelperUserException("Unable to create WebViewTimer: eventHandler cannot be null.");
         }

         // Script functions are recognised by runtime type name rather than by type reference. Any
         // other delegate or object is rejected below.
         if (eventHandler.GetType().Name.Contains("ScriptFunctionDefinition"))
         {
            return new WebViewTimer(eventHandler, owner);
         }

         throw new ScriptHelperUserException(string.Format("Unable to create WebViewTimer: unrecognized eventHandler ({0}).", eventHandler.ToString()));
      }

      public partial class WebViewTimer : DispatcherTimer, IDisposable
      {
         private object _tickHandler;
         private List<ScriptVariable> _scriptVars;
         private ScriptExpression _se;

         /// <summary>
         /// A timer whose ticks call the script function; it stops with its page.
         /// </summary>
         internal WebViewTimer(object tickHandler, object owner)
         {
            _tickHandler = tickHandler;
            // The handler is bound to the script variable "fnptr" so that the fixed script text
            // "fnptr();" can call it on each tick.
            _scriptVars = new List<ScriptVariable> { new ScriptVariable("fnptr", tickHandler) };
            _se = new ScriptExpression(owner) { ScriptText = "fnptr();" };
            base.Tick += Timer_Tick;
            // The owning page is resolved in this order: the owner itself if it is an IPage, then
            // the hosting page of an IPageElement owner, then the current script page. The timer
            // stops when that page unloads.
            IPage page = owner as IPage ?? (owner is IPageElement ? ((IPageElement)owner).HostingPage : ScriptHelper.CurrentPage);
            if (page != null)
            {
               page.PageUnloading += WebViewTimer_PageUnloaded;
            }
            if (m_Application != null)
            {
               // The timer is also stopped when the application starts loading another page, which
               // covers timers that have no page.
               m_Application.PageLoading += WebViewTimer_PageFinalized;
            }
         }

         /// <summary>Hides the base class's tick event.
         /// <para>To create a Tick event delegate for the WebViewTimer use the WV.CreateTimer(...) method, supplying the event handler delegate as the first parameter.</para>
         /// </summary>
         public new event EventHandler Tick
         {
            // Script code can't attach to Tick. Ticks run only the handler given to CreateTimer,
            // through the base event wired in the constructor.
            add
            {
               throw new ScriptHelperUserException("The Tick event is not supported. Use the CreateTimer call to specify the eventHandler.");
            }
            remove
            {
               throw new ScriptHelperUserException("The Tick event is not supported. Use the CreateTimer call to specify the eventHandler.");
            }
         }

         /// <summary>Raises the Tick event and invokes the _se ScriptExpression.</summary>
         /// <param name="sender">The source of the event.</param>
         /// <param name="e">An System.EventArgs that contains no event data.</param>
         private void Timer_Tick(object sender, EventArgs e)
         {
            // The script runs in the context of the owner that was passed to CreateTimer.
            _se.StartExecuting(_scriptVars);
         }

         /// <summary>Frees resources held by the WebViewTimer.</summary>
         public void Dispose()
         {
            // This can run more than once (page unload, then the next page load). Stopping a
            // stopped timer and removing an already removed handler have no effect.
            this.Stop();
            base.Tick -= Timer_Tick;
         }

         private void WebViewTimer_PageUnloaded(object sender, EventArgs e)
         {
            this.Dispose();
         }

         private void WebViewTimer_PageFinalized(object sender, EventArgs e)
         {
            this.Dispose();
         }
      }

      private partial class WebRequestData
      {
         public string Url;
         public object Handler;
         public object Data;
         public string XpathSearch;

         public WebRequestData(string url, object handler, string xpathSearch, object data)
         {
            Url = url;
            Handler = handler;
            XpathSearch = xpathSearch;
            Data = data;
         }
      }

      /// <summary>Makes a web request using the URL, storing the response in ResultHandler.
      /// 
      /// <para>Example invocation: </para>
      /// <para>* WebRequest("http://www.google.com", "GoogleGet", "", Nothing)</para>
      /// 
      /// <para>The result of the web request will be stored in an ephemeral data point with the
      /// point name in the ResultHandler parameter.</para>
      /// 
      /// <para>If the XPathSearch parameter is provided, the response from the web request will be inserted
      /// into the data point, rather than being assigned directly to the data point. The response will be
      /// evaluated as XML using the provided XPath search string.</para>
      /// 
      /// <para>If the ResultHandler parameter is a function, then instead of writing to an ephemeral data point,
      /// the ResultHandler function will be invoked with the raw response.</para>
      /// 
      /// <para>When the ResultHandler parameter is a function, there are four parameters passed to the
      /// function:</para>
      /// <para>1. The URL that was used to initiate the web request.</para>
      /// <para>2. The raw response that was returned by the web request.</para>
      /// <para>3. The XPath search string that was specified by the user when performing the web request.</para>
      /// <para>4. Any user specified data that may have been passed into the WebRequest function (e.g. to
      /// be stored with the response for later use).</para>
      /// 
      /// <para>Example usage with a function:</para>
      /// <para>WebRequest("http://www.google.com/search?q=bento+box", doSearch, "Search/@f", "some user data")</para>
      /// <para>Function doSearch (Url, Data, XPath, WebResult)</para>
      /// <para>{ ... }</para>
      /// <para>End Function</para>
      /// 
      /// <para>In the non-function example, the parameters would still be passed to doSearch, but would be
      /// passed using the ephemeral data point. The Url, Data, and XPath values would be empty, and doSearch
      /// would only be getting the web result at property @"namespace:ConnectionName/pointname@Value".</para>
      /// 
      /// </summary>
      /// <param name="url">The URL where the web request will be directed.</param>
      /// <param name="ResultHandler">Either the name of the target variable where the returned data will be stored, or
      /// a function which will be evaluated.</param>
      /// <param name="xpathSearch">An optional XPath search string to retrieve a single element when the response
      /// is evaluated as XML. If not supplied, then the entire response is returned.</param>
      /// <param name="userData">Optional user data passed on to a ResultHandler function.</param>
      public static void WebRequest(string url, object ResultHandler, string xpathSearch, object userData)
      {
         // A string handler names an ephemeral data point. Empty names, and names containing ':'
         // (which look like a full data point path), are rejected before any request is made.
         if (ResultHandler is string && string.IsNullOrEmpty((string)ResultHandler))
         {
            throw new ArgumentException("Result target variable '" + ResultHandler + "' cannot be a data point or null string.");
         }
         if (ResultHandler is string && ((string)ResultHandler).Contains(':'))
         {
            throw new ArgumentException("Result target variable '" + ResultHandler + "' cannot be a data point or null string.");
         }

         // Relative URLs carry the current user's credentials and are resolved by the connector
         string credentialRequest = null;
         // Relative URLs get the organization, user name and password hash appended, joined with
         // '&' if the URL already has a query and '?' otherwise, then go through the connector's
         // dynamic URL. For example, "data.aspx?id=1" becomes
         // "data.aspx?id=1&organization=...&user=...&password=...". Absolute URLs (containing
         // "://") are sent as given.
         if (url.Contains("://"))
         {
            credentialRequest = url;
         }
         else
         {
            string credentials = string.Format("organization={0}&user={1}&password={2}",
                 HttpUtility.UrlEncode(DataHubAPI.getConnector().Organization), HttpUtility.UrlEncode(DataHubAPI.getConnector().Username), DataHubAPI.getConnector().PasswordHash);
            string requestUrl = url + (url.Contains("?") ? "&" : "?") + credentials;
            credentialRequest = DataHubAPI.getConnector().CreateDynamicURL(requestUrl);
         }

         // The WebRequestData keeps the URL as passed in, not credentialRequest, so a script
         // handler receives the URL without the appended credentials.
         m_ApplicationConnection.ReadFromUrl(credentialRequest, ReadWebRequestCompleted, new WebRequestData(url, ResultHandler, xpathSearch, userData));
      }

      /// <summary>
      /// Casts an object to a value type. If the object is null, the value type is cast as its default value.
      /// <para>This can be used to enforce typing on return values going into a timer for example. Just cast the return of the function to a
      /// type which is registered in the public library.</para>
      /// </summary>
      /// <typeparam name="T">Return Type</typeparam>
      /// <param name="o">Object to be converted</param>
      /// <returns>The Object cast as the value type if it is not null, or the value type's default value if it is null.</returns>
      private static T Cast<T>(object o)
      {
         return (T)o;
      }

      private static void ReadWebRequestCompleted(object sender, Stream result, HttpStatusCode statusCode, object userdata)
      {
         string str = string.Empty;
         var wrd = userdata as WebRequestData;
         try
         {
            // If the stream can't be read, the response is treated as an empty string rather than
            // aborting the callback.
            str = new StreamReader(result).ReadToEnd();
         }
         catch (Exception)
         {
         }

         if (wrd.Handler != null)
         {
            // A non-OK status drops the response for both kinds of handler. Neither the data point
            // nor the script function is told the request failed.
            if (statusCode != HttpStatusCode.OK)
            {
               return;
            }

            if (wrd.Handler is string)
            {
               string name = (string)wrd.Handler;
               object v = str;

               // With an XPath, only the value of the first matching element is written, or an
               // empty string if nothing matches. If the XML fails to parse or the XPath fails,
               // nothing is written at all.
               if (!string.IsNullOrEmpty(wrd.XpathSearch))
               {
                  try
                  {
                     var match = XpathSearchXml(str, wrd.XpathSearch).FirstOrDefault();
                     v = match != null ? match.Value : string.Empty;
                  }
                  catch (Exception)
                  {
                     return;
                  }
               }

               // The point is written with the fixed value 192 and the current UTC time.
               DataHubAPI.setPoint(name, v, 192, DateTime.UtcNow, false);
            }
            else if (wrd.Handler.GetType().Name.Contains("ScriptFunctionDefinition"))
            {
               // The auto-execute and auto-trigger flags are off, so the expression runs only
               // through the StartExecuting call below and not again on point or property changes.
               var se = new ScriptExpression();
               se.IsAutoExecute = false;
               se.IsAutoPointTrigger = false;
               se.IsAutoPropertyTrigger = false;
               se.ScriptText = "fnptr(fnurl, fnarg, fnxpath, fnuser);";
               var sh = se;
               // The function is called as fnptr(url, response text, xpath, user data): fnarg
               // holds the response and fnuser holds the caller's userData.
               sh.StartExecuting(new List<ScriptVariable> { new ScriptVariable("fnptr", wrd.Handler), new ScriptVariable("fnurl", wrd.Url), new ScriptVariable("fnuser", wrd.Data), new ScriptVariable("fnarg", str), new ScriptVariable("fnxpath", wrd.XpathSearch) });
            }
         }
      }

      /// <summary>Parses the specified XML text into an XDocument object instance.</summary>
      /// <param name="xml">The XML text to parse.</param>
      /// <returns>An XDocument object instance representing the XDocument containing the parsed XML text.</returns>
      public static XDocument ParseXml(string xml)
      {
         return XDocument.Load(new StringReader(xml));
      }

      /// <summary>Applies an XPath expression to the document and returns an IEnumerable containing objects
      /// of type XElement that are matched by the provided XPath search string.</summary>
      /// <param name="xml">The XML document to search.</param>
      /// <param name="xpathSearch">The XPath expression to be evaluated.</param>
      /// <returns>An IEnumerable containing objects of type XElement that are matched by the XPath search.</returns>
      public static IEnumerable<XElement> XpathSearchXml(string xml, string xpathSearch)
      {
         // The XPath is evaluated against the root element, not the document node. Results are
         // enumerated lazily, and XML that can't be parsed throws when parsing.
         return ParseXml(xml).Root.XPathSelectElements(xpathSearch);
      }

      /// <summary>Applies an XPath expression to the document and returns an IEnumerable containing objects
      /// of type XElement that are matched by the provided XPath search string.</summary>
      /// <param name="doc">The XML document to search.</param>
      /// <param name="xpathSearch">The XPath expression to be evaluated.</param>
      /// <returns>An IEnumerable containing objects of type XElement that are matched by the XPath search.</returns>
      public static IEnumerable<XElement> XpathSearchDocument(XDocument doc, string xpathSearch)
      {
         return doc.Root.XPathSelectElements(xpathSearch);
      }

      /// <summary>Sets the VE credentials to use to download map tiles.</summary>
      /// <param name="credential">VE credential for http://www.bingmaps.com to look up.</param>
      /// <exception cref="ArgumentException">
      /// <para>The credential does not refer to a valid source.</para>
      /// </exception>
      public static void SetMappingCredential(string credential)
      {
         m_Application.SetMappingCredential(credential);
      }

      static T ParseEnum<T>(object value, T def) where T : struct
      {
         var retEnum = def;
         // Values that aren't defined members of the enum return def instead of throwing. MsgBox
         // relies on this to default to Severity.Info.
         if (def is Enum && Enum.IsDefined(def.GetType(), value))
         {
            // Integer values are used directly once they are defined. Strings are parsed by name,
            // but the IsDefined check above compares names case-sensitively, so a name in
            // different casing falls back to def.
            retEnum = (T)(value is int ? value : Enum.Parse(def.GetType(), value.ToString(), true));
         }
         return retEnum;
      }

   }
}
