/*
 * Runs a script once outside the live notification flow; ScriptEditorDialog uses it to test a
 * script. Its Argument is an object array: script text, point bindings, config, action binding,
 * and a flag that says whether to run. Run initializes the thread, runs the script if the flag is
 * set, then releases DummySemaphore. RunScript stores either the result text or a chain of error
 * messages in ExecutionResult and then terminates the thread. Point lookups are overridden so that
 * new points get fixed test values and existing points are read directly.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading;
using Valrotia;

namespace Plugin_Notification
{
  public class DummyThreadClass:NotificationThread
  {
    public string ExecutionResult { get; set; }

    /// <summary>
    /// Starts with no count and a maximum of one. Run releases it once, after the optional script
    /// run.
    /// </summary>
    public Semaphore DummySemaphore=new Semaphore(0,1);

    AEEventStatus FakeEvent()
    {
      var ev=new AEEventStatus();
      InitializeFakeEvent(ev);
      return ev;
    }

    AEConditionStatus FakeCondition()
    {
      var ev=new AEConditionStatus();
      InitializeFakeEvent(ev);
      return ev;
    }

    /// <summary>
    /// AEConditionStatus is passed here too, so the same test values fill both the "event" and the
    /// "cond" script variables.
    /// </summary>
    void InitializeFakeEvent(AEEventStatus ev)
    {
      ev.Source=new SourceDefinition() {
        SourceName="Test",
        AreaPaths=new List<List<string>>() { new List<string>() { "TestRoot","TestBranch" } },
        LeafName="TestLeaf"
      };
      ev.Message="Test Event";
      ev.Severity=123;
      ev.Name="TestEvent";
      ev.EventTime=DateTime.UtcNow;
      ev.DomainName="OPCAE";
      ev.CategoryId=1;
      ev.Category="Category";
      ev.Attributes=new List<AEAttribute>();
    }

    public void RunScript()
    {
      try
      {
        var code=(Argument as object[])[0] as string;
        var bindings=(Argument as object[])[1] as ObservableCollection<PointBinding>;
        var config=(Argument as object[])[2] as NotificationConfig;
        var actionBinding=(Argument as object[])[3] as ActionBinding;

        Config=config;
        actionBinding.GetProcessor(this);

        var scriptEnv=new ScriptEnvironment(this);
        scriptEnv.InitializeEngine();
        var scriptExp=new ScriptExpression(scriptEnv);
        scriptExp.ScriptText=code;
        var methods=new ApplicationMethods(this,scriptEnv,actionBinding);
        var variables=new List<ScriptVariable>();

        variables.Add(new ScriptVariable("app",methods));
        variables.Add(new ScriptVariable("action",actionBinding));
        variables.Add(new ScriptVariable("cond",FakeCondition()));
        variables.Add(new ScriptVariable("event",FakeEvent()));

        // A DataPoint value is re-read by its FullName and can come back null if that read finds
        // nothing.
        foreach(var binding in bindings)
        {
          var val=binding.GetValue(this);
          if(val is DataPoint)
            val=RefreshPointValue(val as DataPoint);
          variables.Add(new ScriptVariable(binding.VariableName,val));
        }

        foreach(var notifier in config.Notifiers)
        {
          variables.Add(new ScriptVariable(notifier.Name,notifier));
        }

        var result=scriptExp.Execute(variables);
        // A null result is shown as the text "NULL".
        var str=result==null ? "NULL" : result.ToString();
        // A compile error takes the place of the result. Messages are joined outward to inward,
        // for example "Outer: Inner".
        if(scriptExp.CompileException!=null)
        {
          ExecutionResult=scriptExp.CompileException.Message;
          for(var ex=scriptExp.CompileException.InnerException;ex!=null;ex=ex.InnerException)
            ExecutionResult=ExecutionResult+": "+ex.Message;
        }
        else ExecutionResult=str;
      }
      catch(Exception ex)
      {
        ExecutionResult=ex.Message;
        for(var ex1=ex.InnerException;ex1!=null;ex1=ex1.InnerException)
          ExecutionResult=ExecutionResult+": "+ex1.Message;
      }
      // Runs on both paths, after ExecutionResult is set, so handlers of the thread's termination
      // can read the final value.
      SelfTerminate();

    }

    public override void OnTerminate()
    {
      DummySemaphore.Dispose();
      base.OnTerminate();
    }
    public override void Run()
    {
      Initialize();
      // Index 4 must be a boxed bool. When it is false, only Initialize runs and ExecutionResult
      // stays unset.
      if((bool)(Argument as object[])[4])
        RunScript();
      DummySemaphore.Release();
    }
    /// <summary>
    /// Returns null for a null or empty name, or when ReadPoints returns null.
    /// </summary>
    public override DataPoint LookupExistingPoint(string name)
    {
      DataPoint[] points=null;
      if(!string.IsNullOrEmpty(name))
        points=ReadPoints(new string[]{ name },false);
      if(points!=null) return points[0];
      return null;
    }
    /// <summary>
    /// Never looks up an existing point and ignores referencePoints. Each call returns a new point
    /// with value 123, quality 192 and the current UTC time.
    /// </summary>
    public override DataPoint LookupOrCreatePoint(string name,Dictionary<string,DataPoint> referencePoints = null)
    {
      var point=new DataPoint(name);
      point.Value=123;
      point.Quality=(PointQuality)192;
      point.Date=DateTime.UtcNow;
      return point;
    }

    DataPoint RefreshPointValue(DataPoint point)
    {
      return LookupExistingPoint(point.FullName);
    }

  }//end class DummyThreadClass
}
