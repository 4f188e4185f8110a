/*
 * Holds the small data types passed around when parameters are bound: a value struct pairing a
 * binding kind with its expression, an optional data point and extra text, and event arguments
 * carrying the element whose binding type changed.
 */
using System;
using System.Windows;
using Scripting.SSharp.Runtime;

namespace Valrotia.DataHubWebView
{
	[PromoteAttribute(false)]
	public struct ParameterBindingInfo
	{
		public ParameterBindingType BindingType;
		public string BindingExpression;
		public DataPoint DataPoint;
		public string OtherInfo;

		/// <summary>
		/// Leaves DataPoint and OtherInfo null.
		/// </summary>
		public ParameterBindingInfo(ParameterBindingType bindingType, string bindingExpression)
			: this(bindingType, bindingExpression, null, null)
		{
		}

		public ParameterBindingInfo(ParameterBindingType bindingType, string bindingExpression, DataPoint point, string otherInfo)
		{
			BindingType = bindingType;
			BindingExpression = bindingExpression;
			DataPoint = point;
			OtherInfo = otherInfo;
		}
	}

	public class BindingTypeChangedEventArgs : EventArgs
	{
		public FrameworkElement FrameworkElement;

		public BindingTypeChangedEventArgs(FrameworkElement frameworkElement)
		{
			FrameworkElement = frameworkElement;
		}
	}
}
