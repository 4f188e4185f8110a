using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Xml.Serialization;
using Valrotia.DataHubWebView.Controls;
using Valrotia.DataHubWebView.Diagnostics;
using Valrotia.Helper;
using System.Runtime.CompilerServices;
using System.Globalization;
using Scripting.SSharp.Runtime;

namespace Valrotia.DataHubWebView
{
  /// <summary>
  /// Holds the design-time and run-time settings of one control placed on a dashboard page:
  /// position, size, parameters, data point bindings, localized labels and supported platforms.
  /// Serialized members are chosen through XamlWriterMember attributes and the
  /// IXamlWriterMemberFilter methods at the bottom.
  /// </summary>
  [Promote(false)]
  [XamlWriterClass]
  public partial class EditableObjectConfig : DependencyObject, IXamlWriterMemberFilter, IDisposable
  {
    #region ParameterCategories collection methods
    [MethodImpl(MethodImplOptions.NoInlining)]
    private void ParameterCategories_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
    {
      if (e.NewItems != null)
        foreach (ParameterCategory item in e.NewItems)
          item.Parent = this;
    }
    #endregion ParameterCategories collection methods

    #region ParameterCategory methods
    /// <summary>
    /// Gets the parameter category.
    /// </summary>
    /// <param name="name">The name.</param>
    /// <returns></returns>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public ParameterCategory GetParameterCategory(string name)
    {
      foreach (ParameterCategory parmcat in ParameterCategories)
        if (parmcat.ParameterCategoryName == name)
          return parmcat;
      return null;
    }

    /// <summary>
    /// Adds the parameter.
    /// </summary>
    /// <param name="parmcat">The parmcat.</param>
    /// <param name="p">The p.</param>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void AddParameter(ParameterCategory parmcat, Parameter p)
    {
      parmcat.Add(p);

      // Both lookups are cleared rather than set to null. InitializeParameterLookup rebuilds a
      // lookup whenever it is empty, so the next GetParameter call sees the new parameter.
      if (m_AllParametersByParameterName != null)
        m_AllParametersByParameterName.Clear();
      if (m_AllParametersByTargetPath != null)
        m_AllParametersByTargetPath.Clear();
    }

    /// <summary>
    /// Lazy caches filled by InitializeParameterLookup. An empty dictionary means "rebuild on next
    /// use". A config with no parameters therefore rescans on every lookup.
    /// </summary>
    private Dictionary<string, Parameter> m_AllParametersByParameterName;
    private Dictionary<string, Parameter> m_AllParametersByTargetPath;

    /// <summary>
    /// Gets the parameter by its name.
    /// </summary>
    /// <param name="parameterName">Name of the parameter.</param>
    /// <returns></returns>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public Parameter GetParameter(string parameterName)
    {
      // The lookup is built on demand. A null parameterName makes ContainsKey throw.
      InitializeParameterLookup();
      if (m_AllParametersByParameterName != null && m_AllParametersByParameterName.ContainsKey(parameterName))
        return m_AllParametersByParameterName[parameterName];
      return null;
    }

    /// <summary>
    /// Gets the parameter which targets the given property of the given control.
    /// </summary>
    /// <param name="control">The control.</param>
    /// <param name="propertyName">Name of the property.</param>
    /// <returns></returns>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public Parameter GetParameter(DependencyObject control, string propertyName)
    {
      // The ID attached property may list several IDs separated by commas, for example "a, b".
      // Each trimmed ID is combined with the property name into "id.property" and tried in order.
      // The first match wins.
      string ids = control.GetValue(Valrotia.DataHubWebView.DynamicElement.IDProperty) as string;
      // Controls without an ID cannot be targeted by any parameter.
      if (string.IsNullOrEmpty(ids))
        return null;
      InitializeParameterLookup();
      // the control can carry several comma separated IDs
      string[] idList = ids.Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries);
      for (int i = 0; i < idList.Length; i++)
      {
        string targetPath = GetTargetPathFromIDAndPropertyName(idList[i].Trim(), propertyName);
        if (m_AllParametersByTargetPath != null && m_AllParametersByTargetPath.ContainsKey(targetPath))
          return m_AllParametersByTargetPath[targetPath];
      }
      return null;
    }

    /// <summary>
    /// Initializes the parameter lookups by name and by target path.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    private void InitializeParameterLookup()
    {
      if (m_AllParametersByParameterName == null)
        m_AllParametersByParameterName = new Dictionary<string, Parameter>();
      // The rebuild happens only when the dictionary is empty. Callers that add parameters must
      // clear it, as AddParameter does.
      if (m_AllParametersByParameterName.Count == 0)
      {
        foreach (Parameter p in GetAllParameters())
        {
          // On duplicate names the parameter met last, in category order, wins.
          if (m_AllParametersByParameterName.ContainsKey(p.ParameterName))
            m_AllParametersByParameterName[p.ParameterName] = p;
          else
            m_AllParametersByParameterName.Add(p.ParameterName, p);
        }
      }

      if (m_AllParametersByTargetPath == null)
        m_AllParametersByTargetPath = new Dictionary<string, Parameter>();
      if (m_AllParametersByTargetPath.Count == 0)
      {
        foreach (Parameter p in GetAllParameters())
        {
          // Parameters without a target path, such as event handlers, are not indexed by path.
          if (string.IsNullOrWhiteSpace(p.TargetPath))
            continue;
          if (!m_AllParametersByTargetPath.ContainsKey(p.TargetPath))
            m_AllParametersByTargetPath.Add(p.TargetPath, p);
          else
          {
            // On duplicate target paths the first parameter stays unless a later one is writable.
            // Among several writable ones the last one wins.
            Trace.TraceInformation(string.Format("Duplicate TargetPath '{0}' in '{1}'", p.TargetPath, ControlID), true);
            // a writable parameter wins over a read-only one
            if (!p.IsReadOnly)
              m_AllParametersByTargetPath[p.TargetPath] = p;
          }
        }
      }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private string GetKeyFromObjectTypeAndPropertyName(Type objectType, string propertyName)
    {
      // Example: a type named Button and property "Text" give "Button.Text".
      return objectType.Name + "." + propertyName;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private string GetTargetPathFromIDAndPropertyName(string id, string propertyName)
    {
      // Example: ID "btn1" and property "Text" give "btn1.Text", the form that parameter
      // TargetPath values are matched against.
      return id + "." + propertyName;
    }
    #endregion ParameterCategory methods

    [XmlIgnore]
    private DynamicElement m_DynamicElement;
    private EditCanvas m_ParentEditCanvas;

    /// <summary>
    /// Only writes warnings to the trace for inconsistent prototype settings. It changes nothing
    /// and throws nothing for bad data.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void ValidatePrototype()
    {
      List<string> pcNames = new List<string>();
      List<string> pNames = new List<string>();

      foreach (ParameterCategory pc in this.ParameterCategories)
      {
        // Category names and parameter names are compared case-insensitively, and parameter names
        // across all categories. "Foo" and "foo" in different categories are reported as
        // duplicates.
        if (pcNames.Contains(pc.ParameterCategoryName, StringComparer.InvariantCultureIgnoreCase))
          Trace.TraceWarning(string.Format("Prototype for control '{0}' contains duplicate ParameterCategoryName '{1}'", ControlID, pc.ParameterCategoryName));
        else
          pcNames.Add(pc.ParameterCategoryName);

        foreach (Parameter p in pc.Parameters)
        {
          if (pNames.Contains(p.ParameterName, StringComparer.InvariantCultureIgnoreCase))
            Trace.TraceWarning(string.Format("Prototype for control '{0}' contains duplicate ParameterName '{1}'", ControlID, p.ParameterName));
          else
            pNames.Add(p.ParameterName);

          if (p.Value is string)
          {
            if (p.Value.ToString() == string.Empty)
              Trace.TraceWarning(string.Format("Prototype Parameter.Value should not be an empty string ({0}@{1}.Value='{2}', file='{3}')", ControlID, p.ParameterName, p.Value, ConfigFileName));
          }

          // This also matches the empty-string case above, so an empty string value produces both
          // a warning and a verbose message.
          if (p.Value != null && string.IsNullOrEmpty(p.Value.ToString()))
          {
            Trace.TraceVerbose(string.Format("Prototype Parameter.Value should probably be null ({0}@{1}.Value='{2}', file='{3})", ControlID, p.ParameterName, p.Value, ConfigFileName));
          }

          // Event handler parameters are wired through EventPath, not through TargetPath.
          if (p.IsEventHandler)
          {
            if (!string.IsNullOrEmpty(p.TargetPath))
              Trace.TraceWarning(string.Format("{0}.{1} is marked as an EventHandler; TargetPath should not be specified.", ControlID, p.ParameterName));
            if (string.IsNullOrEmpty(p.EventPath))
              Trace.TraceWarning(string.Format("{0}.{1} is marked as an EventHandler; EventPath is required.", ControlID, p.ParameterName));
          }
        }
      }
    }

    /// <summary>
    /// Marks parameters whose target path looks like "Name(prefix:Type.Prop)", i.e. an attached
    /// property in parentheses. Afterwards it pushes the configured icon alignment into the
    /// "DataBindingIconAlignment" parameter, if the control has one.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void InitializePrototype()
    {
      foreach (ParameterCategory pc in this.ParameterCategories)
      {
        foreach (Parameter p in pc.Parameters)
        {
          if (p.TargetPath != null)
          {
            // The dot in the pattern is unescaped and matches any character. Example:
            // "Text(local:Foo.Bar)" matches.
            if (Regex.IsMatch(p.TargetPath, @"\w*\((\w+:)?\w+.\w+\)"))
              p.TargetPathUsesCustomAttachedProperties = true;
          }
        }
      }
      var parm = GetParameter("DataBindingIconAlignment");
      if (parm != null)
        parm.Value = DataBindingIconAlignment;
    }

    [XmlIgnore]
    public bool HasConfigPrototype { [MethodImpl(MethodImplOptions.NoInlining)]get; [MethodImpl(MethodImplOptions.NoInlining)]set; }

    /// <summary>
    /// Process-wide flag shared by all configs. ClearAllParameterBindings turns it off for a moment
    /// and then restores it.
    /// </summary>
    public static bool BindingUpdatesEnabledGlobally = true;
    private bool m_BindingUpdatesEnabled = false;
    public bool BindingUpdatesEnabled { [MethodImpl(MethodImplOptions.NoInlining)]get { return m_BindingUpdatesEnabled; } [MethodImpl(MethodImplOptions.NoInlining)]set { m_BindingUpdatesEnabled = value; } }

    private IDictionary<DataPoint, IList<Parameter>> m_DataPointBindings = new Dictionary<DataPoint, IList<Parameter>>();

    /// <summary>
    /// The point attributes whose bindings are listed under their point: the value, its string
    /// form, the quality, its string form and the timestamp.
    /// </summary>
    private static bool IsListedPointAttribute(DataHubPointAttributes attribute)
    {
      return attribute == DataHubPointAttributes.Value || attribute == DataHubPointAttributes.ValueAsString ||
             attribute == DataHubPointAttributes.Quality || attribute == DataHubPointAttributes.QualityAsString ||
             attribute == DataHubPointAttributes.Timestamp;
    }

    /// <summary>
    /// Updates the data points bound to the parameters and the data binding state shown by the dynamic element.
    /// </summary>
    /// <param name="parameter">The parameter whose binding changed, or null to only refresh the state.</param>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void UpdateDataBindingState(Parameter parameter = null)
    {
      if (parameter != null)
      {
        if (parameter.BindingType == ParameterBindingType.Point && parameter.DataPoint != null &&
            IsListedPointAttribute(parameter.DataPointAttribute))
        {
          // Each data point keeps one list of the parameters bound to it, so a point used by
          // several parameters counts once in the totals below. Only point bindings to the value,
          // its string form, the quality, its string form or the timestamp get listed here.
          if (!m_DataPointBindings.ContainsKey(parameter.DataPoint))
            m_DataPointBindings.Add(parameter.DataPoint, new List<Parameter>() { parameter });
          else
          {
            if (m_DataPointBindings[parameter.DataPoint] == null)
              m_DataPointBindings[parameter.DataPoint] = new List<Parameter>();
            if (!m_DataPointBindings[parameter.DataPoint].Contains(parameter))
              m_DataPointBindings[parameter.DataPoint].Add(parameter);
          }
        }
        else
        {
          // the parameter is not bound to a point (any more)
          foreach (DataPoint point in m_DataPointBindings.Keys)
            if (m_DataPointBindings[point] != null && m_DataPointBindings[point].Contains(parameter))
              m_DataPointBindings[point].Remove(parameter);
        }
      }

      // drop parameters which no longer refer to a listed attribute of the point they are listed under
      foreach (DataPoint point in m_DataPointBindings.Keys)
      {
        if (m_DataPointBindings[point] != null)
          foreach (Parameter stale in m_DataPointBindings[point].Where(bp => bp.BindingType != ParameterBindingType.Point
                                                                            || !object.ReferenceEquals(bp.DataPoint, point)
                                                                            || !IsListedPointAttribute(bp.DataPointAttribute)).ToList())
            m_DataPointBindings[point].Remove(stale);
      }

      // drop points without parameters
      foreach (DataPoint point in m_DataPointBindings.Keys.Where(dp => m_DataPointBindings[dp] == null || m_DataPointBindings[dp].Count == 0).ToList())
        m_DataPointBindings.Remove(point);

      // The binding lists above are kept up to date even without a dynamic element. Only the
      // displayed state needs one.
      if (this.DynamicElement == null)
        return;

      // 192 is the "good" quality
      this.DynamicElement.DataBindingDataPointCount_Unauthorized = m_DataPointBindings.Keys
        .Where(dp => !dp.Point.IsInternal)
        .Where(dp => !PermissionManagement.HasDataPermission(dp.Point.DomainName, "ReadPoint"))
        .Count();
      this.DynamicElement.SomeDataIsUnauthorized = this.DynamicElement.DataBindingDataPointCount_Unauthorized > 0;
      this.DynamicElement.DataBindingDataPointCount_All = m_DataPointBindings.Keys.Count;
      // Quality is split into below 192 (bad) and exactly 192 (good). A quality above 192 is in
      // neither count, so Bad plus Good can be less than All.
      this.DynamicElement.DataBindingDataPointCount_Bad = m_DataPointBindings.Keys.Where(dp => dp.Quality < 192).Count();
      this.DynamicElement.DataBindingDataPointCount_Good = m_DataPointBindings.Keys.Where(dp => dp.Quality == 192).Count();
      this.DynamicElement.SomeDataIsBad = this.DynamicElement.DataBindingDataPointCount_Bad > 0;

      // Precedence of the shown state is: none, then unauthorized, then bad, then good. Example:
      // one unauthorized point and one bad point show Unauthorized.
      if (this.DynamicElement.DataBindingDataPointCount_All == 0)
      {
        this.DynamicElement.DataBindingState = DataBindingState.None;
        this.DynamicElement.DataBindingUnauthorizedData = null;
        this.DynamicElement.DataBindingQualityString = null;
      }
      else if (this.DynamicElement.DataBindingDataPointCount_Unauthorized > 0)
      {
        // In this branch DataBindingQualityString keeps whatever value it held before.
        this.DynamicElement.DataBindingState = DataBindingState.Unauthorized;
        // Each unauthorized domain appears once, in the order first met, joined by commas.
        // Example: "A,B".
        List<string> unauthorizedDomains = new List<string>();
        foreach (DataPoint point in m_DataPointBindings.Keys)
        {
          if (!point.Point.IsInternal && !PermissionManagement.HasDataPermission(point.Point.DomainName, "ReadPoint") && !unauthorizedDomains.Contains(point.Point.DomainName))
            unauthorizedDomains.Add(point.Point.DomainName);
        }
        StringBuilder domains = new StringBuilder();
        foreach (string domain in unauthorizedDomains)
        {
          if (domains.Length > 0)
            domains.Append(",");
          domains.Append(domain);
        }
        this.DynamicElement.DataBindingUnauthorizedData = domains.ToString();
      }
      else if (this.DynamicElement.DataBindingDataPointCount_Bad > 0)
      {
        // In this branch DataBindingUnauthorizedData keeps its previous value. It is empty only
        // when the unauthorized count is zero and it was cleared before.
        this.DynamicElement.DataBindingState = DataBindingState.Bad;
        // Distinct bad qualities are sorted by their numeric value and joined with commas, so the
        // string does not depend on dictionary order.
        List<DataPointQuality> qualities = new List<DataPointQuality>();
        foreach (DataPoint point in m_DataPointBindings.Keys)
        {
          if (point.Quality < 192 && !qualities.Contains((DataPointQuality)point.Quality))
            qualities.Add((DataPointQuality)point.Quality);
        }
        StringBuilder qualityString = new StringBuilder();
        foreach (DataPointQuality quality in qualities.OrderBy(q => (int)q))
        {
          if (qualityString.Length > 0)
            qualityString.Append(",");
          qualityString.Append(quality.ToString());
        }
        this.DynamicElement.DataBindingQualityString = qualityString.ToString();
      }
      else
      {
        this.DynamicElement.DataBindingState = DataBindingState.Good;
        this.DynamicElement.DataBindingUnauthorizedData = null;
        this.DynamicElement.DataBindingQualityString = DataBindingState.Good.ToString();
      }

      // build the tool tip variants
      StringBuilder toolTip = new StringBuilder();
      StringBuilder toolTipWithTimestamps = new StringBuilder();
      StringBuilder toolTipWithParameters = new StringBuilder();
      StringBuilder toolTipWithTimestampsAndParameters = new StringBuilder();
      if (this.DynamicElement.SomeDataIsUnauthorized)
      {
        string unauthorized = string.Format("{0}: {1}\n", ResourceManagerHelper.GetResourceTextString("STATUS_UnauthorizedData"), this.DynamicElement.DataBindingUnauthorizedData);
        toolTip.Append(unauthorized);
        toolTipWithTimestamps.Append(unauthorized);
        toolTipWithParameters.Append(unauthorized);
        toolTipWithTimestampsAndParameters.Append(unauthorized);
      }
      foreach (DataPoint point in m_DataPointBindings.Keys)
      {
        if (toolTip.Length > 0)
          toolTip.Append("\n");
        toolTip.Append(point.ToNameAndQualityString());
        if (toolTipWithTimestamps.Length > 0)
          toolTipWithTimestamps.Append("\n");
        toolTipWithTimestamps.Append(point.ToNameAndQualityAndTimestampString());
        if (toolTipWithParameters.Length > 0)
          toolTipWithParameters.Append("\n");
        toolTipWithParameters.Append(point.ToNameAndQualityString());
        if (toolTipWithTimestampsAndParameters.Length > 0)
          toolTipWithTimestampsAndParameters.Append("\n");
        toolTipWithTimestampsAndParameters.Append(point.ToNameAndQualityAndTimestampString());
        // Parameter lines go only into the two "with parameters" variants, each on a new line with
        // a tab and bullet. The label is looked up through the parameter's category's parent
        // config.
        foreach (Parameter bound in m_DataPointBindings[point])
        {
          string parameterLine = string.Format("\n\t· {0}", bound.Parent.Parent.GetLocalizationResourceLabel(bound.ParameterName, bound.Label));
          toolTipWithParameters.Append(parameterLine);
          toolTipWithTimestampsAndParameters.Append(parameterLine);
        }
      }
      // The summary always uses the fullest variant, whatever the tool tip settings say. It is
      // null only when nothing at all was written.
      this.DynamicElement.DataBindingSummary = toolTipWithTimestampsAndParameters.Length > 0 ? toolTipWithTimestampsAndParameters.ToString() : null;
      // The tool tip is reset first so that it stays null when tool tips are switched off.
      this.DynamicElement.DataBindingIconToolTip = null;
      if (Literals.Configuration.UI.DynamicElement.ShowDataBindingIconToolTip)
      {
        if (Literals.Configuration.UI.DynamicElement.IncludeTimestampsInDataBindingIconToolTip)
          this.DynamicElement.DataBindingIconToolTip = Literals.Configuration.UI.DynamicElement.IncludeParametersInDataBindingIconToolTip ? toolTipWithTimestampsAndParameters.ToString() : toolTipWithTimestamps.ToString();
        else
          this.DynamicElement.DataBindingIconToolTip = Literals.Configuration.UI.DynamicElement.IncludeParametersInDataBindingIconToolTip ? toolTipWithParameters.ToString() : toolTip.ToString();
      }
      // The icon is refreshed last, after all counts, states and texts are set.
      this.DynamicElement.SetDataBindingIcon();
    }

    #region Copy methods
    /// <summary>
    /// Copies the parameters from the prototype of the given control ID.
    /// </summary>
    /// <param name="controlId">The control ID.</param>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void CopyParametersFrom(string controlId)
    {
      // Looks the prototype up in the element cache. If it is missing, the error is traced and
      // nothing is changed.
      EditableObjectConfig prototype = Valrotia.DataHubWebView.DynamicElement.LookupCachedElement(controlId);
      if (prototype == null)
      {
        Trace.TraceError(string.Format("Unable to copy parameters. Prototype for ControlID '{0}' not found.", controlId), true);
        return;
      }
      CopyParametersFrom(prototype, false);
    }

    /// <summary>
    /// Copies the parameters from another editable object config.
    /// </summary>
    /// <param name="source">The source.</param>
    /// <param name="copyUsingNamedParameters">if set to <c>true</c> only the user modifiable values of parameters with the same name are copied.</param>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void CopyParametersFrom(EditableObjectConfig source, bool copyUsingNamedParameters = false)
    {
      // Named copy: this config keeps its own categories and takes only the user-modifiable values
      // of parameters whose names also exist in the source. Source-only parameters are ignored.
      if (copyUsingNamedParameters)
      {
        foreach (ParameterCategory pc in ParameterCategories)
          foreach (Parameter parm in pc.Parameters)
          {
            Parameter sourceParameter = source.GetParameter(parm.ParameterName);
            if (sourceParameter != null)
              parm.CopyUserModifiableFrom(sourceParameter, true);
          }
        return;
      }

      // Full copy: the existing categories are discarded and replaced with copies. The parent is
      // set explicitly, besides what the CollectionChanged handler does.
      ParameterCategories.Clear();
      foreach (ParameterCategory pc in source.ParameterCategories)
      {
        ParameterCategory category = pc.Copy();
        category.Parent = this;
        ParameterCategories.Add(category);
      }
    }

    /// <summary>
    /// Copies this instance.
    /// </summary>
    /// <param name="setBindings">if set to <c>true</c> the bindings of the copy are established.</param>
    /// <param name="thisIsPrototype">if set to <c>true</c> this instance is the prototype.</param>
    /// <returns></returns>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public EditableObjectConfig Copy(bool setBindings, bool thisIsPrototype = false)
    {
      // Order matters. Prototype properties come first, then layout values, children and
      // parameters, and bindings only at the end, once the parameters are in place.
      EditableObjectConfig copy = new EditableObjectConfig();
      // A copy of a placed control takes its prototype properties from the cached prototype of its
      // ControlID. A prototype copies from itself. If the lookup fails, the copy keeps its
      // defaults.
      if (HasConfigPrototype && !thisIsPrototype)
        copy.CopyPrototypePropertiesFrom(ControlID);
      else
        copy.CopyPrototypePropertiesFrom(this);
      copy.CopyUserModifiableFrom(this);
      foreach (EditableObjectConfig child in Children)
        copy.Children.Add(child.Copy(setBindings, false));
      copy.CopyParametersFrom(this, false);
      if (setBindings)
        copy.BindParameters(true, false);
      return copy;
    }

    /// <summary>
    /// Copies the user modifiable properties.
    /// </summary>
    /// <param name="ec">The source.</param>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void CopyUserModifiableFrom(EditableObjectConfig ec)
    {
      // Copies only layout and edit-tracking values. Parameters, children and prototype data are
      // copied elsewhere.
      X = ec.X;
      Y = ec.Y;
      Z = ec.Z;
      Width = ec.Width;
      Height = ec.Height;
      IsLocked = ec.IsLocked;
      PreviousPosition = ec.PreviousPosition;
      PreviousSize = ec.PreviousSize;
      FitPage = ec.FitPage;
      HostingDynamicElementName = ec.HostingDynamicElementName;
      LastEditedBy = ec.LastEditedBy;
      LastEditedDateTime = ec.LastEditedDateTime;
    }

    /// <summary>
    /// Copies the prototype properties from the prototype of the given control ID.
    /// </summary>
    /// <param name="controlId">The control ID.</param>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void CopyPrototypePropertiesFrom(string controlId)
    {
      EditableObjectConfig prototype = Valrotia.DataHubWebView.DynamicElement.LookupCachedElement(controlId);
      if (prototype == null)
      {
        Trace.TraceError(string.Format("Unable to create prototype. ControlID '{0}' not found.", controlId), true);
        return;
      }
      CopyPrototypePropertiesFrom(prototype);
    }

    /// <summary>
    /// Copies the prototype properties.
    /// </summary>
    /// <param name="prototype">The prototype.</param>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void CopyPrototypePropertiesFrom(EditableObjectConfig prototype)
    {
      // HasConfigPrototype is worked out from the prototype's ControlID and not copied from the
      // prototype.
      HasConfigPrototype = Valrotia.DataHubWebView.DynamicElement.HasConfigPrototype(prototype.ControlID);
      ControlID = prototype.ControlID;
      ControlName = prototype.ControlName;
      ControlNameKey = prototype.ControlNameKey;
      Owner = prototype.Owner;
      DefaultUICulture = prototype.DefaultUICulture;
      DescriptionKey = prototype.DescriptionKey;
      Description = prototype.Description;
      ShortDescription = prototype.ShortDescription;
      Category = prototype.Category;
      CategoryKey = prototype.CategoryKey;
      SortKey = prototype.SortKey;
      Folder = prototype.Folder;
      ConfigFileName = prototype.ConfigFileName;
      ControlFileName = prototype.ControlFileName;
      InitializationString = prototype.InitializationString;
      DataBindingIconAlignment = prototype.DataBindingIconAlignment;
      IsDTC = prototype.IsDTC;
      IsHiddenFromDesigner = prototype.IsHiddenFromDesigner;
      SupportsCommonParameters = prototype.SupportsCommonParameters;
      SupportsCommonLifeCycleEvents = prototype.SupportsCommonLifeCycleEvents;
      SupportsCommonMouseEvents = prototype.SupportsCommonMouseEvents;
      SupportsCommonKeyEvents = prototype.SupportsCommonKeyEvents;
      IsContainer = prototype.IsContainer;
      HelpFileName = prototype.HelpFileName;
      ToolbarImageFileName = prototype.ToolbarImageFileName;
      ToolbarImageID = prototype.ToolbarImageID;

      // Localization resources are copied one by one, so later edits to the prototype do not
      // change this config.
      LocalizationResources.Clear();
      foreach (LocalizationResource lr in prototype.LocalizationResources)
        LocalizationResources.Add(lr.Copy());

      // prototypes without platform information support all platforms
      if (prototype.PlatformSupport.Count == 0)
      {
        // This adds the three default platforms to the prototype itself and not only to this copy,
        // so later copies see them as well.
        prototype.PlatformSupport.Add(new EditableObjectConfigPlatform("Silverlight", true, null));
        prototype.PlatformSupport.Add(new EditableObjectConfigPlatform("HTML5", true, null));
        prototype.PlatformSupport.Add(new EditableObjectConfigPlatform("WPF", true, null));
      }
      // Platform entries are copied one by one and replace any that this config held before.
      PlatformSupport.Clear();
      foreach (EditableObjectConfigPlatform platform in prototype.PlatformSupport)
        PlatformSupport.Add(platform.Copy());
    }
    #endregion Copy methods

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void ClearAllParameterBindings(bool disposing)
    {
      // Binding updates are switched off globally while all bindings are torn down, and the
      // previous value is restored afterwards. If ClearBindings throws, the flag stays off.
      var tempBindingUpdatesEnabledGlobally = BindingUpdatesEnabledGlobally;
      BindingUpdatesEnabledGlobally = false;

      foreach (ParameterCategory pc in ParameterCategories)
        foreach (Parameter parm in pc.Parameters)
        {
          parm.ClearBindings(disposing); // this will break any bindings
          parm.DisposeTargetPathBindings();
        }

      BindingUpdatesEnabledGlobally = tempBindingUpdatesEnabledGlobally;
    }

    /// <summary>
    /// Gets the edit canvas hosting the dynamic element.
    /// </summary>
    /// <returns></returns>
    [MethodImpl(MethodImplOptions.NoInlining)]
    internal EditCanvas GetParentEditCanvas()
    {
      // The canvas is found once and cached. Setting DynamicElement resets the cache.
      if (m_ParentEditCanvas == null && this.DynamicElement != null)
        m_ParentEditCanvas = Valrotia.Helper.Extensions.FindVisualParent(this.DynamicElement, typeof(EditCanvas), "DrawingSurface") as EditCanvas;
      return m_ParentEditCanvas;
    }

    /// <summary>
    /// Establishes bindings.
    /// </summary>
    /// <param name="reinitializeValueFromDefault">if set to <c>true</c> [reinitialize value from default].</param>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void BindParameters(bool reinitializeValueFromDefault = false, bool honorInitializeOnSecondPass = false)
    {
      // Does nothing until a dynamic element is attached.
      if (this.DynamicElement != null)
      {
        // With second-pass handling, parameters that do not ask for a second pass are bound before
        // those that do. This lets the later ones rely on values the earlier ones set. Within each
        // pass, category order is kept.
        if (honorInitializeOnSecondPass)
        {
          // first: set bindings on parameters that want to initialize on the first pass (default behavior)
          foreach (ParameterCategory pc in this.ParameterCategories)
            foreach (Parameter parm in pc.Parameters)
            {
              if (parm.InitializeOnSecondPass == false)
                parm.SetBindings(true, true, reinitializeValueFromDefault, false);
            }
          // second: set bindings on parameters that want to initialize later
          foreach (ParameterCategory pc in this.ParameterCategories)
            foreach (Parameter parm in pc.Parameters)
            {
              if (parm.InitializeOnSecondPass == true)
                parm.SetBindings(true, true, reinitializeValueFromDefault, false);
            }
        }
        else
        {
          foreach (ParameterCategory pc in this.ParameterCategories)
            foreach (Parameter parm in pc.Parameters)
            {
              parm.SetBindings(true, true, reinitializeValueFromDefault, false);
            }
        }
        // supported behavior methods
        QuerySupportedBehavior();
        // DTC override
        if (this.IsDTC == true)
          SetDTCParameterInformation();
      }
    }

    /// <summary>
    /// Subset of BindParameters()
    /// Allows to rebind only particular simple binding expressions.
    /// If includeSelfExpressions == false, then the element to rebind is never the parent.
    /// 
    /// VERY experimental!
    /// </summary>
    /// <param name="elementNames"></param>
    /// <param name="includeSelfExpressions"></param>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void RebindSimpleBindingExpressionsThatReferToElements(IList<string> elementNames, bool includeSelfExpressions)
    {
      if (this.DynamicElement != null)
      {
        foreach (ParameterCategory pc in this.ParameterCategories)
          foreach (Parameter parm in pc.Parameters)
          {
            // Only simple bindings with an expression are considered. A self reference, meaning a
            // missing element name or this element's own name, is rebound only when
            // includeSelfExpressions is true. A null elementNames list means every referenced
            // element.
            if (parm.BindingType == ParameterBindingType.Simple && !String.IsNullOrEmpty(parm.SimpleBindingExpression))
            {
              String referencedElementName = parm.GetReferencedElementNameFromBindingExpression(ParameterBindingType.Simple);
              if (String.IsNullOrEmpty(referencedElementName) || referencedElementName == this.DynamicElement.UniqueName)
              {
                // if the referenced element is the parent, then rebind the property only if includeSelfExpressions is true
                if (includeSelfExpressions)
                  parm.SetBindings(true, false, false, false);
              }
              else if (elementNames == null || elementNames.Contains(referencedElementName))
              {
                // rebind the property if the referenced element's name is not null and is one of elementNames
                parm.SetBindings(true, false, false, false);
              }
            }
          }
      }
    }

    /// <summary>
    /// Removes a trailing version number (".1" or ":1") from a control ID.
    /// </summary>
    /// <param name="controlId">The control ID.</param>
    /// <param name="preserveFinalDot">if set to <c>true</c> the separator before the version number is kept.</param>
    /// <returns></returns>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static string TrimVersionNumberFromControlID(string controlId, bool preserveFinalDot)
    {
      // Cuts the text after the last '.' or ':' only if it parses as an integer. Examples: "A:B:1"
      // gives "A:B", or "A:B:" with preserveFinalDot set. "A:B" stays unchanged. A separator at
      // index 0 is never treated as a version. A null controlId throws.
      int version = -1;
      int separatorIndex = controlId.LastIndexOfAny(new char[] { '.', ':' });
      if (separatorIndex > 0)
      {
        if (int.TryParse(controlId.Substring(separatorIndex + 1), out version))
          return controlId.Substring(0, separatorIndex + (preserveFinalDot ? 1 : 0));
      }
      return controlId;
    }

    /// <summary>
    /// Gets or sets the dynamic element.
    /// </summary>
    /// <value>The dynamic element.</value>
    [XmlIgnore]
    public DynamicElement DynamicElement
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get { return m_DynamicElement; }
      [MethodImpl(MethodImplOptions.NoInlining)]
      set
      {
        // The cached canvas belongs to the old element and must be looked up again.
        m_ParentEditCanvas = null;
        m_DynamicElement = value;
        // A new element with an empty UniqueName leaves the previous HostingDynamicElementName in
        // place.
        if (m_DynamicElement != null && !String.IsNullOrEmpty(m_DynamicElement.UniqueName))
          this.HostingDynamicElementName = m_DynamicElement.UniqueName;
        if (m_DynamicElement != null)
          // For rendering-speed purposes, setting the zindex here optimizes the parent canvas
          // by setting it at creation-time instead of waiting for a change event...
          Canvas.SetZIndex(m_DynamicElement, this.Z);
      }
    }

    /// <summary>
    /// Adds the common control parameters.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void AddCommonControlParameters()
    {
      // Nothing is added unless at least one common feature is supported.
      if (SupportsCommonLifeCycleEvents || SupportsCommonMouseEvents || SupportsCommonKeyEvents || SupportsCommonParameters)
      {
        bool needsMandatoryLifeCycleParameters = false;
        // Without a container, or with a user control that already has content, the mandatory
        // life-cycle parameters are not required. A container whose content is not a user control,
        // or a user control without content, requires them.
        if (this.DynamicElement != null)
        {
          DHControlContainer controlContainer = this.DynamicElement.ControlContainer;
          if (controlContainer != null)
          {
            UserControl userControl = controlContainer.Content as UserControl;
            if (userControl != null)
            {
              needsMandatoryLifeCycleParameters = userControl.Content == null;
            }
            else
            {
              needsMandatoryLifeCycleParameters = true;
            }
          }
        }
        bool addOnLifeCyclePrototypes = SupportsCommonLifeCycleEvents;
        bool addOnMousePrototypes = SupportsCommonMouseEvents && !IsDTC; // IsDTC controls don't license mouse events
        bool addOnKeyPrototypes = SupportsCommonKeyEvents && !IsDTC; // IsDTC controls don't license key events
        bool addParameterPrototypes = SupportsCommonParameters && !IsDTC; // IsDTC controls aren't runtime movable/settable...
        foreach (ParameterCategory pc in DHControlContainer.GetCommonParameterCategories(
          addOnLifeCyclePrototypes,
          addOnMousePrototypes,
          addOnKeyPrototypes,
          addParameterPrototypes,
          needsMandatoryLifeCycleParameters
          ))
        {
          // Categories are matched by name. A missing one is created with the common category's
          // name, label and read-only default, and then takes its info in either case.
          ParameterCategory category = GetParameterCategory(pc.ParameterCategoryName);
          if (category == null)
          {
            category = new ParameterCategory(pc.ParameterCategoryName, pc.Label, pc.IsReadOnlyDefault);
            this.ParameterCategories.Add(category);
          }
          category.CopyCategoryInfoFrom(pc);
          foreach (Parameter p in pc.Parameters)
          {
            Parameter parameter;
            // An existing parameter with the same name in any category keeps its values and takes
            // only the non-overridable settings. A new one is added to this category, and adding
            // clears the lookups so that later names in the loop are found.
            if ((parameter = GetParameter(p.ParameterName)) != null)
              parameter.CopyNonOverridableFrom(p);
            else
              AddParameter(category, p);
          }
        }
      }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void RemoveEventHandlers()
    {
      // Only event handler parameters with a script expression are unregistered.
      foreach (Parameter p in GetAllParameters())
      {
        if (p.IsEventHandler)
        {
          // there should never be a parameter which needs to be "unregistered" but doesn't have a ScriptEventHandlerExpression
          if (p.EventHandlerScriptExpression != null)
            p.UnregisterScriptEventHandler();
        }
      }
    }

    /// <summary>
    /// Preprocesses the parameters.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    internal void PreprocessParameters()
    {
      // do not perform this processing if we are standalone-designer...
      if (this.DynamicElement != null && this.DynamicElement.IsStandalone)
        return;

      foreach (ParameterCategory pc in this.ParameterCategories)
      {
        foreach (Parameter p in pc.Parameters)
        {
          // Uri parameters are first switched to their shadowed uri when one exists and differs.
          // Then the resulting value is checked against the known images, media or pages.
          string editorType = p.EditorType;
          // use the shadowed uri where there is one
          if (editorType == "imageuri" || editorType == "mediauri" || editorType == "pageuri")
          {
            string uri = p.Value as string;
            string shadowedUri = UriHelper.GetShadowedUriString(uri);
            if (!string.IsNullOrWhiteSpace(shadowedUri) && shadowedUri != uri)
              p.Value = shadowedUri;
          }
          // The editor type is read again after the value may have changed.
          editorType = p.EditorType;
          if (editorType == "imageuri")
          {
            if (p.Value != null && !String.IsNullOrEmpty(p.Value.ToString()))
            {
              // These controls are validated the same way as any other image uri parameter. Only
              // common "BackgroundImageSource" parameters also pass the width and height
              // parameters.
              if (p.ParameterName == "ImageURI" &&
                  (this.ControlID == "Valrotia:Image:1" || this.ControlID == "Valrotia:HyperlinkImage:1"))
                ValidateImageSource(p, null, null);
              // for common background images the image size is validated, too...
              else if (p.IsCommonParameter && p.ParameterName == "BackgroundImageSource")
                ValidateImageSource(p, GetParameter("BackgroundImageWidth"), GetParameter("BackgroundImageHeight"));
              else
                ValidateImageSource(p, null, null);
            }
          }
          else if (editorType == "mediauri")
          {
            if (p.Value != null && !String.IsNullOrEmpty(p.Value.ToString()))
            {
              if (p.ParameterName == "MediaFile" && this.ControlID == "Valrotia:MediaPlayer:1")
                ValidateMediaSource(p);
            }
          }
          else if (editorType == "pageuri")
          {
            // PageUri against available pages
            if (p.Value != null && !String.IsNullOrEmpty(p.Value.ToString()) && p.ParameterName == "PageUri")
            {
              if (this.ControlID == "Valrotia:HyperlinkText:1" ||
                  this.ControlID == "Valrotia:HyperlinkImage:1" ||
                  this.ControlID == "Valrotia:HyperlinkButton:1")
                ValidatePageSource(p);
            }
          }
        }
      }

    }

    /// <summary>
    /// Validates the image source.
    /// </summary>
    /// <param name="parameter">The parameter.</param>
    /// <param name="pWidth">Width of the p.</param>
    /// <param name="pHeight">Height of the p.</param>
    [MethodImpl(MethodImplOptions.NoInlining)]
    private void ValidateImageSource(Parameter parameter, Parameter pWidth, Parameter pHeight, bool allowPartialMatch = true)
    {
      // This loop runs at most once. It only acts when the uri was resolved by a partial match.
      while(ResolveParameterValueUri(parameter, PropertyEditorHelper.ListOfImages, allowPartialMatch))
      {
        double w = 0;
        if (pWidth != null && pWidth.Value != null)
          double.TryParse(pWidth.Value.ToString(), out w);
        double h = 0;
        if (pHeight != null && pHeight.Value != null)
          double.TryParse(pHeight.Value.ToString(), out h);

        // Width and height are written back only when both parse as positive numbers. For example,
        // "120" and "80" are stored as 120.0 and 80.0.
        if (w > 0 && h > 0)
        {
          pWidth.Value = w;
          pHeight.Value = h;
          break;
        }
        break;
      }
    }

    /// <summary>
    /// Validates the media source.
    /// </summary>
    /// <param name="parameter">The parameter.</param>
    [MethodImpl(MethodImplOptions.NoInlining)]
    private void ValidateMediaSource(Parameter parameter, bool allowPartialMatch = true)
    {
      ResolveParameterValueUri(parameter, PropertyEditorHelper.ListOfMedia, allowPartialMatch);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private void ValidatePageSource(Parameter parameter, bool allowPartialMatch = true)
    {
      // Page names get a "page:" prefix so they match the form of PageUri values, e.g. "Main"
      // becomes "page:Main".
      IList<string> pageList = PropertyEditorHelper.ListOfPages.Select(s => s = "page:" + s).ToList<string>();
      ResolveParameterValueUri(parameter, pageList, allowPartialMatch);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private bool ResolveParameterValueUri(Parameter parameter, IList<string> targetList, bool allowPartialMatch = false)
    {
      // Partial matching also needs the application setting for auto-resolving uris.
      allowPartialMatch = allowPartialMatch && AppHelper.GetApplication().IsAutoResolveUrisEnabled();
      // if the parameter is null or empty or has a whitespace we don't need to bother to continue
      if (parameter == null || parameter.Value == null || string.IsNullOrWhiteSpace(parameter.Value.ToString()))
        return false;
      // if the parameter is bound, we don't need to bother continuing...
      if (parameter.BindingType != ParameterBindingType.Simple)
        return false;
      // if the target list contains the value, then the resource exists and we don't need to bother continuing...
      if (targetList.Contains(parameter.Value.ToString(), StringComparer.InvariantCultureIgnoreCase) == true)
        return false;
      // temp flag to indicate if the parmater value is resolved
      var parameterIsResolved = false;
      // store the parameter value
      var uri = parameter.Value.ToString();
      // information message, which could vary depending on the conditions
      string information = null;
      InformationStringType informationType = InformationStringType.Information;
      // When partial matching is off, a missing resource is always reported as an error.
      if (allowPartialMatch == true)
      {
        // try to resolve the image uri against the images list
        var resolved = UriHelper.ResolveTargetUri(uri, targetList, true);
        if (resolved == null)
        {
          information = "{0} referred to '{1}' -- that file no longer exists and a partial match could not be found.";
          informationType = InformationStringType.Error;
        }
        else
        {
          parameterIsResolved = true;
          parameter.Value = resolved;
          information = "{0} referred to '{1}' -- that file no longer exists, but a partial match was found and used.";
          informationType = InformationStringType.Warning;
        }
      }
      else
      {
        information = "{0} referred to '{1}' -- that file no longer exists or is inaccessible.";
        informationType = InformationStringType.Error;
      }
      // finally create information parmeter so that the user knows what happened...
      if (!String.IsNullOrEmpty(information) == true)
      {
        // The message shows the parameter's localized label and the original uri, before any
        // replacement.
        var information2 = string.Format(
          information,
          parameter.Parent.Parent.GetLocalizationResourceLabel(parameter.ParameterName, parameter.Label),
          uri);
        Helper.SetInformationString(parameter, information2, ParameterErrorType.InvalidValue, informationType, true, true);
      }

      return parameterIsResolved;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void QuerySupportedBehavior()
    {
      // Any exception while querying is swallowed on purpose.
      try
      {
        if (this.DynamicElement != null && this.DynamicElement.GetAllObjectsThatImplementInterface(typeof(IControlSupportedBehavior), false).Count > 0)
        {
          foreach (ParameterCategory pc in this.ParameterCategories)
          {
            foreach (Parameter p in pc.Parameters)
            {
              // Parameters whose target path names no object are skipped. Every looked-up object
              // that implements IControlSupportedBehavior is queried.
              string objectName = p.GetObjectName(p.TargetPath);
              if (!String.IsNullOrEmpty(objectName))
              {
                ObservableCollection<System.Windows.DependencyObject> tmp = this.DynamicElement.LookupID(objectName);
                if (tmp != null && tmp.Count > 0)
                  foreach (System.Windows.DependencyObject o in tmp)
                    if (o is IControlSupportedBehavior)
                      p.QuerySupportedBehavior(o as IControlSupportedBehavior);
              }
            }
          }
        }
      }
      catch (Exception)
      {
        // Failure to set this information is nonfatal.
        // (No trace message logged in case actually errored due to uninitialized-control being accessed,
        // because we don't know yet).
      }
    }


    /// <summary>
    /// DesginTimeCfg overrides and locks "VisibleInRunMode" parameter it is a DTC
    /// Parameter editors for BoolParameter force it to be false, thus our own code will always consider
    /// IsVisible=false...unless we suppress using it, thus the following function.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    private void SetDTCParameterInformation()
    {
      Parameter p = this.GetParameter("VisibleInRunMode");
      if (p != null)
      {
        // An existing information text is never overwritten.
        if (String.IsNullOrEmpty(p.Information))
        {
          Helper.SetInformationString(p, ResourceManagerHelper.GetResourceTextString("PROPERTYEXPLORER_INFO_DTCIgnoresVisibleInRunMode"), ParameterErrorType.Configuration, InformationStringType.Information, false, false);
        }
      }
    }

    /// <summary>
    /// Renames the elements in all of the editable object's binding expressions.
    /// Note this retains all of the information on the editableobjectconfig, the parameters, and the binding expressions and string expressions
    /// external use includes renaming elements on the canvas after a file import, or perhaps renaming on the canvas
    /// </summary>
    /// <param name="oldElementName">The oldControlID.</param>
    /// <param name="newElementName">The controlId.</param>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void RenameElementsInBindingExpressions(string oldElementName, string newElementName)
    {
      foreach (ParameterCategory pc in ParameterCategories)
        foreach (Parameter p in pc.Parameters)
          p.ReplaceElementNameInBindingExpressions(oldElementName, newElementName);
    }

    #region XamlWriterProperty
    #region ControlID
    /// <summary>
    /// Gets or sets the control ID.
    /// </summary>
    /// <value>The control ID.</value>
    private const string DEFAULT_ControlID = "";
    /// <summary>
    /// The XamlWriterMember arguments differ across members (true,true / true,false / false,false).
    /// They are read by the helper in ShouldWriteProperty.
    /// </summary>
    private string m_ControlID = DEFAULT_ControlID;
    /// <summary>
    /// Gets the identifier of the control.
    /// </summary>
    /// <value>The control ID.</value>
    [XamlWriterMember(true, true, DEFAULT_ControlID)]
    public string ControlID
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get { return m_ControlID; }
      [MethodImpl(MethodImplOptions.NoInlining)]
      set { m_ControlID = value; }
    }
    #endregion ControlID
    #region X
    /// <summary>
    /// Gets or sets the control's X position.
    /// </summary>
    /// <value>The X position in pixels.</value>
    private const double DEFAULT_X = 0;
    public static readonly DependencyProperty XProperty = DependencyProperty.Register("X", typeof(double), typeof(EditableObjectConfig),
        new PropertyMetadata(DEFAULT_X));
    [XamlWriterMember(true, false, DEFAULT_X)]
    public double X
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get { return (double)GetValue(XProperty); }
      [MethodImpl(MethodImplOptions.NoInlining)]
      set { SetValue(XProperty, value); }
    }
    #endregion X
    #region Y
    /// <summary>
    /// Gets or sets the control's Y position.
    /// </summary>
    /// <value>The Y position in pixels.</value>
    private const double DEFAULT_Y = 0;
    public static readonly DependencyProperty YProperty = DependencyProperty.Register("Y", typeof(double), typeof(EditableObjectConfig),
        new PropertyMetadata(DEFAULT_Y));
    [XamlWriterMember(true, false, DEFAULT_Y)]
    public double Y
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get { return (double)GetValue(YProperty); }
      [MethodImpl(MethodImplOptions.NoInlining)]
      set { SetValue(YProperty, value); }
    }
    #endregion Y
    #region Z
    /// <summary>
    /// Gets or sets the z position which is the control's ZIndex on the parent canvas.
    /// </summary>
    /// <value>The Z position.</value>
    private const int DEFAULT_Z = 0;
    public static readonly DependencyProperty ZProperty = DependencyProperty.Register(
        "Z", typeof(int), typeof(EditableObjectConfig),
        new PropertyMetadata(DEFAULT_Z,
          new PropertyChangedCallback(ZPropertyChangedCallback)));
    [XamlWriterMember(true, false, DEFAULT_Z)]
    public int Z
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get { return (int)GetValue(ZProperty); }
      [MethodImpl(MethodImplOptions.NoInlining)]
      set { SetValue(ZProperty, value); }
    }

    /// <summary>
    /// Zs the property changed callback.
    /// </summary>
    /// <param name="sender">The sender.</param>
    /// <param name="e">The <see cref="System.Windows.DependencyPropertyChangedEventArgs"/> instance containing the event data.</param>
    [MethodImpl(MethodImplOptions.NoInlining)]
    private static void ZPropertyChangedCallback(object sender, DependencyPropertyChangedEventArgs e)
    {
      EditableObjectConfig me = sender as EditableObjectConfig;
      // The callback fires only when Z changes. The DynamicElement setter applies the current Z
      // when an element is attached.
      if (me.DynamicElement != null)
        // Cast to UIElement otherwise Expression Blend complains that the [AttachmentProperty] on
        // the SetZIndex method is where the actual parameterized object is found vs. the usual
        // index 0 of SetZIndex(Parameter[0].AttributeType...Parameter[1].Value = XYZ).
        // The current design doesn't require (or allow???) an editable object to implement a
        // specific interface.
        Canvas.SetZIndex(me.DynamicElement, (int)e.NewValue);
    }
    #endregion Z
    #region GroupX
    /// <summary>
    /// Gets or sets the control's X position within the group that holds it.
    /// </summary>
    private const double DEFAULT_GroupX = 0;
    public static readonly DependencyProperty GroupXProperty = DependencyProperty.Register("GroupX", typeof(double), typeof(EditableObjectConfig),
        new PropertyMetadata(DEFAULT_GroupX));
    [XamlWriterMember(true, false, DEFAULT_GroupX)]
    public double GroupX
    {
      get { return (double)GetValue(GroupXProperty); }
      set { SetValue(GroupXProperty, value); }
    }
    #endregion GroupX
    #region GroupY
    /// <summary>
    /// Gets or sets the control's Y position within the group that holds it.
    /// </summary>
    private const double DEFAULT_GroupY = 0;
    public static readonly DependencyProperty GroupYProperty = DependencyProperty.Register("GroupY", typeof(double), typeof(EditableObjectConfig),
        new PropertyMetadata(DEFAULT_GroupY));
    [XamlWriterMember(true, false, DEFAULT_GroupY)]
    public double GroupY
    {
      get { return (double)GetValue(GroupYProperty); }
      set { SetValue(GroupYProperty, value); }
    }
    #endregion GroupY
    #region DEFAULT_Width and DEFAULT_Height
    /// <summary>
    /// Gets or sets the width.
    /// </summary>
    /// <value>The width.</value>
    private const double DEFAULT_Width = 0;
    public static readonly DependencyProperty WidthProperty = DependencyProperty.Register("Width", typeof(double), typeof(EditableObjectConfig),
      new PropertyMetadata(DEFAULT_Width));
    [XamlWriterMember(true, false, DEFAULT_Width)]
    public double Width
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get { return (double)GetValue(WidthProperty); }
      [MethodImpl(MethodImplOptions.NoInlining)]
      set { SetValue(WidthProperty, value); }
    }

    /// <summary>
    /// Gets or sets the height.
    /// </summary>
    /// <value>The height.</value>
    private const double DEFAULT_Height = 0;
    public static readonly DependencyProperty HeightProperty = DependencyProperty.Register("Height", typeof(double), typeof(EditableObjectConfig),
      new PropertyMetadata(DEFAULT_Height));
    [XamlWriterMember(true, false, DEFAULT_Height)]
    public double Height
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get { return (double)GetValue(HeightProperty); }
      [MethodImpl(MethodImplOptions.NoInlining)]
      set { SetValue(HeightProperty, value); }
    }
    #endregion DEFAULT_Height and DEFAULT_Width
    #region DEFAULT_IsLocked
    /// <summary>
    /// Gets or sets a value indicating whether this instance is locked.
    /// </summary>
    /// <value><c>true</c> if this instance is locked; otherwise, <c>false</c>.</value>
    private const bool DEFAULT_IsLocked = false;
    public static readonly DependencyProperty IsLockedProperty = DependencyProperty.Register("IsLocked",
      typeof(bool),
      typeof(EditableObjectConfig),
      new PropertyMetadata(DEFAULT_IsLocked));
    [XamlWriterMember(true, false, DEFAULT_IsLocked)]
    public bool IsLocked
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get { return (bool)GetValue(IsLockedProperty); }
      [MethodImpl(MethodImplOptions.NoInlining)]
      set { SetValue(IsLockedProperty, value); }
    }
    #endregion DEFAULT_IsLocked
    #region PreviousPosition & PreviousSize
    /// <summary>
    /// Gets or sets the previous position.
    /// </summary>
    /// <value>The previous position.</value>
    private static Point DEFAULT_PreviousPosition = new Point(0, 0);
    public static readonly DependencyProperty PreviousPositionProperty = DependencyProperty.Register("PreviousPosition",
      typeof(Point),
      typeof(EditableObjectConfig),
      new PropertyMetadata(DEFAULT_PreviousPosition));
    [XamlWriterMember(true, true)]
    public Point PreviousPosition
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get { return (Point)GetValue(PreviousPositionProperty); }
      [MethodImpl(MethodImplOptions.NoInlining)]
      set { SetValue(PreviousPositionProperty, value); }
    }

    /// <summary>
    /// Gets or sets the previous size.
    /// </summary>
    /// <value>The previous size.</value>
    private static Size DEFAULT_PreviousSize = new Size(0, 0);
    public static readonly DependencyProperty PreviousSizeProperty = DependencyProperty.Register("PreviousSize",
      typeof(Size),
      typeof(EditableObjectConfig),
      new PropertyMetadata(DEFAULT_PreviousSize));
    [XamlWriterMember(true, true)]
    public Size PreviousSize
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get { return (Size)GetValue(PreviousSizeProperty); }
      [MethodImpl(MethodImplOptions.NoInlining)]
      set { SetValue(PreviousSizeProperty, value); }
    }
    #endregion PreviousPosition & PreviousSize
    #region DEFAULT_FitPage
    /// <summary>
    /// Gets or sets a value indicating whether [fit page].
    /// </summary>
    /// <value><c>true</c> if [fit page]; otherwise, <c>false</c>.</value>
    private const bool DEFAULT_FitPage = false;
    public static readonly DependencyProperty FitPageProperty = DependencyProperty.Register("FitPage",
        typeof(bool),
        typeof(EditableObjectConfig),
        new PropertyMetadata(DEFAULT_FitPage));
    [XamlWriterMember(true, false, DEFAULT_FitPage)]
    public bool FitPage
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get { return (bool)GetValue(FitPageProperty); }
      [MethodImpl(MethodImplOptions.NoInlining)]
      set { SetValue(FitPageProperty, value); }
    }
    #endregion FitPage
    #region HostingDynamicElementName
    /// <summary>
    /// Gets or sets the name of the hosting dynamic element.
    /// </summary>
    /// <value>The name of the hosting dynamic element.</value>
    private const string DEFAULT_HostingDynamicElementName = "";
    private string m_HostingDynamicElementName = DEFAULT_HostingDynamicElementName;
    /// <summary>
    /// Gets or sets the name of the hosting dynamic element - usually "canvas" or "canvas.stack_panel"
    /// </summary>
    /// <value>The name of the hosting dynamic element.</value>
    [XamlWriterMember(true, true, DEFAULT_HostingDynamicElementName)]
    public string HostingDynamicElementName
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get { return m_HostingDynamicElementName; }
      [MethodImpl(MethodImplOptions.NoInlining)]
      set { m_HostingDynamicElementName = value; }
    }
    #endregion HostingDynamicElementName
    #region Version
    private const string DEFAULT_Version = null;
    /// <summary>
    /// Version DependencyProperty
    /// </summary>
    public static readonly DependencyProperty VersionProperty = DependencyProperty.Register(
        "Version",
        typeof(string), typeof(EditableObjectConfig),
        new PropertyMetadata(DEFAULT_Version));
    /// <summary>
    /// Gets or sets the version.
    /// </summary>
    /// <value>The version.</value>
    [XamlWriterMember(true, true, DEFAULT_Version)]
    public string Version
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get { return (string)GetValue(VersionProperty); }
      [MethodImpl(MethodImplOptions.NoInlining)]
      set { SetValue(VersionProperty, value); }
    }
    #endregion Version
    #region LastEditBy
    private const string DEFAULT_LastEditedBy = "";
    /// <summary>
    /// LastEditedBy DependencyProperty
    /// </summary>
    public static readonly DependencyProperty LastEditedByProperty = DependencyProperty.Register(
        "LastEditedBy",
        typeof(string), typeof(EditableObjectConfig),
        new PropertyMetadata(DEFAULT_LastEditedBy));
    /// <summary>
    /// Gets or sets the last editor.
    /// </summary>
    /// <value>The last editor.</value>
    [XamlWriterMember(true, false, DEFAULT_LastEditedBy)]
    public string LastEditedBy
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get { return (string)GetValue(LastEditedByProperty); }
      [MethodImpl(MethodImplOptions.NoInlining)]
      set { SetValue(LastEditedByProperty, value); }
    }
    #endregion LastEditBy
    #region LastEditDateTime
    private const string DEFAULT_LastEditedDateTime = null;
    /// <summary>
    /// LastEditedDateTime DependencyProperty
    /// </summary>
    public static readonly DependencyProperty LastEditedDateTimeProperty = DependencyProperty.Register(
        "LastEditedDateTime",
        typeof(string), typeof(EditableObjectConfig),
        new PropertyMetadata(DEFAULT_LastEditedDateTime));
    /// <summary>
    /// Gets or sets the date and time of the last edit.
    /// </summary>
    /// <value>The date and time of the last edit.</value>
    [XamlWriterMember(true, false, DEFAULT_LastEditedDateTime)]
    public string LastEditedDateTime
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get { return (string)GetValue(LastEditedDateTimeProperty); }
      [MethodImpl(MethodImplOptions.NoInlining)]
      set { SetValue(LastEditedDateTimeProperty, value); }
    }
    #endregion

    /// <summary>
    /// These collections start as null and must be assigned before use. Every loop over
    /// ParameterCategories, Children, LocalizationResources or PlatformSupport assumes they are
    /// set.
    /// </summary>
    private ObservableCollection<ParameterCategory> m_ParameterCategories = null;
    /// <summary>
    /// Gets or sets the parameter categories.
    /// </summary>
    /// <value>The parameter categories.</value>
    [XamlWriterMember(true, true, null)]
    public ObservableCollection<ParameterCategory> ParameterCategories
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get { return m_ParameterCategories; }
      [MethodImpl(MethodImplOptions.NoInlining)]
      set { m_ParameterCategories = value; }
    }

    private ObservableCollection<EditableObjectConfig> m_Children = null;
    /// <summary>
    /// Gets or sets the children.
    /// </summary>
    /// <value>The children.</value>
    [XamlWriterMember(true, true, null)]
    public ObservableCollection<EditableObjectConfig> Children
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get { return m_Children; }
      [MethodImpl(MethodImplOptions.NoInlining)]
      set { m_Children = value; }
    }
    #endregion XamlWriterProperty
    #region XamlReaderProperty
    // externally bindable
    #region ControlName
    /// <summary>
    /// Gets the control name.
    /// </summary>
    /// <value>The name of the control.</value>
    private const string DEFAULT_ControlName = "";
    /// <summary>
    /// ControlName DependencyProperty
    /// </summary>
    public static readonly DependencyProperty ControlNameProperty = DependencyProperty.Register("ControlName",
      typeof(string),
      typeof(EditableObjectConfig),
      new PropertyMetadata(DEFAULT_ControlName));
    [XamlWriterMember(false, false, DEFAULT_ControlName)]
    public string ControlName
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get { return (string)GetValue(ControlNameProperty); }
      [MethodImpl(MethodImplOptions.NoInlining)]
      set { SetValue(ControlNameProperty, value); }
    }
    #endregion ControlName
    #region ControlNameKey
    private const string DEFAULT_ControlNameKey = "";
    private string m_ControlNameKey = DEFAULT_ControlNameKey;
    /// <summary>
    /// Gets the control name key.
    /// </summary>
    /// <value>The name of the control.</value>
    [XamlWriterMember(false, false, DEFAULT_ControlName)]
    public string ControlNameKey
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get { return m_ControlNameKey; }
      [MethodImpl(MethodImplOptions.NoInlining)]
      set { m_ControlNameKey = value; }
    }
    #endregion ControlNameKey
    #region DEFAULT_Owner
    /// <summary>
    /// Gets or sets the owner.
    /// </summary>
    /// <value>The owner.</value>
    private const string DEFAULT_Owner = "";
    public static readonly DependencyProperty OwnerProperty = DependencyProperty.Register("Owner",
      typeof(string),
      typeof(EditableObjectConfig),
      new PropertyMetadata(DEFAULT_Owner));
    [XamlWriterMember(false, false, DEFAULT_Owner)]
    public string Owner
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get { return (string)GetValue(OwnerProperty); }
      [MethodImpl(MethodImplOptions.NoInlining)]
      set { SetValue(OwnerProperty, value); }
    }
    #endregion Owner
    #region DefaultUICulture
    /// <summary>
    /// Gets or sets the UI culture.
    /// </summary>
    /// <value>The name of the UI culture.</value>
    private const string DEFAULT_DefaultUICulture = "";
    private string m_DefaultUICulture = DEFAULT_DefaultUICulture;
    /// <summary>
    /// Gets or sets the UI culture.
    /// </summary>
    /// <value>The name of the UI culture.</value>
    [XamlWriterMember(false, false, DEFAULT_DefaultUICulture)]
    public string DefaultUICulture
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get { return m_DefaultUICulture; }
      [MethodImpl(MethodImplOptions.NoInlining)]
      set { m_DefaultUICulture = value; }
    }
    #endregion DefaultUICulture
    #region Description
    /// <summary>
    /// Gets or sets the description.
    /// </summary>
    /// <value>The description.</value>
    private const string DEFAULT_Description = "";
    public static readonly DependencyProperty DescriptionProperty = DependencyProperty.Register("Description",
      typeof(string),
      typeof(EditableObjectConfig),
      new PropertyMetadata(DEFAULT_Description));
    [XamlWriterMember(false, false, DEFAULT_Description)]
    public string Description
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get { return (string)GetValue(DescriptionProperty); }
      [MethodImpl(MethodImplOptions.NoInlining)]
      set { SetValue(DescriptionProperty, value); }
    }
    #endregion Description
    #region DescriptionKey
    private const string DEFAULT_DescriptionKey = "";
    private string m_DescriptionKey = DEFAULT_DescriptionKey;
    /// <summary>
    /// Gets or sets the description key.
    /// </summary>
    /// <value>The description key.</value>
    [XamlWriterMember(false, false, DEFAULT_Description)]
    public string DescriptionKey
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get { return m_DescriptionKey; }
      [MethodImpl(MethodImplOptions.NoInlining)]
      set { m_DescriptionKey = value; }
    }
    #endregion ShortDescriptionKey
    #region ShortDescription
    private const string DEFAULT_ShortDescription = "";
    /// <summary>
    /// Gets or sets the short description.
    /// </summary>
    /// <value>The short description.</value>
    public static readonly DependencyProperty ShortDescriptionProperty = DependencyProperty.Register("ShortDescription",
      typeof(string),
      typeof(EditableObjectConfig),
      new PropertyMetadata(DEFAULT_ShortDescription));
    [XamlWriterMember(false, false, DEFAULT_ShortDescription)]
    public string ShortDescription
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get { return (string)GetValue(ShortDescriptionProperty); }
      [MethodImpl(MethodImplOptions.NoInlining)]
      set { SetValue(ShortDescriptionProperty, value); }
    }
    #endregion ShortDescription
    #region Category
    /// <summary>
    /// Gets or sets the category.
    /// </summary>
    /// <value>The category.</value>
    private const string DEFAULT_Category = "Uncategorized";
    public static readonly DependencyProperty CategoryProperty = DependencyProperty.Register("Category",
      typeof(string),
      typeof(EditableObjectConfig),
      new PropertyMetadata(DEFAULT_Category));
    [XamlWriterMember(false, false, DEFAULT_Category)]
    public string Category
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get { return (string)GetValue(CategoryProperty); }
      [MethodImpl(MethodImplOptions.NoInlining)]
      set { SetValue(CategoryProperty, value); }
    }
    #endregion Category
    #region CategoryKey
    private const string DEFAULT_CategoryKey = "";
    private string m_CategoryKey = DEFAULT_CategoryKey;
    /// <summary>
    /// Gets or sets the category key.
    /// </summary>
    /// <value>The category key.</value>
    [XamlWriterMember(false, false, DEFAULT_CategoryKey)]
    public string CategoryKey
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get { return m_CategoryKey; }
      [MethodImpl(MethodImplOptions.NoInlining)]
      set { m_CategoryKey = value; }
    }
    #endregion CategoryKey
    #region SortKey
    private const string DEFAULT_SortKey = "";
    private string m_SortKey = DEFAULT_SortKey;
    /// <summary>
    /// Gets or sets the sort key.
    /// </summary>
    /// <value>The sort key.</value>
    [XamlWriterMember(false, false, DEFAULT_SortKey)]
    public string SortKey
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get { return m_SortKey; }
      [MethodImpl(MethodImplOptions.NoInlining)]
      set { m_SortKey = value; }
    }
    #endregion SortKey
    #region Folder
    /// <summary>
    /// Gets or sets the folder.
    /// </summary>
    /// <value>The folder.</value>
    private const string DEFAULT_Folder = "";
    public static readonly DependencyProperty FolderProperty = DependencyProperty.Register("Folder",
      typeof(string),
      typeof(EditableObjectConfig),
      new PropertyMetadata(DEFAULT_Folder));
    [XamlWriterMember(false, false, DEFAULT_Folder)]
    public string Folder
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get { return (string)GetValue(FolderProperty); }
      [MethodImpl(MethodImplOptions.NoInlining)]
      set { SetValue(FolderProperty, value); }
    }
    #endregion Folder
    #region ConfigFileName
    private const string DEFAULT_ConfigFileName = "";
    public static readonly DependencyProperty ConfigFileNameProperty = DependencyProperty.Register("ConfigFileName",
      typeof(string),
      typeof(EditableObjectConfig),
      new PropertyMetadata(DEFAULT_ConfigFileName));
    [XmlIgnore]
    public string ConfigFileName
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get { return (string)GetValue(ConfigFileNameProperty); }
      [MethodImpl(MethodImplOptions.NoInlining)]
      set { SetValue(ConfigFileNameProperty, value); }
    }
    #endregion ConfigFileName
    #region ControlFileName
    private const string DEFAULT_ControlFileName = "";
    public static readonly DependencyProperty ControlFileNameProperty = DependencyProperty.Register("ControlFileName",
      typeof(string),
      typeof(EditableObjectConfig),
      new PropertyMetadata(DEFAULT_ControlFileName));
    [XamlWriterMember(false, false, DEFAULT_ControlFileName)]
    public string ControlFileName
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get { return (string)GetValue(ControlFileNameProperty); }
      [MethodImpl(MethodImplOptions.NoInlining)]
      set { SetValue(ControlFileNameProperty, value); }
    }
    #endregion ControlFileName
    #region InitializationString
    /// <summary>
    /// DEFAULT_InitializationString is a const, so using it before its declaration is fine.
    /// </summary>
    public static readonly DependencyProperty InitializationStringProperty = DependencyProperty.Register("InitializationString",
      typeof(string),
      typeof(EditableObjectConfig),
      new PropertyMetadata(DEFAULT_InitializationString));
    private const string DEFAULT_InitializationString = "";
    [XamlWriterMember(false, false, DEFAULT_InitializationString)]
    public string InitializationString
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get { return (string)GetValue(InitializationStringProperty); }
      [MethodImpl(MethodImplOptions.NoInlining)]
      set { SetValue(InitializationStringProperty, value); }
    }
    #endregion InitializationString
    #region ToolbarImageID
    private const string DEFAULT_ToolbarImageID = "";
    private string m_ToolbarImageID = DEFAULT_ToolbarImageID;
    [XamlWriterMember(false, false, DEFAULT_ToolbarImageID)]
    public string ToolbarImageID
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get { return m_ToolbarImageID; }
      [MethodImpl(MethodImplOptions.NoInlining)]
      set { m_ToolbarImageID = value; }
    }
    #endregion ToolbarImageID
    #region ToolbarImageFileName
    private const string DEFAULT_ToolbarImageFileName = "";
    private string m_ToolbarImageFileName = DEFAULT_ToolbarImageFileName;
    [XamlWriterMember(false, false, DEFAULT_ToolbarImageFileName)]
    public string ToolbarImageFileName
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get { return m_ToolbarImageFileName; }
      [MethodImpl(MethodImplOptions.NoInlining)]
      set { m_ToolbarImageFileName = value; }
    }
    #endregion ToolbarImageFileName
    #region DataBindingIconAlignment
    /// <summary>
    /// Gets or sets the data binding icon alignment
    /// </summary>
    /// <value>The data binding icon alignment.</value>
    private const ContentAlignment DEFAULT_DataBindingIconAlignment = ContentAlignment.BottomRight;
    private ContentAlignment m_DataBindingIconAlignment = DEFAULT_DataBindingIconAlignment;
    [XamlWriterMember(false, false, DEFAULT_DataBindingIconAlignment)]
    public ContentAlignment DataBindingIconAlignment
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get { return m_DataBindingIconAlignment; }
      [MethodImpl(MethodImplOptions.NoInlining)]
      set { m_DataBindingIconAlignment = value; }
    }
    #endregion DataBindingIconAlignment
    #region IsDTC
    /// <summary>
    /// Gets or sets the is DTC.
    /// </summary>
    /// <value>The data binding.</value>
    private const bool DEFAULT_IsDTC = false;
    private bool m_IsDTC = DEFAULT_IsDTC;
    [XamlWriterMember(false, false, DEFAULT_IsDTC)]
    public bool IsDTC
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get { return m_IsDTC; }
      [MethodImpl(MethodImplOptions.NoInlining)]
      set { m_IsDTC = value; }
    }
    #endregion IsDTC
    #region IsHiddenFromDesigner
    /// <summary>
    /// Gets or sets a value indicating whether the control is hidden from designer or not.
    /// When true, the control does not appear in the ToolBox, and can only be added to a 
    /// configuration through dropping and copy-paste.
    /// </summary>
    /// <value><c>true</c> if this instance is hidden from designer; otherwise, <c>false</c>.</value>
    private const bool DEFAULT_IsHiddenFromDesigner = false;
    private bool m_IsHiddenFromDesigner = DEFAULT_IsHiddenFromDesigner;
    [XamlWriterMember(false, false, DEFAULT_IsHiddenFromDesigner)]
    public bool IsHiddenFromDesigner
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get { return m_IsHiddenFromDesigner; }
      [MethodImpl(MethodImplOptions.NoInlining)]
      set { m_IsHiddenFromDesigner = value; }
    }
    #endregion IsHiddenFromDesigner
    #region SupportsCommonParameters
    /// <summary>
    /// Gets or sets a value indicating whether this instance supports common parameters.
    /// </summary>
    /// <value><c>true</c> if [supports common parameters]; otherwise, <c>false</c>.</value>
    private const bool DEFAULT_SupportsCommonParameters = true;
    private bool m_SupportsCommonParameters = DEFAULT_SupportsCommonParameters;
    [XamlWriterMember(false, false, DEFAULT_SupportsCommonParameters)]
    public bool SupportsCommonParameters
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get { return m_SupportsCommonParameters; }
      [MethodImpl(MethodImplOptions.NoInlining)]
      set { m_SupportsCommonParameters = value; }
    }
    #endregion SupportsCommonParameters
    #region SupportsCommonMouseEvents
    /// <summary>
    /// Gets or sets a value indicating whether [supports common mouse events].
    /// </summary>
    /// <value><c>true</c> if [supports common mouse events]; otherwise, <c>false</c>.</value>
    private const bool DEFAULT_SupportsCommonMouseEvents = true;
    private bool m_SupportsCommonMouseEvents = DEFAULT_SupportsCommonMouseEvents;
    [XamlWriterMember(false, false, DEFAULT_SupportsCommonMouseEvents)]
    public bool SupportsCommonMouseEvents
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get { return m_SupportsCommonMouseEvents; }
      [MethodImpl(MethodImplOptions.NoInlining)]
      set { m_SupportsCommonMouseEvents = value; }
    }
    #endregion SupportsCommonMouseEvents
    #region SupportsCommonKeyEvents
    /// <summary>
    /// Gets or sets a value indicating whether [supports common key events].
    /// </summary>
    /// <value><c>true</c> if [supports common key events]; otherwise, <c>false</c>.</value>
    private const bool DEFAULT_SupportsCommonKeyEvents = true;
    private bool m_SupportsCommonKeyEvents = DEFAULT_SupportsCommonKeyEvents;
    [XamlWriterMember(false, false, DEFAULT_SupportsCommonKeyEvents)]
    public bool SupportsCommonKeyEvents
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get { return m_SupportsCommonKeyEvents; }
      [MethodImpl(MethodImplOptions.NoInlining)]
      set { m_SupportsCommonKeyEvents = value; }
    }
    #endregion SupportsCommonKeyEvents
    #region SupportsCommonLifeCycleEvents
    /// <summary>
    /// Gets or sets a value indicating whether [supports common life cycle events].
    /// </summary>
    /// <value><c>true</c> if [supports common life cycle events]; otherwise, <c>false</c>.</value>
    private const bool DEFAULT_SupportsCommonLifeCycleEvents = true;
    private bool m_SupportsCommonLifeCycleEvents = DEFAULT_SupportsCommonLifeCycleEvents;
    [XamlWriterMember(false, false, DEFAULT_SupportsCommonLifeCycleEvents)]
    public bool SupportsCommonLifeCycleEvents
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get { return m_SupportsCommonLifeCycleEvents; }
      [MethodImpl(MethodImplOptions.NoInlining)]
      set { m_SupportsCommonLifeCycleEvents = value; }
    }
    #endregion SupportsCommonLifeCycleEvents
    #region IsContainer
    /// <summary>
    /// Gets or sets a value indicating whether this instance is a container - is a container will host other controls.
    /// </summary>
    /// <value><c>true</c> if this instance is container; otherwise, <c>false</c>.</value>
    private const bool DEFAULT_IsContainer = false;
    private bool m_IsContainer = DEFAULT_IsContainer;
    [XamlWriterMember(false, false, DEFAULT_IsContainer)]
    public bool IsContainer
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get { return m_IsContainer; }
      [MethodImpl(MethodImplOptions.NoInlining)]
      set { m_IsContainer = value; }
    }
    #endregion IsContainer
    #region HelpFileName
    private const string DEFAULT_HelpFileName = "";
    private string m_HelpFileName = DEFAULT_HelpFileName;
    [XamlWriterMember(false, false, DEFAULT_HelpFileName)]
    public string HelpFileName
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get { return m_HelpFileName; }
      [MethodImpl(MethodImplOptions.NoInlining)]
      set { m_HelpFileName = value; }
    }
    #endregion HelpFileName

    private ObservableCollection<LocalizationResource> m_LocalizationResources = null;
    /// <summary>
    /// Gets or sets the localization resources.
    /// </summary>
    /// <value>The localization resources.</value>
    [XmlIgnore]
    public ObservableCollection<LocalizationResource> LocalizationResources
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get { return m_LocalizationResources; }
      [MethodImpl(MethodImplOptions.NoInlining)]
      set { m_LocalizationResources = value; }
    }

    private ObservableCollection<EditableObjectConfigPlatform> m_PlatformSupport = null;
    /// <summary>
    /// Gets or sets the platform support.
    /// </summary>
    /// <value>The platform support.</value>
    [XmlIgnore]
    public ObservableCollection<EditableObjectConfigPlatform> PlatformSupport
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get { return m_PlatformSupport; }
      [MethodImpl(MethodImplOptions.NoInlining)]
      set { m_PlatformSupport = value; }
    }
    #endregion XamlReaderMembers
    #region DependencyPropertyOnly
    #region IsIncludedInGroupAction
    /// <summary>
    /// Gets or sets a value indicating whether this instance is included in group action.
    /// </summary>
    /// <value><c>true</c> if this instance is included in group action; otherwise, <c>false</c>.</value>
    private const bool DEFAULT_IsIncludedInGroupAction = false;
    public static readonly DependencyProperty IsIncludedInGroupActionProperty = DependencyProperty.Register("IsIncludedInGroupAction",
      typeof(bool),
      typeof(EditableObjectConfig),
      new PropertyMetadata(DEFAULT_IsIncludedInGroupAction));
    [XmlIgnore]
    public bool IsIncludedInGroupAction
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get { return (bool)GetValue(IsIncludedInGroupActionProperty); }
      [MethodImpl(MethodImplOptions.NoInlining)]
      set { SetValue(IsIncludedInGroupActionProperty, value); }
    }
    #endregion IsIncludedInGroupAction
    #region Information
    /// <summary>
    /// InformationString DependencyProperty
    /// </summary>
    private const string DEFAULT_Information = "";
    public static readonly DependencyProperty InformationProperty = DependencyProperty.Register(
        "Information",
        typeof(string), typeof(EditableObjectConfig),
        new PropertyMetadata(DEFAULT_Information));
    [XmlIgnore]
    public string Information
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get { return (string)GetValue(InformationProperty); }
      [MethodImpl(MethodImplOptions.NoInlining)]
      set { SetValue(InformationProperty, value); }
    }
    #endregion InformationString
    #region HasError
    /// <summary>
    /// HasError DependencyProperty
    /// </summary>
    private const bool DEFAULT_HasError = false;
    public static readonly DependencyProperty HasErrorProperty = DependencyProperty.Register(
        "HasError",
        typeof(bool), typeof(EditableObjectConfig),
        new PropertyMetadata(DEFAULT_HasError));
    [XmlIgnore]
    public bool HasError
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get { return (bool)GetValue(HasErrorProperty); }
      [MethodImpl(MethodImplOptions.NoInlining)]
      set { SetValue(HasErrorProperty, value); }
    }
    #endregion HasError
    #endregion DependencyPropertyOnly

    /// <summary>
    /// Gets all parameters.
    /// </summary>
    /// <returns></returns>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public ObservableCollection<Parameter> GetAllParameters()
    {
      // Returns a fresh flat copy in category order. Changes to the returned collection do not
      // affect the categories.
      var le = new ObservableCollection<Parameter>();
      foreach (ParameterCategory category in ParameterCategories)
        foreach (Parameter parm in category.Parameters)
          le.Add(parm);
      return le;
    }

    /// <summary>
    /// Gets the permission context.
    /// </summary>
    /// <returns></returns>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public string GetPermissionContext()
    {
      return this.Folder;
    }

    /// <summary>
    /// Gets the count of invalid parameter errors.
    /// </summary>
    /// <returns></returns>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public int GetParameterErrorCount(ParameterErrorType errorType)
    {
      // Counts are cached per error type until one of the Invalidate methods is called.
      if (!m_SavedParameterErrorCount.IsValid(errorType))
        m_SavedParameterErrorCount.SetErrorCount(errorType, ParameterCategories
          .SelectMany(pc => pc.Parameters)
          .Where(p => p.HasError(errorType))
          .Count());
      return m_SavedParameterErrorCount.GetErrorCount(errorType);
    }

    /// <summary>
    /// Determines whether a [element name is referenced in binding expressions] [the specified element name].
    /// </summary>
    /// <param name="elementName">Name of the element.</param>
    /// <returns>
    /// 	<c>true</c> if [element name is referenced in binding expressions] [the specified element name]; otherwise, <c>false</c>.
    /// </returns>
    [MethodImpl(MethodImplOptions.NoInlining)]
    internal bool IsElementNameReferencedInBindingExpressions(string elementName)
    {
      // Always false without a dynamic element. Point and script expressions are searched, and so
      // are string values of event handlers. Simple bindings count only for names other than this
      // element's own.
      return this.DynamicElement != null && (
        this.ParameterCategories.SelectMany(pc => pc.Parameters)
          .Any(p => ScriptHelper.IsElementNameReferencedInScriptExpression(p.PointBindingExpression, elementName)
                  || (p.IsEventHandler && p.Value is string && ScriptHelper.IsElementNameReferencedInScriptExpression(p.Value as string, elementName))
                  || ScriptHelper.IsElementNameReferencedInScriptExpression(p.ScriptBindingExpression, elementName)
        ) || GetElementNamesReferencedInSimpleBindingExpressions().Contains(elementName)
        );
    }
    /// <summary>
    /// Returns the list of element names referenced by the binding expressions
    /// </summary>
    /// <returns></returns>
    [MethodImpl(MethodImplOptions.NoInlining)]
    private ICollection<string> GetElementNamesReferencedInSimpleBindingExpressions()
    {
      ICollection<string> elementNames = new Collection<string>();
      if (this.DynamicElement != null)
      {
        foreach (ParameterCategory pc in this.ParameterCategories)
          foreach (Parameter p in pc.Parameters)
          {
            String elementName = p.GetReferencedElementNameFromBindingExpression(ParameterBindingType.Simple);
            if (!String.IsNullOrEmpty(elementName) && elementName != this.DynamicElement.UniqueName && !elementNames.Contains(elementName))
              elementNames.Add(elementName);
          }
      }
      return elementNames;
    }


    #region XamlWriterMember code
    [MethodImpl(MethodImplOptions.NoInlining)]
    public bool ShouldWrite()
    {
      return true;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public bool ShouldWriteProperty(PropertyInfo property, object currentValue)
    {
      // IXamlWriterMemberFilter interface
      if (Helper.ShouldIgnoreBasedOnXmlIgnore(property))
        return false;
      return Helper.ShouldWriteBasedOnXamlWriterMember(property, currentValue);
    }
    #endregion XamlWriterMemberCode

    #region Dispose
    private bool m_DisposeAlreadyCalled = false;
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Dispose()
    {
      // A second Dispose call does nothing.
      if (!m_DisposeAlreadyCalled)
      {
        m_DisposeAlreadyCalled = true;

        // Event handlers are unregistered before the bindings are cleared, and the collection
        // handler is detached last.
        RemoveEventHandlers();

        ClearAllParameterBindings(true);

        if (ParameterCategories != null)
          ParameterCategories.CollectionChanged -= new System.Collections.Specialized.NotifyCollectionChangedEventHandler(ParameterCategories_CollectionChanged);
      }
    }
    #endregion Dispose

    private ParameterErrorContainer m_SavedParameterErrorCount = new ParameterErrorContainer();
    [MethodImpl(MethodImplOptions.NoInlining)]
    internal void InvalidateAllParameterErrorCounts()
    {
      m_SavedParameterErrorCount.Invalidate(ParameterErrorType.All);
    }
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void InvalidateParameterErrorCount(ParameterErrorType errorType)
    {
      m_SavedParameterErrorCount.Invalidate(errorType);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override string ToString()
    {
      return string.Format("EditableObjectConfig.ControlID=\"{0}\" (DynamicElement.UniqueName=\"{1}\")",
        this.ControlID,
        this.DynamicElement == null ? "<none>" : this.DynamicElement.UniqueName);
    }

    /// <summary>
    /// True if this control supports all of the given platforms.
    /// </summary>
    /// <remarks>
    /// This method could be needed to be redefined once we cut-over the editor to HTML.  However,
    /// because we don't know what values can be set in the config files (DisplayMode), it is more robust to 
    /// define this function something like:
    /// <example>
    ///   new List&lt;String&gt;() { Literals.DisplayMode.Minor.HTML, Literals.DisplayMode.Minor.Silverlight }.Contains(minorVersionOfDisplayMode)
    /// </example>
    /// </remarks>
    [MethodImpl(MethodImplOptions.NoInlining)]
    internal bool SupportsPlatforms(string platforms)
    {
      // there better be some platforms defined
      if (string.IsNullOrEmpty(platforms))
        return false;
      // could conceivably be delimited by either | or ,
      return platforms.Split(new string[] { "|", "," }, StringSplitOptions.RemoveEmptyEntries).All(p => SupportsPlatform(p));
    }
    [MethodImpl(MethodImplOptions.NoInlining)]
    internal bool SupportsPlatform(string platform)
    {
      // Platform names are compared case-insensitively, and the entry must be marked as supported.
      // A platform that is not listed counts as unsupported.
      return PlatformSupport.Any(p => p.Platform.Equals(platform, StringComparison.InvariantCultureIgnoreCase) && p.IsSupported);
    }
    /// <summary>
    /// Gets the target platforms.
    /// </summary>
    /// <value>
    /// The target platforms.
    /// </value>
    public string TargetPlatforms
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get
      {
        var sb = new StringBuilder();
        // Example: supported Silverlight and HTML5 give "Silverlight|HTML5". With none supported,
        // the result is an empty string.
        PlatformSupport.Where(p => p.IsSupported).ToList().ForEach(p => sb.AppendFormat("{0}{1}", sb.Length > 0 ? "|" : string.Empty, p.Platform));
        return sb.ToString();
      }
    }

    /// <summary>
    /// Gets the unsupported platforms.
    /// </summary>
    /// <param name="requiredPlatforms">The required platforms.</param>
    /// <returns></returns>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public string GetUnsupportedPlatforms(string requiredPlatforms)
    {
      var sb = new StringBuilder();
      // Accepts '|' or ',' as separators and returns the unsupported ones joined with '|'.
      // Example: "WPF,HTML5" with only HTML5 supported gives "WPF". A null argument throws.
      requiredPlatforms.Split(new string[] { "|", "," }, StringSplitOptions.RemoveEmptyEntries).ToList().Where(p => !SupportsPlatform(p)).ToList().ForEach(p => sb.AppendFormat("{0}{1}", sb.Length > 0 ? "|" : string.Empty, p));
      return sb.ToString();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public string GetLocalizationResourceLabel(string labelKey, string defaultText)
    {
      return GetLocalizationResourceLabel(null, labelKey, defaultText);
    }

    /// <summary>
    /// Retrieves the label from the <see cref="LocalizationResource"/> collection stored on the <see cref="EditableObjectConfig"/>. If nothing is found
    /// for the culture, the parent cultures are searched, and finally the default text is returned.
    /// </summary>
    /// <param name="culture">The culture.</param>
    /// <param name="labelKey">The label key.</param>
    /// <param name="defaultText">The default text.</param>
    /// <returns></returns>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public string GetLocalizationResourceLabel(CultureInfo culture, string labelKey, string defaultText)
    {
      // this is the entry condition into this method...it translates a null CultureInfo to the 
      // current UI culture and then calls the second stage in the method lookup
      // since CultureInfo is a reference type, the culture local variable is mutated relatively 
      // safely...we lose the fact that null was passed in because of this code...
      if (culture == null)
      {
        // The current UI culture of the calling thread is used whenever no culture is given.
        culture = Thread.CurrentThread.CurrentUICulture;
      }
      // if the localization resources are not initialized, do so...
      // this also checks in every pass since it could have been initialized
      // to a valid Value on the first runthrough (via InitializeLocalizationResourceLookup())...
      InitializeLocalizationResourceLookup();
      // if our collection contains an item for the culture which was sent in...
      if (m_LocalizationResourcesByCultureInfo != null && m_LocalizationResourcesByCultureInfo.ContainsKey(culture))
        // and that collection contains the label key ... 
        if (m_LocalizationResourcesByCultureInfo[culture].ContainsKey(labelKey))
          // return the label at that point...
          return m_LocalizationResourcesByCultureInfo[culture][labelKey].Label;
      // if this is the invariant culture, then we know we have an invalid culture for something culture specific
      if (culture.Parent.Equals(CultureInfo.InvariantCulture))
        // so return the the label value at this point (this is what is sent into the method)
        return defaultText;
      else
        // soemthing wasn't found so we know the culture wasn't specific enough
        // so we go one level up the parent "chain" of the culture specifiers to see if something is found at
        // that level (which is the parent of the culture we are now looking at). i.e. en-US => en in this case
        return GetLocalizationResourceLabel(culture.Parent, labelKey, defaultText);
    }

    /// <summary>
    /// Initializes the localization resource lookup.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    private void InitializeLocalizationResourceLookup()
    {
      // The lookup is built only once. Resources added later are not seen, and with no resources
      // it stays null and is retried on every call.
      if (m_LocalizationResourcesByCultureInfo == null)
      {
        // of the LocalizationResources (which have a culture specific info section)...
        if (this.LocalizationResources.Count > 0)
        {
          // initialize our culture specific dictionary
          m_LocalizationResourcesByCultureInfo = new Dictionary<CultureInfo, IDictionary<string, LabelKey>>();
          // iterate each one, loading the actual culture object and then
          // loading each label key into a dictionary by its key value
          foreach (LocalizationResource lr in this.LocalizationResources)
          {
            try
            {
              // A resource with an unknown culture name, a duplicate culture or a duplicate label
              // key is skipped as a whole and only traced. Label keys already added to that
              // resource's dictionary are dropped with it.
              CultureInfo culture = new CultureInfo(lr.UICulture);
              IDictionary<string, LabelKey> labelKeys = new Dictionary<string, LabelKey>();
              // store the keys in the dictionary..
              foreach (LabelKey lk in lr.LabelKeys)
                labelKeys.Add(lk.Key, lk);
              // tell our culture lookup to store them by their individual culture.
              m_LocalizationResourcesByCultureInfo.Add(culture, labelKeys);
            }
            catch (Exception e)
            {
              Trace.TraceWarning(string.Format("Unable to load LocalizationResource for control '{0}': {1}.", ControlName, e.Message), true);
            }
          }
        }
      }
    }

    private IDictionary<CultureInfo, IDictionary<string, LabelKey>> m_LocalizationResourcesByCultureInfo;
  }
}
