using System;
using System.IO.IsolatedStorage;
using System.Linq;
using System.Reflection;
using System.Windows;
using AvalonDock.Layout;
using AvalonDock.Layout.Serialization;
using Valrotia.DataHubWebView.Diagnostics;

namespace Valrotia.DataHubWebView
{

  /// <summary>
  /// Provides access to option values from DataHubWebViewMain, ViewModelBase (or inherited) classes and in external assemblies.
  /// </summary>
  public static class UserOptions
  {
    /// <summary>
    /// Gets or sets a value indicating whether the UI is resetting.
    /// Typically this is set in order to temporarily prevent multiple LayoutUpdate events (in DataHubWebViewMain) from doing things locking the UI.
    /// </summary>
    /// <value>to true to refresh UI</value>
    public static bool IsResettingUI { get; set; } = false;

    /// <summary>
    /// Saves the user options and settings to Isolated Storage.
    /// </summary>
    public static void SaveUserSettings()
    {
      // Nothing is written when isolated storage is unavailable; the main window's save calls are
      // skipped and a warning is traced instead.
      if (!ApplicationSettingsHelper.IsIsolatedStorageAvailable(true))
      {
        Trace.TraceWarning("Unable to save user settings. Isolated Storage is not available.", true);
        return;
      }

      // _main is read once when the class is first used, so a null root visual at that moment
      // makes every later save a no-op.
      if (_main != null)
      {
        _main.SaveUserOptions();
        _main.SaveScriptCookies();
      }
    }

    /// <summary>
    /// Deletes the dock layout definition xml file from isolated storage without saving it.
    /// </summary>
    public static void DeleteDockLayout()
    {
      IsolatedStorageFile storageFile = IsolatedStorageFile.GetUserStoreForAssembly();
      storageFile.DeleteFile("avalonDock.xml");
    }

    /// <summary>
    /// Saves the docked ui element layout to an xml file in isolate storage.
    /// </summary>
    public static void SaveDockLayout()
    {

      // Deleting first matters because OpenOrCreate does not truncate; a shorter new layout would
      // otherwise leave old XML bytes after its end.
      DeleteDockLayout(); // Delete the exiting file in a very explicit way.

      XmlLayoutSerializer serializer = new XmlLayoutSerializer(_main.dockManager);

      using (IsolatedStorageFileStream stream = IsolatedStorageFile.GetUserStoreForAssembly().OpenFile("avalonDock.xml", System.IO.FileMode.OpenOrCreate, System.IO.FileAccess.Write))
      {
        serializer.Serialize(stream);
      }
    }

    /// <summary>
    /// Loads the docked UI Layout from an xml file in isolated storage.
    /// </summary>
    public static void LoadDockLayout()
    {

      // Each call adds the callback to a new serializer, so handlers never pile up across loads.
      XmlLayoutSerializer serializer = new XmlLayoutSerializer(_main.dockManager);
      serializer.LayoutSerializationCallback += Serializer_LayoutSerializationCallback;

      try
      {
        IsolatedStorageFile storageFile = IsolatedStorageFile.GetUserStoreForAssembly();

        bool loadedFromDockLayoutFile = false;
        // OpenOrCreate with read access creates an empty file on first run, so a missing layout
        // shows up as Length 0 rather than as an exception.
        using (IsolatedStorageFileStream stream = storageFile.OpenFile("avalonDock.xml", System.IO.FileMode.OpenOrCreate, System.IO.FileAccess.Read))
        {
          if (stream.Length > 0)
          {
            try
            {
              // Deserialize raises Serializer_LayoutSerializationCallback for each saved element,
              // which sets the *PanelLoaded flags read below.
              serializer.Deserialize(stream);
              loadedFromDockLayoutFile = true;
            }
            catch (Exception e)
            {
              Trace.TraceError(String.Format("{0}: {1}. Unable to deserialize avalonDock.xml file.",
                e.GetType().Name, e.Message), true);
              loadedFromDockLayoutFile = false;
            }
          }
        }

        // The pane and the page document are taken from whatever layout is now live, so they are
        // found after a failed load too.
        LayoutDocumentPane layoutDocumentPane = _main.dockManager.Layout.Descendents().OfType<LayoutDocumentPane>().FirstOrDefault();
        if (layoutDocumentPane != null)
        {
          _main.layoutDocumentPage = layoutDocumentPane;
        }

        LayoutDocument layoutDocument = _main.dockManager.Layout.Descendents().OfType<LayoutDocument>()
          .FirstOrDefault(x => x.ContentId == "pageDocumentPanel");

        if (layoutDocument != null)
        {
          _main.pageDocument = layoutDocument;
        }

        // Handle failure to load dock layout from dock layout file.
        if (!loadedFromDockLayoutFile)
        {
          _main.pageExplorerPanel.IsVisible = true;
          _main.propertiesPanel.IsVisible = true;
          _main.messagesPanel.IsVisible = true;
          _main.controlsPanel.IsVisible = true;
          _main.scriptsPanel.IsVisible = false;
        }
        else
        {
          // Add any panels to layout that aren't actually saved within the avalondock.xml file layout. (this may occur when user deletes settings file, reopens app, and reloads layout from dock document).

          LayoutAnchorablePane layoutAnchorablePane = _main.dockManager.Layout.Descendents().OfType<LayoutAnchorablePane>().FirstOrDefault();

          // A panel missing from the saved file is added to the first anchorable pane and then
          // hidden, so it exists in the layout but stays closed.
          if (!messagesPanelLoaded)
          {
            if (layoutAnchorablePane.Children.Where<LayoutAnchorable>(x => x.ContentId == "messages").FirstOrDefault() == null)
            {
              layoutAnchorablePane.Children.Add(_main.messagesPanel);
            }
            _main.messagesPanel.Hide();
          }

          if (!controlsPanelLoaded)
          {
            if (layoutAnchorablePane.Children.Where<LayoutAnchorable>(x => x.ContentId == "controls").FirstOrDefault() == null)
            {
              layoutAnchorablePane.Children.Add(_main.controlsPanel);
            }
            _main.controlsPanel.Hide();
          }

          if (!scriptsPanelLoaded)
          {
            if (layoutAnchorablePane.Children.Where<LayoutAnchorable>(x => x.ContentId == "scripts").FirstOrDefault() == null)
            {
              layoutAnchorablePane.Children.Add(_main.scriptsPanel);
            }
            _main.scriptsPanel.Hide();
          }

          if (!debugPanelLoaded)
          {
            if (layoutAnchorablePane.Children.Where<LayoutAnchorable>(x => x.ContentId == "debugwindow").FirstOrDefault() == null)
            {
              layoutAnchorablePane.Children.Add(_main.debugPanel);
            }
            _main.debugPanel.Hide();
          }
        }
      }
      catch (Exception e)
      {
        Trace.TraceError(String.Format("{0}: {1}. Unable to load docked UI from xml file.",
          e.GetType().Name, e.Message), true);
      }
    }

    /// <summary>
    /// Swaps each panel field on the main window for the model object built from the file, then
    /// sets its localized title and re-attaches its visibility handler; the ContentId strings must
    /// match those used in LoadDockLayout.
    /// </summary>
    private static void Serializer_LayoutSerializationCallback(object sender, LayoutSerializationCallbackEventArgs e)
    {
      // Layout elements can be restored from file. Trigger this sequence by deleting runtimesettings.xml only ,
      // while keeping avalondock.xml.
      if (e.Model.ContentId == "pageExplorer")
      {
        // The as cast gives null for a model that is not a LayoutAnchorable, and the next line
        // would then throw.
        _main.pageExplorerPanel = e.Model as LayoutAnchorable;
        _main.pageExplorerPanel.Title = ResourceManagerHelper.GetResourceTextString("LABEL_PageExplorer");
        _main.pageExplorerPanel.IsVisibleChanged += new System.EventHandler(_main.PageExplorerPanel_IsVisibleChanged);
      }
      if (e.Model.ContentId == "properties")
      {
        _main.propertiesPanel = e.Model as LayoutAnchorable;
        _main.propertiesPanel.Title = ResourceManagerHelper.GetResourceTextString("LABEL_PropertyExplorer");
      }
      if (e.Model.ContentId == "messages")
      {
        // The flags are static and never reset here, so once a panel has loaded they stay true for
        // every later load in the process.
        messagesPanelLoaded = true;
        _main.messagesPanel = e.Model as LayoutAnchorable;
        _main.messagesPanel.IsVisibleChanged += new System.EventHandler(_main.MessagesPanel_IsVisibleChanged);
        _main.messagesPanel.Title = ResourceManagerHelper.GetResourceTextString("LABEL_MessageExplorer");
      }
      if (e.Model.ContentId == "controls")
      {
        controlsPanelLoaded = true;
        _main.controlsPanel = e.Model as LayoutAnchorable;
        _main.controlsPanel.IsVisibleChanged += new System.EventHandler(_main.ControlsPanel_IsVisibleChanged);
        _main.controlsPanel.Title = ResourceManagerHelper.GetResourceTextString("LABEL_ControlExplorer");
      }
      if (e.Model.ContentId == "scripts")
      {
        scriptsPanelLoaded = true;
        _main.scriptsPanel = e.Model as LayoutAnchorable;
        _main.scriptsPanel.IsVisibleChanged += new System.EventHandler(_main.ScriptsPanel_IsVisibleChanged);
        _main.scriptsPanel.Title = ResourceManagerHelper.GetResourceTextString("LABEL_ScriptExplorer");
      }
      if (e.Model.ContentId == "debugwindow")
      {
        debugPanelLoaded = true;
        _main.debugPanel = e.Model as LayoutAnchorable;
        _main.debugPanel.IsVisibleChanged += new System.EventHandler(_main.DebugPanel_IsVisibleChanged);
        _main.debugPanel.Title = ResourceManagerHelper.GetResourceTextString("LABEL_ScriptDebugWindow");
      }
    }

    /// <summary>
    /// Always returns a new empty list; no stored cookie names are listed.
    /// </summary>
    public static System.Collections.Generic.IList<string> RetrieveScriptCookieList()
    {

      return new System.Collections.Generic.List<string>();
    }

    public static object RetrieveScriptCookie(string name)
    {
      // Script cookies share the application settings store, kept apart from other settings by the
      // "COOKIE_" key prefix.
      return ApplicationSettingsHelper.GetApplicationSetting("COOKIE_" + name);
    }

    public static void SaveScriptCookie(string name, object value)
    {
      // The trailing false is passed through to the settings helper unchanged.
      ApplicationSettingsHelper.SaveApplicationSetting("COOKIE_" + name, value, false);
    }

    /// <summary>
    /// Gets a value indicating whether an option has changed between the old setting value and a new setting value.
    /// </summary>
    /// <param name="currentOptionValue">The current value of the setting.</param>
    /// <param name="newvalue">The new value.</param>
    /// <returns><c>true</c> if the values are different; <c>false</c> otherwise.</returns>
    public static bool OptionHasChanged(object currentOptionValue, object newvalue)
    {
      bool areEqual = false;
      // Two nulls count as unchanged; exactly one null counts as changed.
      if (currentOptionValue == null && newvalue == null)
        return false;
      else if (currentOptionValue == null && newvalue != null || currentOptionValue != null && newvalue == null)
        return true;

      // Values of different runtime types always count as changed, so a boxed int 1 against a
      // string "1" is a change.
      if (currentOptionValue.GetType() == newvalue.GetType())
      {
        // Calls the Equals overload typed to the value's own type when one exists; otherwise
        // GetMethod returns null and the call throws.
        areEqual = (bool)(currentOptionValue.GetType())
            .GetMethod("Equals", new Type[] { currentOptionValue.GetType() })
            .Invoke(currentOptionValue, new object[] { newvalue });
      }
      else
      {
        areEqual = false;
      }

      return !areEqual;
    }

    /// <summary>
    /// Converts a option value to the option Type, returning null if Type is not supported.
    /// </summary>
    /// <param name="type">The Type the value must be converted to.</param>
    /// <param name="value">The settings value.</param>
    /// <returns></returns>
    public static object OptionValueConvert(Type type, object value)
    {
      // Null comes back both for a null input and for a failed conversion or unsupported type such
      // as long or float, so callers cannot tell them apart.
      object newvalue = null;
      if (value != null)
      {
        if (type == typeof(String))
        {
          newvalue = value.ToString();
        }
        else if (type == typeof(bool))
        {
          bool boolValue;
          if (Boolean.TryParse(value.ToString(), out boolValue))
          {
            newvalue = boolValue;
          }
        }
        else if (type == typeof(bool?))
        {
          bool boolValue;
          if (Boolean.TryParse(value.ToString(), out boolValue))
          {
            newvalue = boolValue;
          }
        }
        else if (type.IsEnum)
        {
          // Enum parsing ignores case, and a name that fails to parse leaves the result null
          // rather than throwing.
          try { newvalue = Enum.Parse(type, value.ToString(), true); }
          catch { }
        }
        else if (type == typeof(int))
        {
          int intValue;
          if (int.TryParse(value.ToString(), out intValue))
          {
            newvalue = intValue;
          }
        }
        else if (type == typeof(double))
        {
          double interpolationValue;
          // Doubles are parsed with the invariant culture, so "1.5" reads as 1.5 whatever the
          // user's locale.
          if (Double.TryParse(
                Convert.ToString(value, System.Globalization.CultureInfo.InvariantCulture),
                System.Globalization.NumberStyles.Float,
                System.Globalization.CultureInfo.InvariantCulture.NumberFormat,
                out interpolationValue))
          {
            newvalue = interpolationValue;
          }
        }
      }

      return newvalue;
    }

    /// <summary>
    /// Gets a value indicating whether the field or property is static.
    /// </summary>
    /// <param name="info"></param>
    /// <returns></returns>
    public static bool OptionIsStatic(MemberInfo info)
    {
      var fieldInfo = info as FieldInfo;
      var propertyInfo = info as PropertyInfo;
      if (fieldInfo != null && fieldInfo.IsStatic)
      {
        return true;
      }

      // A property counts as static only through a public getter; a property with only a setter or
      // a non-public getter counts as instance.
      if (propertyInfo != null && propertyInfo.GetGetMethod() != null && propertyInfo.GetGetMethod().IsStatic)
      {
        return true;
      }

      return false;
    }

    /// <summary>
    /// Gets the setting/variable value. Returns false if the setting cannot be found.
    /// </summary>
    /// <param name="info">The field/property information object.</param>
    /// <param name="value">The value that the setting/variable currently has.</param>
    /// <returns></returns>
    public static bool OptionTryGetValue(MemberInfo info, out object value)
    {
      var fieldInfo = info as FieldInfo;
      var propertyInfo = info as PropertyInfo;
      value = null;
      // The owner is null for static members and also for instance members whose declaring type is
      // not recognised; the reflection read then throws for an instance member.
      object owner = GetOwningObject(info);

      // Any field or property reports success, so the else branch in ApplyOptionSettings is
      // reached only for other member kinds.
      if (fieldInfo != null || propertyInfo != null)
      {
        if (fieldInfo != null)
          value = fieldInfo.GetValue(owner);
        else
          value = propertyInfo.GetValue(owner, null);

        return true;
      }

      return false;
    }

    /// <summary>
    /// Applies the option state to the ui/visual state.
    /// </summary>
    /// <param name="options">The options.</param>
    /// <param name="dynamicOptions">The dynamic options.</param>
    /// <returns></returns>
    public static bool ApplyOptionSettings(System.Collections.Generic.IDictionary<MemberInfo, OptionAttribute> options, System.Collections.Generic.IDictionary<string, OptionAttribute> dynamicOptions)
    {
      bool isDirty = false;

      foreach (MemberInfo info in options.Keys)
      {
        FieldInfo fieldInfo = info as FieldInfo;
        PropertyInfo propertyInfo = info as PropertyInfo;
        object uiValue = null;
        object owner = GetOwningObject(info);

        if (OptionTryGetValue(info, out uiValue))
        {
          // The member's live value is compared with the value edited in the attribute, and only
          // differing members are written back.
          bool optionChanged = OptionHasChanged(uiValue, options[info].Value);
          isDirty |= optionChanged;
          Type fieldType = fieldInfo != null ? fieldInfo.FieldType : propertyInfo.PropertyType;

          if (optionChanged)
          {
            // The edited value is converted to the member's declared type; for example the string
            // "true" becomes the bool true for a bool member.
            var newvalue = OptionValueConvert(fieldType, options[info].Value);
            if (newvalue == null)
            {
              Trace.TraceWarning(String.Format("Unable to save option ({0}). Unexpected Type ({1}).", options[info].Label, fieldType), true);
            }
            else
            {
              Trace.TraceVerbose(String.Format("Saving option ({0}). New value = {1}.", options[info].Label, newvalue), true);
              if (fieldInfo != null)
              {
                fieldInfo.SetValue(OptionIsStatic(info) ? null : owner, newvalue);
              }
              else
              {
                propertyInfo.SetValue(OptionIsStatic(info) ? null : owner, newvalue, null);
              }
            }

            // The backup is updated even when conversion failed, so the same failed edit does not
            // count as a change next time.
            options[info].BackupValue = options[info].Value;
          }
        }
        else
        {
          Trace.TraceWarning(String.Format("Unable to save option {1}. Option is not static and DeclaringType ({0}) is not expected.", info.DeclaringType.Name, options[info].Label), true);
        }

      }

      foreach (OptionAttribute opt in dynamicOptions.Values)
      {
        // Dynamic options are compared by reference, so an equal value in a different boxed object
        // still marks the options dirty.
        isDirty |= !Object.ReferenceEquals(opt.Value, opt.BackupValue);
        opt.BackupValue = opt.Value;
      }

      return isDirty;
    }

    /// <summary>
    /// Applies localized strings to the option category and label if not previously localized
    /// i.e. categorykey and labelkey fields which are set via reflection should be the .net resources keys.
    /// Option labels with a category suffix are possible.
    /// </summary>
    /// <param name="options"></param>
    public static void LocalizeOptions(System.Collections.Generic.IDictionary<MemberInfo, OptionAttribute> options, bool refresh = false)
    {
      foreach (OptionAttribute attr in options.Values)
      {
        // Category and label resources are looked up as "OPTIONCATEGORY_" plus CategoryKey and
        // "OPTION_" plus LabelKey.
        if (!attr.IsLocalized() || refresh)
        {
          attr.Category = ResourceManagerHelper.GetResourceTextString("OPTIONCATEGORY_" + attr.CategoryKey);
          attr.Label = ResourceManagerHelper.GetResourceTextString("OPTION_" + attr.LabelKey);
        }
      }
    }

    /// <summary>
    /// Populate optionsDictionary with key/values representing the members (fields, properties) which are marked with the Option attribute and have a return value of type Type (Bool, int, double, etc.)
    /// </summary>
    /// <param name="options">The dictionary of options.</param>
    /// <param name="refresh">refresh the options dictionary, even if already initialized; default is false.</param>
    /// <returns></returns>
    public static System.Collections.Generic.IDictionary<MemberInfo, OptionAttribute> PopulateOptionsDictionary(System.Collections.Generic.IDictionary<MemberInfo, OptionAttribute> options, bool refresh = false, bool relocalize = false)
    {
      // Settings are loaded from storage before any option values are read.
      ApplicationSettingsHelper.LoadApplicationSettings();

      // The list is rebuilt only when none exists or a refresh is asked for; otherwise only the
      // current member values are read again.
      if (options == null || refresh)
      {
        if (options == null)
        {
          options = new System.Collections.Generic.Dictionary<MemberInfo, OptionAttribute>();
        }
        else
        {
          options.Clear();
        }

        // We need to retrieve attribute values from everywhere
        PopulateOptionsFromDataHubWebViewMain(options);

        foreach (Assembly asm in AssemblyHelper.GetLoadedAssemblies("DataHubWebView"))
        {
          PopulateOptionsFromAssembly(options, asm);
        }

        LocalizeOptions(options, relocalize);
        // On a rebuild the values found now also become the defaults.
        RefreshOptionValues(options, true);
      }
      else
      {
        RefreshOptionValues(options, false);
      }

      return options;
    }

    /// <summary>
    /// Populates the options from the specified assembly. Populates the dictionary with options (members) which are decorated with the [Option(...)] attribute.
    /// </summary>
    /// <param name="options">The options.</param>
    /// <param name="asm">The asm.</param>
    public static void PopulateOptionsFromAssembly(System.Collections.Generic.IDictionary<MemberInfo, OptionAttribute> options, Assembly asm)
    {
      // Unlike the main window scan, only public members are searched here; DeclaredOnly keeps an
      // inherited member from being added under each subtype.
      BindingFlags flags = BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public;
      foreach (Type type in asm.GetTypes())
      {
        if (type == _main.GetType())
          continue;

        foreach (FieldInfo field in type.GetFields(flags))
        {
          AddOptionsToDictionary(options, field);
        }

        foreach (PropertyInfo info in type.GetProperties(flags))
        {
          AddOptionsToDictionary(options, info);
        }
      }
    }

    /// <summary>
    /// Populates the options from DataHubWebViewMain.
    /// </summary>
    /// <param name="options">The options.</param>
    public static void PopulateOptionsFromDataHubWebViewMain(System.Collections.Generic.IDictionary<MemberInfo, OptionAttribute> options)
    {

      BindingFlags flags = BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic;
      Type type = _main.GetType();

      foreach (FieldInfo field in type.GetFields(flags))
      {
        AddOptionsToDictionary(options, field);
      }

      foreach (PropertyInfo info in type.GetProperties(flags))
      {
        AddOptionsToDictionary(options,info);
      }
    }

    public static void AddOptionsToDictionary(System.Collections.Generic.IDictionary<MemberInfo, OptionAttribute> options, MemberInfo info)
    {
      // The attribute object returned by reflection is what gets stored, so LabelKey set below
      // stays on that instance.
      foreach (OptionAttribute o in info.GetCustomAttributes(typeof(OptionAttribute), false))
      {
        // A member already in the dictionary is traced and skipped, so the first entry found is
        // kept.
        if (options.ContainsKey(info))
        {
          Trace.TraceWarning(String.Format("Dictionary already contains {0}.", info.ToString()), true);
          continue;
        }

        // Notice: we're taking the LabelKey assigned by default to the LabelID , then resolving against resource .text file values.
        // This is where the LABEL key is set.
        if (String.IsNullOrEmpty(o.LabelKey))
        {
          // With no key given, the member name is used; a field named ShowGrid is looked up as
          // "OPTION_ShowGrid".
          o.LabelKey = info.Name;
        }

        options.Add(info, o);
      }
    }

    /// <summary>
    /// Refreshes the values of the options in the optionsDictionary (from the static values or instance variables)
    /// </summary>
    /// <param name="options">The Dictionary of options to refresh.</param>
    /// <param name="setDefaultValues">Should be set true to set default values equal to the values found.</param>
    public static void RefreshOptionValues(System.Collections.Generic.IDictionary<MemberInfo, OptionAttribute> options, bool setDefaultValues)
    {
      foreach (MemberInfo info in options.Keys)
      {
        FieldInfo fieldInfo = info as FieldInfo;
        PropertyInfo propertyInfo = info as PropertyInfo;
        OptionAttribute attr = options[info];
        object owner = GetOwningObject(info);

        if (fieldInfo != null && attr != null)
        {
          attr.Value = fieldInfo.GetValue(owner);
        }
        else if (propertyInfo != null && attr != null)
        {
          attr.Value = propertyInfo.GetValue(owner, null);
        }

        if (setDefaultValues)
        {
          // When setDefaultValues is true this assumes attr is not null; a null attribute would
          // throw here.
          attr.DefaultValue = attr.Value;
        }
      }
    }

    /// <summary>
    /// Gets the object onto which the field/property is made
    /// </summary>
    /// <param name="info">The info.</param>
    /// <returns></returns>
    private static object GetOwningObject(MemberInfo info)
    {
      // Static members need no owner; instance members are resolved only for the main window and
      // its view model.
      if (OptionIsStatic(info))
        return null;
      if (info.DeclaringType == typeof(DataHubWebViewMain))
        return _main;
      if (info.DeclaringType == typeof(global::DataHubWebView.MainViewModel))
        return _main.ViewModel;

      Trace.TraceWarning(String.Format("Unable to get owning object. DeclaringType ({0}) is not expected.", info.DeclaringType.Name), true);
      return null;
    }

    /// <summary>
    /// Read once at type initialization; the static members above all depend on it.
    /// </summary>
    private static DataHubWebViewMain _main = DataHubWebViewMain.GetRootVisual();
    private static bool messagesPanelLoaded = false;
    private static bool controlsPanelLoaded = false;
    private static bool scriptsPanelLoaded = false;
    private static bool debugPanelLoaded = false;
  }
}
