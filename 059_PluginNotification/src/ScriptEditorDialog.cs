/*
 * Partly modal dialog for editing and test-running a script. The data context can supply the
 * documentation host; when it is an ActionDefinition, the host is instead the processor from a new
 * ActionBinding, and the action's example bindings are first synced to its point definitions. OK
 * stores the trimmed editor text in ScriptText and sets DialogResult to true. Execute, or the
 * ScriptRun command, starts a DummyThreadClass with that text, the example bindings, the current
 * config and a fresh ActionBinding. It shows the thread's ExecutionResult when the thread
 * terminates.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows;
using System.Windows.Input;
using System.Collections.Generic;
using Valrotia;
using Valrotia.Wpf;

namespace Plugin_Notification
{
  public partial class ScriptEditorDialog:PartlyModalDialog,INotifyPropertyChanged
  {
    private ScriptEditor Editor;
    private PluginClass OwnerThread;
    #region Properties...
    #region Symbols...
    private SortedSet<string> symbols;
    public SortedSet<string> Symbols
    {
      get { return symbols; }
      private set { if(Object.Equals(symbols,value)) return; symbols=value; OnPropertyChanged("Symbols"); }
    }
    #endregion
    #region LineNumber...
    private int lineNumber;
    public int LineNumber
    {
      get { return lineNumber; }
      set { if(lineNumber==value) return; lineNumber=value; OnPropertyChanged("LineNumber"); }
    }
    #endregion
    #region Status...
    private string status;
    public string Status
    {
      get { return status; }
      set { if(String.Equals(status,value,StringComparison.Ordinal)) return; status=value; OnPropertyChanged("Status"); }
    }
    #endregion
    #region ExecutionResult...
    private string executionResult;
    public string ExecutionResult
    {
      get { return executionResult; }
      set { if(String.Equals(executionResult,value,StringComparison.Ordinal)) return; executionResult=value; OnPropertyChanged("ExecutionResult"); }
    }
    #endregion
    #region ExampleBindings...
    /// <summary>
    /// Null when the data context is not an ActionDefinition.
    /// </summary>
    public ObservableCollection<PointBinding> ExampleBindings
    {
      get { return ThisAction?.ExamplePointBindings; }
    }
    #endregion
    #region DocItem...
    private ScriptDocItem docItems;
    public ScriptDocItem DocItems
    {
      get { return docItems; }
      set { if(Object.Equals(docItems,value)) return; docItems=value; OnPropertyChanged("DocItems"); }
    }
    #endregion
    #region ScriptDocHost...
    private IScriptDocHost docHost;
    public IScriptDocHost ScriptDocHost
    {
      get { return docHost; }
      set { if(Object.Equals(docHost,value)) return; docHost=value; OnPropertyChanged("ScriptDocHost"); }
    }
    #endregion
    #region ScriptText...
    public event PropertyChangedEventHandler PropertyChanged;
    private string scriptText;
    public string ScriptText
    {
      get { return scriptText; }
      set { if(String.Equals(scriptText,value,StringComparison.Ordinal)) return; scriptText=value; OnPropertyChanged("ScriptText"); }
    }
    #endregion
    #region TitleString...
    private string title;
    public string TitleString
    {
      get { return title; }
      set { if(String.Equals(title,value,StringComparison.Ordinal)) return; title=value; OnPropertyChanged("TitleString"); }
    }
    #endregion
    ActionDefinition ThisAction;
    #endregion
    public ScriptEditorDialog(PluginClass ownerThread,object dataContext)
    {
      // Created before FillDocItems, which adds entries under this root.
      DocItems=new ScriptDocItem("Examples",null,null,null);

      OwnerThread=ownerThread;
      ScriptDocHost=dataContext as IScriptDocHost;
      var action=(dataContext as ActionDefinition);
      // Window layout is kept in the current config's WindowSettings under the key
      // "ScriptEditorDialog".
      SetWindowConfiguration(NotificationMain.Current.Config.WindowSettings,"ScriptEditorDialog");
      if(action!=null)
      {
        var action1=new ActionBinding(action);
        // Replaces any host taken from the data context with the action's processor.
        ScriptDocHost=action1.GetProcessor(null);
      }
      action?.SyncExampleBindings();
      ThisAction=action;
      FillDocItems(DocItems);
      InitializeComponent();
      // Must follow InitializeComponent, which assigns the named editor control.
      Editor=SScriptEditor;

      // Text translation is deferred until the window has loaded.
      Loaded+=ScriptEditorDialog_Loaded;
    }
    private void ScriptEditorDialog_Loaded(object sender, RoutedEventArgs e)
    {
      OwnerThread.TranslateXamlText(this);
    }
    /// <summary>
    /// Needs Editor, so it can only be called after the constructor has finished.
    /// </summary>
    public void SetScript(string name, string scriptText)
    {
      ScriptText=scriptText;
      Editor.ScriptText=ScriptText;
      SetTitle(name);
    }
    public void SetTitle(string title)
    {
      TitleString=title;
    }

    void BOk_Click(object sender, RoutedEventArgs e)
    {
      ScriptText=Editor.ScriptText.Trim();
      DialogResult=true;
    }
    void BCancel_Click(object sender, RoutedEventArgs e)
    {
      DialogResult=false;
    }
    void BExecute_Click(object sender, RoutedEventArgs e)
    {
      // Placeholder shown until the test thread reports its result.
      ExecutionResult="evaluating ...";
      ScriptText=Editor.ScriptText.Trim();

      var actionBinding=new ActionBinding(ThisAction);
      // The array order matches the indexes DummyThreadClass reads. The final true makes its Run
      // call RunScript, and an empty collection is used when there is no action.
      var dummyThread=NotificationMain.Current.InstantiateThread(typeof(DummyThreadClass),new object[]{ScriptText,ThisAction?.ExamplePointBindings
        ??new ObservableCollection<PointBinding>(),NotificationMain.Current.Config,actionBinding,true}) as DummyThreadClass;
      dummyThread.IsTerminating+=Thread_IsTerminating;
    }

    private void Thread_IsTerminating(ThreadClass sender)
    {
      ExecutionResult=(sender as DummyThreadClass).ExecutionResult;
    }

    void FillDocItems(ScriptDocItem root)
    {
      if(ScriptDocHost!=null)
        ScriptDocHost.AddDocItems(ThisAction,DocItems);
    }

    void ScriptEvaluateSelection_Executed(object sender,ExecutedRoutedEventArgs e)
    {
    }
    void ScriptCheckSyntax_Executed(object sender,ExecutedRoutedEventArgs e)
    {
    }
    void ScriptOpenLog_Executed(object sender, ExecutedRoutedEventArgs e)
    {
    }
    /// <summary>
    /// Shares the Execute button's path, so both give the same result.
    /// </summary>
    void ScriptRun_Executed(object sender,ExecutedRoutedEventArgs e)
    {
      BExecute_Click(null,null);
    }

    #region INotifyPropertyChanged Handling...
    public virtual void OnPropertyChanged(string propertyName)
    {
      var eh=PropertyChanged;
      if(eh!=null)
        eh(this,new PropertyChangedEventArgs(propertyName));
    }
    #endregion

  }//end class ScriptEditorDialog
}
