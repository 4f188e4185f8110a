using System;
using System.Windows;
using System.Windows.Data;

namespace Valrotia.DataHubWebView
{
    /// <summary>
    /// The two-way link between a parameter and one member of the placed control that its target
    /// path names: BoundValue is bound to the member, a change of the member reaches the
    /// parameter's Value unless updates are suspended, and the parameter writes BoundValue to
    /// change the member.
    /// </summary>
    public class TargetPathBinding : DependencyObject, IDisposable
    {
        public static readonly DependencyProperty BoundValueProperty =
            DependencyProperty.Register("BoundValue", typeof(object), typeof(TargetPathBinding), new PropertyMetadata(null, OnBoundValueChanged));

        public TargetPathBinding(Parameter parameter)
        {
            Parameter = parameter;
        }

        public Parameter Parameter { get; private set; }

        public PropertyPath PropertyPath { get; set; }

        public BindingExpressionBase BindingExpression { get; set; }

        /// <summary>
        /// While true, changes of the bound member do not reach the parameter.
        /// </summary>
        public bool SuspendParameterValueUpdates { get; set; }

        public object BoundValue
        {
            get { return GetValue(BoundValueProperty); }
            set { SetValue(BoundValueProperty, value); }
        }

        static void OnBoundValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var binding = (TargetPathBinding)d;
            if (binding.SuspendParameterValueUpdates || binding.Parameter == null)
                return;
            if (!object.Equals(binding.Parameter.Value, e.NewValue))
                binding.Parameter.Value = e.NewValue;
        }

        /// <summary>
        /// Ends the link: the binding to the control's member is removed and the parameter is no
        /// longer told of changes.
        /// </summary>
        public void Dispose()
        {
            SuspendParameterValueUpdates = true;
            BindingOperations.ClearBinding(this, BoundValueProperty);
            BindingExpression = null;
            Parameter = null;
        }
    }
}
