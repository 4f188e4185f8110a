using Valrotia.DataHubAPI;
using Valrotia.NancyApi.Model;
using RemoteConfig.Extras;
using RemoteConfig.Extras.Extensions;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace RemoteConfig.Notifications
{
  /// <summary>
  /// Interaction logic for ScriptActionDialog.xaml
  /// </summary>
  public partial class ScriptActionDialog : PartlyModalDialog
  {
    #region Fields

    private ActionState _selectedState;
    private PointDefinition _selectedPointDefinition;
    private ActionBinding _selectedActionBinding;
    private PointBinding _selectedPointBinding;
    private ObservableCollection<ActionTemplate> _templates;
    private ActionTemplate _selectedTemplate;
    private NotificationConfiguration _config;
    private UiConfig _uiConfig;
    private NotificationsApiWrapper _api;
    private string _configDir;
    private ObservableCollection<PointBinding> _regexTestBindings;
    private ActionDefinition ThisAction;
    #endregion

    #region Constructors

    public ScriptActionDialog(NotificationConfiguration config)
    {
      Config = config;
      Templates = config.ActionTemplates;
      this.InitializeComponent();
      RegexTestBindings = new ObservableCollection<PointBinding>();
      this.SetWindowConfiguration("ScriptActionDialog");
    }

    #endregion

    public override string TranslationDomain
    {
      get
      {
        return "notification";
      }
    }

    public override IEnumerable<String> TranslationDomains
    {
      get
      {
        return new[] { TranslationDomain, "datahubgui" };
      }
    }

    public ActionState SelectedState
    {
      get
      {
        return _selectedState;
      }
      set
      {
        if (Equals(_selectedState, value))
          return;
        _selectedState = value;
        OnPropertyChanged("SelectedState");
      }
    }

    public PointDefinition SelectedPointDefinition
    {
      get
      {
        return _selectedPointDefinition;
      }
      set
      {
        if (Equals(_selectedPointDefinition, value))
          return;
        _selectedPointDefinition = value;
        OnPropertyChanged("SelectedPointDefinition");
      }
    }

    public ActionBinding SelectedActionBinding
    {
      get
      {
        return _selectedActionBinding;
      }
      set
      {
        if (Equals(_selectedActionBinding, value))
          return;
        _selectedActionBinding = value;
        OnPropertyChanged("SelectedActionBinding");
      }
    }

    public PointBinding SelectedPointBinding
    {
      get
      {
        return _selectedPointBinding;
      }
      set
      {
        if (Equals(_selectedPointBinding, value))
          return;
        _selectedPointBinding = value;
        OnPropertyChanged("SelectedPointBinding");
      }
    }


    public ObservableCollection<ActionTemplate> Templates
    {
      get
      {
        return _templates;
      }
      set
      {
        if (Equals(_templates, value))
          return;
        _templates = value;
        OnPropertyChanged("Templates");
      }
    }

    public ActionTemplate SelectedTemplate
    {
      get
      {
        return _selectedTemplate;
      }
      set
      {
        if (Equals(_selectedTemplate, value))
          return;
        _selectedTemplate = value;
        OnPropertyChanged("SelectedTemplate");
      }
    }

    public NotificationConfiguration Config
    {
      get
      {
        return _config;
      }
      set
      {
        if (Equals(_config, value))
          return;
        _config = value;
        // ProcessorList is derived from Config, so its change notification is raised too.
        OnPropertyChanged("ProcessorList");
        OnPropertyChanged("Config");
      }
    }

    public UiConfig uiConfig
    {
      get
      {
        return _uiConfig;
      }
      set
      {
        if (Equals(_uiConfig, value))
          return;
        _uiConfig = value;
        OnPropertyChanged("uiConfig");
      }
    }

    public NotificationsApiWrapper NotificationFeatureApi
    {
      get
      {
        return _api;
      }
      set
      {
        if (Equals(_api, value))
          return;
        _api = value;
        OnPropertyChanged("NotificationFeatureApi");
      }
    }

    public ObservableCollection<HistorianPluginType> ProcessorList
    {
      get
      {
        if (Config == null)
          return null;
        return Config.ProcessorList;
      }
    }

    public string ConfigDir
    {
      get
      {
        return _configDir;
      }
      set
      {
        if (string.Equals(_configDir, value, StringComparison.Ordinal))
          return;
        _configDir = value;
        OnPropertyChanged("ConfigDir");
      }
    }


    public ObservableCollection<PointBinding> RegexTestBindings
    {
      get
      {
        return _regexTestBindings;
      }
      set
      {
        if (Equals(_regexTestBindings, value))
          return;
        _regexTestBindings = value;
        OnPropertyChanged("RegexTestBindings");
      }
    }


    /// <summary>
    /// Sets the action that will be configured via this dialog.
    /// </summary>
    /// <param name="action">Action to be configured</param>
    /// <param name="config">Gui configuration</param>
    /// <param name="featureApi">Notification feature API wrapper</param>
    public void SetAction(ActionDefinition action, UiConfig config, NotificationsApiWrapper featureApi)
    {
      uiConfig = config;
      NotificationFeatureApi = featureApi;
      ThisAction = action;
      DataContext = action;

      //Handle changes in sources or definitions.
      UpdateAllPointBindings(action.ActionBindings, action.PointDefinitions);
    }

    #region Event Handlers

    /// <summary>
    /// 'Accept dialog settings into configuration' button event handler.
    /// </summary>
    /// <param name="sender">Object where the event handler is attached</param>
    /// <param name="e">Event data</param>
    private void BOk_Click(object sender, RoutedEventArgs e)
    {
      var stateNames = ThisAction.ActionStates.SelectMany(x => x.Properties.Where(p => p.Name == "Name").Select(p => p.Value)).ToArray();
      // Intersect yields a set, so duplicates collapse; e.g. names A, B, A give three names but
      // two distinct ones, and the length check below rejects the dialog.
      var distinctStateNames = stateNames.Intersect(stateNames).ToArray();
      // ensure condition is unique by name
      bool condExists = false;
      // Null means no condition name is set, and the uniqueness check is then skipped entirely.
      var condName = ThisAction.Properties.GetString("ConditionName");
      if (condName != null)
      {
        // The action's own entry is excluded by Id, so reopening and accepting an unchanged action
        // does not count as a clash with itself.
        condExists = Config.ActionDefinitions.FirstOrDefault(x => x.Properties.GetString("ConditionName") == condName && x.Id != ThisAction.Id) != null;
      }
      // Checks run in a fixed order (state names, action names, condition name) and the first
      // failure returns without closing the dialog.
      if (stateNames.Length != distinctStateNames.Length)
      {
        MessageBox.Show("State names must be unique", "State Error", MessageBoxButton.OK, MessageBoxImage.Asterisk);
        return;
      }
      if (Config.ActionDefinitions.FirstOrDefault(x => x.Id != ThisAction.Id && x.Name == ThisAction.Name) != null)
      {
        MessageBox.Show("Template names must be unique", "Template Error", MessageBoxButton.OK, MessageBoxImage.Asterisk);
        return;
      }
      if (condExists)
      {
        MessageBox.Show("Condition names must be unique", "Condition Error", MessageBoxButton.OK, MessageBoxImage.Asterisk);
        return;
      }
      // Setting DialogResult closes the dialog; it is reached only when all three uniqueness
      // checks pass.
      DialogResult = true;
    }

    /// <summary>
    /// 'Cancel dialog settings' button event handler.
    /// </summary>
    /// <param name="sender">Object where the event handler is attached</param>
    /// <param name="e">Event data</param>
    private void BCancel_Click(object sender, RoutedEventArgs e)
    {
      DialogResult = false;
    }

    /// <summary>
    /// 'Add Variable' button event handler.
    /// </summary>
    /// <param name="sender">Object where the event handler is attached</param>
    /// <param name="e">Event data</param>
    private void BAddVariable_Click(object sender, RoutedEventArgs e)
    {
      var newName = "NewVariable";
      int i = 1;
      // Probes NewVariable, then NewVariable1, NewVariable2 and so on until a name unused by any
      // point definition is found.
      while (ThisAction.PointDefinitions.FirstOrDefault(x => x.VariableName == newName) != null)
      {
        newName = $"NewVariable{i}";
        i++;
      }
      var pd = new PointDefinition { VariableName = newName, VariableType = VariableType.Point, IsTrigger = true };
      ThisAction.PointDefinitions.Add(pd);
      SelectedPointDefinition = pd;
      // Only the new definition is passed, so existing bindings gain a point binding for it
      // without the others being revisited, apart from the resynchronization each binding gets.
      UpdateAllPointBindings(ThisAction.ActionBindings, new List<PointDefinition>() { pd });
    }

    /// <summary> 
    /// 'Move up' button event handler.  Swap first to new location.
    /// </summary>
    /// <param name="sender">Object where the event handler is attached</param>
    /// <param name="e">Event data</param>
    private void BMoveUpVariable_Click(object sender, RoutedEventArgs e)
    {
      if ( SelectedPointDefinition != null)
      {
        var desired = SelectedPointDefinition;
        var i = ThisAction.PointDefinitions.IndexOf(desired);
        // Index 0 cannot move further up; a selection not found in the list gives -1 and is also
        // ignored.
        if (i>0)
        {
          ThisAction.PointDefinitions.RemoveAt(i);
          ThisAction.PointDefinitions.Insert(i-1,desired);
          SelectedPointDefinition = desired;
          // Reordering definitions requires the bindings to be reordered to match, since point
          // bindings follow definition order.
          UpdateAllPointBindings(ThisAction.ActionBindings, ThisAction.PointDefinitions);
        }
      }
    }

    /// <summary>
    /// 'Move down' button event handler.  Swap first to new location.
    /// </summary>
    /// <param name="sender">Object where the event handler is attached</param>
    /// <param name="e">Event data</param>
    private void BMoveDownVariable_Click(object sender, RoutedEventArgs e)
    {
      if (SelectedPointDefinition != null)
      {
        var desired = SelectedPointDefinition;
        var i = ThisAction.PointDefinitions.IndexOf(desired);
        // The last item cannot move down. A missing selection gives -1, which passes this test, so
        // the check relies on the selection being in the list.
        if (i < ThisAction.PointDefinitions.Count -1)
        {
          ThisAction.PointDefinitions.RemoveAt(i);
          ThisAction.PointDefinitions.Insert(i+1, desired);
          SelectedPointDefinition = desired;
          UpdateAllPointBindings(ThisAction.ActionBindings, ThisAction.PointDefinitions);
        }
      }
    }

    /// <summary>
    /// Updates the point bindings associated with a particular action binding in the configuration
    /// in response to changes to available point definitions.
    /// </summary>
    /// <param name="actionBinding">Action binding to update</param>
    /// <param name="pointDefinition">Updated point definition</param>
    private void UpdatePointBinding(ActionBinding actionBinding, PointDefinition pointDefinition)
    {
      // A binding is added only when none with this variable name exists, so repeated calls never
      // duplicate point bindings.
      if (actionBinding.PointBindings.FirstOrDefault(x => x.VariableName == pointDefinition.VariableName) == null)
      {
        actionBinding.PointBindings.Add(new PointBinding() { VariableName = pointDefinition.VariableName, Definition = pointDefinition });
      }
    }

    /// <summary>
    /// Given a collection of action bindings, update each entry with respect to changes in point definitions, then
    /// synchronize the collections.
    /// </summary>
    /// <param name="actionBindings">Collection of bindings to update.</param>
    /// <param name="pointDefinitions">Point definitions available to select as designated action bindings</param>
    private void UpdateAllPointBindings(IList<ActionBinding> actionBindings, IList<PointDefinition> pointDefinitions)
    {
      //Handle changes in sources or definitions.
      foreach (var targ in actionBindings)
      {
        foreach (var pointDefinition in pointDefinitions)
        {
          UpdatePointBinding(targ, pointDefinition);
        }
        //Ensure that the bindings are properly ordered.
        SynchronizePointBindings(targ);
      }

    }

    /// <summary>
    /// Ensure that the point binding order conforms to the order of point definition in the definition.
    /// </summary>
    /// <param name="actionBinding"></param>
    private void SynchronizePointBindings(ActionBinding actionBinding)
    {
      // The order comes from ThisAction, so bindings are synchronized against the point
      // definitions currently being edited.
      var ad = ThisAction;
      var ordering = new Dictionary<string, int>();
      int i = 0;
      foreach (var p in ad.PointDefinitions)
      {
        // Maps each variable name to its position among the definitions, e.g. definitions A, B, C
        // give A=0, B=1, C=2. A repeated name keeps its last index.
        ordering[p.VariableName] = i++;
      }

      //Remove the defunct variables
      {
        // Bindings whose variable name no longer exists among the definitions are dropped first,
        // so the ordering lookup below always finds every remaining name.
        var cantFind = actionBinding.PointBindings.Where(x => !ordering.ContainsKey(x.VariableName)).ToList();
        foreach (var v in cantFind)
        {
          actionBinding.PointBindings.Remove(v);
        }
      }
      //Add new variables
      foreach (var definition in ad.PointDefinitions)
      {
        var pb = actionBinding.PointBindings.FirstOrDefault(x => x.VariableName == definition.VariableName);
        if (pb == null)
        {
          pb = new PointBinding()
          {
            Definition = definition,
            VariableName = definition.VariableName,
            IsRegex = false,
            StringValue = null
          };
          actionBinding.PointBindings.Add(pb);
        }
      }

      // Order correctly
      var ordered = new PointBinding[ad.PointDefinitions.Count];
      foreach (var pb in actionBinding.PointBindings)
      {
        // Each binding lands at its definition's index; two bindings sharing a variable name leave
        // only the later one, and unfilled slots stay null and are skipped below.
        ordered[ordering[pb.VariableName]] = pb;
      }

      // The collection is rebuilt in place rather than replaced, so anything already bound to
      // PointBindings stays attached to the same instance.
      actionBinding.PointBindings.Clear();
      foreach (var pb in ordered)
      {
        if (pb != null)
        {
          actionBinding.PointBindings.Add(pb);
        }
      }
    }

    /// <summary>
    /// Add a new state using the processor template's state properties.
    /// </summary>
    /// <param name="sender">Object where the event handler is attached</param>
    /// <param name="e">Event data</param>
    private void BAddState_Click(object sender, RoutedEventArgs e)
    {
      var state = new ActionState() { IsEnabled = true, Properties = new ObservableCollection<SettingsProperty>() };
      // SingleOrDefault throws if two templates share the processor type; if none matches, no
      // state is added.
      var factory = Config.ProcessorTemplates.SingleOrDefault(x => x.ProcessorType.Id == ThisAction.ActionType);
      if (factory == null)
        return;
      GetProcessorProperties(state.Properties, factory.StateProperties);
      // Assumes the template's state properties include one named "Name"; otherwise the result is
      // null and SetValue throws.
      state.Properties.SingleOrDefault(x => x.Name == "Name").SetValue("NewState");

      ThisAction.ActionStates.Add(state);
      SelectedState = state;
    }

    /// <summary>
    /// Remove the specified action state.
    /// </summary>
    /// <param name="sender">Object where the event handler is attached</param>
    /// <param name="e">Event data</param>
    private void BRemoveState_Click(object sender, RoutedEventArgs e)
    {
      if (SelectedState != null)
      {
        var i = ThisAction.ActionStates.IndexOf(SelectedState);
        ThisAction.ActionStates.Remove(SelectedState);
        // After removal the selection moves to the item now at the same index, or to the previous
        // one when the last item was removed; an emptied list leaves the selection as it was.
        if (i >= ThisAction.ActionStates.Count)
          i--;
        if (i >= 0)
          SelectedState = ThisAction.ActionStates[i];
      }
    }

    /// <summary>
    /// Add a new action binding with a point binding for each of the action's point definitions.
    /// </summary>
    /// <param name="sender">Object where the event handler is attached</param>
    /// <param name="e">Event data</param>
    private void BAddBindings_Click(object sender, RoutedEventArgs e)
    {
      var clone = new ActionDefinition();
      // The binding gets its own copy of the action definition, so later edits to ThisAction do
      // not reach this binding's Definition directly.
      clone.CopyFrom(ThisAction);
      var newBinding = new ActionBinding()
      {
        PointBindings = new ObservableCollection<PointBinding>(),
        Definition = clone,
        IsEnabled = true,
        IsRegex = false,
        Id = Guid.NewGuid().ToString()
      };
      foreach (var pd in ThisAction.PointDefinitions)
      {
        newBinding.PointBindings.Add(new PointBinding()
        {
          VariableName = pd.VariableName,
          Definition = pd
        });
      }
      ThisAction.ActionBindings.Add(newBinding);
      SelectedActionBinding = newBinding;
    }

    /// <summary>
    /// Remove the specified action binding from the template.
    /// </summary>
    /// <param name="sender">Object where the event handler is attached</param>
    /// <param name="e">Event data</param>
    private void BRemoveBindings_Click(object sender, RoutedEventArgs e)
    {
      if (SelectedActionBinding != null)
      {
        int i = ThisAction.ActionBindings.IndexOf(SelectedActionBinding);
        ThisAction.ActionBindings.Remove(SelectedActionBinding);
        // Same reselection rule as for states: keep the index, step back at the end, and leave the
        // selection unchanged when the list is empty.
        if (i >= ThisAction.ActionBindings.Count)
          i--;
        if (i >= 0)
          SelectedActionBinding = ThisAction.ActionBindings[i];
      }
    }

    private void TBVariableName_TextChanged( object sender, TextChangedEventArgs e )
    {
    }

    private void TBVariableName_Initialized( object sender, EventArgs e )
    {
      ( sender as TextBox ).Tag = ( sender as TextBox ).Text;
    }

    private void TBVariableName_LostFocus( object sender, RoutedEventArgs e )
    {
      var control = sender as TextBox;
      var oldText = control.Tag as string;
      var newText = control.Text;
      // Tag is updated before the bindings are renamed, so the next edit compares against the name
      // just committed.
      control.Tag = newText;
      foreach ( var binding in this.ThisAction.ActionBindings )
      {
        // Only the first point binding per action binding with the old name is renamed; bindings
        // already using a different name are untouched.
        var pointBinding = binding.PointBindings.FirstOrDefault( x => x.VariableName == oldText );
        if ( pointBinding != null )
        {
          pointBinding.VariableName = newText;
        }
      }
    }

    /// <summary>
    /// Updates the regex expansion list in response to the change in the test value for a point binding.
    /// </summary>
    /// <param name="sender">Object where the event handler is attached</param>
    /// <param name="e">Event data</param>
    private void TBVariableValue_TextChanged(object sender, TextChangedEventArgs e)
    {
      if (SelectedActionBinding != null && SelectedActionBinding.IsRegex == true)
      {
        var ctrl = sender as FrameworkElement;
        var pb = ctrl.DataContext;
        var contents = ( sender as TextBox ).Text;
        // Example bindings are synced before indexing ExamplePointBindings[0] below, so that index
        // is assumed to exist afterwards.
        NotificationExtensions.SyncExampleBindings( ThisAction );

        // In a point binding row the text sets that binding's value; in the action row it sets the
        // first example value, which is the text the regex is tested against.
        if ( pb is PointBinding )
        {
          ( pb as PointBinding ).StringValue = contents;
        }
        else if ( pb is ActionDefinition )
        {
          ThisAction.ExamplePointBindings[ 0 ].StringValue = contents;
        }
        UpdateRegexExamples();
      }
    }

    /// <summary>
    /// Update the result of applying the regex to the nominal text (first source) then applying that into
    /// the other sources to determine substitution outputs.
    /// </summary>
    private void UpdateRegexExamples()
    {
      // Runs only for a selected regex binding with at least one point binding; otherwise the
      // preview rows keep their previous values.
      if (SelectedActionBinding as object != null && SelectedActionBinding?.IsRegex == true)
      {
        if (SelectedActionBinding?.PointBindings?.Count > 0)
        {
          NotificationExtensions.SyncExampleBindings( ThisAction );
          NotificationExtensions.SyncBindings( ThisAction, RegexTestBindings );
          try
          {
            // The first point binding holds the regex, the first example binding holds the sample
            // text, and every later point binding holds a format string filled from the captured
            // groups.
            var regexString = SelectedActionBinding.PointBindings[0].StringValue;
            var text = ThisAction.ExamplePointBindings[0].StringValue;
            string pattern;
            DataPointBase.unqualifyName( regexString, out pattern );
            var validPattern = DataPointBase.IsValidPattern( pattern );
            // The match uses the full regexString, while the domain check uses only the
            // unqualified pattern.
            var m = Regex.Match( text, regexString );
            if ( m.Success )
            {
              var groups = new List<string>();
              // Group 0, the whole match, is skipped. Every capture of a repeated group is added,
              // so format indexes count captures, not groups; e.g. "(\d)+" on "12" yields {0}="1",
              // {1}="2".
              for ( int group = 1; group < m.Groups.Count; ++group )
                groups.AddRange( from Capture capture in m.Groups[ @group ].Captures select capture.Value );

              var groupMatches = groups.Cast<object>().ToArray();
              RegexTestBindings[ 0 ].StringValue = ThisAction.ExamplePointBindings[ 0 ].StringValue;
              // RegexTestBindings is assumed to have at least as many entries as the selected
              // binding has point bindings, which SyncBindings above is expected to ensure.
              for ( int i = 1; i < SelectedActionBinding.PointBindings.Count; ++i )
              {
                var regexTestBinding = RegexTestBindings[i];
                if ( !validPattern )
                {
                  regexTestBinding.StringValue = "Invalid domain pattern: " + pattern + "";
                }
                else
                {
                  try
                  {
                    // A format index past the captured values, e.g. {2} with two captures, throws
                    // FormatException, whose message is shown in this row instead.
                    regexTestBinding.StringValue = string.Format( SelectedActionBinding.PointBindings[i].StringValue,
                      groupMatches );
                  }
                  catch ( Exception ex )
                  {
                    // Line breaks are flattened so the message fits on a single line in the
                    // preview.
                    regexTestBinding.StringValue = ex.Message.Replace( '\r', ' ' ).Replace( '\n', ' ' );
                  }
                }

              }
            }
            else
            {
              // With no match, all previews are cleared rather than left showing stale results.
              foreach ( var pb in RegexTestBindings )
              {
                pb.StringValue = "";
              }
            }
          }
          catch (Exception e)
          {
            // An invalid regex or other failure puts the same single-line message into every
            // preview row.
            foreach (var pb in RegexTestBindings)
            {
              pb.StringValue = e.Message.Replace('\r', ' ').Replace('\n', ' ');
            }
          }
        }
      }
    }

    /// <summary>
    /// Handles a change in action type, updating properties to be consistent with the new type.  
    /// Will eliminate those properties that do not correspond to new action, adding new ones as deemed needed.
    /// </summary>
    /// <param name="sender">Object where the event handler is attached</param>
    /// <param name="e">Event data</param>
    private void CBActionType_SelectionChanged(object sender, SelectionChangedEventArgs e)
    {
      // SingleOrDefault throws on duplicate processor types; a missing template leaves the
      // properties as they are.
      var template = Config.ProcessorTemplates.SingleOrDefault(x => x.ProcessorType.Id == ThisAction.ActionType);
      if (template == null)
        return;
      GetProcessorProperties(ThisAction.Properties, template.ActionProperties);
      foreach (var state in ThisAction.ActionStates)
      {
        GetProcessorProperties(state.Properties, template.StateProperties);
      }

    }

    private void GetProcessorProperties(ObservableCollection<SettingsProperty> destinationProperties, ObservableCollection<SettingsProperty> processorProperties)
    {
      // ToList takes a snapshot so properties can be removed from the collection while iterating.
      foreach (var prop in destinationProperties.ToList())
      {
        if (processorProperties.FirstOrDefault(x => x.Name == prop.Name) == null)
        {
          destinationProperties.Remove(prop);
        }
      }
      //Will add new properties with default values but leaves retained properties intact
      foreach (var prop in processorProperties)
      {
        if (destinationProperties.FirstOrDefault(x => x.Name == prop.Name) == null)
        {
          // Copies of the template's properties are added, so values set on them later are not
          // shared with the template or other destinations.
          destinationProperties.Add(prop.Copy());
        }
      }

    }

    /// <summary>
    /// 'Templates' combo box event handler.
    /// </summary>
    /// <param name="sender">Object where the event handler is attached</param>
    /// <param name="e">Event data</param>
    private void CBTemplate_SelectionChanged(object sender, SelectionChangedEventArgs e)
    {
      if (SelectedTemplate != null)
      {
        // Picking a template overwrites the action being edited with that template's definition.
        ThisAction.CopyFrom(SelectedTemplate.ActionDefinition);
      }
    }

    private void CBTemplate_DropDownOpened(object sender, EventArgs e)
    {
    }

    private async void BSaveTemplate_Click(object sender, RoutedEventArgs e)
    {
      var dlg = new TextPromptDialog(this, "Template Name", "Enter template name", "MyTemplate");
      if (dlg.ShowDialog() == true)
      {

        bool doSave = true;
        var name = dlg.Text;
        var clone = ThisAction.Copy();
        // Templates are saved without bindings; only the action definition itself is kept.
        clone.ActionBindings.Clear();
        var template = new ActionTemplate() { TemplateName = name, ActionDefinition = clone };

        // An existing name on the server or in the local list both count as a clash and lead to
        // the overwrite prompt.
        if (await uiConfig.MakeApiCall(() => NotificationFeatureApi.IsTemplateCreatedAsync(name)) == true || Templates.FirstOrDefault(x => x.TemplateName == name) != null)
        {
          if (MessageBox.Show("Do you want to overwrite file: " + name + "?", "Overwrite File", MessageBoxButton.YesNo,
            MessageBoxImage.Question) == MessageBoxResult.Yes)
          {
            // Only the local entry is replaced here; SingleOrDefault throws if two local templates
            // already share this name.
            var found = Config.ActionTemplates.SingleOrDefault(x => x.TemplateName == name);

            if (found != null)
            {
              Config.ActionTemplates.Remove(found);
            }
          }
          else
          {
            doSave = false;
          }
        }

        if (doSave)
        {
          Config.ActionTemplates.Add(template);

          SelectedTemplate = template;
        }
      }
    }

    private async void BDeleteTemplate_Click(object sender, RoutedEventArgs e)
    {
      if (SelectedTemplate != null)
      {
        const string category = "Notification";
        // The local list changes only after the server reports no error, so a failed delete leaves
        // the template visible.
        var result = await uiConfig.MakeApiCall(() => uiConfig.AppApi.DeleteTemplateAsync(category, SelectedTemplate.TemplateName));
        if (result.Code != ErrorCode.None)
        {
          MessageBox.Show(String.Format("Could not delete preset: {0}: {1}", SelectedTemplate.TemplateName, result.Message),
            "Delete Preset",
            MessageBoxButton.OK);
        }
        else
        {
          Templates.Remove(SelectedTemplate);
          SelectedTemplate = null;
        }
      }
    }

    /// <summary>
    /// React to change in selected binding in case it's a regex.
    /// </summary>
    /// <param name="sender">Object where the event handler is attached</param>
    /// <param name="e">Event data</param>    
    private void LVActionBindings_SelectionChanged(object sender, SelectionChangedEventArgs e)
    {
      UpdateRegexExamples();
    }

    private void BMoveStateUp_Click(object sender, RoutedEventArgs e)
    {
      if (SelectedState != null)
      {
        var desired = SelectedState;
        var i = ThisAction.ActionStates.IndexOf(SelectedState);
        if (i > 0)
        {
          ThisAction.ActionStates.RemoveAt(i);
          ThisAction.ActionStates.Insert(i - 1, desired);
          SelectedState = desired;
        }
      }
    }

    private void BMoveStateDown_Click(object sender, RoutedEventArgs e)
    {
      if (SelectedState != null)
      {
        var desired = SelectedState;
        var i = ThisAction.ActionStates.IndexOf(SelectedState);
        if (i < ThisAction.ActionStates.Count - 1)
        {
          ThisAction.ActionStates.RemoveAt(i);
          ThisAction.ActionStates.Insert(i + 1, desired);
          SelectedState = desired;
        }
      }
    }

    private void BCopyState_Click(object sender, RoutedEventArgs e)
    {
      if (SelectedState != null)
      {
        var clone = SelectedState.Copy();
        var i = ThisAction.ActionStates.IndexOf(SelectedState);
        ThisAction.ActionStates.Insert(i + 1, clone);
        SelectedState = clone;
      }
    }

    private void BCopyBindings_Click(object sender, RoutedEventArgs e)
    {
      if (SelectedActionBinding != null)
      {
        var clone = SelectedActionBinding.Copy();

        var i = ThisAction.ActionBindings.IndexOf(SelectedActionBinding);
        ThisAction.ActionBindings.Insert(i + 1, clone);
        SelectedActionBinding = clone;
      }
    }

    private void CBIsRegex_Checked(object sender, RoutedEventArgs e)
    {
      var ctrl = sender as CheckBox;
      if (ctrl != null)
      {
        // Only the checkbox tied to the selected binding refreshes the preview; checking another
        // row's box leaves it alone.
        if (ctrl.Tag != null && ( ctrl.Tag as ActionBinding ) == SelectedActionBinding)
        {
          UpdateRegexExamples();
        }
      }
    }

    private void TabControl_SelectionChanged(object sender, SelectionChangedEventArgs e)
    {
      PersistentWindow.TranslateControls(sender as FrameworkElement);
    }
    #endregion

  }
}
