/*
 * Bundles what a script expression runs with: the sending object, its page element, the event
 * arguments and the expression, each exposed to scripts through a promoted property. Element is
 * either given or resolved from Me on first read, ElementData is an Expando stored in that
 * element's user data, and Page follows the element.
 */
using System;
using System.Windows;
using Valrotia.DataHubWebView.Controls;
using Scripting.SSharp.Runtime;
using Scripting.SSharp.Runtime.Promotion;

namespace Valrotia.DataHubWebView
{
	[Promote(false)]
	public class IntrinsicObjects
	{
		private object _me;
		private IPageElement _element;
		private object _eventArgs;
		private ScriptExpression _expression;

		public IntrinsicObjects(object me, IPageElement element, object eventArgs, ScriptExpression expression)
		{
			Me = me;
			Element = element;
			EventArgs = eventArgs;
			__Expression = expression;
		}

		[Promote(true)]
		public object Me
		{
			get
			{
				return _me;
			}
			private set
			{
				_me = value;
			}
		}

		private IPageElement _Element
		{
			get
			{
				return _element;
			}
			set
			{
				_element = value;
			}
		}

		[Promote(true)]
		public IPageElement Element
		{
			get
			{
				if (_Element == null && Me != null)
				{
					// Resolved once and cached, but this path skips the setter, so no Expando is
					// attached here.
					_Element = ScriptHelper.GetHostingElement(Me as DependencyObject);
				}
				return _Element;
			}
			private set
			{
				_Element = value;
				if (value != null)
				{
					IPageElement element = _Element;
					// An existing Expando is kept, so objects sharing one element share its
					// ElementData.
					if (element != null && !(element.GetUserData("ElementData") is Expando))
					{
						element.SetUserData("ElementData", new Expando());
					}
				}
			}
		}

		[Promote(true)]
		public Expando ElementData
		{
			get
			{
				// Reads the backing field, so an element not yet resolved from Me gives null.
				IPageElement element = _Element;
				if (element == null)
				{
					return null;
				}
				return element.GetUserData("ElementData") as Expando;
			}
		}

		[Promote(true)]
		public IPage Page
		{
			get
			{
				// With no element, Me is used if it is a page, otherwise the current page.
				if (Element == null)
				{
					if (!(Me is IPage))
					{
						return ScriptHelper.CurrentPage;
					}
					return Me as IPage;
				}
				return Element.HostingPage;
			}
		}

		[Promote(true)]
		public object EventArgs
		{
			get
			{
				return _eventArgs;
			}
			set
			{
				_eventArgs = value;
			}
		}

		[Promote(true)]
		public string EventName
		{
			get
			{
				return __Expression.EventName;
			}
		}

		[Promote(true)]
		public ScriptExpression __Expression
		{
			get
			{
				return _expression;
			}
			private set
			{
				_expression = value;
			}
		}
	}
}
