/*
 * Holds one notification action: an enable flag, a name, a processor type name, a setting list,
 * point definitions, example point bindings, states and bindings. Each property setter raises
 * PropertyChanged only when the value really changes. Copy and CopyFrom make a deep copy and
 * re-link the copied bindings to the copied point definitions by VariableName, so a copy never
 * refers back into its source. ActionTypeChanged rebuilds the setting list through the processor
 * types in the static NotificationConfig.ProcessorList, which NotificationConfig's constructor
 * fills. SyncBindings keeps a binding list matched to PointDefinitions, and GetScript turns a
 * named setting into a ScriptDefinition when asked.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Xml.Serialization;
using Valrotia;
using Valrotia.Historian;
using Plugin_Notification.Processors;

namespace Plugin_Notification
{
  public class ActionDefinition:INotifyPropertyChanged,IEquatable<ActionDefinition>
  {
    #region Properties...
    #region IsEnabled...
    public event PropertyChangedEventHandler PropertyChanged;
    private bool isEnabled;
    public bool IsEnabled
    {
      get { return isEnabled; }
      set { if(isEnabled==value) return; isEnabled=value; OnPropertyChanged("IsEnabled"); }
    }
    #endregion
    #region Name...
    private string name;
    public string Name
    {
      get { return name; }
      set { if(String.Equals(name,value,StringComparison.Ordinal)) return; name=value; OnPropertyChanged("Name"); }
    }
    #endregion
    #region ActionType...
    /// <summary>
    /// Defaults to "Stateless". Comparison is ordinal, so a value that differs only in case still
    /// counts as a change.
    /// </summary>
    private string _ActionType="Stateless";
    public string ActionType
    {
      get { return _ActionType; }
      set { if(String.Equals(_ActionType,value,StringComparison.Ordinal)) return; _ActionType=value; OnPropertyChanged("ActionType"); }
    }
    #endregion
    #region Properties...
    private SettingsList properties;
    /// <summary>
    /// Serialized under the element name Property.
    /// </summary>
    [XmlElement(ElementName="Property")]
    public SettingsList Properties
    {
      get { return properties; }
      set { if(Object.Equals(properties,value)) return; properties=value; OnPropertyChanged("Properties"); }
    }
    #endregion
    #region Point Definitions...
    private ObservableCollection<PointDefinition> pointDefinitions;
    public ObservableCollection<PointDefinition> PointDefinitions
    {
      get { return pointDefinitions; }
      set { if(Object.Equals(pointDefinitions, value)) return; pointDefinitions=value; OnPropertyChanged("PointDefinitions"); }
    }
    #endregion
    #region ExamplePointBindings...
    private ObservableCollection<PointBinding> examplePointBindings;
    public ObservableCollection<PointBinding> ExamplePointBindings
    {
      get { return examplePointBindings; }
      set { if(Object.Equals(examplePointBindings,value)) return; examplePointBindings=value; OnPropertyChanged("ExamplePointBindings"); }
    }
    #endregion
    #region ActionStates...
    private ObservableCollection<ActionState> actionStates;
    public ObservableCollection<ActionState> ActionStates
    {
      get { return actionStates; }
      set { if(Object.Equals(actionStates, value)) return; actionStates=value; OnPropertyChanged("ActionStates"); }
    }
    #endregion
    #region ActionBindings...
    private ObservableCollection<ActionBinding> actionBindings;
    public ObservableCollection<ActionBinding> ActionBindings
    {
      get { return actionBindings; }
      set { if(Object.Equals(actionBindings, value)) return; actionBindings=value; OnPropertyChanged("ActionBindings"); }
    }
    #endregion
    /// <summary>
    /// Not written to XML, so a deserialized action keeps the new Guid its constructor made. Equals
    /// compares Id, so two actions that differ only in Id are unequal.
    /// </summary>
    [XmlIgnore]
    public Guid Id;
    #endregion
    /// <summary>
    /// Every collection is created here, so Equals and CopyFrom can dereference them without null
    /// checks.
    /// </summary>
    public ActionDefinition()
    {
      PointDefinitions=new ObservableCollection<PointDefinition>();
      ActionStates=new ObservableCollection<ActionState>();
      ActionBindings=new ObservableCollection<ActionBinding>();
      ExamplePointBindings=new ObservableCollection<PointBinding>();
      Properties=new SettingsList();
      IsEnabled=true;
      Id=Guid.NewGuid();
    }

    /// <summary>
    /// Expects a non-null other. SequenceEqual compares the collections element by element in
    /// order, so the same items in a different order make the actions unequal.
    /// </summary>
    public bool Equals(ActionDefinition other)
    {
      return(((Name==other.Name)&&(IsEnabled==other.IsEnabled))
          &&(ActionType==other.ActionType)
          &&Properties.Equals(other.Properties)
          &&PointDefinitions.SequenceEqual(other.PointDefinitions)
          &&ActionStates.SequenceEqual(other.ActionStates)
          &&ActionBindings.SequenceEqual(other.ActionBindings)
          &&ExamplePointBindings.SequenceEqual(other.ExamplePointBindings)
          &&Id==other.Id);
    }

    public override bool Equals(object other)
    {
      return other is ActionDefinition&&Equals(other as ActionDefinition);
    }
    public override int GetHashCode()
    {
      return base.GetHashCode();
    }

    /// <summary>
    /// Copies Id as well, so the result stands for the same action rather than a new one.
    /// </summary>
    public void CopyFrom(ActionDefinition other)
    {
      IsEnabled=other.IsEnabled;
      Name=other.Name;
      ActionType=other.ActionType;
      Id=other.Id;
      Properties.CopyFrom(other.Properties);
      // Clears and refills the existing collections instead of assigning new ones, so observers of
      // these instances get change notifications.
      PointDefinitions.Clear();
      foreach(var defToCopy in other.PointDefinitions)
        PointDefinitions.Add(defToCopy.Copy());

      ExamplePointBindings.Clear();
      foreach(var defToCopy in other.ExamplePointBindings)
      {
        var newBinding=defToCopy.Copy();
        // Relies on PointDefinitions having been copied first. A binding whose VariableName
        // matches no definition gets a null Definition.
        newBinding.Definition=PointDefinitions.FirstOrDefault(x=>x.VariableName==newBinding
          .VariableName);
        ExamplePointBindings.Add(newBinding);
      }

      ActionStates.Clear();
      foreach(var defToCopy in other.ActionStates)
        ActionStates.Add(defToCopy.Copy());
      ActionBindings.Clear();
      foreach(var defToCopy in other.ActionBindings)
      {
        var newBinding=defToCopy.Copy();
        // Points the copied binding back at this copy, not at the source action.
        newBinding.ActionDefinition=this;
        ActionBindings.Add(newBinding);
        foreach(var bind in newBinding.PointBindings)
        {
          var foundDef=PointDefinitions.FirstOrDefault(item=>item.VariableName==bind.VariableName);
          // Unlike the example bindings, a binding with no matching definition keeps the
          // Definition it had after Copy.
          if(foundDef != null) bind.Definition=foundDef;
        }
      }
    }
    public ActionDefinition Copy()
    {
      var result=new ActionDefinition();
      result.CopyFrom(this);
      return result;
    }

    /// <summary>
    /// If ActionType matches a processor Id, one throwaway instance of each listed processor type
    /// removes its properties from Properties and collects them in oldProperties. The matching
    /// processor then adds its own properties with access to those removed ones. Each instance is
    /// disposed. The states are told of the new type even when no processor matched.
    /// </summary>
    public void ActionTypeChanged()
    {
      var foundType=NotificationConfig.ProcessorList.FirstOrDefault(x=>x.Id==ActionType);
      if(foundType!= null)
      {
        var oldProperties=new System.Collections.Generic.List<SettingsProperty>();
        var newProcessor=Activator.CreateInstance(foundType.Type) as Processor;
        foreach(var item in NotificationConfig.ProcessorList)
        {
          var vp=Activator.CreateInstance(item.Type) as Processor;
          vp.RemoveActionProperties(Properties,oldProperties);
          vp.Dispose();
        }
        newProcessor.AddActionProperties(Properties,oldProperties);
        newProcessor.Dispose();
      }

      foreach(var item in ActionStates)
        item.ActionTypeChanged(ActionType);
    }

    /// <summary>
    /// Example: definitions A and B with target bindings B and C. The first pass adds A, giving B,
    /// C, A. The second pass drops C, giving B, A.
    /// </summary>
    public void SyncBindings(ObservableCollection<PointBinding> targetBindings)
    {
      foreach(var def in PointDefinitions)
      {
        var foundDef=targetBindings.FirstOrDefault(x => x.VariableName==def.VariableName);
        if(foundDef == null)
          targetBindings.Add(new PointBinding() { Definition=def,VariableName=def.VariableName });
      }
      // Iterates over a snapshot, because removing from the collection while enumerating it
      // directly would throw.
      foreach(var binding in targetBindings.ToList())
      {
        var foundDef=PointDefinitions.FirstOrDefault(x => x.VariableName==binding.VariableName);
        if(foundDef == null)
          targetBindings.Remove(binding);
      }
    }
    public void SyncExampleBindings()
    {
      this.SyncBindings(this.ExamplePointBindings);
    }

    /// <summary>
    /// Returns null when no setting has this name. Otherwise the setting's RawValue is replaced by
    /// a ScriptDefinition if it is not one already, and that cached script is reloaded whenever its
    /// text differs from the setting's Value.
    /// </summary>
    public ScriptDefinition GetScript(string name)
    {
      ScriptDefinition result=null;
      var prop=Properties[name];
      if((prop!= null)&&!(prop.RawValue is ScriptDefinition))
        prop.RawValue=new ScriptDefinition() { ScriptText=prop.Value };
      if(prop!= null) result=prop.RawValue as ScriptDefinition;
      if((result!= null)&&(result.ScriptText!=prop.Value)) result.SetScript(null,prop.Value);
      return result;
    }

    #region INotifyPropertyChanged Handling...
    public virtual void OnPropertyChanged(string propertyName)
    {
      // Copies the handler to a local so that an unsubscribe between the check and the call cannot
      // cause a null invocation.
      var eh=PropertyChanged;
      if(eh!=null)
        eh(this,new PropertyChangedEventArgs(propertyName));
    }
    #endregion
  }
}
