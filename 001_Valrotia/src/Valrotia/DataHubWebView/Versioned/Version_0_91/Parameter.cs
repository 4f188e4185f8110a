/*
 * Carries a parameter definition in the 0.91 layout: its name and value, binding kind and the
 * simple, point and script expressions, default, target path, editor settings and visibility
 * flags. The explicit converter builds a current Parameter from it in one pass. It copies every
 * stored setting across and fills the settings this layout does not carry with fixed values. The
 * nullable flags are copied only when set, so an unset flag leaves the new object with its own
 * initial value.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using System.Windows.Browser;
using Valrotia.DataHubWebView.Controls;

namespace Valrotia.DataHubWebView.Versioned.Version_0_91
{
	/// <summary>
	/// The Parameter class.
	/// </summary>
	///
	public class Parameter : DependencyObject, IVersionedClassConverter
	{
		#region Data Members

		string	_ParameterName;
		object	_Value;

		/// <summary>
		/// All three expression strings are kept and copied whatever BindingType holds; nothing
		/// here clears the unused ones.
		/// </summary>
		ParameterBindingType		_BindingType;
		string						_SimpleBindingExpression;
		string						_PointBindingExpression;
		string						_ScriptBindingExpression;
		DataHubPointAttributes		_DataPointAttribute;
		bool						_ValueIsNumeric;
		bool						_ValueSupportsVQT;

		string	_Default;

		/// <summary>
		/// Null marks a flag that the 0.91 data left unset, and ConvertToCurrent then skips that
		/// flag instead of writing false.
		/// </summary>
		bool?	_InitializeFromTargetPath;
		bool?	_IsReadOnly;
		bool	_InitializeEditorToReadOnly;
		bool	_ResetToDefaultWhenEditorInitializes;
		string	_TargetPath;
		string	_EditorType;
		string	_EditorTypeClass;
		bool	_UseExpandedEditors;
		bool?	_IgnoreBindingErrors;
		bool?	_HideParameter;
		bool	_IsCommonParameter;

		#endregion


		#region Attribution

		public string ParameterName
		{
			get { return _ParameterName; }
			set { _ParameterName = value; }
		}

		public object Value
		{
			get { return _Value; }
			set { _Value = value; }
		}

		public ParameterBindingType BindingType
		{
			get { return _BindingType; }
			set { _BindingType = value; }
		}

		public string SimpleBindingExpression
		{
			get { return _SimpleBindingExpression; }
			set { _SimpleBindingExpression = value; }
		}

		public string PointBindingExpression
		{
			get { return _PointBindingExpression; }
			set { _PointBindingExpression = value; }
		}

		public string ScriptBindingExpression
		{
			get { return _ScriptBindingExpression; }
			set { _ScriptBindingExpression = value; }
		}

		public DataHubPointAttributes DataPointAttribute
		{
			get { return _DataPointAttribute; }
			set { _DataPointAttribute = value; }
		}

		public bool ValueIsNumeric
		{
			get { return _ValueIsNumeric; }
			set { _ValueIsNumeric = value; }
		}

		public bool ValueSupportsVQT
		{
			get { return _ValueSupportsVQT; }
			set { _ValueSupportsVQT = value; }
		}

		public string Default
		{
			get { return _Default; }
			set { _Default = value; }
		}

		public bool? InitializeFromTargetPath
		{
			get { return _InitializeFromTargetPath; }
			set { _InitializeFromTargetPath = value; }
		}

		public bool? IsReadOnly
		{
			get { return _IsReadOnly; }
			set { _IsReadOnly = value; }
		}


		public bool InitializeEditorToReadOnly
		{
			get { return _InitializeEditorToReadOnly; }
			set { _InitializeEditorToReadOnly = value; }
		}

		/// <summary>
		/// The property is named ResetToDefaultWhenEditorInitialized but is backed by
		/// _ResetToDefaultWhenEditorInitializes. ConvertToCurrent maps it onto the current
		/// ResetToDefaultWhenEditorInitializes, so renaming either side must keep that mapping.
		/// </summary>
		public bool ResetToDefaultWhenEditorInitialized
		{
			get { return _ResetToDefaultWhenEditorInitializes; }
			set { _ResetToDefaultWhenEditorInitializes = value; }
		}

		public string TargetPath
		{
			get { return _TargetPath; }
			set { _TargetPath = value; }
		}

		public string EditorType
		{
			get { return _EditorType; }
			set { _EditorType = value; }
		}

		public string EditorTypeClass
		{
			get { return _EditorTypeClass; }
			set { _EditorTypeClass = value; }
		}

		public bool UseExpandedEditors
		{
			get { return _UseExpandedEditors; }
			set { _UseExpandedEditors = value; }
		}

		public bool? IgnoreBindingErrors
		{
			get { return _IgnoreBindingErrors; }
			set { _IgnoreBindingErrors = value; }
		}

		public bool? HideParameter
		{
			get { return _HideParameter; }
			set { _HideParameter = value; }
		}

		public bool IsCommonParameter
		{
			get { return _IsCommonParameter; }
			set { _IsCommonParameter = value; }
		}

		#endregion


		#region Version Converter interface

		/// <summary>
		/// This is an explicit implementation, so it runs only through an IVersionedClassConverter
		/// reference; it returns a new object and leaves this one unchanged.
		/// </summary>
		object IVersionedClassConverter.ConvertToCurrent()
		{
			Valrotia.DataHubWebView.Parameter	p;

			// copy all items from the previous version
			p				= new Valrotia.DataHubWebView.Parameter();
			p.ParameterName	= ParameterName;
			p.Value			= Value;

			// added in this version
			p.InitializeOnSecondPass	= false;
			p.InitializeEditorToReadOnly	= InitializeEditorToReadOnly;
			p.ResetToDefaultWhenEditorInitializes	= ResetToDefaultWhenEditorInitialized;

			p.AlwaysWrite				= false;
			p.NeverWrite				= false;
			p.ValueIsNumeric = ValueIsNumeric;
			p.ValueSupportsVQT		= ValueSupportsVQT;
			// Unlike the other added flags, this one is turned on for every converted parameter,
			// whatever BindingType holds.
			p.WriteWhenBindingTypeIsNone = true;
			p.DataPointAttribute		= DataPointAttribute;

			p.BindingType				= BindingType;
			p.SimpleBindingExpression	= SimpleBindingExpression;
			p.PointBindingExpression	= PointBindingExpression;
			p.ScriptBindingExpression	= ScriptBindingExpression;

			p.Default					= Default;
			// For example, IsReadOnly null leaves p.IsReadOnly at the value the new Parameter was
			// created with, while false overwrites it.
			if (IsReadOnly != null)
				p.IsReadOnly			= IsReadOnly.Value;
			if (InitializeFromTargetPath != null)
				p.InitializeFromTargetPath	= InitializeFromTargetPath.Value;

			p.TargetPath				= TargetPath;
			p.EditorType				= EditorType;
			p.EditorTypeClass			= EditorTypeClass;
			p.UseExpandedEditors		= UseExpandedEditors;
			if (IgnoreBindingErrors != null)
				p.IgnoreBindingErrors	= IgnoreBindingErrors.Value;
			// 0.91 has no items-source parameter name, so the name is set empty and
			// TargetPathUsesCustomAttachedProperties is set off.
			p.EditorItemsSourceParameterName	= string.Empty;
			p.TargetPathUsesCustomAttachedProperties = false;
			p.IsCommonParameter = IsCommonParameter;
			if (HideParameter != null)
				p.HideParameter			= HideParameter.Value;

			// Every converted parameter is marked bindable, whatever its old binding settings
			// were.
			p.IsBindable				= true;
			return p;
		}

		#endregion

	}
}
