/*
 * Backs a WPF dialog that edits the MQTT parser definitions held in an MqttAdvancedParserConfig,
 * each with a JSON schema, receive scripts and a set of publish formats. The constructor wraps the
 * config in MqttParserModels and builds an MqttAdvancedFormatManager over the same config. Adding,
 * removing or loading a parser keeps three things in step: Config.ParserDefinitions, the manager's
 * parsers, and SelectedParser, whose setter also fetches the matching runtime. Templates are read,
 * saved and deleted in a named template folder through the client and application APIs, and can be
 * exported to or imported from local files. Test handlers check sample JSON against the schema and
 * then run the receive scripts, while the publish editor renders sample points through a script
 * and checks whether the output parses as JSON.
 */
using Valrotia;
using Valrotia.DataHubAPI;
using Valrotia.NancyApi.Api;
using Valrotia.NancyApi.Model;
using Valrotia.Wpf;
using NJsonSchema;
using NJsonSchema.Generation;
using Microsoft.Win32;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using Plugin_Mqtt;
using RemoteConfig.Extras;
using RemoteConfig.Extras.Extensions;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Xml.Serialization;
using static RemoteConfig.Extras.Extensions.ScriptDocItemExtensions;
using MqttAdvancedFormatTemplate = Valrotia.NancyApi.Model.MqttAdvancedFormatTemplate;
using MqttAdvancedParser = Valrotia.NancyApi.Model.MqttAdvancedParser;
using MqttAdvancedParserConfig = Valrotia.NancyApi.Model.MqttAdvancedParserConfig;
using MqttPublishFormat = Valrotia.NancyApi.Model.MqttPublishFormat;




using ScriptDocItem = Valrotia.Wpf.ScriptDocItem;
using PointQuality = Valrotia.DataHubAPI.PointQuality;
using PointVQT = Valrotia.DataHubAPI.PointVQT;
using TextPromptDialog = RemoteConfig.Extras.TextPromptDialog;
using PointVQTFlags = Valrotia.DataHubAPI.PointVQTFlags;

namespace RemoteConfig
{
    public partial class MqttAdvancedFormatDialog : PersistentWindow
    {
        /// <summary>
        /// Parser whose inline name editor is open; a double-click in the parser list sets it and
        /// StopEditing closes the editor and clears it.
        /// </summary>
        MqttAdvancedParser NameEditParser = null;
        MqttAdvancedParser _SelectedParser = null;
        /// <summary>
        /// Publish-format counterpart of NameEditParser, closed by the same StopEditing call.
        /// </summary>
        MqttPublishFormat NameEditPublishFormat = null;

        /// <summary>
        /// TranslationDomains lists this domain first, followed by two further domains.
        /// </summary>
        public override string TranslationDomain { get { return "mqtt"; } }
        public override IEnumerable<string> TranslationDomains
        {
            get
            {
                return new List<string>() { TranslationDomain, "mqttbroker", "datahubgui" };
            }
        }

        #region Private Properties

        /// <summary>
        /// Folder name passed to the template read, save and delete calls, so all three act on the
        /// same store.
        /// </summary>
        private string TemplateFolder = "MqttParsers";
        /// <summary>
        /// Used only in the import and export file dialog filters; names passed to SaveTemplate get
        /// no extension added here.
        /// </summary>
        private string TemplateExtension = ".tpl";

        #endregion

        #region Public Properties
        /// <summary>
        /// Selection that the editor panels bind to. Assigning a different parser raises the change
        /// notification and then resolves that parser's runtime, so SelectedParserRuntime follows
        /// the selection. After the window closes, ParserManager is null and the null-conditional
        /// call leaves the runtime null.
        /// </summary>
        public MqttAdvancedParser SelectedParser
        {
            get
            {
                return _SelectedParser;
            }
            set
            {
                if (!object.Equals(_SelectedParser, value))
                {
                    _SelectedParser = value;
                    OnPropertyChanged("SelectedParser");
                    SelectedParserRuntime = ParserManager?.GetRuntime(ParserModels[value]);
                }
            }
        }

        /// <summary>
        /// Runtime of the selected parser. The publish preview produces output only while this is
        /// non-null.
        /// </summary>
        private MqttAdvancedParserRuntime _SelectedParserRuntime;
        public MqttAdvancedParserRuntime SelectedParserRuntime
        {
            get
            {
                return _SelectedParserRuntime;
            }
            set
            {
                if (!object.Equals(_SelectedParserRuntime, value))
                {
                    _SelectedParserRuntime = value;
                    OnPropertyChanged("SelectedParserRuntime");
                }
            }
        }

        /// <summary>
        /// Status and error text for the user. Handlers replace it rather than append to it.
        /// </summary>
        private string _Message;
        public string Message
        {
            get
            {
                return _Message;
            }
            set
            {
                if (!string.Equals(_Message, value, StringComparison.Ordinal))
                {
                    _Message = value;
                    OnPropertyChanged("Message");
                }
            }
        }

        /// <summary>
        /// Replaced as a whole by LoadTemplates after each save, delete and import. It becomes null
        /// when there is no client API or the API returns no result.
        /// </summary>
        private ObservableCollection<MqttAdvancedFormatTemplate> _Templates;
        public ObservableCollection<MqttAdvancedFormatTemplate> Templates
        {
            get
            {
                return _Templates;
            }
            set
            {
                if (!object.Equals(_Templates, value))
                {
                    _Templates = value;
                    OnPropertyChanged("Templates");
                }
            }
        }

        /// <summary>
        /// Set by the list selection and by the delete button. Export and double-click loading read
        /// it.
        /// </summary>
        private MqttAdvancedFormatTemplate _SelectedTemplate;
        public MqttAdvancedFormatTemplate SelectedTemplate
        {
            get
            {
                return _SelectedTemplate;
            }
            set
            {
                if (!object.Equals(_SelectedTemplate, value))
                {
                    _SelectedTemplate = value;
                    OnPropertyChanged("SelectedTemplate");
                }
            }
        }

        /// <summary>
        /// Also set by the add and remove publish-format handlers so that the new or neighbouring
        /// format is shown.
        /// </summary>
        private MqttPublishFormat _SelectedPublishFormat;
        public MqttPublishFormat SelectedPublishFormat
        {
            get
            {
                return _SelectedPublishFormat;
            }
            set
            {
                if (!object.Equals(_SelectedPublishFormat, value))
                {
                    _SelectedPublishFormat = value;
                    OnPropertyChanged("SelectedPublishFormat");
                }
            }
        }

        /// <summary>
        /// Holds either the rendered publish script or its error text. The preview handler always
        /// sets it together with IsValidJson.
        /// </summary>
        private string _SamplePublishOutput;
        public string SamplePublishOutput
        {
            get
            {
                return _SamplePublishOutput;
            }
            set
            {
                if (!string.Equals(_SamplePublishOutput, value, StringComparison.Ordinal))
                {
                    _SamplePublishOutput = value;
                    OnPropertyChanged("SamplePublishOutput");
                }
            }
        }

        /// <summary>
        /// False when the preview failed or had no runtime; otherwise the result of TryParseJson on
        /// the rendered text.
        /// </summary>
        private bool _IsValidJson;
        public bool IsValidJson
        {
            get
            {
                return _IsValidJson;
            }
            set
            {
                if (_IsValidJson != value)
                {
                    _IsValidJson = value;
                    OnPropertyChanged("IsValidJson");
                }
            }
        }

        /// <summary>
        /// Documentation tree for the publish script editor, converted to its WPF form in the
        /// constructor.
        /// </summary>
        private ScriptDocItem _PublishDocItemRoot;
        public ScriptDocItem PublishDocItemRoot
        {
            get
            {
                return _PublishDocItemRoot;
            }
            set
            {
                if (!object.Equals(_PublishDocItemRoot, value))
                {
                    _PublishDocItemRoot = value;
                    OnPropertyChanged("PublishDocItemRoot");
                }
            }
        }

        /// <summary>
        /// Documentation tree for the initialization script editor, converted from the config in
        /// the constructor.
        /// </summary>
        private ScriptDocItem _InitDocItemRoot;
        public ScriptDocItem InitDocItemRoot
        {
            get
            {
                return _InitDocItemRoot;
            }
            set
            {
                if (!object.Equals(_InitDocItemRoot, value))
                {
                    _InitDocItemRoot = value;
                    OnPropertyChanged("InitDocItemRoot");
                }
            }
        }

        /// <summary>
        /// Documentation tree for the parser script editor, converted from the config in the
        /// constructor.
        /// </summary>
        private ScriptDocItem _ParserDocItemRoot;
        public ScriptDocItem ParserDocItemRoot
        {
            get
            {
                return _ParserDocItemRoot;
            }
            set
            {
                if (!object.Equals(_ParserDocItemRoot, value))
                {
                    _ParserDocItemRoot = value;
                    OnPropertyChanged("ParserDocItemRoot");
                }
            }
        }

        #endregion

        #region Constructors
        /// <summary>
        /// Order matters here. Config must be assigned before ParserModels is built from it, and
        /// the manager is built from ParserModels.Config, so the models and the manager work on one
        /// config. Config is also the DataContext, so bindings edit it directly.
        /// </summary>
        public MqttAdvancedFormatDialog(MqttAdvancedParserConfig config, ThreadClass ownerThread, ScriptRuntimeData runtimeData)
        {
            InitializeComponent();

            SetWindowConfiguration("MqttAdvancedFormatDialog");
            OwnerThread = ownerThread;
            DataContext = Config = config;
            ParserModels = new MqttParserModels(Config);
            ParserManager = new MqttAdvancedFormatManager(ParserModels.Config, OwnerThread, runtimeData);
            ParserManager.RuntimeData = runtimeData;
            Templates = new ObservableCollection<MqttAdvancedFormatTemplate>();
            // ClientApi stays null if the MqttClient feature is missing or its Api is of another
            // type; ReadTemplates then returns null.
            ClientApi = UiConfig.Current.GetFeatureInstance("MqttClient")?.Api as MqttclientApi;
            // Replaces the empty collection created just above with whatever the API returns.
            LoadTemplates();

            InitDocItemRoot = Config.InitDocItemRoot.ToWpf();
            ParserDocItemRoot = Config.ParserDocItemRoot.ToWpf();
            PublishDocItemRoot = Config.PublishDocItemRoot.ToWpf();

            RuntimeData = runtimeData;
            // Disposes the manager when the window closes and clears the field. Later selection
            // changes then get a null runtime through the null-conditional call instead of using
            // the disposed manager.
            Closing += (s, e) =>
            {
                ParserManager.Dispose();
                ParserManager = null;
            };
        }
        #endregion

        #region Editor and Templates
        /// <summary>
        /// Shared state assigned in the constructor. Of these, only ParserManager is cleared, and
        /// only on close.
        /// </summary>
        MqttAdvancedFormatManager ParserManager;
        MqttAdvancedParserConfig Config;
        MqttParserModels ParserModels;
        ThreadClass OwnerThread;
        MqttclientApi ClientApi;
        ScriptRuntimeData RuntimeData;
        private void LoadTemplates()
        {
            Templates = ReadTemplates();
        }
        /// <summary>
        /// Returns the Templates collection of the API result unchanged, or null when there is no
        /// client API or no result.
        /// </summary>
        public ObservableCollection<MqttAdvancedFormatTemplate> ReadTemplates()
        {
            GetMqttParsersResult result = ClientApi?.GetTemplates(TemplateFolder);
            if (result != null)
            {
                return result.Templates;
            }
            return null;
        }


        /// <summary>
        /// Serializes the template to XML in memory, decodes the bytes as UTF-8, sends the text to
        /// the application API in the template folder, and reloads the list. Any exception is
        /// caught and reported in Message, and the method returns false; nothing is rethrown.
        /// </summary>
        private bool SaveTemplate(MqttAdvancedFormatTemplate template, string filename)
        {
            bool success = false;
            try
            {
                // Keeps only the file name part, so a path from the import dialog such as
                // a\b\pumps.tpl becomes pumps.tpl.
                filename = System.IO.Path.GetFileName(filename);
                string xml;
                var serializer = new XmlSerializer(typeof(MqttAdvancedFormatTemplate));
                using (MemoryStream ms = new MemoryStream())
                {
                    serializer.Serialize(ms, template);
                    ms.Flush();
                    byte[] buf = new byte[ms.Length];
                    // The stream is rewound because serialization leaves its position at the end;
                    // reading without the seek would copy nothing.
                    ms.Seek(0, SeekOrigin.Begin);
                    ms.Read(buf, 0, buf.Length);
                    xml = Encoding.UTF8.GetString(buf);
                }

                UiConfig.Current.AppApi.SaveTemplate(new SaveTemplateParameters(TemplateFolder, filename, xml, false));
                LoadTemplates();
                success = true;
            }
            catch (Exception ex)
            {
                Message = "Save template failed: " + ex.Message;
            }
            return success;
        }

        /// <summary>
        /// Prompts for a name prefilled with the parser's name. Cancel or empty text saves nothing.
        /// The entered text is used as both the template name and its file name.
        /// </summary>
        private void BSaveTemplate_Click(object sender, RoutedEventArgs e)
        {
            if (SelectedParser != null)
            {
                TextPromptDialog dialog = new TextPromptDialog(this, "Enter Name", "Name:", SelectedParser.Name, TextPromptOptions.None, "MqttSaveParserDialog");
                bool? result = dialog.ShowDialog();
                if (result == true && !string.IsNullOrEmpty(dialog.Text))
                {
                    SaveTemplate(new MqttAdvancedFormatTemplate() { Name = dialog.Text, Parser = SelectedParser }, dialog.Text);
                }
            }
        }

        /// <summary>
        /// Creates a fresh parser instead of reusing the template's. It registers that parser in
        /// the config and the manager, selects it, and then copies the template's settings into it.
        /// A null template only clears the selected template.
        /// </summary>
        private void LoadTemplate(MqttAdvancedFormatTemplate template)
        {
            SelectedTemplate = template;
            if (SelectedTemplate != null)
            {
                MqttAdvancedParser parser = new MqttAdvancedParser();
                Config.ParserDefinitions.Add(parser);
                ParserManager.AddParser(ParserModels[parser]);
                SelectedParser = parser;
                SelectedParser.IsEnabled = true;
                SelectedParser.CopyFrom(SelectedTemplate.Parser);
                string name = SelectedTemplate.Name;
                // When any parser already has the template name, suffixes -0 to -999 are tried and
                // the first free one is used. For example, with Sensor and Sensor-0 taken, the
                // result is Sensor-1. If all 1000 are taken, the plain name stays.
                if (Config.ParserDefinitions.Any(x => x.Name == name))
                {
                    for (int i = 0; i < 1000; i++)
                    {
                        string tmpName = string.Format("{0}-{1}", SelectedTemplate.Name, i);
                        if (!Config.ParserDefinitions.Any(x => x.Name == tmpName))
                        {
                            name = tmpName;
                            break;
                        }
                    }
                }
                SelectedParser.Name = name;
            }
        }

        private void BLoadTemplate_Click(object sender, RoutedEventArgs e)
        {
            // Each row's button carries its template as DataContext.
            MqttAdvancedFormatTemplate template = (sender as Button).DataContext as MqttAdvancedFormatTemplate;
            LoadTemplate(template);
        }

        /// <summary>
        /// The clicked row becomes the selected template even if the user then answers No. On Yes,
        /// the template is deleted by name from the folder and the list is reloaded.
        /// </summary>
        private void BDeleteTemplate_Click(object sender, RoutedEventArgs e)
        {
            SelectedTemplate = (sender as Button).DataContext as MqttAdvancedFormatTemplate;
            if (SelectedTemplate != null)
            {
                if (MessageBox.Show(string.Format("Are you sure you want to delete {0}?", SelectedTemplate.Name), "Delete Template", MessageBoxButton.YesNo) == MessageBoxResult.Yes)
                {
                    UiConfig.Current.AppApi.DeleteTemplate(TemplateFolder, SelectedTemplate.Name);
                    LoadTemplates();
                }
            }
        }

        private void LVTemplates_DoubleClick(object sender, MouseButtonEventArgs e)
        {
            // Uses the current list selection; a null selection only clears SelectedTemplate.
            MqttAdvancedFormatTemplate template = SelectedTemplate;
            LoadTemplate(template);
        }
        #endregion

        #region Event Handlers
        /// <summary>
        /// Builds a parser with default publishing, receive processing and document sending
        /// switched off, and a receive script that calls app.ProcessJson, then asks for a name.
        /// Cancel discards the parser. An empty name becomes JSON Schema. On confirmation the
        /// parser is added to the config and the manager and then selected.
        /// </summary>
        private void BAddParser_Click(object sender, RoutedEventArgs e)
        {
            MqttAdvancedParser parser = new MqttAdvancedParser()
            {
                IsEnabled = true,
                IsDefaultPublisher = false,
                EnableReceiveProcessor = false,
                EnableSendDocument = false,
                ShowNameEditor = false,
                ReceiveProcessingScript = "app.ProcessJson();\n",
                PublishFormats = new ObservableCollection<MqttPublishFormat>(),
            };

            TextPromptDialog dialog = new TextPromptDialog(this, "Enter Name", "Name:", "", TextPromptOptions.None, "MqttAddParserDialog");
            bool? result = dialog.ShowDialog();
            if (result == true)
            {
                parser.Name = string.IsNullOrEmpty(dialog.Text) ? "JSON Schema" : dialog.Text;
                if (Config == null) Config = new MqttAdvancedParserConfig();
                Config.ParserDefinitions.Add(parser);
                ParserManager.AddParser(ParserModels[parser]);
                SelectedParser = parser;
            }
        }

        /// <summary>
        /// After removal, the selection moves to the parser that now holds the removed index, or to
        /// the new last parser if the removed one was last. For example, removing index 2 of 3
        /// selects index 1. When the list becomes empty the index is -1 and no new selection is
        /// made.
        /// </summary>
        private void BRemoveParser_Click(object sender, RoutedEventArgs e)
        {
            if (SelectedParser != null)
            {
                MqttAdvancedParser parser = SelectedParser;
                ObservableCollection<MqttAdvancedParser> parsers = Config.ParserDefinitions;
                int index = parsers.IndexOf(parser);
                parsers.Remove(parser);
                // The model lookup must use the same parser object that was just removed from the
                // config.
                ParserManager.RemoveParser(ParserModels[parser]);
                if (index >= parsers.Count)
                {
                    index = parsers.Count - 1;
                }
                if (index >= 0)
                {
                    SelectedParser = parsers[index];
                }
            }
        }

        /// <summary>
        /// Coerce the raw editor text into a JsonSchema.
        /// </summary>
        /// <returns>An instance of JsonSchema, or null.</returns>
        /// <remarks>Ignores comments in schema</remarks>
        public JsonSchema GetSchema(string _JsonSchema)
        {
            JsonSchema schema = null;

            if (!string.IsNullOrEmpty(_JsonSchema))
            {
                //        block comment | line comment |  quoted string |  @quoted string
                string blockComments = @"/\*(.*?)\*/";
                string lineComments = @"//(.*?)\r?\n";
                // Double-quoted strings may contain backslash escapes but no raw newline. Verbatim
                // strings start with @ and may contain doubled quotes, which is why the quoted
                // part repeats.
                string strings = @"\""((\\[^\n]|[^\""\n])*)\""";
                string verbatimStrings = @"@(\""[^\""]*\"")+";

                string unCommented = Regex.Replace(_JsonSchema,
                    blockComments + "|" + lineComments + "|" + strings + "|" + verbatimStrings,
                    (me) =>
                    {
                        // Strip comments, keeping the line break of a line comment
                        if (me.Value.StartsWith("/*") || me.Value.StartsWith("//"))
                            return me.Value.StartsWith("//") ? Environment.NewLine : "";
                        // Keep the literal strings
                        return me.Value;
                    },
                    RegexOptions.Singleline);

                // Blocks on the asynchronous parse. Parse errors arrive wrapped in the exception
                // thrown by Result, and the caller's inner-exception loop reaches the underlying
                // message.
                schema = JsonSchema.FromJsonAsync(unCommented).Result;
            }
            // Null for null or empty input; ValidateSchema then receives a null schema.
            return schema;
        }


        /// <summary>
        /// Works in two phases. The sample message is first validated against the schema, and only
        /// a non-null result goes on to the script run on the selected parser's runtime. Output is
        /// collected in runtime.SampleReceiveOutput, not returned. The parser script runs once and
        /// then iterations - 1 more times, so 0 and 1 both give one run and 1000 gives 1000.
        /// </summary>
        private void TestReceiveScript(int iterations)
        {
            if (SelectedParser != null)
            {
                string jsonSchema = SelectedParser.JsonSchema;
                string message = SelectedParser.SampleJsonMessage;
                object obj = null;
                // Cleared first so that an error from an earlier test does not remain after a
                // successful one.
                Message = "";
                try
                {
                    var schema = GetSchema(jsonSchema);
                    obj = ParserManager.ValidateSchema(schema, message);
                }
                catch (Exception ex)
                {
                    // Joins the exception chain with ": ", for example an outer message followed
                    // by the parse error from the schema library.
                    string text = ex.Message;
                    Exception inner = ex.InnerException;
                    while (inner != null)
                    {
                        text = text + ": " + inner.Message;
                        inner = inner.InnerException;
                    }
                    Message = "JSON schema does not match the sample input: " + text;
                }
                if (obj != null)
                {
                    try
                    {
                        // Create a test runtime and run all the necessary stuff
                        string ledger;
                        var runtime = ParserManager.GetRuntime(ParserModels[SelectedParser]);
                        // Sample topic context with a fixed three-level topic and an empty point
                        // lookup, standing in for a received message.
                        var td = new TopicData()
                        {
                            Parser = runtime.Parser,
                            Topic = "topic/branch/leaf",
                            PointLookup = new Dictionary<string, TopicData.TopicPathData>()
                        };
                        // The ledger and output are reset so that both hold only this run.
                        runtime.Commands.SetLedger("");
                        runtime.SampleReceiveOutput = string.Empty;
                        runtime.RunInitializationScript(true, out ledger);
                        if (!string.IsNullOrEmpty(ledger)) runtime.SampleReceiveOutput += ledger + "\n";
                        // See if there was a topic set
                        var t = runtime.Context.GetVariable("topic", true);
                        if (t is string) td.Topic = t as string;
                        // The topic stages and the parser script run only after successful
                        // initialization. Otherwise the output holds just the initialization
                        // ledger and the execution log.
                        if (runtime.IsInitialized)
                        {
                            // The validated object is handed to the command helper before any
                            // topic or parser script runs.
                            runtime.Commands.SetJsonData(new JsonParserData(obj));
                            // Execute topic processing
                            string newTopic = runtime.RunTopicNameModifierFunction(td, obj);
                            // A changed name is applied and the previous one kept in
                            // OriginalTopic; null or an unchanged name leaves td as it was.
                            if (newTopic != null && newTopic != td.Topic)
                            {
                                td.OriginalTopic = td.Topic;
                                td.Topic = newTopic;
                            }
                            runtime.RunTopicInitializationScript(td, message, obj, out ledger);
                            if (!string.IsNullOrEmpty(ledger)) runtime.SampleReceiveOutput += ledger + "\n";
                            // The stopwatch spans every run, so the reported time is the total for
                            // all iterations, not a per-run average.
                            Stopwatch sw = new Stopwatch();
                            sw.Start();
                            object result = runtime.ExecuteParserScript(td, obj, true);
                            if (iterations > 1)
                            {
                                for (int i = 0; i < iterations - 1; i++)
                                {
                                    runtime.ExecuteParserScript(td, obj, true);
                                }
                            }
                            sw.Stop();
                            // Only the first run's result goes into the output; the repeat runs
                            // serve only the timing.
                            runtime.SampleReceiveOutput += result;
                            runtime.SampleReceiveOutput += $"\nExecuted in {sw.Elapsed}\n";
                        }
                        else
                        {
                            runtime.SampleReceiveOutput += string.Empty;
                        }
                        // We're always gonna have a ledger
                        string reasons = runtime.GetLedger().ToString();
                        if (!string.IsNullOrEmpty(reasons))
                        {
                            runtime.SampleReceiveOutput += "\n---------- Execution Log ----------\n" + reasons;
                        }
                    }
                    catch (Exception ex)
                    {
                        // Output gathered before the failure stays in the runtime; the error goes
                        // to Message.
                        Message = "Parser script failed: " + ex.Message;
                        return;
                    }
                }
            }
        }
        private void BTestReceiveScript_Click(object sender, RoutedEventArgs e)
        {
            // An argument of 0 still runs the parser script once.
            TestReceiveScript(0);
        }

        private void BOk_Click(object sender, RoutedEventArgs e)
        {
            // Setting DialogResult closes a window shown with ShowDialog, and ShowDialog returns
            // true to the caller.
            DialogResult = true;
        }

        private void BTestTimes1000_Click(object sender, RoutedEventArgs e)
        {
            TestReceiveScript(1000);
        }

        /// <summary>
        /// Removes the parser and inserts it one slot earlier, then selects it again. The first
        /// parser (index 0) is left in place.
        /// </summary>
        private void BMoveUp_Click(object sender, RoutedEventArgs e)
        {
            if (SelectedParser != null)
            {
                MqttAdvancedParser p = SelectedParser;
                int index = Config.ParserDefinitions.IndexOf(p);
                if (index >= 1)
                {
                    Config.ParserDefinitions.RemoveAt(index);
                    Config.ParserDefinitions.Insert(index - 1, p);
                    SelectedParser = p;
                }
            }
        }

        /// <summary>
        /// Same move one slot later; the last parser is left in place.
        /// </summary>
        private void BMoveDown_Click(object sender, RoutedEventArgs e)
        {
            if (SelectedParser != null)
            {
                MqttAdvancedParser p = SelectedParser;
                int index = Config.ParserDefinitions.IndexOf(p);
                if (index < Config.ParserDefinitions.Count - 1)
                {
                    Config.ParserDefinitions.RemoveAt(index);
                    Config.ParserDefinitions.Insert(index + 1, p);
                    SelectedParser = p;
                }
            }
        }

        private void LVParsers_DoubleClick(object sender, MouseButtonEventArgs e)
        {
            // The sender is the list item, and its DataContext is the parser.
            MqttAdvancedParser parser = (sender as ListViewItem).DataContext as MqttAdvancedParser;
            if (parser != null)
            {
                // Opens the inline name editor and remembers the parser so StopEditing can close
                // it.
                parser.ShowNameEditor = true;
                NameEditParser = parser;
            }
        }

        private void TBEditName_LostFocus(object sender, RoutedEventArgs e)
        {
            StopEditing();
        }

        /// <summary>
        /// Return or Escape closes the editor and marks the key handled so it goes no further. The
        /// name is not reverted, since the binding has already written it.
        /// </summary>
        private void TBEditName_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return || e.Key == Key.Return || e.Key == Key.Escape)
            {
                StopEditing();
                e.Handled = true;
            }
        }

        /// <summary>
        /// Closes whichever name editors are open, for parsers and publish formats alike. Focus
        /// loss, the editor keys and a change of parser selection all lead here.
        /// </summary>
        private void StopEditing()
        {
            if (NameEditParser != null)
            {
                NameEditParser.ShowNameEditor = false;
                NameEditParser = null;
            }
            if (NameEditPublishFormat != null)
            {
                NameEditPublishFormat.ShowNameEditor = false;
                NameEditPublishFormat = null;
            }
        }

        private void LVParsers_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            StopEditing();
        }

        /// <summary>
        /// Point value with a sender id, used as sample data for the publish preview. The full
        /// constructor passes the NAME, VALUE and QUALITY flags to the base.
        /// </summary>
        class MqttVqt : PointVQT, INotifyPropertyChanged
        {
            private string _SenderId;
            public string SenderId
            {
                get
                {
                    return _SenderId;
                }
                set
                {
                    if (!string.Equals(_SenderId, value, StringComparison.Ordinal))
                    {
                        _SenderId = value;
                        OnPropertyChanged("SenderId");
                    }
                }
            }

            public MqttVqt() : base()
            {

            }

            public MqttVqt(string name, object value, PointQuality quality, double timestamp) : base(name, value, quality, timestamp, PointVQTFlags.NAME | PointVQTFlags.VALUE | PointVQTFlags.QUALITY)
            {

            }
        }

        /// <summary>
        /// Asks for confirmation only when a schema already exists, then generates a schema from
        /// the sample message and replaces the schema text. Errors such as an invalid sample go to
        /// Message and leave the schema unchanged.
        /// </summary>
        private void BGenerateSchema_Click(object sender, RoutedEventArgs e)
        {
            if (SelectedParser != null)
            {
                bool go = true;
                if (!string.IsNullOrEmpty(SelectedParser.JsonSchema))
                {
                    go = MessageBox.Show("This will overwrite the existing JSON schema. Are you sure?", "Overwrite Schema", MessageBoxButton.OKCancel) == MessageBoxResult.OK;
                }
                if (go)
                {
                    var generator = new StrictJsonSchemaGenerator();
                    try
                    {
                        string json = generator.Generate(SelectedParser.SampleJsonMessage).ToJson();
                        SelectedParser.JsonSchema = json;
                    }
                    catch (Exception ex)
                    {
                        Message = ex.Message;
                    }
                }
            }
            else
            {
                Message = "Select or create a schema configuration before generating the JSON schema";
            }
        }

        /// <summary>
        /// Runs when the publish script editor reports a change followed by idle time. It renders
        /// the editor text against sample points, then shows either the output with its JSON check
        /// or the error.
        /// </summary>
        private void SPublishAsp_ChangedAndIdle(object sender, EventArgs e)
        {
            if (SelectedParserRuntime != null)
            {
                SSharpAspProcessor processor = new SSharpAspProcessor();
                string error;
                ScriptEnvironment env = new ScriptEnvironment(OwnerThread);
                // One sender id shared by all sample points of this preview, new on each run.
                var senderId = Guid.NewGuid().ToString();
                // Six sample points covering an integer, a double, plain and quoted strings, and
                // numeric and string arrays. Timestamps are OADate values in days, so subtracting
                // .1 to .4 puts them 2.4 to 9.6 hours in the past.
                var points = new MqttVqt[]
                {
                    new MqttVqt("Example:Points.Integer", 123, PointQuality.GOOD, DateTime.UtcNow.ToOADate()-.1)
                    {
                       SenderId = senderId
                    },
                    new MqttVqt("Example:Points.Double", 456.789, PointQuality.GOOD, DateTime.UtcNow.ToOADate()-.2)
                    {
                        SenderId = senderId
                    },
                    new MqttVqt("Example:Points.String1", "Simple String", PointQuality.GOOD, DateTime.UtcNow.ToOADate()-.3)
                    {
                        SenderId = senderId
                    },
                    new MqttVqt("Example:Points.String2", "String \"with quotes\"", PointQuality.GOOD, DateTime.UtcNow.ToOADate()-.4)
                    {
                        SenderId = senderId
                    },
                    new MqttVqt("Example:Points.NumericList", new double[]{1.23, 4.56, 7.89}, PointQuality.GOOD, DateTime.UtcNow.ToOADate()-.4)
                    {
                        SenderId = senderId
                    },
                    new MqttVqt("Example:Points.StringList", new string[]{"This","is","a", "\"test\""}, PointQuality.GOOD, DateTime.UtcNow.ToOADate()-.4)
                    {
                        SenderId = senderId
                    }
                };
                // The script sees the first point as point, the whole array as points, and this
                // helper as app.
                var commandHelper = new MqttScriptCommandHelper(OwnerThread, SelectedParserRuntime, RuntimeData);
                var vars = new List<ScriptVariable>()
                {
                    new ScriptVariable("point",points.FirstOrDefault()),
                    new ScriptVariable("points",points),
                    new ScriptVariable("app",commandHelper),
                };
                string result = processor.SSharpAspProcess(env, (sender as ScriptEditor).ScriptText, vars, out error);
                // The environment is built per preview and disposed once the script has run.
                env.Dispose();
                // A non-empty error is shown in place of the output and always counts as invalid
                // JSON.
                if (!string.IsNullOrEmpty(error))
                {
                    SamplePublishOutput = error;
                    IsValidJson = false;
                }
                else
                {
                    SamplePublishOutput = result;
                    IsValidJson = TryParseJson(result);
                }
            }
            else
            {
                SamplePublishOutput = string.Empty;
                IsValidJson = false;
            }
        }

        /// <summary>
        /// Returns false when Json.NET reports any error while parsing the text. The Error callback
        /// marks each error as handled, so deserialization records failure instead of throwing.
        /// </summary>
        private bool TryParseJson(string input)
        {
            bool success = true;

            // Is this text it Json?
            var settings = new JsonSerializerSettings
            {
                Error = delegate (object sender, Newtonsoft.Json.Serialization.ErrorEventArgs args)
                {
                    success = false;
                    args.ErrorContext.Handled = true;
                },
                MissingMemberHandling = MissingMemberHandling.Error
            };
            JsonConvert.DeserializeObject(input, settings);
            return success;
        }

        /// <summary>
        /// Requires a selected parser. The first format of a parser, or any format added while none
        /// is default, becomes the default. Cancel adds nothing, and empty text is kept as the
        /// name.
        /// </summary>
        private void BAddPublishFormat_Click(object sender, RoutedEventArgs e)
        {
            TextPromptDialog dialog = new TextPromptDialog(this, "Enter Name", "Name:", "", TextPromptOptions.None, "MqttAddPublishFormatDialog");
            bool? result = dialog.ShowDialog();
            if (result == true)
            {
                MqttPublishFormat publishFormat = new MqttPublishFormat()
                {
                    Name = dialog.Text,
                    IsDefaultPublishFormat = !SelectedParser.PublishFormats.Any(x => x.IsDefaultPublishFormat == true),
                    IsMultiPoint = false,
                };
                SelectedParser.PublishFormats.Add(publishFormat);
                SelectedPublishFormat = publishFormat;
            }
        }

        /// <summary>
        /// Selection moves to the format now at the removed index, or to the previous one when the
        /// last was removed. For example, removing index 2 of 3 selects index 1. An empty list
        /// leaves the selection as it was.
        /// </summary>
        private void BRemovePublishFormat_Click(object sender, RoutedEventArgs e)
        {
            if (SelectedPublishFormat != null)
            {
                var index = SelectedParser.PublishFormats.IndexOf(SelectedPublishFormat);
                SelectedParser.PublishFormats.Remove(SelectedPublishFormat);
                if (index >= SelectedParser.PublishFormats.Count)
                {
                    index--;
                }
                if (index >= 0)
                {
                    SelectedPublishFormat = SelectedParser.PublishFormats[index];
                }
            }
        }

        private void LVPublishFormats_DoubleClick(object sender, MouseButtonEventArgs e)
        {
            MqttPublishFormat publishFormat = (sender as ListViewItem).DataContext as MqttPublishFormat;
            if (publishFormat != null)
            {
                publishFormat.ShowNameEditor = true;
                NameEditPublishFormat = publishFormat;
            }
        }

        private void TBEditPublishName_LostFocus(object sender, RoutedEventArgs e)
        {
            StopEditing();
        }

        private void TBEditPublishName_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return || e.Key == Key.Return || e.Key == Key.Escape)
            {
                StopEditing();
                e.Handled = true;
            }
        }

        /// <summary>
        /// Checking one parser's box clears the default-publisher flag on every other parser.
        /// Unchecking goes through another event and changes nothing here.
        /// </summary>
        private void CBIsDefault_Checked(object sender, RoutedEventArgs e)
        {
            MqttAdvancedParser parser = (sender as CheckBox).DataContext as MqttAdvancedParser;
            if (parser != null)
            {
                foreach (var p in Config.ParserDefinitions)
                {
                    if (p != parser)
                    {
                        p.IsDefaultPublisher = false;
                    }
                }
            }
        }

        /// <summary>
        /// Runs on every click, checked or not. It clears the default flag on all other formats of
        /// the selected parser, so unchecking the current default leaves none.
        /// </summary>
        private void CBDefaultPublishFormat_Click(object sender, RoutedEventArgs e)
        {
            MqttPublishFormat publishFormat = (sender as CheckBox).DataContext as MqttPublishFormat;
            if (publishFormat != null)
            {
                foreach (var p in SelectedParser.PublishFormats)
                {
                    if (p != publishFormat)
                    {
                        p.IsDefaultPublishFormat = false;
                    }
                }
            }
        }

        private void TabControl_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Translates the newly shown tab's controls, which may not have been translated
            // before.
            TranslateControls(sender as FrameworkElement, true);
        }

        /// <summary>
        /// Suggests the template's name as the file name. After confirmation, the template returned
        /// by Copy is renamed to the chosen file's base name and written there. For example,
        /// pumps.tpl writes a template named pumps.
        /// </summary>
        private void BExportTemplate_Click(object sender, RoutedEventArgs e)
        {
            if(SelectedTemplate != null)
            {
                var dlg = new SaveFileDialog();
                dlg.Filter = $"Templates (*{TemplateExtension})|*{TemplateExtension}|All Files|*.*";
                dlg.FileName = Path.GetFileName(SelectedTemplate.Name);
                dlg.AddExtension = true;
                dlg.CheckPathExists = true;
                dlg.OverwritePrompt = true;
                dlg.Title = _($"Export Template");
                bool? forceDialogResult = dlg.ShowDialog();
                if (forceDialogResult == true)
                {
                    var t = SelectedTemplate.Copy();
                    t.Name = Path.GetFileNameWithoutExtension(dlg.FileName);
                    MainWindow.Current.WriteConfigFile(t, dlg.FileName);
                }
            }
        }

        /// <summary>
        /// Reads the chosen file as a template and names it after the file without its extension.
        /// It is then saved to the template folder under the file name with extension, since
        /// SaveTemplate drops only the directory. Save failures appear in Message.
        /// </summary>
        private void BImportTemplate_Click(object sender, RoutedEventArgs e)
        {
            var dlg = new OpenFileDialog();
            dlg.Filter = $"Templates (*{TemplateExtension})|*{TemplateExtension}|All Files|*.*";
            dlg.AddExtension = true;
            dlg.Multiselect = false;
            dlg.CheckPathExists = true;
            dlg.CheckFileExists = true;
            dlg.Title = _("Import Template");
            bool? dialogResult = dlg.ShowDialog();
            if(dialogResult == true)
            {
                var t = MainWindow.Current.ReadConfigFile<MqttAdvancedFormatTemplate>(dlg.FileName);
                t.Name = Path.GetFileNameWithoutExtension(dlg.FileName);
                SaveTemplate(t, dlg.FileName);
            }
        }
        #endregion
    }
}
