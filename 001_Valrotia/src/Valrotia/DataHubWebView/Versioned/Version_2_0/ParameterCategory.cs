/*
 * Groups version-2.0 Parameter objects under a category name with five category-wide default flags
 * and help text, and turns the group into a Valrotia.DataHubWebView.ParameterCategory through
 * IVersionedClassConverter. The conversion copies the name, flags and help text as they are, and
 * converts each contained Parameter through that Parameter's own ConvertToCurrent.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using System.Collections.ObjectModel;

namespace Valrotia.DataHubWebView.Versioned.Version_2_0
{
	//==================================================================================
	/// <summary>
	/// Creates a category of parameters for a particular <see cref="SectionRow"/>.
	/// </summary>
	
	public class ParameterCategory : DependencyObject, IVersionedClassConverter
	{
		#region Members

		#region ParameterCategoryName (property)

		string _ParameterCategoryName;

        public string ParameterCategoryName 
		{
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]get { return _ParameterCategoryName; }
            
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]set
			{
				_ParameterCategoryName = value;
			}
		}
		#endregion
		#region Parameters (property)

		/// <summary>
		/// Has no initializer, so it stays null until something assigns it; ConvertToCurrent loops
		/// over it with foreach, which throws NullReferenceException on null, so a collection must
		/// be set before conversion.
		/// </summary>
		ObservableCollection<Parameter> _Parameters;

        public ObservableCollection<Parameter> Parameters 
		{
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]get { return _Parameters; }
			
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]set
			{
				_Parameters = value;
			}
		}
		#endregion
		#region InitializeFromTargetPathDefault (property)

		/// <summary>
		/// This and the next four *Default flags are plain bool, unlike the matching bool?
		/// properties on Parameter, so every category carries a definite true or false (false
		/// unless set).
		/// </summary>
		bool _InitializeFromTargetPathDefault;

        public bool InitializeFromTargetPathDefault 
		{
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]get { return _InitializeFromTargetPathDefault; }
			
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]set
			{
				_InitializeFromTargetPathDefault = value;
			}
		}
		#endregion
		#region IsReadOnlyDefault (property)

		bool _IsReadOnlyDefault;

        public bool IsReadOnlyDefault 
		{
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]get { return _IsReadOnlyDefault; }
			
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]set
			{
				_IsReadOnlyDefault = value;
			}
		}
		#endregion
		#region IgnoreBindingErrorsDefault (property)

		bool _IgnoreBindingErrorsDefault;

        public bool IgnoreBindingErrorsDefault 
		{
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]get { return _IgnoreBindingErrorsDefault; }
			
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]set
			{
				_IgnoreBindingErrorsDefault = value;
			}
		}
		#endregion
		#region HideParameterDefault (property)

		bool _HideParameterDefault;

        public bool HideParameterDefault 
		{
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]get { return _HideParameterDefault; }
			
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]set
			{
				_HideParameterDefault = value;
			}
		}
		#endregion
		#region IsEventHandlerDefault (property)

		bool _IsEventHandlerDefault;

        public bool IsEventHandlerDefault 
		{
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]get { return _IsEventHandlerDefault; }
			
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]set
			{
				_IsEventHandlerDefault = value;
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
        /// An explicit interface implementation, so it can only be reached through an
        /// IVersionedClassConverter reference, as the parameter loop below does for each Parameter.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]object IVersionedClassConverter.ConvertToCurrent()
        {
			Valrotia.DataHubWebView.ParameterCategory returnCompleted;
            
            // Builds the target object, then fills its Parameters by converting each source
            // Parameter in order: a category holding three parameters yields three converted ones
            // in the same order. Each result is cast with 'as', which gives null for a result of
            // another type; the shown Parameter conversion returns a
            // Valrotia.DataHubWebView.Parameter, so the cast matches.
            returnCompleted = new Valrotia.DataHubWebView.ParameterCategory();
            returnCompleted.ParameterCategoryName = this.ParameterCategoryName;
            
            // convert all the parameters too
            foreach (Parameter p in Parameters)
                returnCompleted.Parameters.Add(((IVersionedClassConverter)p).ConvertToCurrent() as Valrotia.DataHubWebView.Parameter);
            
            // The defaults can be assigned directly with no HasValue check, because source and
            // target are both plain bool, unlike the nullable fields handled in Parameter's
            // conversion.
            returnCompleted.InitializeFromTargetPathDefault = this.InitializeFromTargetPathDefault;
            returnCompleted.IsReadOnlyDefault = this.IsReadOnlyDefault;
            returnCompleted.IgnoreBindingErrorsDefault = this.IgnoreBindingErrorsDefault;
            returnCompleted.HideParameterDefault = this.HideParameterDefault;
            returnCompleted.IsEventHandlerDefault = this.IsEventHandlerDefault;

            returnCompleted.HelpInfo = HelpInfo;

            // Returned as object to fit the interface; callers cast it back to
            // Valrotia.DataHubWebView.ParameterCategory.
            return returnCompleted;
        }

		#endregion
    }
}
