// C# SSharp Scripting API

using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows;

using Valrotia;
using Scripting.SSharp;
using Scripting.SSharp.Runtime;

namespace Valrotia
{
	/// <summary>
	/// Wraps one S# script: it holds the text, compiles it lazily against a shared context, runs it
	/// in a temporary scope with __env bound to the environment, and publishes the result through
	/// events.
	/// </summary>
	public class ScriptExpression: IDisposable
	{
		/// <summary>
		/// Static counts of constructions and disposals across all instances, incremented without
		/// locking.
		/// </summary>
		static int m_Constructed = 0;
		static int m_Disposed = 0;

		public ScriptExpression(): this(null) {}
		public ScriptExpression(ScriptEnvironment env) : this(env, null) { }
		public ScriptExpression(ScriptEnvironment env, Scripting.SSharp.Runtime.ScriptContext context)
		{
			MyEnvironment = env;
			m_Constructed++;

			// A null context falls back to the environment's shared scriptContext.
			if (context == null && env != null)
				context = env.scriptContext;

			TriggerPoints = new List<DataPoint>();
			Context = context;
			IsDisabled = false;
		}

		/// <summary>
		/// Fills in only a missing environment or context and never replaces one already set.
		/// </summary>
		public void SetEnvironment(ScriptEnvironment env)
		{
			if (MyEnvironment == null)
				MyEnvironment = env;

			if (Context == null && MyEnvironment != null)
				Context = MyEnvironment.scriptContext;
		}

		/// <summary>
		/// Points whose OnChanged event re-runs this script.
		/// </summary>
		private List<DataPoint> TriggerPoints { get; set; }
		private Scripting.SSharp.Runtime.ScriptContext Context { get; set; }
		private Script CompiledScript { get; set; }

		public delegate void ResultChangedEventHandler(object sender, ResultChangedEventArgs e);
		public event ResultChangedEventHandler ResultChanged;

		public object ThisBox { get; set; }
		public string ClientData { get; set; }

		private bool IsDisabled { get; set; }
		private ScriptEnvironment MyEnvironment { get; set; }
		public bool IsAutoExecute { get; set; }
		public bool SuppressCompileErrors { get; set; }
		public bool SuppressRuntimeErrors { get; set; }
		public System.Exception CompileException { get; private set; }

		/// <summary>
		/// Forwards to the environment, so every caller needs a non-null environment.
		/// </summary>
		private void Debug(ScriptMessageType type, string message)
		{
			MyEnvironment.Debug(this, type, message);
		}

		/// <summary>
		/// Any change on an associated point re-runs the script with no variables, recompiling only
		/// when the text has changed.
		/// </summary>
		private void TriggerDelegateCallback(DataPointBase point, PointVQT previous, ChangeFlags flags)
		{
			StartExecuting(null);
		}

		private void AssociatePoint(DataPoint point)
		{
			// The Contains check keeps a point from being subscribed twice, which would run the
			// script twice per change.
			if (!TriggerPoints.Contains(point))
			{
				point.OnChanged += TriggerDelegateCallback;
				TriggerPoints.Add(point);
			}
		}

		private void DissociatePoint(DataPoint point)
		{
			point.OnChanged -= TriggerDelegateCallback;
			TriggerPoints.Remove(point);
		}


		private void AssociateScript(string scripttext)
		{
			// Called by the ScriptText setter after the raw value is stored, so this comparison
			// differs only when trimming or null-to-empty changes the text; " x; " is then stored
			// as "x;" and the compiled script is dropped.
			scripttext = scripttext == null ? string.Empty : scripttext.Trim();
			if (scripttext != ScriptText)
			{
				_ScriptText = scripttext;
				CompiledScript = null;
			}

			// With IsAutoExecute set, assigning non-empty text runs the script at once.
			if (!string.IsNullOrEmpty(ScriptText) && IsAutoExecute)
				StartExecuting(null);
		}


		/// <summary>
		/// Returns the current CompileException, which is null on success. A cached compiled script
		/// is reused without recompiling, so the return value is whatever the last compile or run
		/// stored.
		/// </summary>
		public Exception Compile()
		{
			if (string.IsNullOrWhiteSpace(ScriptText))
			{
				CompiledScript = null;
				CompileException = new System.IO.InvalidDataException("Script text is null or empty");
			}
			else
				if (CompiledScript == null)
			{
				try
				{
					var processedScriptText = ScriptText;
					// A missing terminator is added, so "a + 1" compiles as "a + 1;", while text
					// ending in "}" is left as it is.
					if (!processedScriptText.EndsWith(";") && !processedScriptText.EndsWith("}"))
						processedScriptText = processedScriptText + ";";
						

					CompileException = null;
					CompiledScript = Script.Compile(processedScriptText);
					// The compiled script must run against the shared context that holds its
					// variables and scopes.
					CompiledScript.Context = Context;
				}
				catch (Exception e)
				{
					if (SuppressCompileErrors == false)
						Debug(ScriptMessageType.CompileError, e.Message);

					if (CompiledScript != null)
						CompiledScript.Dispose();

					CompiledScript = null;
					CompileException = e;
				}
			}

			return CompileException;
		}
		private void DissociatePointTriggers()
		{
			//Rough approach to ensure we don't get into the list exception that fails when we remove a trigger point
			List<DataPoint> tpCopy = new List<DataPoint>(TriggerPoints);
			foreach (var item in tpCopy)
			{
				DissociatePoint(item);
			}
		}


		private void BoundProperty_Changed(object sender, EventArgs e)
		{
			StartExecuting(null);
		}

		private void DissociateScript()
		{
			DissociatePointTriggers();

			if (CompiledScript != null)
			{

				// Script does not stop the CodeBuilder instance; Dispose does. Break the secondary reference here to
				// allow the trigger to effectively be deleted. It will be recompiled (in effect constructed) when
				// associated as part of a new expression value.

				CompiledScript.Context = null;
				// Disposal here, after the context is detached, is what stops the compiled script;
				// see the note above.
				CompiledScript.Dispose();
				CompiledScript = null;
			}
		}

		private object Evaluate(string statement, IEnumerable<ScriptVariable> vars)
		{
			object result = null;
			// Runs only when enabled, with non-empty text and a compiled script; otherwise it
			// returns null.
			if (IsDisabled == false && string.IsNullOrEmpty(statement) == false && CompiledScript != null)
			{
				IScriptScope oldScope = null;
				IScriptScope newScope = null;
				try
				{
					Debug(ScriptMessageType.Starting, ("Starting"));

					CompileException = null;

					// With ThisBox set, an instance scope over that object is pushed first, so its
					// members resolve in the script.
					if (ThisBox != null)
						oldScope = Context.CreateScope(Scripting.SSharp.Runtime.RuntimeHost.ScopeFactory.Create(ScopeTypes.Instance, Context.Scope, new[] { ThisBox }));

					 newScope = Context.CreateScope(Scripting.SSharp.Runtime.RuntimeHost.ScopeFactory.Create(ScopeTypes.Local, Context.Scope));
					// Caller variables and __env go into the new local scope and vanish when it is
					// removed below.
					SetLocalVariables(vars);
					SetLocalVariables(new[] { new ScriptVariable("__env", MyEnvironment) }); //Sets a local script variable to access class properties - e.g. __env.OwnerThread.WritePoint("/Test", 123);

                    CompiledScript.Context = Context;

					// Cleared so a script that sets no result does not return the previous run's
					// value.
					Context.Result = null;
					result = CompiledScript.Execute();
				}
				catch (Exception e)
				{
					// Any errors returned by our helper functions will be wrapped inside a normal exception, so we need
					// to unwrap it.

					var message = e.Message;
					// User exceptions from helper functions, direct or wrapped one level deep,
					// keep their own message; other errors get an "Identifier not found" prefix
					// when it applies and the inner message appended.
					if (e is ScriptHelperUserException)
						CompileException = e;
					else
						if (e.InnerException is ScriptHelperUserException)
					{
						message = e.InnerException.Message;
						CompileException = e.InnerException;
					}
					else
					{
						if (e is ScriptIdNotFoundException)
							message = "Identifier not found: " + e.Message;

						if (e.InnerException != null)
							message = message + ": " + e.InnerException.Message;
						CompileException = e;
					}

					if (SuppressRuntimeErrors == false)
						Debug(ScriptMessageType.RunTimeError, message);
					// The error text is returned as the result, so only CompileException tells an
					// error apart from a text result.
					result = message;
				}
				finally
				{
		
					// We need to remove the scope before the compiledscript is disposed otherwise the executedata
					// will end up being null where the script references the point object in debugger attachments.

					if (newScope != null)
						Context.RemoveLocalScope();
					// Scopes are popped one per push, local first and then instance.
					if (oldScope != null)
						Context.RemoveLocalScope();

					Debug(ScriptMessageType.Completed, ("Completed" + (CompileException == null ? ("") : (" with error"))));
				}
			}
			return result;
		}

		/// <summary>
		/// Raises Executing, runs the script, stores the value in Result, which raises
		/// ResultChanged, and raises Executed; all of this happens only while enabled.
		/// </summary>
		private object Evaluate(IEnumerable<ScriptVariable> vars)
		{
			object e = null;
			if (IsDisabled == false)
			{
				if (Executing != null)
					Executing(this, EventArgs.Empty);

				e = Evaluate(ScriptText, vars);
				Result = e;
				if (Executed != null)
					Executed(this, EventArgs.Empty);
			}
			return e;
		}

		public void SetLocalVariables(IEnumerable<ScriptVariable> vars)
		{
			if (vars != null)
				foreach (var v in vars)
				{
					// A local scope gets new variables; any other scope type gets the values set
					// as items.
					if (Context.Scope is LocalScope)
						(Context.Scope as LocalScope).CreateVariable(v.Name, v.Value);
					else
						Context.Scope.SetItem(v.Name, v.Value);
				}
		}

		/// <summary>
		/// Compile runs first so that text changed since the last run is rebuilt before it is
		/// evaluated.
		/// </summary>
		internal object StartExecuting(IEnumerable<ScriptVariable> vars)
		{
			IsExecuting = true;
			Compile();
			object result = Evaluate(vars);
			IsExecuting = false;
			return result;
		}

		public object Execute(IEnumerable<ScriptVariable> vars)
		{
			return StartExecuting(vars);
		}

		public bool IsExecuting { get; set; }

		private object _Result = null;
		public object Result
		{
			get { return _Result; }
			set
			{
				// ResultChanged fires on every assignment, even when the value is the same or
				// null.
				_Result = value;
				if (ResultChanged != null)
					ResultChanged(this, new ResultChangedEventArgs(_Result));
			}
		}

		private object Owner { get; set; }

		private string _ScriptText;
		public string ScriptText
		{
			get { return _ScriptText; }
			set
			{
				// Replacing non-empty text first unhooks point triggers and disposes the compiled
				// script; AssociateScript then stores the trimmed text and may auto-execute it.
				if (_ScriptText != null && _ScriptText.Length > 0)
					DissociateScript();

				_ScriptText = value;
				AssociateScript(_ScriptText);
			}
		}

		public string Label { get; set; }

		public string EventName { get; set; }
		
		public event EventHandler Executing = null;
		public event EventHandler Executed = null;

		
		public void Dispose()
		{
			m_Disposed++;
			// Unhooks every trigger point and disposes the compiled script.
			DissociateScript();
			RemoveAllEventHandlers(Executed);
			RemoveAllEventHandlers(Executing);
			RemoveAllEventHandlers(ResultChanged);
		}

		private void RemoveAllEventHandlers(Delegate e)
		{
			if (e != null)
			{
				foreach (Delegate d in e.GetInvocationList())
					Executed -= d as EventHandler;
			}
		}

		/// <summary>
		/// Treats two regex matches as equal when their matched text is the same.
		/// </summary>
		private class MatchComparer : IEqualityComparer<Match>
		{
			public bool Equals(Match x, Match y)
			{
				return x.Value.CompareTo(y.Value) == 0;
			}

			public int GetHashCode(Match x)
			{
				return x.GetHashCode();
			}
		}
	}
}
