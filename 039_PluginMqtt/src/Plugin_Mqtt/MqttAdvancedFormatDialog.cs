/*
 * Backs a WPF dialog for editing an MQTT advanced parser configuration: its list of parsers, each
 * parser's JSON schema and scripts, its publish formats, and a library of parser templates kept as
 * files. Setting SelectedParser also fetches that parser's runtime from the
 * MqttAdvancedFormatManager built in the constructor. The test handlers use that runtime to run
 * the schema check and then the initialization, topic and parser scripts against the sample JSON,
 * and they report results through SampleReceiveOutput or Message. Templates are read from two
 * folders given by ScriptDocItem.TemplateFolderPath, while saves and imports go through
 * SaveTemplate, which writes to the folder given for false and then reloads the list. The manager
 * is disposed and set to null when the window starts closing.
 */
#pragma warning disable 1591

namespace Plugin_Mqtt
{
	using System;
	using System.Collections.Generic;
	using System.Collections.ObjectModel;
	using System.ComponentModel;
	using System.Diagnostics;
	using System.IO;
	using System.Linq;
	using System.Runtime.CompilerServices;
	using System.Windows;
	using System.Windows.Controls;
	using System.Windows.Input;
	using System.Windows.Interop;
	using Valrotia;
	using Microsoft.Win32;
	using Newtonsoft.Json;
	using NJsonSchema;
	using NJsonSchema.Generation;
	using Plugin_Mqtt.Helpers;

	/// <summary>
	/// Generic dialog box definition.
	/// </summary>
	public partial class MqttAdvancedFormatDialog : PersistentWindow, INotifyPropertyChanged
	{
		#region Constructors.
		#pragma warning disable 1591

		/// <summary>
		/// Static, so every instance of the dialog shares one settings set; the constructor passes
		/// it to SetWindowConfiguration under the "MqttAdvancedFormatDialog" key.
		/// </summary>
		private static ConfigurationSet WindowSettings = new ConfigurationSet();
		/// <summary>
		/// Name of the template subfolder, passed to TemplateFolderPath. Together with
		/// TemplateExtension it decides which files ReadTemplates picks up and what SaveTemplate
		/// writes.
		/// </summary>
		private string TemplateFolder = "MqttParsers";
		private string TemplateExtension = ".tpl";

		/// <summary>
		/// Created in the constructor, used to add, remove and look up parser runtimes, and
		/// disposed and set to null in the Closing handler.
		/// </summary>
		private MqttAdvancedFormatManager ParserManager;
		private MqttAdvancedParserConfig Config;
		private ThreadClass OwnerThread;

        /// <summary>
        /// The parser whose inline name editor is open. StopEditing closes it and clears this
        /// field.
        /// </summary>
        MqttAdvancedParser NameEditParser = null;

		MqttAdvancedParser _SelectedParser = null;
		public MqttAdvancedParser SelectedParser
		{
			get
			{
				return _SelectedParser;
			}
			set
			{
				if (Equals(_SelectedParser, value))
					return;
				// Each change of parser also replaces SelectedParserRuntime. When ParserManager is
				// null, the runtime becomes null.
				_SelectedParser = value;
				OnPropertyChanged("SelectedParser");
				{ SelectedParserRuntime = ParserManager?.GetRuntime(value); }
			}
		}

		MqttAdvancedParserRuntime _SelectedParserRuntime = null;
		public MqttAdvancedParserRuntime SelectedParserRuntime
		{
			get
			{
				return _SelectedParserRuntime;
			}
			set
			{
				if (Equals(_SelectedParserRuntime, value))
					return;
				_SelectedParserRuntime = value;
				OnPropertyChanged("SelectedParserRuntime");
			}
		}

		string _Message = null;
		public string Message
		{
			get
			{
				return _Message;
			}
			set
			{
				if (string.Equals(_Message, value))
					return;
				_Message = value;
				OnPropertyChanged("Message");
			}
		}

		private ObservableCollection<MqttAdvancedFormatTemplate> _Templates = null;
		public ObservableCollection<MqttAdvancedFormatTemplate> Templates
		{
			get
			{
				return _Templates;
			}
			set
			{
				if (Equals(_Templates, value))
					return;
				_Templates = value;
				OnPropertyChanged("Templates");
			}
		}

		MqttAdvancedFormatTemplate _SelectedTemplate = null;
		public MqttAdvancedFormatTemplate SelectedTemplate
		{
			get
			{
				return _SelectedTemplate;
			}
			set
			{
				if (Equals(_SelectedTemplate, value))
					return;
				_SelectedTemplate = value;
				OnPropertyChanged("SelectedTemplate");
			}
		}

		/// <summary>
		/// The publish format whose inline name editor is open. It is cleared by StopEditing along
		/// with NameEditParser.
		/// </summary>
		MqttPublishFormat NameEditPublishFormat = null;
        MqttPublishFormat _SelectedPublishFormat = null;
		public MqttPublishFormat SelectedPublishFormat
		{
			get
			{
				return _SelectedPublishFormat;
			}
			set
			{
				if (Equals(_SelectedPublishFormat, value))
					return;
				_SelectedPublishFormat = value;
				OnPropertyChanged("SelectedPublishFormat");
			}
		}

		String _SamplePublishOutput;
		public string SamplePublishOutput
		{
			get
			{
				return _SamplePublishOutput;
			}
			set
			{
				if (string.Equals(_SamplePublishOutput, value))
					return;
				_SamplePublishOutput = value;
				OnPropertyChanged("SamplePublishOutput");
			}
		}

		bool _IsValidJson = false;
		public bool IsValidJson
		{
			get
			{
				return _IsValidJson;
			}
			set
			{
				if (_IsValidJson == value)
					return;
				_IsValidJson = value;
				OnPropertyChanged("IsValidJson");
			}
		}

		Valrotia.Wpf.ScriptDocItem _ParserDocItemRoot = null;
		public Valrotia.Wpf.ScriptDocItem ParserDocItemRoot
		{
			get
			{
				return _ParserDocItemRoot;
			}
			set
			{
				if (Equals(_ParserDocItemRoot, value))
					return;
				_ParserDocItemRoot = value;
				OnPropertyChanged("ParserDocItemRoot");
			}
		}

		Valrotia.Wpf.ScriptDocItem _InitDocItemRoot = null;
		public Valrotia.Wpf.ScriptDocItem InitDocItemRoot
		{
			get
			{
				return _InitDocItemRoot;
			}
			set
			{
				if (Equals(_InitDocItemRoot, value))
					return;
				_InitDocItemRoot = value;
				OnPropertyChanged("InitDocItemRoot");
			}
		}

		Valrotia.Wpf.ScriptDocItem _PublishDocItemRoot = null;
		public Valrotia.Wpf.ScriptDocItem PublishDocItemRoot
		{
			get
			{
				return _PublishDocItemRoot;
			}
			set
			{
				if (Equals(_PublishDocItemRoot, value))
					return;
				_PublishDocItemRoot = value;
				OnPropertyChanged("PublishDocItemRoot");
			}
		}

        /// <summary>
        /// Initializes a new instance of the <see cref="MqttAdvancedFormatDialog"/> class.
        /// </summary>
        /// <param name="config">The configuration to modify by this dialog box.</param>
        /// <param name="ownerThread">The thread that spawned this dialog if on the scripting thread.</param>
        public MqttAdvancedFormatDialog(
            MqttAdvancedParserConfig config,
            ThreadClass ownerThread,
            ScriptRuntimeData runtimeData)
            : base()
		{
			// Initialize fields.

			this.InitializeComponent();
			this.SetWindowConfiguration(WindowSettings, "MqttAdvancedFormatDialog");

			this.OwnerThread = ownerThread;
			
			// The window's DataContext is the configuration object, and the same object is kept in
			// Config, so both point at the one instance.
			this.DataContext = this.Config = config;
			ParserManager = new MqttAdvancedFormatManager(this.Config, this.OwnerThread, runtimeData);
			ParserManager.RuntimeData = runtimeData;

			// The collection has to exist before LoadTemplates runs, because LoadTemplates clears
			// it and refills it.
			this.Templates = new ObservableCollection<MqttAdvancedFormatTemplate>();
			LoadTemplates();
			this.ParserDocItemRoot = new Valrotia.Wpf.ScriptDocItem("");
			this.InitDocItemRoot = new Valrotia.Wpf.ScriptDocItem("");
			this.PublishDocItemRoot = new Valrotia.Wpf.ScriptDocItem("");
			// The three doc trees start from roots with empty names. The Init tree is filled by
			// the same helper as the parser tree but with its extra flag set, and the publish tree
			// has a helper of its own.
			ScriptDocItemHelper.AddDocItems(this.ParserDocItemRoot);
			ScriptDocItemHelper.AddDocItems(this.InitDocItemRoot, true);
			ScriptDocItemHelper.AddPublishDocItems(this.PublishDocItemRoot);

			this.Closing += (s, e) =>
				{
					// Disposed when the window begins closing. Because the field is then null, the
					// SelectedParser setter's null-conditional call gives a null runtime from this
					// point on.
					ParserManager.Dispose();
					ParserManager = null;
				};

			this.Activated += (object sender, EventArgs e) =>
				{
					// Runs on every activation, passing the native window handle taken from the
					// HwndSource.
					WindowWrapper.ShowMinimizeAndMaximizeButtons(
						((HwndSource)PresentationSource.FromVisual(this)).Handle, false, true);
					// Setting ShowInTaskbar to false and then back to true leaves it true, while
					// making WPF apply the setting again after the window style call above.
					this.ShowInTaskbar = false;
					this.ShowInTaskbar = true;
				};

			// Internationalize.

			this.Loaded += new RoutedEventHandler(MqttAdvancedFormatDialog_Loaded);
		}

		/// <summary>
		/// Forwards to the owner thread's `_` when the dialog was opened from a scripting thread,
		/// and to MqttMainThread.Current's otherwise. The export and import handlers use it for
		/// their dialog titles.
		/// </summary>
		private string _(string s)
		{
			if (this.OwnerThread != null)
				return this.OwnerThread._(s);
			else
				return MqttMainThread.Current._(s);
		}

		private void MqttAdvancedFormatDialog_Loaded(object sender, RoutedEventArgs e)
		{
			// Runs once the window has loaded, so the visual tree already exists when it is passed
			// to TranslateXamlText.
			if (this.OwnerThread != null)
				this.OwnerThread.TranslateXamlText(this);
			else
				MqttMainThread.Current.TranslateXamlText(this);
		}

		private void LoadTemplates()
		{
			// Two folder paths come from the same subfolder name, one for each flag value.
			// SaveTemplate only writes into the folder returned for false.
			var templateFolder = Valrotia.Wpf.ScriptDocItem.TemplateFolderPath(this.TemplateFolder, true);
			var legacyTemplateFolder = Valrotia.Wpf.ScriptDocItem.TemplateFolderPath(this.TemplateFolder, false);
			var legacyTemplates = this.ReadTemplates(legacyTemplateFolder);
			var docTemplates = this.ReadTemplates(templateFolder);

			// Each folder's list is sorted by Name on its own and they are not merged. The
			// templates from the false folder always come first, followed by those from the true
			// folder, each group in alphabetical order.
			legacyTemplates.Sort((MqttAdvancedFormatTemplate x, MqttAdvancedFormatTemplate y) => x.Name.CompareTo(y.Name));
			docTemplates.Sort((MqttAdvancedFormatTemplate x, MqttAdvancedFormatTemplate y) => x.Name.CompareTo(y.Name));
			// The collection is cleared and refilled in place rather than replaced, so anything
			// bound to Templates keeps the same collection.
			this.Templates.Clear();
			foreach (var template in legacyTemplates)
				this.Templates.Add(template);
			foreach (var template in docTemplates)
				this.Templates.Add(template);
		}

		/// <summary>
		/// Returns an empty list when the folder is missing or can't be listed. Files matching the
		/// extension that fail to read are skipped silently, one at a time.
		/// </summary>
		public List<MqttAdvancedFormatTemplate> ReadTemplates(string dirname)
		{
			var result = new List<MqttAdvancedFormatTemplate>();

			try
			{
				if (Directory.Exists(dirname))
				{
					foreach (var filename in Directory.GetFiles(dirname, "*" + this.TemplateExtension))
					{
						try
						{
							var template = MqttMainThread.Current.ReadConfigFile<MqttAdvancedFormatTemplate>(filename);
							// The source path is recorded so that delete and export can find the
							// file again later.
							template.Filename = filename;
							result.Add(template);
						}
						catch { }
					}
				}
			}
			catch { }

			return result;
		}

		private bool SaveTemplate(MqttAdvancedFormatTemplate template, string filename)
		{
			var saved = false;

			try
			{
				var folder = Valrotia.Wpf.ScriptDocItem.TemplateFolderPath(this.TemplateFolder, false);

				// Any directory part is stripped, so an imported path such as a file in another
				// folder is written into the template folder under its bare file name.
				filename = Path.GetFileName(filename);
				// Adds the extension only when it is missing. For example, "Pump" becomes
				// "Pump.tpl", while "Pump.tpl" stays as it is.
				if (!filename.EndsWith(this.TemplateExtension ?? ""))
					filename += this.TemplateExtension;
				MqttMainThread.Current.WriteConfigFile(template, Path.Combine(folder, filename));
				// Reloads so the new or replaced file shows up in Templates in sorted position.
				this.LoadTemplates();
				saved = true;
			}
			catch (Exception ex)
			{
				// Failures are not thrown. They are logged through the owner thread's DataHubLog,
				// or the main thread's when there is no owner, and the method returns false.
				var msg = "[MQTT]: Could not save template: " + ex.Message;
				if (this.OwnerThread != null)
					this.OwnerThread.DataHubLog(LogFacility.Device, LogLevel.Error, msg);
				else
					MqttMainThread.Current.DataHubLog(LogFacility.Device, LogLevel.Error, msg);
			}

			return saved;
		}

		#pragma warning disable 0067
		/// <summary>
		/// Warning 0067, the unused-event warning, is suppressed around this declaration.
		/// </summary>
		public event PropertyChangedEventHandler PropertyChanged;
		#pragma warning restore 0067
		public virtual void OnPropertyChanged(string propertyName)
		{
			if (this.PropertyChanged != null)
				this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
		}

		#pragma warning restore 1591
		#endregion // Constructors.

		#region Control Handlers.

		/// <summary>
		/// Saves the selected parser as a template named by the user. The prompt starts with the
		/// parser's name, and a cancelled prompt or empty text saves nothing.
		/// </summary>
		private void BSaveTemplate_Click(object sender, RoutedEventArgs e)
		{
			if (this.SelectedParser != null)
			{
				var folder = Valrotia.Wpf.ScriptDocItem.TemplateFolderPath(this.TemplateFolder, false);
				string name = null;
				var dialog = new Valrotia.Wpf.TextPromptDialog(this, "Enter Name", "Name:", this.SelectedParser.Name, "MqttSaveParserDialog");
				if (dialog.ShowDialog() == true && !string.IsNullOrEmpty(dialog.Text))
				{
					name = dialog.Text;
					// The name becomes the file name, so a name holding any character that is
					// invalid in a file name is rejected with a message that lists those
					// characters.
					if (name.IndexOfAny(Path.GetInvalidFileNameChars()) >= 0)
					{
						MessageBox.Show(
							string.Format(
								"Template name cannot contain these characters:\n{0}",
								string.Join(", ", Path.GetInvalidFileNameChars())), "Invalid Name", MessageBoxButton.OK);
						return;
					}
					// The template holds a reference to the selected parser object itself, not a
					// copy, when it is handed to SaveTemplate.
					var template = new MqttAdvancedFormatTemplate()
					{
						Name = name,
						Parser = this.SelectedParser,
					};
					this.SaveTemplate(template, name);
				}
			}
		}

		/// <summary>
		/// Creates a new enabled parser, adds it to both the configuration and the manager, selects
		/// it, and then copies the template's parser into it. The template is also stored as
		/// SelectedTemplate, and a null template does nothing.
		/// </summary>
		private void LoadTemplate(MqttAdvancedFormatTemplate template)
		{
			this.SelectedTemplate = template;
			if (this.SelectedTemplate != null)
			{
				var newParser = new MqttAdvancedParser();
				this.Config.ParserDefinitions.Add(newParser);
				this.ParserManager.AddParser(newParser);
				this.SelectedParser = newParser;
				this.SelectedParser.IsEnabled = true;
				this.SelectedParser.CopyFrom(this.SelectedTemplate.Parser);
                var newName = this.SelectedTemplate.Name;
                // The check runs after the new parser has been added, so it looks at every parser
                // in the list, including the new one. If the name is taken, suffixes -0 to -999
                // are tried in order. For example, with "Pump" and "Pump-0" both present, the
                // result is "Pump-1". If all 1000 suffixes are taken, the template name is kept as
                // it is.
                if (this.Config.ParserDefinitions.Any(x => x.Name == newName))
                {
                    for (var i = 0; i < 1000; i++)
                    {
                        var tmpName = $"{this.SelectedTemplate.Name}-{i}";
                        if (!this.Config.ParserDefinitions.Any(x => x.Name == tmpName))
                        {
                            newName = tmpName;
                            break;
                        }
                    }
                }
                this.SelectedParser.Name = newName;
			}
		}

		private void BLoadTemplate_Click(object sender, RoutedEventArgs e)
		{
			// The template comes from the DataContext of the clicked element, which is the list
			// row the button belongs to.
			var template = (sender as FrameworkElement).DataContext as MqttAdvancedFormatTemplate;
			this.LoadTemplate(template);
		}

		private void BDeleteTemplate_Click(object sender, RoutedEventArgs e)
		{
			// The template is taken from the clicked row and also becomes SelectedTemplate before
			// the confirmation box is shown.
			this.SelectedTemplate = (sender as FrameworkElement).DataContext as MqttAdvancedFormatTemplate;
			if (this.SelectedTemplate != null
				&& MessageBox.Show(
					string.Format("Are you sure you want to delete {0}?", this.SelectedTemplate.Name),
					"Delete Template",
					MessageBoxButton.YesNo) == MessageBoxResult.Yes)
			{
				try
				{
					// The file is deleted only when it exists, and the entry is still removed from
					// the list either way. Any exception leaves the list unchanged and puts its
					// text in Message.
					if (File.Exists(this.SelectedTemplate.Filename))
						File.Delete(this.SelectedTemplate.Filename);
					this.Templates.Remove(this.SelectedTemplate);
				}
				catch (Exception ex)
				{
					this.Message = ex.Message;
				}
			}
		}

		private void LVTemplates_DoubleClick(object sender, MouseButtonEventArgs e)
		{
			// Uses SelectedTemplate as it already stands. LoadTemplate ignores null, so a double
			// click with nothing selected does nothing.
			var template = this.SelectedTemplate;
			this.LoadTemplate(template);
		}

		private void BAddParser_Click(object sender, RoutedEventArgs e)
		{
			var parser = new MqttAdvancedParser();
			var dialog = new Valrotia.Wpf.TextPromptDialog(this, "Enter Name", "Name:", "", "MqttAddParserDialog");
			if (dialog.ShowDialog() == true)
			{
				// An empty name falls back to "JSON Schema". A cancelled prompt adds no parser.
				parser.Name = string.IsNullOrEmpty(dialog.Text) ? "JSON Schema" : dialog.Text;
				if (this.Config == null)
					this.Config = new MqttAdvancedParserConfig();
				this.Config.ParserDefinitions.Add(parser);
				this.ParserManager.AddParser(parser);
				this.SelectedParser = parser;
			}
		}

		private void BRemoveParser_Click(object sender, RoutedEventArgs e)
		{
			if (this.SelectedParser != null)
			{
				var parser = this.SelectedParser;
				var list = this.Config.ParserDefinitions;
				// The index is read before removal so that a neighbour can be selected. For
				// example, removing the third of three parsers leaves a count of 2, so the index
				// is clamped to 1 and the new last parser is selected. If the list ends up empty,
				// the index becomes -1 and the selection is not changed.
				var index = list.IndexOf(parser);
				list.Remove(parser);
				this.ParserManager.RemoveParser(parser);
				if (index >= list.Count)
					index = list.Count - 1;
				if (index >= 0)
					this.SelectedParser = list[index];
			}
		}

		/// <summary>
		/// Validates the sample JSON against the schema and then runs the scripts through the
		/// parser's runtime. The runtime's SampleReceiveOutput is reset first, and the init output,
		/// topic init output, parser result, timing and execution log are then appended in that
		/// order.
		/// </summary>
		private void TestReceiveScript(int iterations)
		{
			if (this.SelectedParser != null)
			{
				var json = this.SelectedParser.SampleJsonMessage;
				object jsonData = null;
				try
				{
					this.Message = "";
					jsonData = this.ParserManager.ValidateSchema(this.SelectedParser.Schema, json);
				}
				catch (Exception x)
				{
					var s = x.Message;
					// Walks the inner-exception chain so that every level appears. For example, an
					// outer message A with inner message B gives "A: B".
					for (var y = x.InnerException; y != null; y = y.InnerException)
						s += @": " + y.Message;
					this.Message = @"JSON schema does not match the sample input: " + s;
				}
				// The scripts run only when validation produced data. A failed or null validation
				// leaves only the message.
				if (jsonData != null)
				{
					try
					{
						// runtime
						var runtime = this.ParserManager.GetRuntime(this.SelectedParser);

						// sample topic
						var topicData = new TopicData()
						{
							Parser = runtime.Parser,
							Topic = "topic/branch/leaf",
							PointLookup = new Dictionary<string, TopicData.TopicPathData>(),
						};

						// Run the initialization script.
						runtime.Commands.SetLedger("");
						runtime.SampleReceiveOutput = string.Empty;
						runtime.RunInitializationScript(true, out string initOutput);
						if (!string.IsNullOrEmpty(initOutput))
							runtime.SampleReceiveOutput += initOutput + "\n";

						// Use the sample topic set by the initialization script, if any.
						var topicVariable = runtime.Context.GetVariable("topic", true);
						// If the initialization script set a string variable named topic, it
						// replaces the sample topic "topic/branch/leaf".
						if (topicVariable is string topicString)
							topicData.Topic = topicString;

						// Run the simulation.
						if (runtime.IsInitialized)
						{
							// Set initial JSON
							runtime.Commands.SetJsonData(new JsonParserData(jsonData));

							// Apply a topic name modifier function if given.
							var newTopic = runtime.RunTopicNameModifierFunction(topicData, jsonData);
							// OriginalTopic is set only when the modifier returned a different,
							// non-null topic.
							if (newTopic != null && newTopic != topicData.Topic)
							{
								topicData.OriginalTopic = topicData.Topic;
								topicData.Topic = newTopic;
							}

							// Run the topic initialization script.
							runtime.RunTopicInitializationScript(topicData, json, jsonData, out string topicInitOutput);
							if (!string.IsNullOrEmpty(topicInitOutput))
								runtime.SampleReceiveOutput += topicInitOutput + "\n";

							var stopwatch = new System.Diagnostics.Stopwatch();
							stopwatch.Start();
							// This first run always happens and its result is the one reported.
							// The loop adds iterations − 1 more runs, so 0 and 1 both mean a
							// single run, and 1000 means 1 + 999. The stopwatch covers all of the
							// runs.
							var parserExpressionOutput = runtime.ExecuteParserScript(topicData, jsonData, true);

                            if (iterations > 1)
                            {
                                for (var i = 0; i < iterations - 1; ++i)
                                    runtime.ExecuteParserScript(topicData, jsonData, true);
                            }

                            stopwatch.Stop();
							runtime.SampleReceiveOutput += parserExpressionOutput?.ToString();
							runtime.SampleReceiveOutput += $"\nExecuted in {stopwatch.Elapsed}\n";
						}

						// Log
						var ledger = runtime.GetLedger().ToString();
						if (!string.IsNullOrEmpty(ledger))
							runtime.SampleReceiveOutput += "\n" + @"---------- " + @"Execution Log" + " ----------\n" + ledger;
					}
					catch (Exception ex)
					{
						this.Message = @"Parser script failed: " + ex.Message;
					}
				}
			}
		}

		private void BTestReceiveScript_Click(object sender, RoutedEventArgs e)
		{
            // A value of 0 gives exactly one parser execution, because the first run in
            // TestReceiveScript does not depend on the count.
            this.TestReceiveScript(0);
		}

		private void BOk_Click(object sender, RoutedEventArgs e)
		{
			this.DialogResult = true;
		}

		private void BTestTimes1000_Click(object sender, RoutedEventArgs e)
		{
            // Runs the parser script 1000 times in total, and the reported time covers all of
            // them.
            this.TestReceiveScript(1000);
		}

		private void BMoveUp_Click(object sender, RoutedEventArgs e)
		{
			if (this.SelectedParser != null)
			{
				var parser = this.SelectedParser;
				var list = this.Config.ParserDefinitions;
				var index = list.IndexOf(parser);
				// The first item, at index 0, is not moved. Otherwise the parser is removed and
				// then inserted one place earlier.
				if (index >= 1)
				{
					list.RemoveAt(index);
					list.Insert(index - 1, parser);
					this.SelectedParser = parser;
				}
			}
		}

		private void BMoveDown_Click(object sender, RoutedEventArgs e)
		{
			if (this.SelectedParser != null)
			{
				var parser = this.SelectedParser;
				var list = this.Config.ParserDefinitions;
				var index = list.IndexOf(parser);
				// The last item is not moved, because its index equals Count − 1.
				if (index < list.Count - 1)
				{
					list.RemoveAt(index);
					list.Insert(index + 1, parser);
					this.SelectedParser = parser;
				}
			}
		}

		private void LVParsers_DoubleClick(object sender, MouseButtonEventArgs e)
		{
			// Opens the inline name editor on the double-clicked row and records that row's parser
			// so StopEditing can close it later.
			var topic = (sender as ListViewItem).DataContext as MqttAdvancedParser;
			if (topic != null)
			{
				topic.ShowNameEditor = true;
				this.NameEditParser = topic;
			}
		}

		private void TBEditName_LostFocus(object sender, RoutedEventArgs e)
		{
			this.StopEditing();
		}

		private void TBEditName_PreviewKeyDown(object sender, KeyEventArgs e)
		{
			// Enter, Return and Escape all end editing. The key is marked handled so that it goes
			// no further through the window.
			if (e.Key == Key.Enter
				|| e.Key == Key.Return
				|| e.Key == Key.Escape)
			{
				this.StopEditing();
				e.Handled = true;
			}
		}

		/// <summary>
		/// Closes whichever name editor is open, whether for a parser, a publish format or both,
		/// and forgets that item. It is safe to call when nothing is being edited.
		/// </summary>
		private void StopEditing()
		{
			if (this.NameEditParser != null)
			{
				this.NameEditParser.ShowNameEditor = false;
				this.NameEditParser = null;
			}
			if (this.NameEditPublishFormat != null)
			{
				this.NameEditPublishFormat.ShowNameEditor = false;
				this.NameEditPublishFormat = null;
			}
		}

		private void LVParsers_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
		{
			this.StopEditing();
		}

		private void BGenerateSchema_Click(object sender, RoutedEventArgs e)
		{
			if (this.SelectedParser != null)
			{
				var result = true;
				// Asks before overwriting only when a schema is already present. An empty schema
				// is replaced without a prompt.
				if (!string.IsNullOrEmpty(this.SelectedParser.JsonSchema))
					result = MessageBox.Show(
						"This will overwrite the existing JSON schema. Are you sure?",
						"Overwrite Schema",
						MessageBoxButton.OKCancel) == MessageBoxResult.OK;
				if (result)
				{
					var generator = new StrictJsonSchemaGenerator();
					try
					{
						// The schema is generated from the sample message. Any failure leaves the
						// old schema in place and shows the error in Message.
						var schema = generator.Generate(this.SelectedParser.SampleJsonMessage);
						var json = schema.ToJson();
						this.SelectedParser.JsonSchema = json;
					}
					catch (Exception x)
					{
						this.Message = x.Message;
					}
				}
			}
			else
				this.Message = "Select or create a schema configuration before generating the JSON schema";
		}

		/// <summary>
		/// Runs whenever the publish script editor changes and goes idle. It renders the script
		/// with sample points and reports the output, or the error, in SamplePublishOutput, with
		/// IsValidJson showing whether the output parses as JSON.
		/// </summary>
		private void SPublishAsp_ChangedAndIdle(object sender, EventArgs e)
		{
			var aspProcessor = new SSharpAspProcessor();

			string error;
			var hostContext = new ScriptEnvironment(this.OwnerThread);

            // Create some sample data/sender ID for the user.
            var sampleGuid = Guid.NewGuid().ToString();
            var scriptPoints = new PointVQT[]
             {
                new MqttVqt("Example:Points.Integer", 123, PointQuality.Good, DateTime.UtcNow.ToOADate() - 0.1) { SenderId = sampleGuid },
                new MqttVqt("Example:Points.Double", 456.789, PointQuality.Good, DateTime.UtcNow.ToOADate() - 0.2) { SenderId = sampleGuid },
                new MqttVqt("Example:Points.String1", "Simple String", PointQuality.Good, DateTime.UtcNow.ToOADate() - 0.3) { SenderId = sampleGuid },
                new MqttVqt("Example:Points.String2", "String \"with quotes\"", PointQuality.Good, DateTime.UtcNow.ToOADate() - 0.4) { SenderId = sampleGuid },
                new MqttVqt("Example:Points.NumericList", new double[]{1.23, 4.56, 7.89 }, PointQuality.Good, DateTime.UtcNow.ToOADate() - 0.4) { SenderId = sampleGuid },
                new MqttVqt("Example:Points.StringList", new string[]{"This", "is", "a", "\"test\"" }, PointQuality.Good, DateTime.UtcNow.ToOADate() - 0.4) { SenderId = sampleGuid },
             };

			var runtime = this.ParserManager.GetRuntime(this.SelectedParser);
			if (runtime != null)
			{
				var commandHelper = runtime.Commands;
				// The script sees the first sample point as point, the whole array as points, and
				// the runtime's command helper as app.
				var scriptVariables = new List<ScriptVariable>
				{
					new ScriptVariable("point", scriptPoints.FirstOrDefault()),
					new ScriptVariable("points", scriptPoints),
					new ScriptVariable("app", commandHelper),
				};
				var output = aspProcessor.SSharpAspProcess(hostContext, (sender as Valrotia.Wpf.ScriptEditor).ScriptText, scriptVariables, out error);
				// The host environment is disposed right after processing, before the result is
				// inspected.
				hostContext.Dispose();
				// A non-empty error replaces the output and always makes IsValidJson false.
				if (string.IsNullOrEmpty(error))
				{
					this.SamplePublishOutput = output;
					this.IsValidJson = this.TryParseJson(output);
				}
				else
				{
					this.SamplePublishOutput = error;
					this.IsValidJson = false;
				}
			}
			else
			{
				this.SamplePublishOutput = string.Empty;
				this.IsValidJson = false;
			}
		}

		private bool TryParseJson(string input)
		{
			bool success = true;
			// Errors raised during deserialization go to this callback, which records the failure
			// and marks the error handled so that it is not thrown. The method returns true only
			// if no error was reported.
			var settings = new JsonSerializerSettings
			{
				Error = (object sender, Newtonsoft.Json.Serialization.ErrorEventArgs args) =>
				{
					success = false;
					args.ErrorContext.Handled = true;
				},
				MissingMemberHandling = MissingMemberHandling.Error,
			};
			var value = JsonConvert.DeserializeObject(input, settings);
			return success;
		}

		private void BAddPublishFormat_Click(object sender, RoutedEventArgs e)
		{
			var dialog = new Valrotia.Wpf.TextPromptDialog(this, "Enter Name", "Name:", "", "MqttAddPublishFormatDialog");
			if (dialog.ShowDialog() == true)
			{
				// The prompt's text is used as the name even when it is empty. The new format is
				// added to the selected parser and becomes SelectedPublishFormat.
				var topic = new MqttPublishFormat() { Name = dialog.Text };
				this.SelectedParser.PublishFormats.Add(topic);
				this.SelectedPublishFormat = topic;
			}
		}

		private void BRemovePublishFormat_Click(object sender, RoutedEventArgs e)
		{
			if (this.SelectedPublishFormat != null)
			{
				// The neighbour is chosen as in BRemoveParser_Click. For example, removing the
				// last of two formats moves the index from 1 to 0. If the list becomes empty, the
				// index is -1 and the selection stays as it was.
				var index = this.SelectedParser.PublishFormats.IndexOf(this.SelectedPublishFormat);
				this.SelectedParser.PublishFormats.Remove(this.SelectedPublishFormat);
				if (index >= this.SelectedParser.PublishFormats.Count)
					index--;
				if (index >= 0)
					this.SelectedPublishFormat = this.SelectedParser.PublishFormats[index];
			}
		}

		private void LVPublishFormats_DoubleClick(object sender, MouseButtonEventArgs e)
		{
			// Opens the inline name editor for the double-clicked publish format, which
			// StopEditing later closes.
			var publish = (sender as ListViewItem).DataContext as MqttPublishFormat;
			if (publish != null)
			{
				publish.ShowNameEditor = true;
				this.NameEditPublishFormat = publish;
			}
		}

		private void TBEditPublishName_LostFocus(object sender, RoutedEventArgs e)
		{
			this.StopEditing();
		}

		private void TBEditPublishName_PreviewKeyDown(object sender, KeyEventArgs e)
		{
			if (e.Key == Key.Enter
				|| e.Key == Key.Return
				|| e.Key == Key.Escape)
			{
				this.StopEditing();
				e.Handled = true;
			}
		}

        private void CBIsDefault_Checked(object sender, RoutedEventArgs e)
        {
            // Checking one parser as the default publisher clears the flag on every other parser
            // in the configuration, so at most one stays checked this way.
            var parser = (sender as CheckBox).DataContext as MqttAdvancedParser;
            if (parser != null)
            {
                foreach (var item in this.Config.ParserDefinitions)
                {
                    if (item != parser)
                        item.IsDefaultPublisher = false;
                }
            }
        }

        private void CBDefaultPublishFormat_Click(object sender, RoutedEventArgs e)
        {
            // Does the same for publish formats, but only among the selected parser's formats:
            // every format other than the clicked one loses its default flag.
            var format = (sender as CheckBox).DataContext as MqttPublishFormat;
            if (format != null)
            {
                foreach (var item in this.SelectedParser.PublishFormats)
                {
                    if (item != format)
                        item.IsDefaultPublishFormat = false;
                }
            }
        }

		private void TabControl_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
		{
			// SelectionChanged also bubbles up from selectors inside the tabs, so only an added
			// item that is a TabItem is handled.
			if (e.AddedItems.Count > 0)
			{
				var tabItem = e.AddedItems[0] as System.Windows.Controls.TabItem;
				if (tabItem != null)
				{
					// A tab that is already loaded is translated at once. Otherwise the handler
					// waits for the tab's Loaded event.
					if (tabItem.IsLoaded)
						this.TabControl_Loaded(tabItem.Content, e);
					else
						tabItem.Loaded += this.TabControl_Loaded;
				}
			}
		}

		private void TabControl_Loaded(object sender, RoutedEventArgs e)
		{
			(sender as FrameworkElement).Loaded -= this.TabControl_Loaded;
			// Called directly the sender is the tab's content, but from the Loaded event it is the
			// TabItem itself, so both cases are reduced to the content.
			if (sender is System.Windows.Controls.TabItem)
				sender = (sender as System.Windows.Controls.TabItem).Content;
			// Translation is queued on the dispatcher instead of run inline. With an owner thread
			// it runs at Render priority. Otherwise the main thread translates the content's tree
			// with the "mqtt" key at the default priority.
			if (this.OwnerThread != null)
				this.Dispatcher.BeginInvoke(new Action(() =>
				{
					this.OwnerThread.TranslateXamlText(sender as FrameworkElement);
				}), System.Windows.Threading.DispatcherPriority.Render);
			else
				this.Dispatcher.BeginInvoke(new Action(() =>
				{
					PluginClass.m_MainThread.TranslateXamlTextByTree(sender as FrameworkElement, "mqtt");
				}));
		}

		private void BExportTemplate_Click(object sender, RoutedEventArgs e)
		{
			if (this.SelectedTemplate != null)
			{
				var dialog = new SaveFileDialog();
				dialog.Filter = "Templates (*" + this.TemplateExtension + ")|*" + this.TemplateExtension + "|All Files|*.*";
				// The suggested file name is the template's current file name without its folder.
				dialog.FileName = Path.GetFileName(this.SelectedTemplate.Filename);
				dialog.AddExtension = true;
				dialog.CheckPathExists = true;
				dialog.OverwritePrompt = true;
				dialog.Title = @_("Export Template");
				if (dialog.ShowDialog() == true)
				{
					try
					{
						// The template is reread from its file rather than taken from the
						// in-memory list. Its name is then replaced by the chosen file name
						// without extension before it is written out.
						var template = MqttMainThread.Current.ReadConfigFile<MqttAdvancedFormatTemplate>(this.SelectedTemplate.Filename);
						template.Name = Path.GetFileNameWithoutExtension(dialog.FileName);
						MqttMainThread.Current.WriteConfigFile(template, dialog.FileName);
					}
					catch (Exception ex)
					{
						this.Message = "Export template failed: " + ex.Message;
					}
				}
			}
		}

		private void BImportTemplate_Click(object sender, RoutedEventArgs e)
		{
			var dialog = new OpenFileDialog();
			dialog.Filter = "Templates (*" + this.TemplateExtension + ")|*" + this.TemplateExtension + "|All Files|*.*";
			dialog.AddExtension = true;
			dialog.Multiselect = false;
			dialog.CheckPathExists = true;
			dialog.CheckFileExists = true;
			dialog.Title = @_("Import Template");
			if (dialog.ShowDialog() == true)
			{
				try
				{
					// The imported template is renamed after its file. SaveTemplate then writes a
					// copy into the template folder and reloads the list, and read failures are
					// shown in Message.
					var template = MqttMainThread.Current.ReadConfigFile<MqttAdvancedFormatTemplate>(dialog.FileName);
					template.Name = Path.GetFileNameWithoutExtension(dialog.FileName);
					this.SaveTemplate(template, dialog.FileName);
				}
				catch (Exception ex)
				{
					this.Message = "Import template failed: " + ex.Message;
				}
			}
		}
		#endregion // Control Handlers.
	}
}
