/*
 * Turns a parameter's point binding expression or script binding expression into a live value. For
 * a point, it looks up the named data point, checks that it exists and may be read, picks a
 * property path from DataPointAttribute and passes the finished Binding to RebindValue. For a
 * script, it creates the script once, subscribes to its result changes and pushes each result
 * through SetValueWithConversion. The value converter and its parameter are built lazily and
 * shared by the bindings made here, and the IPageElementParameter members translate between the
 * control-helper BindingType and the parameter's own binding type.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Shapes;

using Shapes = System.Windows.Shapes;

using Valrotia.Helper;
using Valrotia.DataHubWebView.Controls;

#endregion

namespace Valrotia.DataHubWebView
{
	public partial class Parameter:DependencyObject, IPageElementParameter, Valrotia.Helper.IXamlWriterMemberFilter
	{
        #region Private Methods
        
        /// <summary>
        /// Builds or removes the data point binding for PointBindingExpression. A binding is made
        /// only when the point is known and readable. A rejected direct reference clears the old
        /// binding. An indirect reference to an unknown point leaves the existing binding as it is.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl( System.Runtime.CompilerServices.MethodImplOptions.NoInlining )]
        private void ProcessPointBindingExpression()
        {
            // Stays true until the last line of the method, marking that point binding processing
            // is under way.
            m_PointBindingExpressionIsBeingProcessed = true;

            DataPoint NewDataPoint = new DataPoint();
            bool IsIndirect = IsIndirectPointBinding( PointBindingExpression );
            // The point name is parsed the same way whether or not the expression is indirect;
            // IsIndirect only changes how an unknown name is treated below.
            NewDataPoint.PointName = ParseIndirectPointBinding( PointBindingExpression );
            // A name counts as known only when the DataHub lookup returns a point for it.
            m_PointBindingExpressionReferencesKnownPoint = DHSilverlightAPI.DataHubAPI.findPoint( NewDataPoint.PointName, true, true ) != null;

            bool CanCreateBinding;

            if( m_PointBindingExpressionReferencesKnownPoint )
            {
                // Even a known name gets no binding if the DataPoint exposes no Point. Internal
                // points skip the permission check, and every other point needs "ReadPoint" on its
                // domain.
                if( NewDataPoint.Point == null )
                    CanCreateBinding = false;
                else if( NewDataPoint.Point.IsInternal )
                    CanCreateBinding = true;
                else
                    CanCreateBinding = PermissionManagement.HasDataPermission( NewDataPoint.Point.DomainName, "ReadPoint" );
            }
            else
            {
                // An unknown direct reference is reported as a warning, while an unknown indirect
                // one is tolerated. For example, an unknown indirect name sets CanCreateBinding to
                // true but fails the known-point test below, so nothing is bound and nothing is
                // cleared.
                if( !IsIndirect )
                {
                    CanCreateBinding = false;
                    Helper.SetInformationString( this, string.Format( "'{0}' references the data point '{1}' which is not currently defined.", PointBindingExpression, NewDataPoint.PointName ), ParameterErrorType.PointBinding, InformationStringType.Warning, false, false );
                }
                else
                {
                    CanCreateBinding = true;
                }
            }

            // Both conditions are needed, since CanCreateBinding alone is also true for unknown
            // indirect references.
            if( CanCreateBinding && m_PointBindingExpressionReferencesKnownPoint )
            {
                // Stored on the parameter first so that the binding's Source is the same DataPoint
                // instance the parameter exposes.
                this.DataPoint = NewDataPoint;

                Binding DataPointBinding = new Binding();
                DataPointBinding.Source = this.DataPoint;

                // Default is resolved into a concrete attribute before the switch, based on what
                // the value supports.
                if( this.DataPointAttribute == Valrotia.DataHubWebView.Controls.DataHubPointAttributes.Default )
                    SetDefaultDataPointAttribute();

                string BindingExpression;

				switch( this.DataPointAttribute )
				{
				case Valrotia.DataHubWebView.Controls.DataHubPointAttributes.Default:   // Explicitly refers to the 'Value' member.
				case Valrotia.DataHubWebView.Controls.DataHubPointAttributes.Value:
					BindingExpression = "Value";
					break;

                // All three name variants bind the same DisplayName member, and
                // DataPointNameConverter receives the attribute's name to choose which form to
                // produce.
                case Valrotia.DataHubWebView.Controls.DataHubPointAttributes.DisplayName:
                case Valrotia.DataHubWebView.Controls.DataHubPointAttributes.Name:
                case Valrotia.DataHubWebView.Controls.DataHubPointAttributes.ShortName:
                    BindingExpression = "DisplayName";
                    DataPointBinding.Converter = new DataPointNameConverter();
                    DataPointBinding.ConverterParameter = DataPointAttribute.ToString();
                    break;

                case Valrotia.DataHubWebView.Controls.DataHubPointAttributes.Quality:
                    BindingExpression = "Quality";
                    break;

                case Valrotia.DataHubWebView.Controls.DataHubPointAttributes.QualityName:
                    BindingExpression = "QualityName";
                    break;

                case Valrotia.DataHubWebView.Controls.DataHubPointAttributes.VQT:
                    BindingExpression = "Vqt";
                    break;

                case Valrotia.DataHubWebView.Controls.DataHubPointAttributes.TableData:
                    BindingExpression = "TableData";
                    break;

                case Valrotia.DataHubWebView.Controls.DataHubPointAttributes.TableDataColumns:
                    BindingExpression = "TableData.Columns";
                    break;

                // Vector data reads the same TableData member as table data; only the attribute
                // differs.
                case Valrotia.DataHubWebView.Controls.DataHubPointAttributes.VectorData:
                    BindingExpression = "TableData";
                    break;

                case Valrotia.DataHubWebView.Controls.DataHubPointAttributes.Timestamp:
                    BindingExpression = "Timestamp";
                    break;

                // Any attribute not listed above cannot be mapped to a member path and raises an
                // exception.
                default:
                    throw new Exception( string.Format( ResourceManagerHelper.GetResourceTextString( "EX_UnexpectedSwitchValue" ), DataPointAttribute.ToString() ) );
				}

                DataPointBinding.Path = new PropertyPath( BindingExpression );

                // Allow feedback to the bound source - the DataPoint.Value:
                DataPointBinding.Mode = DataPointAttribute == Valrotia.DataHubWebView.Controls.DataHubPointAttributes.Value ? BindingMode.TwoWay : BindingMode.OneWay;

                // These four settings together let validation failures from the point reach the
                // bound control.
                DataPointBinding.NotifyOnValidationError = true;
                DataPointBinding.ValidatesOnDataErrors = true;
                DataPointBinding.ValidatesOnExceptions = true;
                DataPointBinding.ValidatesOnNotifyDataErrors = true;
                
                DataPointBinding.BindsDirectlyToSource = true;
                // With an Explicit trigger, edits on the target reach the DataPoint only when
                // UpdateSource is called on the binding expression.
                DataPointBinding.UpdateSourceTrigger = UpdateSourceTrigger.Explicit;

                // The parameter's Default is shown whenever the path cannot produce a value.
                DataPointBinding.FallbackValue = Default;

                // The grandparent element is told about the binding state before the rebind, and
                // only when both parent levels exist.
                if( Parent != null && Parent.Parent != null )
                    Parent.Parent.UpdateDataBindingState( this );
                // The expression returned by RebindValue is kept so the binding can be driven or
                // cleared later.
                DataPointBindingExpressionBase = RebindValue( DataPointBinding );
            }
            else if( !CanCreateBinding && !IsIndirect )
                this.ClearDataPointBinding();

            m_PointBindingExpressionIsBeingProcessed = false;
        }
        
        /// <summary>
        /// Keeps DataPointAttribute when it already suits the value; otherwise it picks the richest
        /// supported form, trying VQT, then TableData, then VectorData, then Value. For example,
        /// with vector support only, Quality is replaced by VectorData, while TableDataColumns is
        /// kept. Any attribute that is not Value, and not the matching special form, is replaced,
        /// so Default is always replaced.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl( System.Runtime.CompilerServices.MethodImplOptions.NoInlining )]
        public void SetDefaultDataPointAttribute()
        {
            // Only change the attribute when the current one doesn't suit the value:
            bool AttributeNeedsChanging;

            // Value is always acceptable, and each special attribute is accepted only when the
            // value supports that form.
            if( DataPointAttribute == DataHubPointAttributes.Value )
                AttributeNeedsChanging = false;
            else if( ValueSupportsVQT && DataPointAttribute == DataHubPointAttributes.VQT )
                AttributeNeedsChanging = false;
            else if( ValueSupportsTableData && DataPointAttribute == DataHubPointAttributes.TableData )
                AttributeNeedsChanging = false;
            else if( ValueSupportsVectorData )
                AttributeNeedsChanging = DataPointAttribute != DataHubPointAttributes.VectorData && DataPointAttribute != DataHubPointAttributes.TableDataColumns;
            else
                AttributeNeedsChanging = true;

            if( !AttributeNeedsChanging )
                return;

            // Want the most sensible option:
            if( ValueSupportsVQT )
                DataPointAttribute = DataHubPointAttributes.VQT;
            else if( ValueSupportsTableData )
                DataPointAttribute = DataHubPointAttributes.TableData;
            else if( ValueSupportsVectorData )
                DataPointAttribute = DataHubPointAttributes.VectorData;
            else
                DataPointAttribute = DataHubPointAttributes.Value;
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Fetched from ConverterHelper on first read and cached. A null result is not cached, so
        /// the lookup runs again on the next read.
        /// </summary>
        public IValueConverter ValueConverter
        {
            [System.Runtime.CompilerServices.MethodImpl( System.Runtime.CompilerServices.MethodImplOptions.NoInlining )]
            get
            {
                if( this._ValueConverter == null )
                    _ValueConverter = ConverterHelper.GetConverter( this, PropertyEditorPurposes.Value );
                return this._ValueConverter;
            }
        }

        /// <summary>
        /// Stays null until TargetPathMemberType is known; after that the helper is created once
        /// and reused.
        /// </summary>
        public object ValueConverterParameter
        {
            [System.Runtime.CompilerServices.MethodImpl( System.Runtime.CompilerServices.MethodImplOptions.NoInlining )]
            get
            {
                if( this._ValueConverterParameter == null && this.TargetPathMemberType != null )
                    _ValueConverterParameter = new BindingParameterHelper( null, this.TargetPathMemberType );
                return this._ValueConverterParameter;
            }
        }

        #endregion

        #region IPageElementParameter Members

        /// <summary>
        /// True when the value comes from a point, simple or script binding.
        /// </summary>
        public bool IsValueBound
        {
            // Any binding type other than None counts as bound.
            get { return BindingType != ParameterBindingType.None; }
        }

        /// <summary>
        /// The interface uses the control-helper BindingType, which is converted to and from
        /// ParameterBindingType on every access.
        /// </summary>
        BindingType IPageElementParameter.BindingType
        {
            get { return BindingType.ToControlHelperBindingType(); }
            set { BindingType = value.ToParameterBindingType(); }
        }

        string IPageElementParameter.GetBindingExpression( BindingType bindingType )
        {
            return GetBindingExpression( bindingType.ToParameterBindingType() );
        }

        void IPageElementParameter.SetBindingExpression( BindingType bindingType, string bindingExpression )
        {
            SetBindingExpression( bindingType.ToParameterBindingType(), bindingExpression );
        }

        public void SetBindingType( BindingType bindingType )
        {
            BindingType = bindingType.ToParameterBindingType();
        }

        public void SetDataPointAttribute( DataHubPointAttributes attribute )
        {
            DataPointAttribute = attribute;
        }

        /// <summary>
        /// A message set by the control itself; it is kept as ExternallySetInformationString so that
        /// a rebind shows it again.
        /// </summary>
        public void SetInformationString( string informationString, bool isError, bool preserveOnRebind, bool preserveUntilValueChange )
        {
            // Stored separately so the message can be shown again after a rebind.
            ExternallySetInformationString = informationString;
            Helper.SetInformationString( this, informationString, ParameterErrorType.ExternallySet, isError ? InformationStringType.Error : InformationStringType.Information, preserveOnRebind, preserveUntilValueChange );
        }

        [System.Runtime.CompilerServices.MethodImpl( System.Runtime.CompilerServices.MethodImplOptions.NoInlining )]
        [Scripting.SSharp.Runtime.Promote( true )]
        public Binding CreateValueBindingToSource( object source, string sourcePropertyPath )
        {
            Binding ValueBinding = new Binding();
            ValueBinding.Source = source;
            ValueBinding.Path = new PropertyPath( sourcePropertyPath );
            // Reading ValueConverterParameter may create it if TargetPathMemberType is already
            // known.
            ValueBinding.ConverterParameter = this.ValueConverterParameter;

            ValueBinding.Mode = BindingMode.OneWay;
            ValueBinding.Converter = ValueConverter;
            ValueBinding.FallbackValue = Default;

            ValueBinding.NotifyOnValidationError = true;
            ValueBinding.ValidatesOnDataErrors = true;
            ValueBinding.ValidatesOnExceptions = true;
            ValueBinding.ValidatesOnNotifyDataErrors = true;
            ValueBinding.BindsDirectlyToSource = true;

            return ValueBinding;
        }

        [System.Runtime.CompilerServices.MethodImpl( System.Runtime.CompilerServices.MethodImplOptions.NoInlining )]
        [Scripting.SSharp.Runtime.Promote( true )]
        public Binding CreateBindingToValue()
        {
            Binding ValueBinding = new Binding( "Value" );
            ValueBinding.Source = this;
            ValueBinding.Mode = BindingMode.OneWay;

            ValueBinding.NotifyOnValidationError = true;
            ValueBinding.ValidatesOnDataErrors = true;
            ValueBinding.ValidatesOnExceptions = true;
            ValueBinding.ValidatesOnNotifyDataErrors = true;
            ValueBinding.BindsDirectlyToSource = true;
            ValueBinding.UpdateSourceTrigger = UpdateSourceTrigger.Default;

            ValueBinding.FallbackValue = "";

            ValueBinding.Converter = ValueConverter;
            ValueBinding.ConverterParameter = ValueConverterParameter;

            return ValueBinding;
        }

        /// <summary>
        /// The script is created on the first call only; later calls just replace its ScriptText on
        /// the existing ScriptExpression.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl( System.Runtime.CompilerServices.MethodImplOptions.NoInlining )]
        private void ProcessScriptBindingExpression()
        {
            if( m_ScriptBindingScriptExpression == null )
            {
                // The script runs against the content of the element's control container when one
                // exists, and against a null context otherwise.
                DynamicElement Element = Parent.Parent.DynamicElement;
                DependencyObject ScriptContext = null;
                if( Element != null && Element.ControlContainer != null )
                    ScriptContext = Element.ControlContainer.Content as DependencyObject;

                m_ScriptBindingScriptExpression = ScriptHelper.CreateScript( ScriptContext, ParameterName, ScriptBindingExpression, true );

                // Subscribing keeps Value updated whenever the script's result changes.
                m_ScriptBindingScriptExpression.ResultChanged += new ScriptExpression.ResultChangedEventHandler(this.scriptBindingScriptExpression_ResultChanged);

                // Propogate the current result too:
                scriptBindingScriptExpression_ResultChanged( m_ScriptBindingScriptExpression, new ResultChangedEventArgs( m_ScriptBindingScriptExpression.Result ) );
            }
            else
                m_ScriptBindingScriptExpression.ScriptText = ScriptBindingExpression;
        }

        /// <summary>
        /// Lists the point attributes that suit the value's kind. Numeric values are tested first,
        /// so a numeric value that also supports table data gets the numeric list of Quality, Value
        /// and, if supported, VQT.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl( System.Runtime.CompilerServices.MethodImplOptions.NoInlining )]
        public List<object> GetApplicableDataHubPointAttributes()
        {
            List<object> Attributes;

            if( ValueIsNumeric )
            {
                Attributes = new List<object>();
                Attributes.Add( DataHubPointAttributes.Quality );
                Attributes.Add( DataHubPointAttributes.Value );

                if( ValueSupportsVQT )
                    Attributes.Add( DataHubPointAttributes.VQT );
            }
            else if( ValueSupportsTableData || ValueSupportsVectorData )
            {
                Attributes = new List<object>();

                if( ValueSupportsTableData )
                    Attributes.Add( DataHubPointAttributes.TableData );

                if( ValueSupportsVectorData )
                {
                    Attributes.Add( DataHubPointAttributes.VectorData );
                    Attributes.Add( DataHubPointAttributes.TableDataColumns );
                }
            }
            else
            {
                // Any other value starts from every entry EnumHelper returns for the enum, minus
                // the table, vector and, when unsupported, VQT entries.
                Attributes = EnumHelper.GetNames( typeof( DataHubPointAttributes ) ) as List<object>;
                if( !this.ValueSupportsVQT ) Attributes.Remove( Valrotia.DataHubWebView.Controls.DataHubPointAttributes.VQT );
                Attributes.Remove( Valrotia.DataHubWebView.Controls.DataHubPointAttributes.TableData );
                Attributes.Remove( Valrotia.DataHubWebView.Controls.DataHubPointAttributes.VectorData );
                Attributes.Remove( Valrotia.DataHubWebView.Controls.DataHubPointAttributes.TableDataColumns );
            }

            return Attributes;
        }

        /// <summary>
        /// Passes the value through ValueConverter with TargetPathMemberType as the target type and
        /// no parameter or culture, then stores the result. Without a converter, the value is
        /// stored unchanged. The stored value is also returned to the caller.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl( System.Runtime.CompilerServices.MethodImplOptions.NoInlining )]
        [Scripting.SSharp.Runtime.Promote( true )]
        public object SetValueWithConversion( object value )
        {
            if( this.ValueConverter != null )
                value = this.ValueConverter.Convert( value, this.TargetPathMemberType, null, null );
            this.Value = value;
            return value;
        }

        #endregion

        #region scriptBindingScriptExpression_ResultChanged

        /// <summary>
        /// An IVqt result is passed whole only when the value supports VQT; otherwise only its
        /// inner Value is used. Any other result is passed through as it is.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl( System.Runtime.CompilerServices.MethodImplOptions.NoInlining )]
        private void scriptBindingScriptExpression_ResultChanged( object sender, ResultChangedEventArgs e )
        {
            object value = e.Result;
            if( value is Valrotia.DHSilverlightAPI.IVqt )
                if( this.ValueSupportsVQT )
                    this.SetValueWithConversion( value );
                else
                    this.SetValueWithConversion( ( value as Valrotia.DHSilverlightAPI.IVqt ).Value );
            else
                this.SetValueWithConversion( value );
        }

        #endregion

    }
}
