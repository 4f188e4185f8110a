/*
 * Holds one named, labelled value of a page element as WPF dependency properties, together with
 * its binding mode, stored binding expressions and editor settings. It also decides what gets
 * saved. ShouldWrite decides whether the whole parameter is written, checking explicit flags first
 * and then comparing against the cached template element's parameter of the same name through
 * EqualsOrDefault. ShouldWriteProperty decides member by member, and for Value the choice depends
 * on the binding type. The static factories build common parameters with resource-based labels.
 * Copy builds a clone by running three copy steps in order.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using Valrotia.Helper;
using Valrotia.DataHubWebView.Controls;
using System.Xml.Serialization;
using Valrotia.DataHubWebView.Diagnostics;
using System.ComponentModel;
using Scripting.SSharp.Runtime;
using System.Runtime.CompilerServices;
using System.Reflection;
using System.Windows.Media;
using System.Windows.Controls.Primitives;

namespace Valrotia.DataHubWebView
{
	/// <summary>
	/// A Parameter is a variable (with a name, label and value) used by a DataHubPageElement to render controls and to
	/// get/set values of its inner controls on deployed pages (or to get/set values of external items on editor-canvas pages).
	/// </summary>
	/// <remarks>
	/// A Parameter can have a custom property editor UI and/or conversion custom code assiged if special editing
	/// behavior is needed.
	/// </remarks>
	[XamlWriterClass]
	[Promote(false)]
	public partial class Parameter : DependencyObject, IPageElementParameter, IXamlWriterMemberFilter
	{

		#region Members

		//Events
		public event EventHandler ValueChanged;
		public event BindingTypeChangedEventHandler BindingTypeChanged;

		//Members
		private ParameterCategory m_Parent = null;
		private DataGridRow m_PropertyExplorerDataGridRow = null;
		private object m_CachedEditorValue = null;

		/// <summary>
		/// Copy turns this off while it fills a new parameter and turns it back on afterwards, so
		/// the returned copy has it true, as it does by default.
		/// </summary>
		private bool m_BindingUpdatesEnabled = true;

		private ScriptExpression m_PointNameScriptExpression = null;
		private bool m_PointBindingExpressionIsBeingProcessed = false;
		private bool m_PointBindingExpressionReferencesKnownPoint = false;

		private ScriptExpression m_ScriptBindingScriptExpression = null;

		private IValueConverter _ValueConverter;
		private BindingParameterHelper _ValueConverterParameter;

		private EditCanvas m_ParentEditCanvas = null;

		#endregion


		#region Properties

		/// <summary>
		/// An empty name is the default. ShouldWrite looks up the template parameter by this name.
		/// </summary>
		private const string DEFAULT_ParameterName = "";
		private string m_ParameterName = DEFAULT_ParameterName;

		[XmlIgnoreAttribute]
		public ParameterCategory Parent
		{
			get { return m_Parent; }
			set { m_Parent = value; }
		}

		[XmlIgnoreAttribute]
		public DataGridRow PropertyExplorerDataGridRow
		{
			get { return m_PropertyExplorerDataGridRow; }
			set { m_PropertyExplorerDataGridRow = value; }
		}

		public bool BindingUpdatesEnabled
		{
			get { return m_BindingUpdatesEnabled; }
			set { m_BindingUpdatesEnabled = value; }
		}

		private const string DEFAULT_Label = "";
		/// <summary>
		/// This and the other properties registered here are attached properties owned by Parameter
		/// but read and written as instance values through GetValue/SetValue. Label has no change
		/// callback.
		/// </summary>
		public static readonly DependencyProperty LabelProperty = DependencyProperty.RegisterAttached("Label", typeof(string), typeof(Valrotia.DataHubWebView.Parameter), new PropertyMetadata(DEFAULT_Label, null));

		private const object DEFAULT_Value = null;
		/// <summary>
		/// Value defaults to null, and every change runs Value_Changed. ShouldWrite compares the
		/// value against the template's, and ShouldWriteProperty decides whether it is saved.
		/// </summary>
		public static readonly DependencyProperty ValueProperty = DependencyProperty.RegisterAttached("Value", typeof(object), typeof(Valrotia.DataHubWebView.Parameter), new PropertyMetadata(DEFAULT_Value, Value_Changed));

		private const ParameterBindingType DEFAULT_BindingType = ParameterBindingType.None;
		/// <summary>
		/// Defaults to None. When the binding type is None, ShouldWrite skips the parameter unless
		/// WriteWhenBindingTypeIsNone is set. ShouldWriteProperty always writes Value for None.
		/// </summary>
		public static readonly DependencyProperty BindingTypeProperty = DependencyProperty.RegisterAttached("BindingType", typeof(ParameterBindingType), typeof(Valrotia.DataHubWebView.Parameter), new PropertyMetadata(DEFAULT_BindingType, BindingType_Changed));

		// Stored Expressions
		private IDictionary<ParameterBindingType, string> BindingExpressions = new SortedDictionary<ParameterBindingType, string>(new ParameterBindingTypeComparer());

		// Helper Expressions
		private BindingExpressionBase SimpleBindingExpressionBase = null;

		private const string DEFAULT_SimpleBindingExpression = "";

		private const string DEFAULT_PointBindingExpression = "";

		private const string DEFAULT_ScriptBindingExpression = "";

		private const string DEFAULT_CurrentBindingExpression = "";
		/// <summary>
		/// No change callback, and the default is an empty string.
		/// </summary>
		public static readonly DependencyProperty CurrentBindingExpressionProperty = DependencyProperty.RegisterAttached("CurrentBindingExpression", typeof(string), typeof(Valrotia.DataHubWebView.Parameter), new PropertyMetadata(DEFAULT_CurrentBindingExpression, null));

		//Added here to support serialization.
		private const ScriptExpression DEFAULT_CurrentScriptExpression = null;
		private ScriptExpression m_CurrentScriptExpression = DEFAULT_CurrentScriptExpression;

		//Added here to support serialization.
		private const ScriptExpression DEFAULT_EventHandlerScriptExpression = null;
		private ScriptExpression m_EventHandlerScriptExpression = DEFAULT_EventHandlerScriptExpression;

		/// <summary>
		/// Registered without metadata, so the default is null and changes run no callback.
		/// </summary>
		public static readonly DependencyProperty BindingInfoProperty = DependencyProperty.RegisterAttached("BindingInfo", typeof(ScriptExpression), typeof(Valrotia.DataHubWebView.Parameter), null);

		internal DataPoint DataPoint = null;
		private BindingExpressionBase DataPointBindingExpressionBase = null;

		private const DataHubPointAttributes DEFAULT_DataPointAttribute = DataHubPointAttributes.None;
		/// <summary>
		/// EqualsOrDefault also compares this against the template's, so a differing attribute
		/// keeps the parameter written.
		/// </summary>
		public static readonly DependencyProperty DataPointAttributeProperty = DependencyProperty.RegisterAttached("DataPointAttribute", typeof(DataHubPointAttributes), typeof(Valrotia.DataHubWebView.Parameter), new PropertyMetadata(DEFAULT_DataPointAttribute, DataPointAttribute_Changed));

		private const bool DEFAULT_ValueIsNumeric = false;
		private bool m_ValueIsNumeric = DEFAULT_ValueIsNumeric;

		private const bool DEFAULT_ValueSupportsVQT = false;
		private bool m_ValueSupportsVQT = DEFAULT_ValueSupportsVQT;

		private const bool DEFAULT_ValueSupportsTableData = false;
		private bool m_ValueSupportsTableData = DEFAULT_ValueSupportsTableData;

		private const bool DEFAULT_ValueSupportsVectorData = false;
		private bool m_ValueSupportsVectorData = DEFAULT_ValueSupportsVectorData;

		/// <summary>
		/// True by default, so a parameter with binding type None is still written unless this is
		/// turned off.
		/// </summary>
		private const bool DEFAULT_WriteWhenBindingTypeIsNone = true;
		private bool m_WriteWhenBindingTypeIsNone = DEFAULT_WriteWhenBindingTypeIsNone;

		/// <summary>
		/// In ShouldWrite, AlwaysWrite is checked before NeverWrite, so when both are set the
		/// parameter is written.
		/// </summary>
		private const bool DEFAULT_AlwaysWrite = false;
		private bool m_AlwaysWrite = DEFAULT_AlwaysWrite;

		private const bool DEFAULT_NeverWrite = false;
		private bool m_NeverWrite = DEFAULT_NeverWrite;

		private const string DEFAULT_Default = "";
		/// <summary>
		/// EqualsOrDefault falls back to the template's Default when the template's Value is null
		/// or converts to an empty string.
		/// </summary>
		public static readonly DependencyProperty DefaultProperty = DependencyProperty.RegisterAttached("Default", typeof(string), typeof(Valrotia.DataHubWebView.Parameter), new PropertyMetadata(DEFAULT_Default, null));

		#region Target Path

		/// <summary>
		/// Nullable, so it starts in a third state that is neither true nor false.
		/// </summary>
		private bool? m_InitializeFromTargetPath = null;

		private const bool DEFAULT_InitializeOnSecondPass = false;
		private bool m_InitializeOnSecondPass = DEFAULT_InitializeOnSecondPass;

		/// <summary>
		/// Defaults to false. A read-only parameter is never written unless AlwaysWrite is set, and
		/// CopyUserModifiableFrom with special conditions does not overwrite its Value.
		/// </summary>
		public static readonly DependencyProperty IsReadOnlyProperty = DependencyProperty.RegisterAttached("IsReadOnly", typeof(bool), typeof(Valrotia.DataHubWebView.Parameter), new PropertyMetadata(false));

		private const bool DEFAULT_InitializeEditorToReadOnly = false;
		private bool m_InitializeEditorToReadOnly = DEFAULT_InitializeEditorToReadOnly;

		private const bool DEFAULT_ResetToDefaultWhenEditorInitializes = false;
		private bool m_ResetToDefaultWhenEditorInitializes = DEFAULT_ResetToDefaultWhenEditorInitializes;

		private const string DEFAULT_TargetPath = "";
		private string m_TargetPath = DEFAULT_TargetPath;
		private bool m_TargetPathUsesCustomAttachedProperties = false;
		private Type m_TargetPathMemberType = null;

		#endregion

		#region EditorType

		/// <summary>
		/// EqualsOrDefault compares values as colours when the template's editor type is "color" or
		/// "brush"; any other type, including this default, uses plain invariant-string comparison.
		/// </summary>
		private const string DEFAULT_EditorType = "general";
		public static readonly DependencyProperty EditorTypeProperty = DependencyProperty.RegisterAttached("EditorType", typeof(string), typeof(Valrotia.DataHubWebView.Parameter), new PropertyMetadata(DEFAULT_EditorType, null));

		private const string DEFAULT_EditorTypeClass = "";
		public static readonly DependencyProperty EditorTypeClassProperty = DependencyProperty.RegisterAttached("EditorTypeClass", typeof(string), typeof(Valrotia.DataHubWebView.Parameter), new PropertyMetadata(DEFAULT_EditorTypeClass, null));

		private const string DEFAULT_EditorArgument = "";
		public static readonly DependencyProperty EditorArgumentProperty = DependencyProperty.RegisterAttached("EditorArgument", typeof(string), typeof(Valrotia.DataHubWebView.Parameter), new PropertyMetadata(DEFAULT_EditorArgument, null));

		private const bool DEFAULT_UseExpandedEditors = true;
		public static readonly DependencyProperty UseExpandedEditorsProperty = DependencyProperty.RegisterAttached("UseExpandedEditors", typeof(bool), typeof(Valrotia.DataHubWebView.Parameter), new PropertyMetadata(DEFAULT_UseExpandedEditors, null));

		private const string DEFAULT_EditorItemsSourceParameterName = "";
		private string m_EditorItemsSourceParameterName = DEFAULT_EditorItemsSourceParameterName;

		private const object DEFAULT_EditorBackupValue = null;
		public static readonly DependencyProperty EditorBackupValueProperty = DependencyProperty.RegisterAttached("EditorBackupValue", typeof(object), typeof(Valrotia.DataHubWebView.Parameter), new PropertyMetadata(DEFAULT_EditorBackupValue, null));

		#endregion

		#region Targeted Editing

		private const bool DEFAULT_IsBindable = true;
		/// <summary>
		/// Registered with the literal true, which has the same value as DEFAULT_IsBindable.
		/// </summary>
		public static readonly DependencyProperty IsBindableProperty = DependencyProperty.RegisterAttached("IsBindable", typeof(bool), typeof(Valrotia.DataHubWebView.Parameter), new PropertyMetadata(true));
		private ObservableCollection<TargetPathBinding> m_TargetPathBindings = null;

		#endregion

		#region Error Handling

		/// <summary>
		/// Nullable flags, so each starts unset rather than false. CopyOverridableFrom copies
		/// m_HideParameter field to field, so an unset state carries into the copy.
		/// </summary>
		private bool? m_IgnoreBindingErrors = null;
		private bool? m_HideParameter = null;
		private bool? m_IsEventHandler = null;
		private const string DEFAULT_EventPath = "";
		private string m_EventPath = DEFAULT_EventPath;

		#endregion

		#region Common Parameter Attributes

		/// <summary>
		/// CreateCommonControlParameter sets this to true. ShouldWrite then drops the parameter
		/// when its page element does not support common parameters.
		/// </summary>
		private const bool DEFAULT_IsCommonParameter = false;
		private bool m_IsCommonParameter = DEFAULT_IsCommonParameter;

		private const bool DEFAULT_IsIncludedInGroupAction = false;
		public static readonly DependencyProperty IsIncludedInGroupActionProperty = DependencyProperty.RegisterAttached("IsIncludedInGroupAction", typeof(bool), typeof(Valrotia.DataHubWebView.Parameter), new PropertyMetadata(DEFAULT_IsIncludedInGroupAction, null));

		#endregion

		#region Editing Experience Customizations

		private const string DEFAULT_Information = "";
		/// <summary>
		/// Registered without metadata, so the dependency property's default is null rather than
		/// DEFAULT_Information.
		/// </summary>
		public static readonly DependencyProperty InformationProperty = DependencyProperty.RegisterAttached("Information", typeof(string), typeof(Valrotia.DataHubWebView.Parameter), null);
		public bool InformationPreserveOnRebind = false;
		public bool InformationPreserveUntilValueChange = false;
		public string ExternallySetInformationString;

		public string Information
		{
			get { return (string)GetValue(InformationProperty); }
			set { SetValue(InformationProperty, value); }
		}

		private const string DEFAULT_HelpInfo = "";
		public static readonly DependencyProperty HelpInfoProperty = DependencyProperty.RegisterAttached("HelpInfo", typeof(string), typeof(Valrotia.DataHubWebView.Parameter), new PropertyMetadata(DEFAULT_HelpInfo, null));

		#endregion

		#region Error Handling

		/// <summary>
		/// Per-type error state. The four methods below only forward to this container.
		/// </summary>
		[PromoteAttribute(false)]
		public ParameterErrorContainer HasErrorCounts = new ParameterErrorContainer();

		public bool HasError(ParameterErrorType errorType)
		{
			return HasErrorCounts.HasError(errorType);
		}

		public bool HasAnyError()
		{
			return HasErrorCounts.HasAnyError();
		}

		internal void SetErrorFlag(ParameterErrorType errorType, bool hasError)
		{
			HasErrorCounts.SetErrorCount(errorType, hasError);
		}

		public void ClearErrorFlags()
		{
			HasErrorCounts.Clear();
		}

		#endregion

		#region Targetable

		/// <summary>
		/// The type is bool?, and it is registered without metadata, so the default is null.
		/// </summary>
		public static readonly DependencyProperty SupportsTargetedBehaviorProperty = DependencyProperty.RegisterAttached("SupportsTargetedBehavior", typeof(bool?), typeof(Valrotia.DataHubWebView.Parameter), null);

		#endregion

		#region Reflection

		internal static readonly DependencyProperty IsReflectedProperty = DependencyProperty.RegisterAttached("IsReflected", typeof(bool), typeof(Valrotia.DataHubWebView.Parameter), null);

		/// <summary>
		/// The string names of the properties on the object attached to a PageElement which are to be represented by this Parameter (when the "IsReflected" property below
		/// is true).
		/// </summary>
		/// <example>
		/// Calendar_AccentColor|AccentColor
		/// </example>
		public static readonly DependencyProperty ReflectedPropertiesProperty = DependencyProperty.RegisterAttached("ReflectedProperties", typeof(ObservableCollection<string>), typeof(Valrotia.DataHubWebView.Parameter), null);
		#endregion

		#endregion

		#region Methods

		/// <summary>
		/// Checks run in a fixed order and the first decisive one wins: AlwaysWrite, NeverWrite,
		/// IsReadOnly, None binding without WriteWhenBindingTypeIsNone, missing page element,
		/// common-parameter support, then the template comparison. For example, a read-only
		/// parameter with AlwaysWrite is still written.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public bool ShouldWrite()
		{
			if (AlwaysWrite)
				return true;
			if (NeverWrite)
				return false;

			if (IsReadOnly)
				return false; // Read Only Parameters shouldn't be written.

			if ((BindingType == ParameterBindingType.None) && (!WriteWhenBindingTypeIsNone))
				return false;

			// Parent must be set before this runs, because Parent.Parent is read without a null
			// check. Only the page element may be null, and in that case the parameter is written.
			var PageElement = Parent.Parent;
			if (PageElement == null)
				return true;

			// Common parameters are written only for page elements that support them. Otherwise
			// the parameter is traced and skipped.
			if (IsCommonParameter)
			{
				if (!PageElement.SupportsCommonParameters)
				{
					Trace.TraceInformation(String.Format("Parameter '{0}' is flagged as a CommonParameter, but this '{1}' control does not support CommonParameters.", ParameterName, PageElement.ControlID), true);
					return false;
				}
			}

			// Without a cached element for this ControlID there is nothing to compare against, so
			// the parameter is written.
			var Template = DynamicElement.LookupCachedElement(PageElement.ControlID);
			if (Template != null)
			{
				var TemplateParameter = Template.GetParameter(ParameterName);
				if (TemplateParameter != null)
				{
					// A parameter that still matches its template in value and bindings adds
					// nothing, so it is not written.
					if (EqualsOrDefault(TemplateParameter))
						return false;
				}
				else
				{
					// A name the template does not know is traced and not written.
					Trace.TraceInformation(String.Format("Parameter '{0}' not found in template for '{1}'", ParameterName, PageElement.ControlID), true);
					return false;
				}
			}
			return true;
		}

		/// <summary>
		/// Returns true only when the value matches the template's value (or its Default) and all
		/// binding settings are equal. For example, template Value null with Default "#FFFF0000",
		/// editor type "color", and this Value a SolidColorBrush of red: Color.ToString gives
		/// "#FFFF0000", which matches ignoring case, so the result depends only on the binding
		/// fields.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public bool EqualsOrDefault(Parameter template)
		{
			// The template's value is converted with the invariant culture, so numbers format the
			// same on any machine.
			string TemplateValue = (template.Value != null) ? template.Value.ToStringCultureInvariant() : null;
			if (String.IsNullOrEmpty(TemplateValue))
				TemplateValue = template.Default;

			bool ValueMatches;
			if (template.EditorType.Equals("color") || template.EditorType.Equals("brush"))
			{
				// For colour editors, an empty template value counts as a match whatever this
				// parameter holds.
				if (String.IsNullOrEmpty(TemplateValue))
					ValueMatches = true;
				else if (this.Value is SolidColorBrush)
					ValueMatches = ((SolidColorBrush)this.Value).Color.ToString().Equals(TemplateValue, StringComparison.OrdinalIgnoreCase);
				else if (this.Value is Color)
					ValueMatches = this.Value.ToString().Equals(TemplateValue, StringComparison.OrdinalIgnoreCase);
				else if (this.Value is string)
					ValueMatches = TemplateValue.Equals((string)this.Value, StringComparison.OrdinalIgnoreCase);
				else
					ValueMatches = false;
			}
			else
			{
				// A null Value counts as matching the template. Otherwise the invariant strings
				// must match exactly and case-sensitively, e.g. 1.5 becomes "1.5" on both sides.
				ValueMatches = (this.Value == null) || this.Value.ToStringCultureInvariant().Equals(TemplateValue);
			}

			// Even when the values match, any difference in binding type, data point attribute or
			// one of the three stored expressions makes the result false.
			return ValueMatches &&
			(
				(BindingType == template.BindingType) &&
				(DataPointAttribute == template.DataPointAttribute) &&
				(SimpleBindingExpression.Equals(template.SimpleBindingExpression)) &&
				(PointBindingExpression.Equals(template.PointBindingExpression)) &&
				(ScriptBindingExpression.Equals(template.ScriptBindingExpression))
			);
		}

		/// <summary>
		/// Only Value gets parameter-specific handling. Every other member is skipped when it
		/// carries XmlIgnore and is otherwise left to the XamlWriter member rules.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public bool ShouldWriteProperty(PropertyInfo property, object currentValue)
		{
			if (property.Name == nameof(Value))
			{
				switch (BindingType)
				{
					case ParameterBindingType.Point:
					case ParameterBindingType.Script:
						return false; // for now.  Bindings are deleted when they are set.
					// With a simple binding, only a boxed value type is written. For example, an
					// int 5 is written, but a string or a brush is not, and neither is null.
					case ParameterBindingType.Simple:
						if (Value == null)
							return false;
						else
							return Value.GetType().IsValueType;
					case ParameterBindingType.None:
						return true;
					// Any binding type not listed above writes Value.
					default: // ParameterBindingType.Other
						return true;
				}
			}
			else if (Helper.ShouldIgnoreBasedOnXmlIgnore(property))
				return false;
			else
				return Helper.ShouldWriteBasedOnXamlWriterMember(property, currentValue);
		}

		/// <summary>
		/// For example, eventName "Click" gives EventPath "DHControlContainer.Click" on a common
		/// parameter named "Click" with editor type "script" and an empty editor class, default and
		/// target path. IsEventHandler is set only when requested; otherwise it stays as the new
		/// parameter has it.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static Parameter CreateCommonScriptEventHandler(string eventName, bool setIsEventHandler = false)
		{
			string EventPath = String.Format("{0}.{1}", "DHControlContainer", eventName);
			var RetVal = CreateCommonControlParameter(eventName, "script", "", "", "", false, false);
			RetVal.EventPath = EventPath;

			if (setIsEventHandler)
				RetVal.IsEventHandler = true;
			return RetVal;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static Parameter CreateCommonControlParameter(string parameterName, string editorType, string editorTypeClass, string defaultValue, string targetPath, bool initializeFromTargetPath = false, bool isReadOnly = false)
		{
			Parameter NewParameter = new Parameter();
			NewParameter.ParameterName = parameterName;
			NewParameter.Default = defaultValue;
			// Value starts null, so the parameter shows its Default until something assigns a
			// value.
			NewParameter.Value = null;
			NewParameter.EditorType = editorType;
			NewParameter.EditorTypeClass = editorTypeClass;
			NewParameter.TargetPath = targetPath;
			NewParameter.InitializeFromTargetPath = initializeFromTargetPath;
			NewParameter.IsReadOnly = isReadOnly;

			NewParameter.IsCommonParameter = true;

			// The label comes from the resource "EDITORPARAMETER_" plus the name, falling back to
			// the raw parameter name when that resource is null or empty.
			var ResourceTextString = ResourceManagerHelper.GetResourceTextString("EDITORPARAMETER_" + NewParameter.ParameterName);
			NewParameter.Label = String.IsNullOrEmpty(ResourceTextString) ? NewParameter.ParameterName : ResourceTextString;
			// The help text uses the same key with "_ToolTip" appended.
			NewParameter.HelpInfo = ResourceManagerHelper.GetResourceTextString("EDITORPARAMETER_" + NewParameter.ParameterName + "_ToolTip", true);

			return NewParameter;
		}

		/// <summary>
		/// Producing a copy of this parameter will prepare that parameter to be used as a custom (extended) parameter by a DataHubPageElement.
		/// </summary>
		/// <remarks>
		/// This will _not_ change this instance.  
		/// So, <code>if (parameter.Copy() == parameter) ...</code> will be false.
		/// But, <code>if (parameter.Copy().Equals(parameter)) ...</code> will be true.
		/// </remarks>
		/// <returns>
		/// A copy of this parameter which is ready for use as a specific-to-one-instance-of-a-DataHubPageElement _extended_ parameter.
		/// </returns>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public Parameter Copy()
		{
			// Order matters: user-modifiable values first, then overridable ones, then
			// non-overridable ones. All run while BindingUpdatesEnabled is false on the new
			// instance.
			var NewParameter = new Parameter() { BindingUpdatesEnabled = false };
			NewParameter.CopyUserModifiableFrom(this);
			NewParameter.CopyOverridableFrom(this);
			NewParameter.CopyNonOverridableFrom(this);

			NewParameter.BindingUpdatesEnabled = true;
			return NewParameter;
		}

		/// <summary>
		/// Some properties of a Parameter are overridable by specifying (creating a custom parameter) the same name as the base
		/// template for a DataHubPageElement, and then setting the bindabble properties of the Parameter which was just specified.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void CopyUserModifiableFrom(Parameter p, bool useSpecialValueConditions = false)
		{
			// In special mode, Value is copied only when the source value is non-null, is a
			// different reference from the current one, this parameter is not read-only and it
			// does not initialize from its target path. Because != here compares object
			// references, two separately boxed equal numbers still count as different and get
			// copied.
			if (useSpecialValueConditions)
			{
				if (p.Value != null)
				{
					if (p.Value != Value)
					{
						if (!IsReadOnly)
						{
							if (!InitializeFromTargetPath)
							{
								Value = p.Value;
							}
						}
					}
				}
			}
			else
			{
				// In normal mode, Value is copied unconditionally, including null.
				Value = p.Value;
			}

			BindingType = p.BindingType;
			// Builds a new dictionary from the source's entries, so later changes to either
			// parameter's expressions do not affect the other. The copy is a plain Dictionary
			// rather than the SortedDictionary with ParameterBindingTypeComparer the field starts
			// with.
			BindingExpressions = new Dictionary<ParameterBindingType, string>(p.BindingExpressions);
			DataPointAttribute = p.DataPointAttribute;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void CopyOverridableFrom(Parameter p)
		{
			// Copies the field rather than a property, so an unset (null) value stays unset in the
			// copy.
			m_HideParameter = p.m_HideParameter;
			HelpInfo = p.HelpInfo;
		}

		#endregion

	}

}
