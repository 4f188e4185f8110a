/*
 * Runs the scripts of one MQTT advanced parser definition inside its own script context. The
 * initialization script runs once, or again when forced. Per-topic initialization and topic-name
 * modifier calls are passed to the command helper. The receive-processing script is compiled on
 * first use and recompiled when its text changes. ExecuteParserScript gives each incoming JSON
 * object to that script as the input, topic and app variables. Point registrations are
 * de-duplicated here before they reach the format manager, and ScriptFunction wraps a script
 * callable whose errors are logged through this runtime.
 */
using Valrotia;
using Valrotia.NancyApi.Model;
using Valrotia.DataHubAPI;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text;
using Newtonsoft.Json;
using Ookii.Dialogs.Wpf;

namespace Plugin_Mqtt
{
    public class MqttAdvancedParserRuntime: INotifyPropertyChanged, IDisposable
    {
        /// <summary>
        /// The handler is copied into a local before the null check, so a subscriber removed on
        /// another thread between the check and the call cannot cause a null dereference.
        /// </summary>
        public virtual void OnPropertyChanged(string propertyName)
        {
            PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
            if (propertyChanged != null)
            {
                propertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Only passed on to the command helper in the constructor.
        /// </summary>
        ThreadClass OwnerThread;

        ScriptEnvironment _ScriptEnv;
        public ScriptEnvironment ScriptEnv
        {
            get { return _ScriptEnv; }
            private set
            {
                // Notifications are raised only when the value actually changes; the other
                // properties follow the same rule.
                if (object.Equals(_ScriptEnv, value)) return;

                _ScriptEnv = value;
                OnPropertyChanged("ScriptEnv");
            }
        }

        ScriptContextEx _Context;
        public ScriptContextEx Context
        {
            get { return _Context; }
            private set
            {
                if (object.Equals(_Context, value)) return;

                _Context = value;
                OnPropertyChanged("Context");
            }
        }

        ScriptRuntimeData RuntimeData;
        MqttAdvancedParser _Parser;
        public MqttAdvancedParser Parser
        {
            get { return _Parser; }
            private set
            {
                if (object.Equals(_Parser, value)) return;

                _Parser = value;
                OnPropertyChanged("Parser");
            }
        }

        public MqttScriptCommandHelper Commands;

        DataModel<DataPoint> _Model;
        public DataModel<DataPoint> Model
        {
            get { return _Model; }
            set
            {
                if (object.Equals(_Model, value)) return;

                _Model = value;
                OnPropertyChanged("Model");
            }
        }

        private bool disposedValue = false;

        string _SampleReceiveOutput;
        public string SampleReceiveOutput
        {
            get { return _SampleReceiveOutput; }
            set
            {
                if (string.Equals(_SampleReceiveOutput, value, StringComparison.Ordinal)) return;

                _SampleReceiveOutput = value;
                OnPropertyChanged("SampleReceiveOutput");
            }
        }

        List<PointVQT> _Vqts;
        public List<PointVQT> Vqts
        {
            get { return _Vqts; }
            set
            {
                if (object.Equals(_Vqts, value)) return;

                _Vqts = value;
                OnPropertyChanged("Vqts");
            }
        }
        
        ScriptExpression _Script;
        public ScriptExpression Script
        {
            get { return _Script; }
            set
            {
                if (object.Equals(_Script, value)) return;

                _Script = value;
                OnPropertyChanged("Script");
            }
        }

        bool _IsInitialized;
        public bool IsInitialized
        {
            get { return _IsInitialized; }
            private set
            {
                if (_IsInitialized == value) return;

                _IsInitialized = value;
                OnPropertyChanged("IsInitialized");
            }
        }

        /// <summary>
        /// Keys join topic, path, point name and a fourth value with "::", so a repeated
        /// registration is not forwarded to the manager again.
        /// </summary>
        HashSet<String> RegisteredPoints = new HashSet<string>();

        public MqttAdvancedFormatManager Manager;
        /// <summary>
        /// RuntimeData and Manager are assigned before the command helper is built, because the
        /// helper receives RuntimeData and a reference to this runtime.
        /// </summary>
        public MqttAdvancedParserRuntime(ThreadClass ownerThread, MqttAdvancedFormatManager manager, MqttAdvancedParser parser, ScriptEnvironment scriptEnvironment, ScriptRuntimeData runtimeData)
        {
            OwnerThread = ownerThread;

            ScriptEnv = scriptEnvironment;
            Parser = parser;
            Context = scriptEnvironment.CreateContext();
            RuntimeData = runtimeData;
            Manager = manager;
            Vqts = new List<PointVQT>();
            Commands = new MqttScriptCommandHelper(OwnerThread, this, RuntimeData);
       }
        
        public void Log(string message)
        {
            Commands.Log(message); 
        }

        public void Debug(string message)
        {
            Commands.Debug(message);
        }

        public StringBuilder GetLedger()
        {
            return Commands.GetLedger();            
        }

        /// <summary>
        /// Returns null without running anything when already initialized and force is false.
        /// IsInitialized is cleared first, so a failed run leaves it false and the next call
        /// retries.
        /// </summary>
        public object RunInitializationScript(bool force, out string errorMessage)
        {
            object result = null;
            errorMessage = null;
            if (!IsInitialized || force)
            {
                IsInitialized = false;
                
                Exception exception;
                var list = new List<ScriptVariable>();
                list.Add(new ScriptVariable("app", Commands));
                Commands.ResetCallbacks();
                result = Commands.RunScript(Parser.InitializationScript, list, out exception);

                // IsInitialized becomes true only when the script raised no exception; otherwise
                // the exception's message is returned through errorMessage.
                if (exception == null)
                {
                    IsInitialized = true;
                }
                else
                {
                    errorMessage = exception.Message;
                }
            }

            return result;
        }
        
        public object RunTopicInitializationScript(TopicData topicData, string message, object jsonObject,out string errorMessage)
        {          
            errorMessage = null;            
            return Commands.RunTopicInitializationScript(topicData,message,jsonObject, out errorMessage);
        }

        /// <summary>
        /// The helper's out text is discarded and only its return value reaches the caller.
        /// </summary>
        public string RunTopicNameModifierFunction(TopicData topicData, object jsonObject)
        {            
            string output;
            return Commands.RunTopicNameModifierFunction(topicData, jsonObject, out output);
        }

        /// <summary>
        /// The cached script is reused when its text matches the parser's text after trimming. For
        /// example, "x " and " x" both trim to "x", so no recompile happens. The scriptEnv and
        /// context arguments are used only when a new script is created.
        /// Parser.ReceiveProcessingScript must be non-null, since Trim is called on it.
        /// </summary>
        public ScriptExpression GetScript(ScriptEnvironment scriptEnv, ScriptContextEx context)
        {
            if (Script == null || Script.ScriptText.Trim() != Parser.ReceiveProcessingScript.Trim())
            {
                if (Script != null)
                {
                    // The old compiled script is disposed before it is replaced, so it is not left
                    // holding resources.
                    Script.Dispose();
                }

                Script = scriptEnv.CreateScript(context, null, Parser.ReceiveProcessingScript.Trim(), false);
            }

            return Script;            
        }

        /// <summary>
        /// Returns null when jsonObject is null, no script is available, or the helper excludes the
        /// topic; otherwise returns the script's result.
        /// </summary>
        public object ExecuteParserScript(TopicData topicData, object jsonObject, bool testing)
        {
            object result = null;
            if (jsonObject != null)
            {
                var script = GetScript(ScriptEnv, Context);
                if (script != null)
                {
                    if (!Commands.ExcludesPath(topicData.Topic))
                    {
                        var list = new List<ScriptVariable>();

                        // The wrapper carries both the JSON object and the TopicData, so the
                        // script can reach the topic details through input.
                        JsonParserData jsonParserData = new JsonParserData(jsonObject);
                        jsonParserData.Data = topicData;
                        list.Add(new ScriptVariable("input", jsonParserData));
                        list.Add(new ScriptVariable("topic", topicData.Topic));
                        list.Add(new ScriptVariable("app", Commands));

                        // The helper is given the current message before execution, so helper
                        // calls made by the script during Execute see this message.
                        Commands.SetJsonData(jsonParserData);
                        result = script.Execute(list);

                        // A null result paired with a compile exception is turned into the compile
                        // error text, so the caller gets a message instead of a bare null.
                        if (result == null && script.CompileException != null)
                        {
                            result = script.CompileException.Message;
                        }
                    }
                }
            }

            return result;
        }

        public void RegisterPoint(string topic, string path, string pointName, string aspPublishName)
        {
                // For example, topic "a/b", path "$.t", point "T1" and publish name "P" give the
                // key "a/b::$.t::T1::P".
                string lookup = topic + "::" + path + "::" + pointName + "::" + aspPublishName;
                if (!RegisteredPoints.Contains(lookup))
                {
                    RegisteredPoints.Add(lookup);
                    Manager.RegisterPoint(topic, path, pointName, aspPublishName); 
                }
        }

        public void RegisterPoint(string topic,string path, string pointName, object handler) 
        {
                // The handler enters the key through string.Format, which uses its ToString text
                // or an empty string for null. Two handlers with the same text therefore count as
                // one registration.
                string lookup = string.Format("{0}::{1}::{2}::{3}", topic, path, pointName,handler);
                if (!RegisteredPoints.Contains(lookup))
                {
                    RegisteredPoints.Add(lookup); 
                    Manager.RegisterPoint(topic, path, pointName, handler);
                }
        }

        public void AddPointData(TopicData topicData, string path, string pointName, string publishName, bool isExplicit)
        {
            // Forwarded on every call with no de-duplication, unlike RegisterPoint.
            Manager.AddPointData(topicData, path, pointName, publishName, isExplicit);
        }

        protected virtual void Dispose(bool disposing)
        {
            // disposedValue makes a second call do nothing, so Script and Model are released at
            // most once.
            if (!disposedValue)
            {
                if (disposing)
                {
                    if (Script != null)
                    {
                        Script.Dispose();
                    }

                    // Clearing Script raises a property change, and a later GetScript would
                    // compile a fresh script.
                    Script = null;
                }
                
                disposedValue = true;

                // Model is disposed whether or not disposing is true, while Script is released
                // only on the disposing path.
                Model?.Dispose();
            }
        }

        public void Dispose()
        {
            // Do not change this code. Put cleanup code in Dispose(bool disposing) above.
            Dispose(true);
            GC.SuppressFinalize(this);
        }

    }

    /// <summary>
    /// Holds a script callable and invokes it through the owning runtime's context, recording any
    /// failure in ErrorMessage and the runtime log.
    /// </summary>
    class ScriptFunction
    {
        private MqttAdvancedParserRuntime ParserRuntime;
        public object Function { get; set; }
        public string ErrorMessage { get; private set; }
        /// <summary>
        /// Read through the runtime on each access, so invocation uses whichever context the
        /// runtime currently holds.
        /// </summary>
        private ScriptContextEx Context
        {
            get { return ParserRuntime.Context; }
        }

        public ScriptFunction(MqttAdvancedParserRuntime parserRuntime)
        {
            this.ParserRuntime = parserRuntime;
        }

        /// <summary>
        /// Returns null when no function is set, and in that case ErrorMessage keeps its previous
        /// value. When a call is made, ErrorMessage is cleared first. An exception is caught,
        /// stored, logged with a trailing newline, and null is returned.
        /// </summary>
        public object RunFunction(params Object[] args)
        {            
            object result = null;
            if (Function != null)
            {
                ErrorMessage = null;
                try
                {
                    result = Context.Invoke(Function, args);
                }
                catch (Exception ex)
                {
                    ErrorMessage = ex.Message;
                    ParserRuntime?.Log("Script error: " + ErrorMessage + "\n");
                }                
            }

            return result;
        }

        public bool HasFunction
        {
            get { return Function != null; }
        }
    }
}
