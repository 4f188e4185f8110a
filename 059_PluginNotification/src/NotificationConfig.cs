/*
 * Root of the plugin's XML configuration: an enable flag, action definitions, notifiers and window
 * settings. The constructor also rebuilds the static ProcessorList from Historian types marked
 * with ProcessorAttribute. Every new instance, including those made by Copy, the copy constructor
 * or deserialization, therefore replaces that shared list. Equals and CopyFrom cover the action
 * definitions, the notifiers and IsEnabled but not WindowSettings, so a copy starts with empty
 * window settings.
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
  [XmlRoot]
  public class NotificationConfig:INotifyPropertyChanged,IEquatable<NotificationConfig>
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
    #region ActionDefinitions...
    private ObservableCollection<ActionDefinition> actionDefinitions;
    public ObservableCollection<ActionDefinition> ActionDefinitions
    {
      get { return actionDefinitions; }
      set { if(Object.Equals(actionDefinitions, value)) return; actionDefinitions=value; OnPropertyChanged("ActionDefinitions"); }
    }
    #endregion
    #region Notifiers...
    private ObservableCollection<Notifier> notifiers;
    public ObservableCollection<Notifier> Notifiers
    {
      get { return notifiers; }
      set { if(Object.Equals(notifiers, value)) return; notifiers=value; OnPropertyChanged("Notifiers"); }
    }
    #endregion
    #region WindowSettings...
    private ConfigurationSet windowSettings;
    public ConfigurationSet WindowSettings
    {
      get { return windowSettings; }
      set { if(Object.Equals(windowSettings, value)) return; windowSettings=value; OnPropertyChanged("WindowSettings"); }
    }
    #endregion

    /// <summary>
    /// Static and shared by all instances. ActionDefinition.ActionTypeChanged looks up processor
    /// types here by Id.
    /// </summary>
    public static ObservableCollection<HistorianPluginType> ProcessorList { get; set; }
    #endregion

    public NotificationConfig()
    {
      ActionDefinitions=new ObservableCollection<ActionDefinition>();
      Notifiers=new ObservableCollection<Notifier>();
      var collection=Valrotia.Historian.Historian.GetHistorianTypes(typeof(ProcessorAttribute),false);
      ProcessorList=new ObservableCollection<HistorianPluginType>(collection);
      WindowSettings=new ConfigurationSet();
      IsEnabled=true;
    }
    /// <summary>
    /// Chains to the default constructor first, so the collections exist before CopyFrom fills
    /// them.
    /// </summary>
    public NotificationConfig(NotificationConfig other):this()
    {
      CopyFrom(other);
    }
    public bool Equals(NotificationConfig other)
    {
      bool result=true;
      // Order matters: the same actions or notifiers in a different order make the configs
      // unequal.
      if(!ActionDefinitions.SequenceEqual(other.ActionDefinitions)) result=false;
      else if(!Notifiers.SequenceEqual(other.Notifiers)) result=false;
      else if(IsEnabled!=other.IsEnabled) result=false;
      return result;
    }
    public void CopyFrom(NotificationConfig other)
    {
      IsEnabled=other.IsEnabled;
      // Clears and refills the existing collections, so their observers get change notifications.
      ActionDefinitions.Clear();
      foreach(var defToCopy in other.ActionDefinitions)
        ActionDefinitions.Add(defToCopy.Copy());
      Notifiers.Clear();
      foreach(var defToCopy in other.Notifiers)
        Notifiers.Add(defToCopy.Copy() as Notifier);
    }
    public NotificationConfig Copy()
    {
      var result=new NotificationConfig();
      result.CopyFrom(this);
      return result;
    }

    #region INotifyPropertyChanged Handling...
    public virtual void OnPropertyChanged(string propertyName)
    {
      var eh=PropertyChanged;
      if(eh!=null)
        eh(this,new PropertyChangedEventArgs(propertyName));
    }
    #endregion

  }//end class NotificationConfig
}
