/*
 * Saves and restores a WPF window's bounds as one comma-separated string inside an
 * XML-serializable list of key/value settings. ConfigurationSet keeps WindowSetting pairs, adds a
 * pair the first time a key is set, and sets IsChanged only when a stored value actually changes.
 * PersistentWindow uses the set and position key given through SetWindowConfiguration. On its
 * first load it restores the saved bounds and raises ChildWindowOpened; while closing it raises
 * ChildWindowClosed and writes the current bounds back.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Xml;
using System.Xml.Serialization;

namespace Valrotia
{
	[XmlRoot]
	public class WindowSetting : IEquatable<WindowSetting>
	{
		[XmlElement]
		public string Key { get; set; }
		[XmlElement]
		public string Value { get; set; }

		public WindowSetting Copy()
		{
			var result = new WindowSetting()
			{
				Key = this.Key,
				Value = this.Value,
			};

			return result;
		}

		public bool Equals(WindowSetting other)
		{
			return Key == other.Key && Value == other.Value;
		}
	}

	[XmlRoot]
	public class ConfigurationSet : IEquatable<ConfigurationSet>
	{
		public ConfigurationSet ()
		{
			this.WindowSettings = new List<WindowSetting>();
		}

		[XmlElement]
		public List<WindowSetting> WindowSettings { get; set; }

		[XmlIgnore]
		public bool IsChanged { get; set; }



		/// <summary>
		/// A new key starts with a null value, so adding it marks a change only if value is
		/// non-null; setting the same value again leaves IsChanged untouched.
		/// </summary>
		public void SetWindowSetting(string name, string value)
		{
			var setting = WindowSettings.FirstOrDefault(x => x.Key == name);
			if (setting == null)
			{
				setting = new WindowSetting()
				{
					Key = name,
				};
				WindowSettings.Add(setting);
			}

			if (setting.Value != value)
			{
				IsChanged = true;
				setting.Value = value;
			}
		}

		public string GetWindowSetting(string name)
		{
			var setting = WindowSettings.FirstOrDefault(x => x.Key == name);
			if (setting != null)
			{
				return setting.Value;
			}
			return null;
		}

		/// <summary>
		/// Each entry is copied into a new list, so later edits to either set do not reach the
		/// other.
		/// </summary>
		public void CopyFrom(ConfigurationSet other)
		{
			this.WindowSettings = other
				.WindowSettings
				.Select (x => x.Copy())
				.ToList()
			;

			IsChanged = other.IsChanged;
		}

		public ConfigurationSet Copy()
		{
			var result = new ConfigurationSet();

			result.CopyFrom(this);

			return result;
		}

		/// <summary>
		/// Compares entries pairwise through WindowSetting.Equals, so order matters and IsChanged
		/// is ignored.
		/// </summary>
		public bool Equals(ConfigurationSet other)
		{
			return WindowSettings.SequenceEqual(other.WindowSettings);
		}
	}


	public class PersistentWindow : Window
	{
		public PersistentWindow()
		{
			this.Loaded += PersistentWindow_Loaded;
			this.SavedListViews = new List<ListViewPersistor>();
		}

		void PersistentWindow_Loaded(object sender, RoutedEventArgs e)
		{
			// Unsubscribing makes the restore and the opened event run only on the first Loaded.
			this.Loaded -= PersistentWindow_Loaded;
			RestoreWindowPosition(ConfigSet);

			if (ChildWindowOpened != null)
			{
				ChildWindowOpened(this, null);
			}
		}

		protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
		{
			if (ChildWindowClosed != null)
			{
				ChildWindowClosed(this, null);
			}

			// Storing happens before base.OnClosing raises Closing, so the bounds are saved even
			// if a handler then cancels the close.
			StoreWindowPosition(ConfigSet);
			base.OnClosing(e);
		}


		private List<ListViewPersistor> SavedListViews;
		private string PositionName;

		public ConfigurationSet ConfigSet { get; set; }

		public event EventHandler ChildWindowOpened;
		public event EventHandler ChildWindowClosed;

		public void AddListView(ListView control, string columnWidthName, string columnOrderName)
		{
			var listViewDetails = new ListViewPersistor()
			{
				ListViewControl = control,
				ColumnOrderName = columnOrderName,
				ColumnWidthName = columnWidthName,
			};

			this.SavedListViews.Add(listViewDetails);
		}

		/// <summary>
		/// A null or empty positionName makes both StoreWindowPosition and RestoreWindowPosition do
		/// nothing.
		/// </summary>
		public void SetWindowConfiguration(ConfigurationSet configurationSet, string positionName)
		{
			ConfigSet = configurationSet;
			PositionName = positionName;
		}

		public void StoreWindowPosition(ConfigurationSet configSet)
		{
			if (!string.IsNullOrEmpty(PositionName))
			{
				// Invariant culture keeps the text, e.g. "100,50,800,600", parseable the same way
				// under any locale.
				string result = string.Format(CultureInfo.InvariantCulture, "{0},{1},{2},{3}", this.Left, this.Top, this.ActualWidth, this.ActualHeight);
				configSet.SetWindowSetting (PositionName, result);
			}
		}

		public void StoreListViewColumns(ListViewPersistor lvp)
		{
			var view = lvp.ListViewControl.View as GridView;
			double[] columnWidths = view.Columns.Select(col => col.Width).ToArray();
			var columnOrder = (from col in view.Columns select (col.Header as TextBlock).Text).ToArray();
		}

		/// <summary>
		/// Shift the window onto the desktop.
		/// </summary>
		public void ShiftWindowOntoScreen()
		{
			if (this.Top < SystemParameters.VirtualScreenTop)
			{
				this.Top = SystemParameters.VirtualScreenTop;
			}

			if (this.Left < SystemParameters.VirtualScreenLeft)
			{
				this.Left = SystemParameters.VirtualScreenLeft;
			}

			// Example: with a virtual screen left of 0 and width of 1920, a window at Left 1500
			// with Width 800 reaches 2300, which exceeds 1920, so Left becomes 1920 - 800 = 1120.
			// A window wider than the screen ends with Left beyond the left edge, because this
			// step runs after the left clamp.
			if (this.Left + this.Width >
				SystemParameters.VirtualScreenLeft + SystemParameters.VirtualScreenWidth)
			{
				this.Left =
					(SystemParameters.VirtualScreenWidth +
					 SystemParameters.VirtualScreenLeft) - this.Width;
			}

			if (this.Top + this.Height >
				SystemParameters.VirtualScreenTop + SystemParameters.VirtualScreenHeight)
			{
				this.Top =
					(SystemParameters.VirtualScreenHeight +
					 SystemParameters.VirtualScreenTop) - this.Height;
			}
		}

		public void RestoreWindowPosition(ConfigurationSet configSet)
		{
			if (!string.IsNullOrEmpty(PositionName))
			{
				try
				{
					string setting = configSet.GetWindowSetting (PositionName);
					if (!string.IsNullOrEmpty (setting))
					{
						// Any unparsable part throws before a bound is set, while fewer than four
						// parts throws after the earlier ones are assigned. The empty catch
						// swallows both cases, and a null configSet as well.
						var numStrings = setting.Split (new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
						var position = numStrings.Select (x => double.Parse (x, CultureInfo.InvariantCulture)).ToArray ();
                        
						this.Left = position [0];
						this.Top = position [1];
						this.Width = position [2];
						this.Height = position [3];
						ShiftWindowOntoScreen ();
					}
				}
				catch {}
			}
		}
		public void RestoreListViewColumns(ListViewPersistor lvp)
		{
		}

	}
}
