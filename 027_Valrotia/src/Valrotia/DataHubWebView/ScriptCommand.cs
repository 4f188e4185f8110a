/*
 * Named script snippets that can be declared in XAML, with a list type holding them. A command
 * counts as executable while its Code is non-empty and it has not run yet, or is marked
 * repeatable.
 */
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;

namespace Valrotia.DataHubWebView
{
	/// <summary>
	/// Element content written in XAML is assigned to Code.
	/// </summary>
	[System.Windows.Markup.ContentProperty("Code")]
	public class ScriptCommand : DependencyObject
	{
		private bool m_HasExecuted;

		public ScriptCommand()
		{
			m_HasExecuted = false;
		}
		public string Code { get;set; }
		public string Name { get;set; }
		public bool Repeatable { get;set; }

        public bool GetHasExecuted()
		{
			return m_HasExecuted;
		}

		public	void SetHasExecuted(bool state)
		{
			m_HasExecuted = state;
		}

		public bool CanExecute()
		{
			// A non-repeatable command becomes executable again only after SetHasExecuted(false).
			if (!m_HasExecuted || Repeatable)
			{
				if (Code != null)
				{
					return Code != "";
				}
			}
			return false;
		}

		/// <summary>
		/// Only marks the command as executed and reports true; the code text itself is not run
		/// here.
		/// </summary>
		public bool Execute()
		{
			if (CanExecute())
			{
				SetHasExecuted(true);
				return true;
			}
			return false;
		}
	}

	public class ScriptCommandList : DependencyObject
	{
		public ScriptCommandList()
		{
			// The property is registered with no default, so each list gets its own collection
			// here rather than sharing one between instances.
			Commands = new ObservableCollection<ScriptCommand>();
		}

		
		public ObservableCollection<ScriptCommand> Commands
		{
			get { return (ObservableCollection<ScriptCommand>)GetValue(CommandsProperty); }
			set { SetValue(CommandsProperty, value); }
		}

		// Using a DependencyProperty as the backing store for Commands.  This enables animation, styling, binding, etc...
		public static readonly DependencyProperty CommandsProperty =
			DependencyProperty.Register("Commands", typeof(ObservableCollection<ScriptCommand>), typeof(ScriptCommandList), null);
	}

}
