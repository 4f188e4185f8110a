namespace DataHubWebView
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.ComponentModel;
    using System.Linq;
    using System.Runtime.CompilerServices;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;

    using Valrotia.DataHub.Security;
    using Valrotia.DataHubWebView;
    using Valrotia.Helper;
    using DataHubWebView.Core;

    /// <summary>
    /// Base class for commands in the DataHub Web View
    /// </summary>
    public abstract class WebViewCommand : IWebViewCommand, ICommand, IDisposable, INotifyPropertyChanged
    {
        /// <summary>
        /// When this is null, CurrentCanvas falls back to the application's current edit canvas,
        /// which is read each time the property is used.
        /// </summary>
        private EditCanvas m_CurrentCanvas;


        /// <inheritdoc />
        public IWebViewMain App => Valrotia.Helper.Extensions.RootVisual as IWebViewMain;

        /// <inheritdoc />
        public EditCanvas CurrentCanvas
        {
            // This returns null if there is no root visual that implements IWebViewMain, or if it
            // has no view model.
            get => m_CurrentCanvas ?? App?.ViewModel?.CurrentEditCanvas;
            set
            {
                if (object.Equals(m_CurrentCanvas, value))
                {
                    return;
                }

                m_CurrentCanvas = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Gets a name of the command
        /// </summary>
        public virtual string Name => "Unknown";

        /// <summary>
        /// Gets the command's text.  This is what gets shown on the context menus.  This can be replaced to support multiple languges
        /// </summary>
        public virtual string Text => this.Name;

        /// <summary>
        /// Gets a tooltip displayed to the user, describing the command
        /// </summary>
        public virtual string Tooltip => this.Text;

        private string permissionContext;
        /// <summary>
        /// Gets or sets the context which is used for this command in terms of permissions
        /// Where a command have a RequiredWebPermission(s) attribute, then the 
        /// PermissionContext is used to determine whether the value of the permission grants permissions
        /// </summary>
        public virtual string PermissionContext
        {
            get => this.permissionContext;
            set
            {
                // An ordinal comparison means that values differing only in case count as a change
                // and raise PropertyChanged.
                if (string.Equals(this.permissionContext, value, StringComparison.Ordinal))
                {
                    return;
                }

                this.permissionContext = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Gets a value indicating whether this command is undoable or not
        /// </summary>
        public virtual bool IsUndoable => false;

        /// <summary>
        /// Gets a value indicating whether this command is undoable or not in Run Mode (only applicable if the command is undoable)
        /// </summary>
        public virtual bool IsUndoableInRunMode => false;

        /// <summary>
        /// Gets a value indicating whether this command is exposed to DataHub scripting
        /// </summary>
        public virtual bool IsAccessibleFromScript => false;

        /// <summary>
        /// Gets or sets the collection of "Affected Elements" for the command undo/redo before execution
        /// </summary>
        public virtual ObservableCollection<DynamicElement> PreExecuteElements { get; set; }

        /// <summary>
        /// Gets or sets the collection of "Affected Elements" for the command undo/redo after execution
        /// </summary>
        public virtual ObservableCollection<DynamicElement> PostExecuteElements { get; set; }
        
        /// <summary>
        /// Gets or sets the collection of the Dynamic elements and their positions BEFORE the command is executed
        /// </summary>
        public virtual Dictionary<DynamicElement, Core.Position> PreExecuteElementPositions { get; set; }

        /// <summary>
        /// Gets or sets the collection of the Dynamic elements and their positions AFTER the command is executed (used for undo/redo)
        /// </summary>
        public virtual Dictionary<DynamicElement, Core.Position> PostExecuteElementPositions { get; set; }

        /// <summary>
        /// Gets or sets the collection of the Dynamic elements and their sizes BEFORE the command is executed
        /// </summary>
        public virtual Dictionary<DynamicElement, Size> PreExecuteElementSizes { get; set; }

        /// <summary>
        /// Gets or sets the collection of the Dynamic elements and their sizes AFTER the command is executed (used for undo/redo)
        /// </summary>
        public virtual Dictionary<DynamicElement, Size> PostExecuteElementSizes { get; set; }

        /// <summary>
        /// Gets or sets the collection of the Dynamic elements and their order (ZIndex) BEFORE the command is executed
        /// </summary>
        public virtual Dictionary<DynamicElement, int> PreExecuteElementsOrder { get; set; }

        /// <summary>
        /// Gets or sets the collection of the Dynamic elements and their order (ZIndex) AFTER the command is executed (used for undo/redo)
        /// </summary>
        public virtual Dictionary<DynamicElement, int> PostExecuteElementsOrder { get; set; }

        public virtual double PreExecuteCanvasZoomScale { get; set; }
        public virtual double PostExecuteCanvasZoomScale { get; set; }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Subscribers are forwarded to CommandManager.RequerySuggested, so WPF requeries
        /// CanExecute on its own schedule. A handler added here is never called for this command
        /// alone.
        /// </summary>
        public event EventHandler CanExecuteChanged
        {
            add => CommandManager.RequerySuggested += value;
            remove => CommandManager.RequerySuggested -= value;
        }

        /// <summary>
        /// When force is false this does nothing. When it is true, WPF is asked to requery every
        /// command, not just this one.
        /// </summary>
        public void RaiseCanExecuteChanged(bool force)
        {
            if (!force)
            {
                return;
            }

            CommandManager.InvalidateRequerySuggested();
        }

        public virtual void Dispose()
        {
        }

        private CommandExecutionResult commandResult;
        /// <summary>
        /// Gets or sets the result of the command execution (once Execute is called)
        /// </summary>
        public CommandExecutionResult CommandResult
        {
            get => this.commandResult;
            // Execute alone replaces the result object. A failure then sets fields on that same
            // object, without raising PropertyChanged.
            private set
            {
                if (object.Equals(this.commandResult, value))
                {
                    return;
                }

                this.commandResult = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// This function returns the positions of the elements in the supplied collection
        /// </summary>
        /// <param name="elements">The collection of elements to get the positions for</param>
        /// <returns>The positions of the elements</returns>
        public Dictionary<DynamicElement, Core.Position> GetElementPositions(Collection<DynamicElement> elements)
        {
            Dictionary<DynamicElement, Core.Position> returnCollection = new Dictionary<DynamicElement, Core.Position>();

            foreach (DynamicElement element in elements)
            {
                // Canvas.GetLeft and the other getters return NaN for any side that was never set,
                // so a position can hold NaN values.
                Core.Position position = new Core.Position { Left = Canvas.GetLeft(element), Right = Canvas.GetRight(element), Top = Canvas.GetTop(element), Bottom = Canvas.GetBottom(element) };
                // Add throws if the collection holds the same element twice.
                returnCollection.Add(element, position);
            }

            return returnCollection;
        }

        /// <summary>
        /// Gets the canvas positions (ZOrder) of the supplied collection
        /// </summary>
        /// <param name="elements">The collection of elements to get "order" for</param>
        /// <returns>The positions order collection</returns>
        public Dictionary<DynamicElement, int> GetElementsOrder(Collection<DynamicElement> elements)
        {
            Dictionary<DynamicElement, int> returnCollection = new Dictionary<DynamicElement, int>();

            foreach (DynamicElement element in elements)
            {
                int elementOrder = Panel.GetZIndex(element);
                returnCollection.Add(element, elementOrder);
            }

            return returnCollection;
        }

        /// <summary>
        /// Determines what this command can execute, if anything
        /// </summary>
        /// <param name="parameter">
        /// This is the parameter that drove the requery (i.e., the mouse over item)
        /// </param>
        public bool CanExecute(object parameter = null)
        {
            // Permissions are checked before the command-specific test, so a command that is not
            // permitted is never asked whether it could run.
            if (!this.IsCommandPermitted())
            {
                return false;
            }

            return this.CanExecuteInternal(parameter);
        }

        /// <summary>
        /// This function determines if the command has the <see cref="RequiresControlRequestablePermissionAttribute"/>
        /// </summary>
        /// <returns>Whether the command is marked as control requestable</returns>
        public bool IsControlRequestableCommandPermitted()
        {
            // Inherited attributes count, so a subclass of a marked command is also treated as
            // control-requestable.
            var attributes = this.GetType().GetCustomAttributes(typeof(RequiresControlRequestablePermissionAttribute), true);

            return attributes.Length > 0;
        }

        /// <summary>
        /// This function determines if the command is permitted to execute
        /// </summary>
        /// <returns>Whether the command is permitted</returns>
        protected virtual bool IsCommandPermitted()
        {
            // Until the first permissions arrive, every command reports that it is not permitted.
            if (PermissionManagement.AwaitingInitialPermissions())
            {
                return false;
            }

            // The attributes are read by their subclass types and cast to the base array. An
            // attribute of another type found by one lookup would make its array null.
            RequiresPermissionsAttribute[] attributes = GetType().GetCustomAttributes(typeof(RequiresDataHubPermissionsAttribute), true) as RequiresPermissionsAttribute[];
            RequiresPermissionsAttribute[] attributes2 = GetType().GetCustomAttributes(typeof(RequiresWebPermissionsAttribute), true) as RequiresPermissionsAttribute[];
            RequiresPermissionsAttribute[] attributes3 = GetType().GetCustomAttributes(typeof(RequiresDataPermissionsAttribute), true) as RequiresPermissionsAttribute[];

            // A command with no permission attributes at all is never permitted.
            bool any = attributes.Length > 0 || attributes2.Length > 0 || attributes3.Length > 0;

            bool hasDataHubPermissions = HasPermissions(attributes);
            bool hasWebPermissions = HasPermissions(attributes2);
            bool hasDataPermissions = HasPermissions(attributes3);

            return any && hasDataHubPermissions && hasWebPermissions && hasDataPermissions;
        }

        private bool HasPermissions(RequiresPermissionsAttribute[] attributes)
        {
            if (attributes.Length == 0)
            {
                return true;
            }

            // All attributes in one group must share a PermissionType, because a single type taken
            // from the first attribute is used for every check.
            if (attributes.Any(p => p.PermissionType != attributes[0].PermissionType))
            {
                throw new ArgumentException("Attributes do not have the same PermissionType", "permissions");
            }

            PermissionType permissionType = attributes[0].PermissionType;
            // The command's own PermissionContext takes priority. When it is null or empty, the
            // global current context is used.
            var webPath = PermissionManagement.GetWebPathFromWebPathLiteral(string.IsNullOrEmpty(this.PermissionContext) ? PermissionManagement.CurrentPermissionContext : this.PermissionContext);

            foreach (RequiresPermissionsAttribute attribute in attributes)
            {
                // DataDomain is not supported currently
                var dataDomain = default(string);

                // Only supply context where the attribute requires it
                var context = attribute.RequiresContext ? webPath : default(string);

                var hasPermission = false;
                // An attribute that is neither RequiresAny nor RequiresAll leaves hasPermission
                // false, so it denies the command.
                if (attribute.RequiresAny)
                {
                    // With RequiresAny, an empty permission list gives false. With RequiresAll, an
                    // empty list gives true.
                    hasPermission = attribute.Permissions.Any(p => PermissionManagement.HasPermission(permissionType, dataDomain, context, p));
                }
                else if (attribute.RequiresAll)
                {
                    hasPermission = attribute.Permissions.All(p => PermissionManagement.HasPermission(permissionType, dataDomain, context, p));
                }

                if (!hasPermission)
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Executes the command
        /// </summary>
        /// <param name="parameter">
        /// Parameters are not currently used
        /// </param>
        public void Execute(object parameter = null)
        {
            // The result is reset to success before each run, so a result from an earlier run
            // never remains.
            this.CommandResult = new CommandExecutionResult { IsSuccess = true, Message = string.Empty };
            try
            {
                // PostExecute runs only if PreExecute and ExecuteInternal complete. Any exception
                // stops the remaining steps and is reported through CommandResult instead of being
                // thrown.
                this.PreExecute();
                this.ExecuteInternal(parameter);
                this.PostExecute(parameter);
            }
            catch (Exception ex)
            {
                this.CommandResult.IsSuccess = false;
                this.CommandResult.Message = ex.Message;
            }
        }

        /// <summary>
        /// Perform pre-execution actions like storing command properties.  Called before "Execute"
        /// </summary>
        /// <remarks>
        /// Typically pre-executions like storing properties as part of command execution are performed by the command itself because if the properties do not
        /// change as part of command execution, then there is no need to store the value.  In those cases don't implement PreExecute.
        /// Examples of where PreExecute is used is where the results of multiple commands execution are combined to form the "Execute" command
        /// An example would be where multiple element changes are bound as part of the asynchronous importation process
        /// </remarks>
        public virtual void PreExecute()
        {
        }

        /// <summary>
        /// Perform post-execution actions like storing command properties.  Called after "Execute"
        /// </summary>
        /// <param name="parameter">The parameter used for "Execute"</param>
        /// <remarks>
        /// Typically post-executions like storing properties as part of command execution are performed by the command itself because if the properties do not
        /// change as part of command execution, then there is no need to store the value.  In those cases don't implement PostExecute.
        /// </remarks>
        public virtual void PostExecute(object parameter)
        {
        }

        /// <summary>
        /// Determines what the command is capable of doing
        /// </summary>
        /// <param name="parameter">
        /// This is the parameter that drove the requery (i.e., the mouse over item)
        /// </param>
        /// <returns>True if execution is possible</returns>
        public abstract bool CanExecuteInternal(object parameter);

        /// <summary>
        /// Executes the command
        /// </summary>
        /// <param name="parameter">
        /// This is the command parameter/argument that is generated by the caller
        /// As this is an ICommand object, it has to have the parameter value, but it is not often used
        /// </param>
        public abstract void ExecuteInternal(object parameter);

        /// <summary>
        /// This function is a simple function which can be used for multi-language coding
        /// It performs no actually purpose but will be ignored by the translation utility
        /// </summary>
        /// <param name="englishText">The text to translate</param>
        /// <returns>The translated text</returns>
        public string _(string englishText)
        {
            // This returns the text unchanged. Calls are marked for the translation utility to
            // find.
            return englishText;
        }

        /// <summary>
        /// Raises the PropertyChanged event
        /// </summary>
        /// <param name="propertyName">The name of the changed property</param>
        protected void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
