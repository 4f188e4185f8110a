/*
 * Backs a WPF dialog that edits one historian connection: the historian type, deadband limits and
 * the list of points to record. The constructor offers only plugin types that are not hidden and
 * whose license key the owner thread's license info accepts. SetDataContext binds a connection,
 * and picking another type rebuilds the connection on the main thread and rebinds it. The point
 * selector is filled from the connection's saved points once it loads. Value converters and a
 * per-plugin template selector serve the dialog's bindings.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;



namespace Valrotia.Historian
{
	/// <summary>
	/// Bindable deadband and rate limits; each setter returns early on an equal value, so
	/// PropertyChanged fires only on a real change.
	/// </summary>
	public class HistorianDeadband : INotifyPropertyChanged
	{
		bool useAbsoluteDeadband;
		bool usePercentDeadband;
		bool useMaxSkippedValues;
		bool useSecondsTimeBetweenValues;

		double absoluteDeadband;
		double percentDeadband;
		int maxSkippedValues;
		double MaxSecondsBetweenValues_;

		public event PropertyChangedEventHandler PropertyChanged;


		public bool UseAbsoluteDeadband
		{
			get { return useAbsoluteDeadband; }
			set
			{
				if (useAbsoluteDeadband == value)
					return;
				useAbsoluteDeadband = value;
				OnPropertyChanged(nameof(UseAbsoluteDeadband));
			}
		}


		public double AbsoluteDeadband
		{
			get { return absoluteDeadband; }
			set
			{
				if (absoluteDeadband == value)
					return;
				absoluteDeadband = value;
				OnPropertyChanged(nameof(AbsoluteDeadband));
			}
		}


		public bool UsePercentDeadband
		{
			get { return usePercentDeadband; }
			set
			{
				if (usePercentDeadband == value)
					return;
				usePercentDeadband = value;
				OnPropertyChanged(nameof(UsePercentDeadband));
			}
		}


		public double PercentDeadband
		{
			get { return percentDeadband; }
			set
			{
				if (percentDeadband == value)
					return;
				percentDeadband = value;
				OnPropertyChanged(nameof(PercentDeadband));
			}
		}


		public bool UseMaxSkippedValues
		{
			get { return useMaxSkippedValues; }
			set
			{
				if (useMaxSkippedValues == value)
					return;
				useMaxSkippedValues = value;
				OnPropertyChanged(nameof(UseMaxSkippedValues));
			}
		}


		public int MaxSkippedValues
		{
			get { return maxSkippedValues; }
			set
			{ if (maxSkippedValues == value)
					return;
				maxSkippedValues = value;
				OnPropertyChanged(nameof(MaxSkippedValues));
			}
		}


		public bool UseSecondsTimeBetweenValues
		{
			get { return useSecondsTimeBetweenValues; }
			set
			{
				if (useSecondsTimeBetweenValues == value)
					return;
				useSecondsTimeBetweenValues = value;
				OnPropertyChanged(nameof(UseSecondsTimeBetweenValues));
			}
		}


		public double MaxSecondsBetweenValues
		{
			get { return MaxSecondsBetweenValues_; }
			set
			{
				if (MaxSecondsBetweenValues_ == value)
					return;
				MaxSecondsBetweenValues_ = value;
				OnPropertyChanged(nameof(MaxSecondsBetweenValues));
			}
		}


	  public HistorianDeadband()
	  {
		 }


		/// <summary>
		/// The four Use flags and the numeric limits are copied. Events
		/// fire only for values that differ.
		/// </summary>
		public void CopyFrom(HistorianDeadband other)
		{
			// Numeric limits are copied before the Use flags, so listeners that react to a flag
			// turning on already see the new limit.
			AbsoluteDeadband = other.AbsoluteDeadband;
			PercentDeadband = other.PercentDeadband;
			MaxSkippedValues = other.MaxSkippedValues;
			MaxSecondsBetweenValues = other.MaxSecondsBetweenValues;
			UseAbsoluteDeadband = other.UseAbsoluteDeadband;
			UsePercentDeadband = other.UsePercentDeadband;
			UseMaxSkippedValues = other.UseMaxSkippedValues;
			UseSecondsTimeBetweenValues = other.UseSecondsTimeBetweenValues;
		}




		public virtual void OnPropertyChanged(string propertyName)
		{
			PropertyChangedEventHandler handler = PropertyChanged;
			if (handler != null)
				handler(this, new PropertyChangedEventArgs(propertyName));
		}
	}







	/// <summary>
	/// Interaction logic for HistorianSettingsDialog.xaml
	/// </summary>
	public partial class HistorianSettingsDialog : PersistentWindow, INotifyPropertyChanged
	{
		/// <summary>
		/// The connection being edited; it is also the window's DataContext once SetDataContext
		/// runs.
		/// </summary>
		IHistorianConnection config;
		public IHistorianConnection Config
		{
			get { return config; }
			set
			{
				if (Equals(config, value))
					return;
				config = value;
				OnPropertyChanged(nameof(Config));
			}
		}


		HistorianConfigThread ownerThread;
		public HistorianConfigThread OwnerThread
		{
			get { return ownerThread; }
			private set
			{
				if (Equals(ownerThread, value))
					return;
				ownerThread = value;
				OnPropertyChanged(nameof(OwnerThread));
			}
		}


		ObservableCollection<HistorianPluginType> AvailableHistorians_ = new ObservableCollection<HistorianPluginType>();
		public ObservableCollection<HistorianPluginType> AvailableHistorians
		{
			get { return AvailableHistorians_; }
			set 
			{
				if (Equals(AvailableHistorians_, value))
					return;
				AvailableHistorians_ = value;
				OnPropertyChanged(nameof(AvailableHistorians));
			}
		}


		HistorianPluginType selectedHistorian;
		public HistorianPluginType SelectedHistorian
		{
			get { return selectedHistorian; }
			set 
			{
				if (Equals(selectedHistorian, value))
					return;
				selectedHistorian = value;
				OnPropertyChanged(nameof(SelectedHistorian));
			}
		}


		/// <summary>
		/// Stays null until the selector's Loaded event, so SelectedPoints returns null before
		/// then.
		/// </summary>
		DataPointSelector PointSelector;


		public event PropertyChangedEventHandler PropertyChanged;
		/// <summary>
		/// Stored in UserDataProperty and passed on unchanged when a type change rebinds a new
		/// connection.
		/// </summary>
		public object UserData { get { return GetValue(UserDataProperty); } set { if (Equals(UserData, value)) return; SetValue(UserDataProperty, value); OnPropertyChanged(nameof(UserData)); } }




		public HistorianSettingsDialog(HistorianConfigThread ownerThread)
		{
			this.OwnerThread = ownerThread;
			// Each plugin type is checked against this license info, so an unlicensed type never
			// appears in the list.
			LicenseInfo licInfo = this.OwnerThread.GetLicenseInfo();

			List<HistorianPluginType> tmpHistorianTypes = Historian.GetHistorianTypes(false);
			foreach (HistorianPluginType histType in tmpHistorianTypes)
			{
				bool haveLicense = licInfo.HaveNodeLicense(histType.LicenseKey);
				if (histType.IsHidden==false && haveLicense == true)
					AvailableHistorians.Add(histType);

			}


			// Runs before InitializeComponent, so the saved window settings apply before the XAML
			// content is built.
			SetWindowConfiguration(Historian.WindowSettings, "HistorianSettingsDialog");

			InitializeComponent();

			// Closing ends this window's dispatcher loop, which stops the thread that runs the
			// dialog.
			Closed += new EventHandler(HistorianSettingsDialog_Closed);
			Loaded += HistorianSettingsDialog_Loaded;
		}


		private void HistorianSettingsDialog_Loaded(object sender, RoutedEventArgs e)
		{
			ownerThread.TranslateXamlText(this);
		}



		void HistorianSettingsDialog_Closed(object sender, EventArgs e)
		{
			Dispatcher.InvokeShutdown();
		}


		public void SetDataContext(IHistorianConnection connectionConfig, object userData)
		{
			// DataContext and Config point to the same connection. SelectedHistorian becomes the
			// available type whose Id matches the connection's HistorianType, or null if that type
			// was filtered out.
			this.DataContext = this.Config = connectionConfig;
			this.UserData = userData;
			SelectedHistorian = AvailableHistorians.FirstOrDefault(x => x.Id == connectionConfig.HistorianType);
		}



		public IList<DataPoint> SelectedPoints
		{
			get
			{
				// Returns null until PointSelector_Loaded has stored the selector.
				return PointSelector?.GetSelectedPoints();
			}
		}



		public IHistorianConnection GetConnectionConfig()
		{
			return this.Config;
		}



		private void BOk_Click(object sender, RoutedEventArgs e)
		{
			DialogResult = true;
		}



		private void BCancel_Click(object sender, RoutedEventArgs e)
		{
			DialogResult = false;			
		}



		/// <summary>
		/// Lets XAML bind to UserData; the CLR setter also raises PropertyChanged for
		/// INotifyPropertyChanged listeners.
		/// </summary>
		public static readonly DependencyProperty UserDataProperty = DependencyProperty.Register("UserData", typeof(object), typeof(HistorianSettingsDialog));



		private void CBHistorianType_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			// Only an added item starts a rebuild. Clearing the selection leaves the current
			// connection in place.
			if (e.AddedItems.Count > 0)
			{
				var pluginType = (HistorianPluginType)e.AddedItems[0];

				IHistorianConnection conn = this.Config;

				var dlg = this;

				// Runs synchronously on the main thread, so conn holds the new connection, or
				// null, when the call returns.
				PluginClass.m_MainThread.RunInMainlineSync(()=>
				{
						//Preserve settings
						HistorianSettings settings = Config.Settings.Copy();
						// Copying the current settings keeps the user's edits when switching
						// types; only HistorianType changes to the newly picked type.
						settings.HistorianType = pluginType.Id;

					conn = Historian.CreateConnection(Config.Thread, pluginType.Type);
					if (conn != null)
					{

						// The new connection takes the old one's state and then the edited
						// settings, keeps the old Id so it still refers to the same entry, and
						// rebuilds its settings from them.
						conn.CopyFrom(Config);
						conn.Settings.CopyFrom(settings);
						conn.SetIdentity(Config.Id);
						conn.RebuildSettings();
					}
					else
					{
						if (e.RemovedItems.Count > 0)
						{
							var oldType = (HistorianPluginType)e.RemovedItems[0];
							// BeginInvoke defers the revert until the current selection change has
							// finished. If creation fails and nothing was selected before, no
							// revert happens and the old connection stays bound.
							dlg.Dispatcher.BeginInvoke(new Action(() => { SelectedHistorian = oldType; }));
						}
					}
				});


				// Rebinding through SetDataContext also sets SelectedHistorian to the newly
				// created type.
				if (conn != null)
					SetDataContext(conn, UserData);
			}
		}



		private void PointSelector_NameMappingRequired(object sender, NameMappingEventArgs e)
		{
			// Alternate point names come from a regex replace using the connection's NamePattern
			// and NameReplacement settings. For example, pattern ^Plant\. with an empty
			// replacement turns Plant.Temp into Temp.
			string pattern = Config.Settings.GetString("NamePattern");
			string replacement = Config.Settings.GetString("NameReplacement");

			// A blank pattern, or one that throws in the try block below, leaves AlternateNames
			// unset.
			if (!string.IsNullOrWhiteSpace(pattern))
			{
				try
				{
					var re = new Regex(pattern);
					var newNames = new List<string>();
					// A missing replacement is treated as empty, so matched text is removed.
					replacement = replacement ?? "";
					foreach (var p in e.Points)
						newNames.Add(re.Replace(p.Name, replacement));
					e.AlternateNames = newNames;
				}
				catch { }
			}


		}



		private void PointSelector_Loaded(object sender, RoutedEventArgs e)
		{
			PointSelector = sender as DataPointSelector;
			// Saved names that are not patterns are read as real points through the owner thread.
			var initialPoints = OwnerThread.ReadPoints(Config.Settings.Points.Where(p => !DataPointBase.NameIsPattern(p)).ToArray(), true);

			var initialPoints_observable = new ObservableCollection<DataPoint>(initialPoints);
			// Pattern names cannot be read as single points, so each one is added as a plain
			// DataPoint built from the name.
			foreach (var p in Config.Settings.Points.Where(p => DataPointBase.NameIsPattern(p)))
				initialPoints_observable.Add(new DataPoint(p));

			PointSelector.SetOwnerThread(OwnerThread, initialPoints_observable, OwnerThread.Model);
		}



		public static void AddPointPickerTemplate(string historianPluginTypeID, Type templateType)
		{
			// Dictionary.Add throws if the same plugin type Id is registered twice.
			PointSelectorItemTemplateSelector.DataTemplateControlTypes.Add(historianPluginTypeID, templateType);
		}



		public virtual void OnPropertyChanged(string propertyName)
		{
			PropertyChangedEventHandler handler = PropertyChanged;
			if (handler != null)
				handler(this, new PropertyChangedEventArgs(propertyName));
		}


	}




	public class StringNotEmptyConverter : IValueConverter
	{
		public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			// Non-string values count as empty and give false. Binding is one-way, and ConvertBack
			// throws.
			return !string.IsNullOrWhiteSpace(value as string);
		}

		public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			throw new NotImplementedException();
		}
	}



	/// <summary>
	/// Expects the DataPoint in values[0] and the DataPointSelector in values[1]; it returns the
	/// first alternate name, or null if either value is missing or no mapping exists.
	/// </summary>
	public class AlternativeNameConverter : IMultiValueConverter
	{
		#region IMultiValueConverter Members

		public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			var point = (values.Length > 0) ? values[0] as DataPoint : null;
			var dps = (values.Length > 1) ? values[1] as DataPointSelector : null;

			string retVal = null;
			if (point != null && dps != null)
			{
				var alts = dps.FireNameMappingRequired(point);
				retVal = alts?.FirstOrDefault();
			}

			return retVal;
		}

		public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
		{
			throw new NotImplementedException();
		}

		#endregion
	}



	/// <summary>
	/// Picks the template for a HistorianPluginType by its Id. Found templates are cached per
	/// selector instance, while the control types registered through AddPointPickerTemplate are
	/// shared by all instances.
	/// </summary>
	public class PointSelectorItemTemplateSelector : DataTemplateSelector
	{
		public Dictionary<string, DataTemplate> additionalTemplates = new Dictionary<string, DataTemplate>();

		public PointSelectorItemTemplateSelector()
		{
			additionalTemplates = new Dictionary<string, DataTemplate>();
		}


		public DataTemplate DefaultTemplate { get; set; }

		public override DataTemplate SelectTemplate(object item, DependencyObject container)
		{
			DataTemplate template = DefaultTemplate;

			try
			{
				if (item != null)
				{
					// An item that is not a HistorianPluginType causes an exception, which the
					// catch below absorbs, so DefaultTemplate is returned.
					if (additionalTemplates.ContainsKey((item as HistorianPluginType).Id))
					{
						template = additionalTemplates[(item as HistorianPluginType).Id];
					}
					else if (DataTemplateControlTypes.Keys.Contains((item as HistorianPluginType).Id))
					{
						// The registered control is created only to read its resources. The
						// template stored under a key equal to the plugin Id is returned and
						// cached, so later calls skip the creation.
						var co = Activator.CreateInstance(DataTemplateControlTypes[(item as HistorianPluginType).Id]) as UserControl;
						// If no matching resource is found, nothing is cached, and the control is
						// created again on the next call.
						if (co != null)
							foreach (DictionaryEntry ent in co.Resources)
								if ((ent.Key as string) == (item as HistorianPluginType).Id && ent.Value is DataTemplate)
								{
									template = ent.Value as DataTemplate;
									additionalTemplates.Add((item as HistorianPluginType).Id, ent.Value as DataTemplate);
									break;
								}
					}
				}
			}
			catch (Exception)
			{ 
			}

			return template;
		}


		/// <summary>
		/// Maps a plugin type Id to the UserControl type whose resources hold that plugin's
		/// template.
		/// </summary>
		public static Dictionary<string, Type> DataTemplateControlTypes = new Dictionary<string, Type>();
	}

}
