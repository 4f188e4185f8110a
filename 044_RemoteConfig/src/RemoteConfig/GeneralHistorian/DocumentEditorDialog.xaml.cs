/*
 * A WPF dialog for editing a script and previewing its output live. Each time the editor reports a
 * change followed by idle time, SEditor_ChangedAndIdle runs the script through SSharpAspProcessor
 * against a fixed set of example points. It shows the output, or the error message, in the result
 * pane and flags whether that text parses as JSON or XML. On load, the formula pane is filled from
 * the server template folder named by Data.TemplateFolderName, plus any doc items on a
 * SettingsProperty DataContext. Save, Save As and Delete go to the server template API and, on
 * success, update the "My Templates" node. Data must be set before the window loads, and
 * Connection before the first evaluation.
 */
namespace RemoteConfig.GeneralHistorian {
    using Valrotia;
    using Valrotia.NancyApi.Model;
    using Valrotia.Wpf;
    using Newtonsoft.Json;
    using Newtonsoft.Json.Serialization;
    using RemoteConfig.Extras;
    using RemoteConfig.Extras.Extensions;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.IO;
    using System.Linq;
    using System.Threading.Tasks;
    using System.Windows;
    using System.Xml.Linq;
    using PointQuality = Valrotia.PointQuality;
    using ScriptDocItem = Valrotia.Wpf.ScriptDocItem;
    using AspPropertyData = Valrotia.NancyApi.Model.AspPropertyData;
    using PersistentWindow = RemoteConfig.PersistentWindow;
    using SettingsProperty = Valrotia.NancyApi.Model.SettingsProperty;
    using TextPromptDialog = RemoteConfig.Extras.TextPromptDialog;

    /// <summary>
    /// Interaction logic for DocumentEditorDialog.xaml
    /// </summary>
    public partial class DocumentEditorDialog : PersistentWindow, INotifyPropertyChanged {
        #region Fields

        private string _ExecutionResult;
        private AspPropertyData _Data;
        private bool _IsValidJson;
        private bool _IsValidXml;
        private string _SelectedTemplate;
        private HistorianConnection _Connection;

        /// <summary>
        /// One script environment, created in the constructor and passed to every evaluation, so
        /// each preview run shares it.
        /// </summary>
        private ScriptEnvironment Env;
        /// <summary>
        /// The "My Templates" node of the formula tree; it stays null unless the DataContext is a
        /// SettingsProperty, and then the save and delete handlers cannot add or find nodes by
        /// name.
        /// </summary>
        private ScriptDocItem MyFormulasRoot;

        #endregion Fields

        #region Properties

        public string ExecutionResult {
            get { return _ExecutionResult; }
            set {
                // The comparison is ordinal, so only an exact text change raises the notification.
                if ((string.Equals(_ExecutionResult, value, StringComparison.Ordinal))) {
                    return;
                }

                _ExecutionResult = value;
                OnPropertyChanged("ExecutionResult");
            }
        }

        /// <summary>
        /// Gets or sets the configurable aspection transformation for this property
        /// </summary>
        public AspPropertyData Data {
            get {
                return _Data;
            }
            set {
                if ((Equals(_Data, value))) {
                    return;
                }

                _Data = value;
                OnPropertyChanged("Data");
            }
        }

        /// <summary>
        /// Gets whether or not the execution result is a valid JSON object
        /// </summary>
        public bool IsValidJson {
            get {
                return _IsValidJson;
            }
            set {
                if (_IsValidJson == value) {
                    return;
                }

                _IsValidJson = value;
                OnPropertyChanged("IsValidJson");
            }
        }

        /// <summary>
        /// Gets whether or not the execution result is a valid XML object
        /// </summary>
        public bool IsValidXml {
            get {
                return _IsValidXml;
            }
            set {
                if (_IsValidXml == value) {
                    return;
                }

                _IsValidXml = value;
                OnPropertyChanged("IsValidXml");
            }
        }

        public string SelectedTemplate {
            get {
                return _SelectedTemplate;
            }
            set {
                if ((string.Equals(_SelectedTemplate, value, StringComparison.Ordinal))) {
                    return;
                }

                _SelectedTemplate = value;
                OnPropertyChanged("SelectedTemplate");
            }
        }

        public HistorianConnection Connection {
            get {
                return _Connection;
            }
            set {
                if (Equals(_Connection, value)) {
                    return;
                }

                _Connection = value;
                OnPropertyChanged("Connection");
            }
        }

        #endregion Properties

        #region Constructors

        public DocumentEditorDialog() {
            InitializeComponent();
            // Re-evaluating only when edits pause avoids running the script on every keystroke.
            SEditor.ChangedAndIdle += SEditor_ChangedAndIdle;
            Env = new ScriptEnvironment(null);
            // The formula tree is loaded once the window exists, because it reads Data and the
            // DataContext, which the caller sets after construction.
            this.Loaded += async (s, e) => await SetCommonFormulas();
            SetWindowConfiguration("DocumentEditorDialog");
        }

        #endregion Constructors

        #region Methods

        private async Task SetCommonFormulas() {
            // Server templates are added first, so the "My Templates" lookup below can find the
            // node they bring in.
            await ReadExampleFormulas("My", this.Data.TemplateFolderName, SEditor.DocItems);
            if (this.DataContext is SettingsProperty prop) {
                // Items stored with the property are merged into the existing tree by Combine
                // rather than added as a second copy of each branch.
                if (prop.Data?.DocItems is Valrotia.NancyApi.Model.ScriptDocItem root) {
                    foreach (Valrotia.NancyApi.Model.ScriptDocItem child in root.Children) {
                        SEditor.DocItems.Combine(child.ToWpf());
                    }
                }
                // The node is located by its display name, so the same "My Templates" text must be
                // kept in the name test of SEditor_FormulaSelected.
                MyFormulasRoot = SEditor.DocItems.Children.FirstOrDefault((x) => x.Name == "My Templates");
            }
        }

        private async Task ReadExampleFormulas(string sourceName, string dirname, ScriptDocItem parent) {
            // A null result means the call returned nothing, and the method then adds no items.
            Valrotia.NancyApi.Model.ScriptDocItem dirItem = await UiConfig.Current.MakeApiCall(() => UiConfig.Current.AppApi.GetDocItemsAsync(dirname));
            if (dirItem != null) {
                // The children are copied to a list first, so the loop does not rely on the source
                // collection staying unchanged while each node is handed to parent.
                foreach (ScriptDocItem formula in dirItem.ToWpf().Children.ToList()) {
                    parent.Add(formula);
                }
            }
        }

        private bool ToBool(string s) {
            // Only the first character counts: "1", "true", "Yes" and "yes" give true; null, "",
            // "0" and "false" give false.
            return !string.IsNullOrEmpty(s) && (s[0] == '1' || s[0] == 't' || s[0] == 'T' || s[0] == 'y' || s[0] == 'Y');
        }

        /// <summary>
        /// Returns the script output, or an empty string when there is no code, without running the
        /// processor.
        /// </summary>
        private string AspProcess(string code, IEnumerable<PointVQT> points) {
            string value = string.Empty;
            if (!string.IsNullOrEmpty(code)) {
                SSharpAspProcessor processor = new SSharpAspProcessor();
                string detail = null;
                // The connection's "MultiplePoints" setting picks the script variable: the whole
                // sequence as "points", or only its first item as "point". That item is null when
                // the sequence is empty.
                bool handleMultiplePoints = ToBool(Connection.Settings.GetProperty("MultiplePoints")?.Value);
                List<ScriptVariable> vars = new List<ScriptVariable> {
                    new ScriptVariable("app", new ScriptHolder())
                };
                if (handleMultiplePoints) {
                    vars.Add(new ScriptVariable("points", points));
                } else {
                    vars.Add(new ScriptVariable("point", points.FirstOrDefault()));
                }
                value = processor.SSharpAspProcess(Env, code, vars, out detail);
                // A non-null detail from the processor is turned into an exception, so the caller
                // shows it as the result text.
                if (detail != null) {
                    throw new InvalidProgramException(detail);
                }
            }
            return value;
        }

        private bool TryParseJson(string input, out object result) {
            bool success = true;
            var settings = new JsonSerializerSettings {
                Error = delegate (object sender, Newtonsoft.Json.Serialization.ErrorEventArgs args) {
                    success = false;
                    args.ErrorContext.Handled = true;
                },
                MissingMemberHandling = MissingMemberHandling.Error
            };
            result = JsonConvert.DeserializeObject(input, settings);
            return success;
        }

        private bool TryParseXml(string input, out XElement element) {
            bool success = false;
            element = null;
            try {
                // XElement.Parse needs exactly one root element, so "<a/><b/>" or plain text
                // fails, returns false and leaves element null.
                element = XElement.Parse(input);
                success = true;
            } catch {

            }
            return success;
        }

        private void SEditor_ChangedAndIdle(object sender, EventArgs e) {
            string result;
            try {
                // The example timestamps are OLE Automation dates, counted in days, so subtracting
                // 0.1 puts the first point 2.4 hours in the past and 0.4 puts the last three 9.6
                // hours back.
                var points = new PointVQT[] {
                     new PointVQT("Example:Points.Integer", 123, PointQuality.GOOD, DateTime.UtcNow.ToOADate() - 0.1),
                     new PointVQT("Example:Points.Double", 456.789, PointQuality.GOOD, DateTime.UtcNow.ToOADate() - 0.2),
                     new PointVQT("Example:Points.String1", "Simple String", PointQuality.GOOD, DateTime.UtcNow.ToOADate() - 0.3),
                     new PointVQT("Example:Points.String2", "String \"with quotes\"", PointQuality.GOOD, DateTime.UtcNow.ToOADate() - 0.4),
                     new PointVQT("Example:Points.NumericList", new double[] {1.23, 4.56, 7.89}, PointQuality.GOOD, DateTime.UtcNow.ToOADate() - 0.4),
                     new PointVQT("Example:Points.StringList", new string[] {"This", "is", "a", "\"test\""}, PointQuality.GOOD, DateTime.UtcNow.ToOADate() - 0.4)
                };
                result = AspProcess(SEditor.ScriptText, points);
            } catch (Exception ex) {
                // A failing script shows its message in the result pane; that message is then
                // checked for JSON and XML like any other output.
                result = ex.Message;
            }
            // Only the flags are kept; the parsed objects are thrown away.
            IsValidJson = TryParseJson(result, out object json);
            IsValidXml = TryParseXml(result, out XElement xml);
            SResult.ScriptText = result;
        }

        private void BOk_Click(object sender, RoutedEventArgs e) {
            DialogResult = true;
        }

        private void BCancel_Click(object sender, RoutedEventArgs e) {
            DialogResult = false;
        }

        /// <summary>
        /// Handler for deletion of a formula from the Formula Pane
        /// </summary>
        private async void SEditor_FormulaDeleteRequested(object sender, ScriptDocItem e) {
            string templateName = e?.Name;
            // When the request carries no named item, the template last picked under "My
            // Templates" is used.
            if (string.IsNullOrEmpty(templateName)) {
                templateName = SelectedTemplate;
            }
            if (!string.IsNullOrEmpty(templateName)) {
                var result = await UiConfig.Current.AppApi.DeleteTemplateAsync(Data.TemplateFolderName, templateName);
                if (result.Code == Valrotia.NancyApi.Model.ErrorCode.None) {
                    // With no item in the request, the node is found by name under "My Templates";
                    // it leaves the tree only after the server reports no error.
                    ScriptDocItem item = e ?? MyFormulasRoot?.Children.FirstOrDefault((x) => x.Name == templateName);
                    item?.Parent.Remove(item);
                }
            }
        }

        /// <summary>
        /// Handler for "Save As..." requests from the Template Pane.
        /// </summary>
        private async void SEditor_FormulaSaveAsRequested(object sender, ScriptDocItem e) {
            // Get a file name from the user
            TextPromptDialog dialog = new TextPromptDialog(this, "Enter template name", "Template name:", "", TextPromptOptions.None, "ASPTemplateNameDialog");
            // Nothing happens unless the prompt is confirmed with a true result.
            bool? result = dialog.ShowDialog();
            if (result == true) {
                string templateName = dialog.Text;
                // AllowOverwrite is false here, so Save As does not replace an existing template
                // of the same name. The local tree grows only when the server reports no error.
                var saveTemplateResult = await UiConfig.Current.AppApi.SaveTemplateAsync(new SaveTemplateParameters {
                    TemplateType = this.Data.TemplateFolderName,
                    TemplateName = templateName,
                    Body = SEditor.ScriptText,
                    AllowOverwrite = false
                });
                if (saveTemplateResult.Code == Valrotia.NancyApi.Model.ErrorCode.None && MyFormulasRoot != null) {
                    // The new node is created with MyFormulasRoot as its parent argument; the
                    // reference is not kept here.
                    new ScriptDocItem(templateName, SEditor.ScriptText, null, MyFormulasRoot);
                }

                // The name becomes the selected template whether or not the save succeeded.
                SelectedTemplate = dialog.Text;
            }
        }

        /// <summary>
        /// Handler for "Save" requests from the Formula Pane.
        /// </summary>
        private async void SEditor_FormulaSaveRequested(object sender, ScriptDocItem e) {
            string templateName = e?.Name;
            if (string.IsNullOrEmpty(templateName)) {
                templateName = SelectedTemplate;
            }
            if (!string.IsNullOrEmpty(templateName)) {

                // Unlike Save As, this overwrites the named template with the current editor text.
                var result = await UiConfig.Current.AppApi.SaveTemplateAsync(new SaveTemplateParameters {
                    TemplateName = templateName,
                    TemplateType = Data.TemplateFolderName,
                    AllowOverwrite = true,
                    Body = SEditor.ScriptText
                });

                if (result.Code == Valrotia.NancyApi.Model.ErrorCode.None) {
                    // The local node's body is updated only after the server accepts the save, so
                    // the tree matches what was stored.
                    ScriptDocItem item = e ?? MyFormulasRoot?.Children.FirstOrDefault((x) => x.Name == templateName);
                    if (item != null) {
                        item.Body = SEditor.ScriptText;
                    }
                }
            }
        }

        /// <summary>
        /// Handler for when a formula is selected in the FormulaPane
        /// </summary>
        private void SEditor_FormulaSelected(object sender, ScriptDocItem e) {
            // Only items under "My Templates" become the target of later Save and Delete requests
            // that carry no item.
            if (e.Parent?.Name == "My Templates") {
                SelectedTemplate = e.Name;
            }
        }

        #endregion Methods
    }
}
