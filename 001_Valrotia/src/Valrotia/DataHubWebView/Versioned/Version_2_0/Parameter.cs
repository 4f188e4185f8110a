using System;
using System.Windows;
using System.Windows.Controls;
using Valrotia.DataHubWebView.Controls;


namespace Valrotia.DataHubWebView.Versioned.Version_2_0
{
    //==================================================================================
    /// <summary>
    /// A parameter used to define attached properties for <see cref="DataHubWebView"/> Commands.
    /// </summary>

    public class Parameter : DependencyObject, IVersionedClassConverter
    {
        #region Members

        #region ParameterName (property)

        string _ParameterName;

        public string ParameterName 
		{
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]get { return _ParameterName; }
			
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]set
			{
				_ParameterName = value;
			}
		}
		#endregion
		#region Value (property)

		/// <summary>
		/// Held as object so it may carry any value type; ConvertToCurrent passes the reference
		/// through unchanged.
		/// </summary>
		object _Value;

        public object Value 
		{
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]get { return _Value; }
			
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]set
			{
				_Value = value;
			}
		}
		#endregion
		#region BindingType (property)
		/// <summary>
		/// Enum field; an unset value is the enum's zero member.
		/// </summary>
		ParameterBindingType _BindingType;

        public ParameterBindingType BindingType 
		{
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]get { return _BindingType; }
            
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]set
			{
				_BindingType = value;
			}
		}
		#endregion
		#region SimpleBindingExpression (property)

		string _SimpleBindingExpression;

        public string SimpleBindingExpression 
		{
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]get { return _SimpleBindingExpression; }
            
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]set
			{
				_SimpleBindingExpression = value;
			}
		}
		#endregion
		#region PointBindingExpression (property)

		string _PointBindingExpression;

        public string PointBindingExpression 
		{
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]get { return _PointBindingExpression; }
            
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]set
			{
				_PointBindingExpression = value;
			}
		}
		#endregion
		#region ScriptBindingExpression (property)

		//====================================================================================
		/// <summary>
		/// A script binding expressions specified to be executed with <see cref="PersistenceCommand"/> 
        /// and items.
		/// </summary>

		string _ScriptBindingExpression;

        public string ScriptBindingExpression 
		{
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]get { return _ScriptBindingExpression; }
            
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]set
			{
				_ScriptBindingExpression = value;
			}
		}
		#endregion
		#region DataPointAttribute (property)

		Valrotia.DataHubWebView.Controls.DataHubPointAttributes _DataPointAttribute;

        public Valrotia.DataHubWebView.Controls.DataHubPointAttributes DataPointAttribute 
		{
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]get { return _DataPointAttribute; }
			
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]set
			{
				_DataPointAttribute = value;
			}
		}
		#endregion
		#region ValueIsNumeric (property)

		bool _ValueIsNumeric;

        public bool ValueIsNumeric 
		{
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]get { return _ValueIsNumeric; }
			
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]set
			{
				_ValueIsNumeric = value;
			}
		}
		#endregion
		#region ValueSupportsVQT (property)

		bool _ValueSupportsVQT;

        public bool ValueSupportsVQT 
		{
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]get { return _ValueSupportsVQT; }
			
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]set
			{
				_ValueSupportsVQT = value;
			}
		}
		#endregion
		#region ValueSupportsTableData (property)

		//====================================================================================
		/// <summary>
		/// Determines if the value supports <see cref="DataHubTableData"/> values.
		/// </summary>

		bool _ValueSupportsTableData;

        public bool ValueSupportsTableData 
		{
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]get { return _ValueSupportsTableData; }
			
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]set
			{
				_ValueSupportsTableData = value;
			}
		}
		#endregion
		#region ValueSupportsVectorData (property)

		//====================================================================================
		/// <summary>
		/// Determines if the value supports <see cref="DataHubVectorData"/> values.
		/// </summary>

		bool _ValueSupportsVectorData;

        public bool ValueSupportsVectorData 
		{
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]get { return _ValueSupportsVectorData; }
			
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]set
			{
				_ValueSupportsVectorData = value;
			}
		}
		#endregion
		#region WriteWhenBindingTypeIsNone (property)

		//====================================================================================
		/// <summary>
		/// Determines if the value should be written to the <see cref="DataHubWebView"/>'s attached properties
		/// even if it's <see cref="BindingType"/> property is <see cref="ParameterBindingType.None"/>.
		/// </summary>

		bool _WriteWhenBindingTypeIsNone;

        public bool WriteWhenBindingTypeIsNone 
		{
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]get { return _WriteWhenBindingTypeIsNone; }
            
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]set
			{
				_WriteWhenBindingTypeIsNone = value;
			}
		}
		#endregion
		#region Default (property)

		//====================================================================================
		/// <summary>
		/// The default value for the attached property, if the value of the attached property
		/// cannot be read.
		/// </summary>

		string _Default;

        public string Default 
		{
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]get { return _Default; }
			
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]set
			{
				_Default = value;
			}
		}
		#endregion
		#region InitializeFromTargetPath (property)

		//====================================================================================
		/// <summary>
		/// If true, the value of the attached properties at <see cref="TargetPath"/> are written
		/// back into the <see cref="DataHubWebView"/> using the <see cref="BindingType"/> specified,
		/// when WriteValues is called.
		/// </summary>

		bool?	_InitializeFromTargetPath;

        /// <summary>
        /// Nullable so a saved definition can leave it unspecified; ConvertToCurrent only copies it
        /// when set.
        /// </summary>
        public bool? InitializeFromTargetPath 
		{
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]get { return _InitializeFromTargetPath; }
			
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]set
			{
				_InitializeFromTargetPath = value;
			}
		}
		#endregion
		#region InitializeOnSecondPass (property)

		bool	_InitializeOnSecondPass;

        public bool InitializeOnSecondPass 
		{
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]get { return _InitializeOnSecondPass; }
			
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]set
			{
				_InitializeOnSecondPass = value;
			}
		}
		#endregion
		#region IsReadOnly (property)

		//====================================================================================
		/// <summary>
		/// If true, the user cannot change this value.
		/// </summary>

		bool? _IsReadOnly;

        /// <summary>
        /// Null means not specified; see ConvertToCurrent.
        /// </summary>
        public bool? IsReadOnly 
		{
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]get { return _IsReadOnly; }
			
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]set
			{
				_IsReadOnly = value;
			}
		}
		#endregion
		#region InitializeEditorToReadOnly (property)

		//====================================================================================
		/// <summary>
		/// If true, when the parameter is initialized, the corresponding editor for this parameter will be
		/// set to read-only; however, the parameter itself will remain editable unless <see cref="IsReadOnly"/>
		/// is also specified.
		/// </summary>

		bool _InitializeEditorToReadOnly;

        public bool InitializeEditorToReadOnly 
		{
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]get { return _InitializeEditorToReadOnly; }
			
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]set
			{
				_InitializeEditorToReadOnly = value;
			}
		}
		#endregion
		#region ResetToDefaultWhenEditorInitialized (property)

		//====================================================================================
		/// <summary>
		/// If true, and if <see cref="Default"/> has been specified with a value, when the parameter is initialized, 
		/// the corresponding editor for this parameter will be reset to the <see cref="Default"/> value.
		/// </summary>

		bool _ResetToDefaultWhenEditorInitializes;

        /// <summary>
        /// Backed by _ResetToDefaultWhenEditorInitializes; the property and field names differ by
        /// one word.
        /// </summary>
        public bool ResetToDefaultWhenEditorInitialized 
		{
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]get { return _ResetToDefaultWhenEditorInitializes; }
			
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]set
			{
				_ResetToDefaultWhenEditorInitializes = value;
			}
		}
		#endregion
		#region AlwaysWrite (property)

		//====================================================================================
		/// <summary>
		/// If true, and if the parameter is not read-only, the parameter value will always be committed when values are written.
		/// This allows you to force values to be written, even if the user has not explictly changed the value.
		/// </summary>

		bool _AlwaysWrite;

        public bool AlwaysWrite 
		{
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]get { return _AlwaysWrite; }
			
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]set
			{
				_AlwaysWrite = value;
            }
		}
		#endregion
		#region NeverWrite (property)

		//====================================================================================
		/// <summary>
		/// If true, and if the parameter is not read-only, and if some external event triggers
		/// value <see cref="DataHubWebView.WriteValues"/>, the parameter will be dropped and will not be written.
		/// </summary>

		bool _NeverWrite;

        public bool NeverWrite 
		{
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]get { return _NeverWrite; }
			
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]set
			{
				_NeverWrite = value;
            }
		}
		#endregion
		#region TargetPath (property)

		//====================================================================================
		/// <summary>
		/// A DotNet-compliant naming of the form "<Control Name> <Attached Property Name>
		/// or "<Attached Property Name> <Control Name>
		/// </summary>

		string _TargetPath;

        public string TargetPath 
		{
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]get { return _TargetPath; }
            
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]set
			{
				_TargetPath = value;
			}
		}
		#endregion
		#region TargetPathUsesCustomAttachedProperties (property)

		//====================================================================================
		/// <summary>
		/// If true, then the targetpath blongs to a custom attached property, and is not
		/// a dependency property of the underlying control element.
		/// Custom properties are often required when dealing with visual elements of controls
		/// that are contained within a <see cref="DataHubWebView"/>.
		/// </summary>

		bool _TargetPathUsesCustomAttachedProperties;

        public bool TargetPathUsesCustomAttachedProperties 
		{
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]get { return _TargetPathUsesCustomAttachedProperties; }
			
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]set
			{
				_TargetPathUsesCustomAttachedProperties = value;
			}
		}
		#endregion
		#region EditorType (property)

		//====================================================================================
		/// <summary>
		/// The <see cref="Type"/> of the editor created for this parameter when
		/// the containing <see cref="SectionRow"/> has its <see cref="SectionRow.InitializeEditors"/>
		/// property set to true.
		/// </summary>
 
		string _EditorType;

        public string EditorType 
		{
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]get { return _EditorType; }
            
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]set
			{
				_EditorType = value;
            }
		}
		#endregion
		#region EditorTypeClass (property)

		//====================================================================================
		/// <summary>
		/// A string representing the parent class that the defined <see cref="EditorType"/>
		/// should be rendered as. 
		/// 
		/// Most used for what otherwise would appear as trivial user-interface component types.
		/// </summary>

		string _EditorTypeClass;

        public string EditorTypeClass 
		{
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]get { return _EditorTypeClass; }
            
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]set
			{
				_EditorTypeClass = value;
            }
		}
		#endregion
		#region EditorArgument (property)

		//====================================================================================
		/// <summary>
		/// There are certain editors, such as the <see cref="ComboBoxParameterEditor"/> that require
		/// an argument to be passed down to them in order to be properly initialized. In this scenario,
		/// Valrotia.DataHubWebView.ParameterEditor subtypes can specify a implementation dependent argument through
		/// a string passed down in the <see cref="EditorArgument"/> property to provide the needed information.
		/// </summary>

		string _EditorArgument;

        public string EditorArgument 
		{
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]get { return _EditorArgument; }
			
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]set
			{
				_EditorArgument = value;
			}
		}
		#endregion
		#region EditorItemsSourceParameterName (property)

		//====================================================================================
		/// <summary>
		/// There are certain editors, such as the <see cref="ComboBoxParameterEditor"/> that provide
		/// a list of multiple items where the content of this items, by default, is totally user-defined
		/// within the editor. However, many times you want the content of this combination box to be bindable
		/// to the content of a property in the form or control the parameter resides within. You can do this
		/// by specifying <see cref="EditorItemsSourceParameterName"/>, where the value specified here is the parent
		/// of the editor's <see cref="Parameter.ParameterName"/>.  The parameter is then utilized by the
		/// editor and bound to, for example, the ItemsSource property of a combo box.
		/// </summary>

		string _EditorItemsSourceParameterName;

        public string EditorItemsSourceParameterName 
		{
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]get { return _EditorItemsSourceParameterName; }
			
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]set
			{
				_EditorItemsSourceParameterName = value;
			}
		}
		#endregion
		#region UseExpandedEditors (property)

		//====================================================================================
		/// <summary>
		/// Some Valrotia.DataHubWebView.ParameterEditor classes offer special behavior, for example:
		/// <see cref="TextBoxParameterEditor"/> allow for multline inputs.
		/// </summary>

		bool _UseExpandedEditors;

        public bool UseExpandedEditors 
		{
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]get { return _UseExpandedEditors; }
			
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]set
			{
				_UseExpandedEditors = value;
			}
		}
		#endregion
		#region IsBindable (property)

		bool _IsBindable;

        public bool IsBindable 
		{
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]get { return _IsBindable; }
			
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]set
			{
				_IsBindable = value;
			}
		}
		#endregion
		#region EditorBackupValue (property)

		//====================================================================================
		/// <summary>
		/// The value that the user originally saw if they tried to type something invalid into
		/// the editor and the editor automatically reverted back to a valid value to be displayed
		/// in the form.
		/// </summary>

		object _EditorBackupValue;

        public object EditorBackupValue 
		{
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]get { return _EditorBackupValue; }
			
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]set
			{
				_EditorBackupValue = value;
			}
		}
		#endregion
		#region IgnoreBindingErrors (property)

		//====================================================================================
		/// <summary>
		/// If true, then when bindings errors occur due to the value requested not existing,
		/// the binding error will be silently ignored.
		/// </summary>

		bool?	_IgnoreBindingErrors;

        /// <summary>
        /// Null means not specified; see ConvertToCurrent.
        /// </summary>
        public bool? IgnoreBindingErrors 
		{
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]get { return _IgnoreBindingErrors; }
			
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]set
			{
				_IgnoreBindingErrors = value;
			}
		}
		#endregion
		#region HideParameter (property)

		bool?	_HideParameter;

        /// <summary>
        /// Null means not specified; see ConvertToCurrent.
        /// </summary>
        public bool? HideParameter 
		{
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]get { return _HideParameter; }
			
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]set
			{
				_HideParameter = value;
			}
		}
		#endregion
		#region IsEventHandler (property)

		//====================================================================================
		/// <summary>
		/// If true, then this parameter represents an event.  If the value contained by the parameter
		/// is set to a valid script expression, then that Event will be hooked up
		/// and trigger the script code specified in the Value of the parameter when it is fired.
		/// </summary>

		System.Nullable<bool> _IsEventHandler;

        /// <summary>
        /// Null means not specified; see ConvertToCurrent.
        /// </summary>
        public System.Nullable<bool> IsEventHandler 
		{
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]get { return _IsEventHandler; }
			
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]set
			{
				_IsEventHandler = value;
			}
		}
		#endregion
		#region EventPath (property)

		//====================================================================================
		/// <summary>
		/// If <see cref="IsEventHandler"/> is true, then this path is the name of the event
		/// of the control that is being triggered, and that should be hooked up
		/// to fire when that event is triggered, calling into the Value of this parameter.
		/// </summary>

		string _EventPath;

        public string EventPath 
		{
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]get { return _EventPath; }
			
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]set
			{
				_EventPath = value;
			}
		}
		#endregion

		#region IsCommonParameter (property)

		//====================================================================================
		/// <summary>
		/// If true, it represents a parameter that is shared amongst all <see cref="DataHubWebView"/>
		/// objects in the entire forms application. If false, it is unique to each <see cref="DataHubWebView"/>
		/// instance defined within a form or widget.
		/// </summary>

		bool _IsCommonParameter;

		public bool IsCommonParameter
		{
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]get { return _IsCommonParameter; }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]set
			{
				_IsCommonParameter = value;
			}
		}
		#endregion

        #region HelpInfo (property)

        private string _HelpInfo;

        public string HelpInfo
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]get { return _HelpInfo; }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]set
            {
                _HelpInfo = value;

            }
        }
        #endregion
		#endregion
        
        #region IVersionedClassConverter Members

        /// <summary>
        /// Builds the current-format parameter from this saved form. Every field is copied; the
        /// four nullable flags are copied only when they hold a value.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]object IVersionedClassConverter.ConvertToCurrent()
        {
			// A fresh current instance per call, so converting the same saved parameter twice
			// gives two separate objects.
			Valrotia.DataHubWebView.Parameter returnCompleted;
            
            returnCompleted = new Valrotia.DataHubWebView.Parameter();
            returnCompleted.ParameterName = this.ParameterName;
            // Value and EditorBackupValue are object references copied as is, so the old and new
            // parameter share the same instance.
            returnCompleted.Value = this.Value;
            returnCompleted.BindingType = this.BindingType;
            returnCompleted.SimpleBindingExpression = this.SimpleBindingExpression;
            returnCompleted.PointBindingExpression = this.PointBindingExpression;
            returnCompleted.ScriptBindingExpression = this.ScriptBindingExpression;
            returnCompleted.DataPointAttribute = this.DataPointAttribute;
            returnCompleted.ValueIsNumeric = this.ValueIsNumeric;
            returnCompleted.ValueSupportsVQT = this.ValueSupportsVQT;
            returnCompleted.ValueSupportsTableData = this.ValueSupportsTableData;
            returnCompleted.ValueSupportsVectorData = this.ValueSupportsVectorData;
            returnCompleted.WriteWhenBindingTypeIsNone = this.WriteWhenBindingTypeIsNone;
            // Default is copied even when null or empty; the current type decides what an absent
            // default means.
            returnCompleted.Default = this.Default;
            
            // Copied only when set, so an unset value leaves the current parameter's own default
            // in place instead of forcing false. For example, null here keeps whatever the new
            // Parameter starts with, while false overrides it.
            if (this.InitializeFromTargetPath.HasValue)
                returnCompleted.InitializeFromTargetPath = (bool)this.InitializeFromTargetPath;
            
            // Same rule as above: a missing IsReadOnly does not override the current default.
            if (this.IsReadOnly.HasValue)
                returnCompleted.IsReadOnly = (bool)this.IsReadOnly;
            
            // InitializeOnSecondPass is a plain bool here, unlike the nullable initialize flag
            // above, so it is always copied.
            returnCompleted.InitializeOnSecondPass = this.InitializeOnSecondPass;
            returnCompleted.InitializeEditorToReadOnly = this.InitializeEditorToReadOnly;
            // The source property is named ResetToDefaultWhenEditorInitialized but the current
            // type's member is ResetToDefaultWhenEditorInitializes; the names differ, so the
            // pairing must be kept by hand when renaming either.
            returnCompleted.ResetToDefaultWhenEditorInitializes = this.ResetToDefaultWhenEditorInitialized;
            returnCompleted.AlwaysWrite = this.AlwaysWrite;
            // AlwaysWrite and NeverWrite are copied independently; both may be true, and nothing
            // here resolves that.
            returnCompleted.NeverWrite = this.NeverWrite;
            // TargetPath is copied verbatim without checking its form.
            returnCompleted.TargetPath = this.TargetPath;
            returnCompleted.TargetPathUsesCustomAttachedProperties = this.TargetPathUsesCustomAttachedProperties;
            returnCompleted.EditorType = this.EditorType;
            returnCompleted.EditorTypeClass = this.EditorTypeClass;
            returnCompleted.EditorArgument = this.EditorArgument;
            returnCompleted.EditorItemsSourceParameterName = this.EditorItemsSourceParameterName;
            returnCompleted.UseExpandedEditors = this.UseExpandedEditors;
            returnCompleted.IsBindable = this.IsBindable;
            returnCompleted.EditorBackupValue = this.EditorBackupValue;

            // The nullable flags carry "not specified" as null; only an explicit true or false is
            // copied, so the category-level defaults can still apply to parameters that never set
            // them.
            if (this.IgnoreBindingErrors.HasValue)
                returnCompleted.IgnoreBindingErrors = this.IgnoreBindingErrors.Value;

            if (this.HideParameter.HasValue)
                returnCompleted.HideParameter = this.HideParameter.Value;
            
            // IsEventHandler follows the same copy-only-when-set rule, while EventPath below is
            // always copied, even when null.
            if (this.IsEventHandler.HasValue)
                returnCompleted.IsEventHandler = this.IsEventHandler.Value;

            returnCompleted.EventPath = this.EventPath;
            
            // Always copied, so false is written explicitly.
            returnCompleted.IsCommonParameter = this.IsCommonParameter;

            // Copied last; the order of assignments has no effect here since each setter only
            // stores its value.
            returnCompleted.HelpInfo = HelpInfo;

            return returnCompleted;
        }

		#endregion
    }
}
