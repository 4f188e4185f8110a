/*
 * Implements the design-mode editor commands for changing page properties, changing element
 * parameter properties, pasting, duplicating, resizing and selecting. The two property commands
 * follow a two-step protocol. A call with a non-null parameter only captures the editor's event
 * args, and a call with a null parameter applies the captured NewValue. While a value is being
 * applied, the shared UndoService.IsUndoExecuting flag is set, and any ExecuteInternal or
 * PostExecute of these commands that runs during that time does nothing. PostExecute pushes a
 * shallow clone onto the UndoService.UndoStack, but repeated edits to the same target are not
 * pushed again; paste and duplicate share PasteBaseCommand, whose PasteCount on the canvas view
 * model shifts each paste.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Valrotia.DataHubWebView;
using DataHubWebView.Core;
using Valrotia.DataHubWebView.Controls;
using Position = DataHubWebView.Core.Position;
using EditorModes = Valrotia.DataHubWebView.EditorModes;
using System.Windows.Media;
using System.Windows;
using System.Reflection;
using System.Windows.Controls;
using System.ComponentModel;
using System.Collections.ObjectModel;
using Scripting.SSharp;

namespace DataHubWebView
{
    /// <summary>
    /// Records a change to one dependency property of an InterfaceLayout page so it can be undone
    /// and redone in design mode.
    /// </summary>
    [WebViewCommandAttribute]
    public class PagePropertyCommand : UndoableWebViewCommand
    {
        private InterfaceLayout _page;
        /// <summary>
        /// The page whose dependency property ApplyValueChanges writes and whose current value Undo
        /// reads back; PropertyChanged is raised only when Equals reports a different value.
        /// </summary>
        public InterfaceLayout Page
        {
            get { return _page; }
            set
            {
                if (Equals(_page, value))
                {
                    return;
                }
                _page = value;
                OnPropertyChanged(nameof(Page));
            }
        }

        /// <summary>
        /// The property on an object in the current command that's value was changed.
        /// </summary>
        private PageProperty _property;
        public PageProperty Property
        {
            get { return _property; }
            set
            {
                if (Equals(_property, value))
                {
                    return;
                }
                _property = value;
                // Text is announced as changed as well, because the command's display text is
                // built from Property.Label.
                OnPropertyChanged(nameof(Text));
                OnPropertyChanged(nameof(Property));
            }
        }

        /// <summary>
        /// Contains extra information from the property editor used by the 
        /// Web View command infrastructure to set previous and current property
        /// values for a given property.
        /// </summary>
        private PropertyEditorPropertyChangedEventArgs _propertyEditorValues;
        public PropertyEditorPropertyChangedEventArgs PropertyEditorValues
        {
            get { return _propertyEditorValues; }
            set
            {
                if (Equals(_propertyEditorValues, value))
                {
                    return;
                }
                _propertyEditorValues = value;
                OnPropertyChanged(nameof(PropertyEditorValues));
            }
        }

        public override string Text
        {
            get
            {
                // For a property labelled "Width", this yields "Change Property Width".
                return String.Format("Change Property {0}",
                                     Property.Label);
            }
        }

        public override string Name
        {
            get { return "PagePropertyCommand"; }
        }

        public override bool CanExecuteInternal(object parameter)
        {
            // Page property edits are refused outside Design mode, for example in run mode.
            if (App.ViewModel.CurrentEditorMode != EditorModes.Design)
                return false;

            return true;
        }

        public override void ExecuteInternal(object parameter)
        {
            // While an apply is in progress, including one started by Undo, this call does
            // nothing, so the value change it causes cannot start a second apply.
            if (!this.CurrentCanvas.CanvasViewModel.UndoService.IsUndoExecuting)
            {
                // The first call, with the editor's event args, only stores them and returns
                // without touching the page; the value is written only on a later call with a null
                // parameter.
                if (parameter != null)
                {
                    // A parameter of any other type leaves PropertyEditorValues null.
                    this.PropertyEditorValues = parameter as Valrotia.DataHubWebView.PropertyEditorPropertyChangedEventArgs;
                    return;
                }
                ApplyValueChanges(this.PropertyEditorValues.ValueUpdatedEventArgs.NewValue);
            }
        }

        public override void Undo()
        {
            // Before restoring the old value, Undo stores the page's current value as NewValue, so
            // a later redo reapplies what the page held at undo time; TargetPlatforms keeps the
            // NewValue captured from the editor.
            if (Property.PropertyName != "TargetPlatforms")
            {
                this.PropertyEditorValues.ValueUpdatedEventArgs.NewValue = this.Page.GetPageProperty(Property.PropertyName).Value;
            }

            // OldValue comes from the editor args captured on the first execute and is never
            // overwritten here.
            ApplyValueChanges(this.PropertyEditorValues.ValueUpdatedEventArgs.OldValue);
        }

        /// <summary>
        /// This method applies the parameter to the property on Page to which this command applies.
        /// </summary>
        /// <param name="value">Value to apply.</param>
        private void ApplyValueChanges(object value)
        {
            try
            {
                // The flag is raised before any SetValue call, and the finally block lowers it
                // even if a conversion or SetValue throws.
                this.CurrentCanvas.CanvasViewModel.UndoService.IsUndoExecuting = true;
                DependencyProperty prop = Property.DependencyPropertyToBind;
                Type desiredType = prop.PropertyType;
                // Conversion is attempted only when the value's type, and its direct base type,
                // both differ from the property type. For example, a SolidColorBrush assigned to a
                // Brush property matches through its base type and is set directly at the final
                // else.
                if (desiredType != value.GetType() &&
                    desiredType != value.GetType().BaseType &&
                    desiredType != typeof(ValueType))
                {
                    // Enum.Parse works on the string form, so both a member name and a numeric
                    // string are accepted; text that matches no member throws ArgumentException.
                    if (desiredType.BaseType == typeof(Enum))
                    {
                        Page.SetValue(prop, Enum.Parse(desiredType, value.ToString()));
                    }
                    else if (value.GetType() == typeof(ItemPickerItem))
                    {
                        // A picker item contributes its inner Value, converted to the property
                        // type by Convert.ChangeType, which throws if no conversion exists.
                        Page.SetValue(prop, Convert.ChangeType(((ItemPickerItem)value).Value, desiredType));
                    }
                    else if (desiredType == typeof(Brush) &&
                             value.GetType() == typeof(Color))
                    {
                        // A Color arriving for a Brush property is wrapped in a new
                        // SolidColorBrush; Color's base type is ValueType, so it always reaches
                        // this branch.
                        Page.SetValue(prop, new SolidColorBrush((Color)value));
                    }
                    else
                    {
                        int intVal;
                        // An int property accepts any value whose text parses as an integer; for
                        // example, the string "42" becomes 42.
                        if (desiredType == typeof(int) &&
                            int.TryParse(value.ToString(), out intVal))
                        {
                            Page.SetValue(prop, intVal);
                        }
                        else
                        {
                            // All other mismatched values, such as "4.5" for an int property, are
                            // passed unchanged, and WPF's SetValue rejects a value of the wrong
                            // type.
                            Page.SetValue(prop, value);
                        }
                    }
                }
                else
                {
                    Page.SetValue(prop, value);
                }
                //Update the normal editor if we're just changing the value of a target platforms checkbox.
                if (Property.PropertyName == "TargetPlatforms")
                {
                    ((ExpandedPropertyEditor)PropertyEditorValues.Editor).UpdateValueInAssociatedNormalEditor(value);
                }
            }
            finally
            {
                // Lowering the flag here re-enables ExecuteInternal and PostExecute for every
                // command that checks it.
                this.CurrentCanvas.CanvasViewModel.UndoService.IsUndoExecuting = false;
            }
        }

        /// <summary>
        /// Unlike the base class's PostExecute, this override neither calls the base nor clears the
        /// redo stack; it only decides whether to push a copy onto the undo stack.
        /// </summary>
        public override void PostExecute(object parameter)
        {
            if (this.CurrentCanvas.CanvasViewModel.UndoService.UndoStack.Count > 0)
            {
                UndoableWebViewCommand lastAddedCommand = this.CurrentCanvas.CanvasViewModel.UndoService.UndoStack.Peek();
                // A run of edits to the same PropertyName adds only the first entry, as long as
                // that entry is still on top of the stack; nothing is pushed while an apply is
                // running.
                if ((lastAddedCommand.GetType() == typeof(PagePropertyCommand) &&
                    (lastAddedCommand as PagePropertyCommand).Property.PropertyName == this.Property.PropertyName) ||
                    this.CurrentCanvas.CanvasViewModel.UndoService.IsUndoExecuting)
                {
                    //don't push the same command on the stack
                    return;
                }
            }
            if (!this.CurrentCanvas.CanvasViewModel.UndoService.IsUndoExecuting)
            {
                // MemberwiseClone is shallow, so the pushed entry shares its Page, Property and
                // PropertyEditorValues references with this instance.
                PagePropertyCommand postExecutedCommand = this.MemberwiseClone() as PagePropertyCommand;
                this.CurrentCanvas.CanvasViewModel.UndoService.UndoStack.Push(postExecutedCommand);
            }
        }
    }

    /// <summary>
    /// Pastes copies of element configs onto the current canvas, cascading their position on each
    /// paste, selecting the results and remembering them for undo and redo.
    /// </summary>
    public abstract class PasteBaseCommand : UndoableWebViewCommand
    {
        private ObservableCollection<EditableObjectConfig> _pastedElements;
        public ObservableCollection<EditableObjectConfig> PastedElements
        {
            get { return _pastedElements; }
            set
            {
                if (Equals(_pastedElements, value))
                {
                    return;
                }
                _pastedElements = value;
                OnPropertyChanged(nameof(PastedElements));
            }
        }

        public override void ExecuteInternal(object parameter)
        {
            // PasteCount rises on every execute, including a redo, and Undo lowers it again; the
            // offset below is derived from it.
            CurrentCanvas.CanvasViewModel.PasteCount = this.CurrentCanvas.CanvasViewModel.PasteCount + 1;
            ObservableCollection<EditableObjectConfig> pastedCollection;
            if (parameter != null)
            {
                // With a parameter, the configs are ordered by ascending Z before adding, and the
                // source elements are kept in PreExecuteElements so Undo can select them again.
                var ecOrdered = (from ec in (ICollection<EditableObjectConfig>)parameter orderby ec.Z select ec);
                pastedCollection = new ObservableCollection<EditableObjectConfig>(ecOrdered);
                var dynamicElements = from x in pastedCollection select x.DynamicElement;
                this.PreExecuteElements = new ObservableCollection<DynamicElement>(dynamicElements.ToList<DynamicElement>());
            }
            else
            {
                // With no parameter, the configs produced by the previous execute are pasted
                // again.
                pastedCollection = new ObservableCollection<EditableObjectConfig>(PastedElements);
            }
            if (pastedCollection.Count > 0)
            {
                // The X offset grows every fifth paste and cycles with Y. For example, PasteCount
                // 1 gives (50, 50), 5 gives (50, 0), and 7 gives (150, 100).
                double pasteXOffset = 50 * (CurrentCanvas.CanvasViewModel.PasteCount / 5 + CurrentCanvas.CanvasViewModel.PasteCount % 5);
                double pasteYOffset = 50 * (CurrentCanvas.CanvasViewModel.PasteCount % 5);
                double minX = (from ec in pastedCollection select ec.X).Min();
                double minY = (from ec in pastedCollection select ec.Y).Min();
                double maxX = (from ec in pastedCollection select ec.X + ec.Width).Max();
                double maxY = (from ec in pastedCollection select ec.Y + ec.Height).Max();
                //If the copied control bounding box lies entirely outside of the canvas, reset the paste offset.
                if (minX > CurrentCanvas.Width || minY > CurrentCanvas.Height || maxX < 0 || maxY < 0)
                {
                    pasteXOffset = -1 * minX;
                    pasteYOffset = -1 * minY;
                }
                var pastedDEs = CurrentCanvas.AddControls(pastedCollection, pasteXOffset, pasteYOffset, 16000);
                CurrentCanvas.CanvasViewModel.UndoService.UpdateDynamicElementsInStack(pastedDEs);//update all references of the DynamicElements that were copied to the new ones that were pasted.
                var ecsPasted = from x in pastedDEs select x.EditableObjectConfig;
                // These configs are what a later redo re-pastes and what Undo deletes.
                this.PastedElements = new ObservableCollection<EditableObjectConfig>(ecsPasted.ToList<EditableObjectConfig>());//keep a list of the EditableObjectConfig's of the items that were pasted.
                CurrentCanvas.SelectElements(pastedDEs);
                // The newly pasted elements are selected and then raised to the front.
                CurrentCanvas.ArrangeSelectedElements(ElementZOrder.BringToFront);
            }
        }

        public override void Undo()
        {
            // PasteCount is lowered first, so the next paste reuses the offset this paste had.
            CurrentCanvas.CanvasViewModel.PasteCount--;
            List<DynamicElement> pastedElements = (from x in this.PastedElements select x.DynamicElement).ToList<DynamicElement>();
            // Undo removes the elements created from PastedElements and then restores the
            // selection held before the paste.
            this.CurrentCanvas.DeleteElements(pastedElements, true);
            this.CurrentCanvas.SelectElements(this.PreExecuteElements);
        }
    }

    /// <summary>
    /// The Paste command is allowed only in Design mode, when something has been copied and the
    /// current page is editable.
    /// </summary>
    [WebViewCommandAttribute]
    [RequiresAnyContextWebPermissions(new string[] { "WebDesignMode_EditPage", "WebDesignMode_EditOtherOwnerPage" })]
    public class PasteCommand : PasteBaseCommand
    {
        public override string Name
        {
            get { return "COMMAND_Paste"; }
        }
        public override string Text
        {
            get { return "Paste"; }
        }
        public override string Tooltip
        {
            get { return "Inserts the elements you have copied or cut into the selected location"; }
        }
        public override bool CanExecuteInternal(object parameter)
        {
            if (App.ViewModel.CurrentEditorMode != EditorModes.Design)
                return false;

            //check to see if anything has been copied
            if (CurrentCanvas.CanvasViewModel.CopiedElements == null || CurrentCanvas.CanvasViewModel.CopiedElements.Count == 0)
                return false;

            if (!App.IsPageEditable(App.ViewModel.CurrentPage))
                return false;

            return true;
        }
    }

    /// <summary>
    /// Duplicate copies the current selection's configs and pastes them through the shared paste
    /// logic.
    /// </summary>
    [WebViewCommandAttribute]
    [RequiresAnyContextWebPermissions(new string[] { "WebDesignMode_EditPage", "WebDesignMode_EditOtherOwnerPage" })]
    public class DuplicateCommand : PasteBaseCommand
    {
        public override string Text
        {
            get { return "Duplicate"; }
        }
        public override string Name
        {
            get { return "COMMAND_Duplicate"; }
        }
        public override string Tooltip
        {
            get { return "Duplicates the current selection (same as Copy+Paste)"; }
        }
        public override bool CanExecuteInternal(object parameter)
        {
            if (App.ViewModel.CurrentEditorMode != EditorModes.Design)
                return false;

            if (CurrentCanvas.SelectedElements == null || CurrentCanvas.SelectedElements.Count == 0)
                return false;

            // The command is refused if any selected element has a parent element, so only
            // top-level elements can be duplicated.
            if (CurrentCanvas.SelectedElements.Any(de => de.ParentDynamicElement != null))
                return false;

            return true;
        }
        public override void ExecuteInternal(object parameter)
        {
            if (parameter != null)
            {
                // A fresh duplicate resets PasteCount to 0, so the base class's increment makes it
                // 1 and the copies land at (50, 50) from the originals.
                CurrentCanvas.CanvasViewModel.PasteCount = 0;
            }
            
            ObservableCollection<EditableObjectConfig> copiedEcs = null;

            if (parameter != null)
            {
                //clone all EditableObjectConfig's of the elements to duplicate instead of cloning the DynamicElements themselves.
                copiedEcs = new ObservableCollection<EditableObjectConfig>();
                // Each selected element's config is copied, and elements for which
                // CopyObjectConfig returns null are skipped. With no parameter, null is passed on,
                // and the base class pastes PastedElements again.
                foreach(DynamicElement de in (parameter as ObservableCollection<DynamicElement>))
                {
                    EditableObjectConfig ec = EditableObjectConfigHelper.CopyObjectConfig(de);    
                    if(ec != null)
                        copiedEcs.Add(ec);                    
                }
            }
            base.ExecuteInternal(copiedEcs);
        }
    }

    /// <summary>
    /// Records a change to one Parameter of a canvas element, either to its Value or to another
    /// dependency property named by PropertyPath, for undo and redo.
    /// </summary>
    [WebViewCommandAttribute]
    public class PropertyCommand : UndoableWebViewCommand
    {
        private DynamicElement _element = null;
        public DynamicElement Element
        {
            get { return _element; }
            set
            {
                if (Equals(_element, value))
                {
                    return;
                }
                _element = value;
                OnPropertyChanged(nameof(Element));
            }
        }

        /// <summary>
        /// The property on an object in the current command that's value was changed.
        /// </summary>
        private Parameter _parameter;
        public Parameter Parameter
        {
            get { return _parameter; }
            set
            {
                if (Equals(_parameter, value))
                {
                    return;
                }
                _parameter = value;
                // Text depends on Parameter.Label, so it is announced as changed with it.
                OnPropertyChanged(nameof(Text));
                OnPropertyChanged(nameof(Parameter));
            }
        }

        /// <summary>
        /// Contains extra information from the property editor used by the 
        /// Web View command infrastructure to set previous and current property
        /// values for a given property.
        /// </summary>
        private PropertyEditorPropertyChangedEventArgs _propertyEditorValues;
        public PropertyEditorPropertyChangedEventArgs PropertyEditorValues
        {
            get { return _propertyEditorValues; }
            set
            {
                if (Equals(_propertyEditorValues, value))
                {
                    return;
                }
                _propertyEditorValues = value;
                // Text also depends on PropertyPath, so it is announced as changed with it.
                OnPropertyChanged(nameof(Text));
                OnPropertyChanged(nameof(PropertyEditorValues));
            }
        }

        public override string Text
        {
            get
            {
                // A parameter labelled "Size" gives "Change Property Size" for a Value edit and
                // "Change Size BindingType" for a BindingType edit.
                if (PropertyEditorValues.PropertyPath == "Value")
                {
                    return String.Format("Change Property {0}",
                                 Parameter.Label);

                }
                return String.Format("Change {0} {1}",
                                     Parameter.Label,
                                     PropertyEditorValues.PropertyPath);
            }
        }

        public override string Name
        {
            get { return "PropertyCommand"; }
        }

        public override bool CanExecuteInternal(object parameter)
        {
            if (App.ViewModel.CurrentEditorMode != EditorModes.Design)
                return false;

            return true;
        }

        public override void ExecuteInternal(object parameter)
        {
            if (!this.CurrentCanvas.CanvasViewModel.UndoService.IsUndoExecuting)
            {
                // As in PagePropertyCommand, the first call only captures the editor's args; the
                // change is applied on a call with a null parameter.
                if (parameter != null)
                {
                    this.PropertyEditorValues = parameter as Valrotia.DataHubWebView.PropertyEditorPropertyChangedEventArgs;
                    return;
                }
                ApplyValueChanges(this.PropertyEditorValues.ValueUpdatedEventArgs.NewValue);
            }
        }

        public override void Undo()
        {
            // Only Value edits refresh NewValue from the element's current parameter before the
            // old value is restored.
            if (PropertyEditorValues.PropertyPath == "Value")
            {
                Parameter parameter = Element.EditableObjectConfig.GetParameter(Parameter.ParameterName);
                this.PropertyEditorValues.ValueUpdatedEventArgs.NewValue = parameter.Value;
            }

            ApplyValueChanges(this.PropertyEditorValues.ValueUpdatedEventArgs.OldValue);
        }

        /// <summary>
        /// This method applies the parameter to the property on Element to which this command applies.
        /// </summary>
        /// <param name="value">Value to apply.</param>
        private void ApplyValueChanges(object value)
        {
            try
            {
                this.CurrentCanvas.CanvasViewModel.UndoService.IsUndoExecuting = true;
                // The edited element is selected first, so undo and redo also move the selection
                // to it.
                CurrentCanvas.SelectElements(new Collection<DynamicElement>() { Element });
                // The parameter is looked up by name on the element's config each time, so the
                // instance the element currently holds is the one changed.
                Parameter parameter = Element.EditableObjectConfig.GetParameter(Parameter.ParameterName);
                if (this.PropertyEditorValues.PropertyPath == "Value")
                {
                    parameter.Value = value;
                }
                else
                {
                    // A non-Value path is resolved by reflection to a public static field named
                    // with a "Property" suffix; for example, "BindingType" looks for
                    // BindingTypeProperty. A missing field skips the change.
                    var field = parameter.GetType().GetField(PropertyEditorValues.PropertyPath + "Property",
                                                  BindingFlags.Public | BindingFlags.Static);
                    if (field != null)
                    {
                        var prop = field.GetValue(parameter) as DependencyProperty;
                        parameter.SetValue(prop, value);

                        if (this.PropertyEditorValues.PropertyPath == "BindingType")
                        {
                            // After BindingType changes, whether applied or undone, the
                            // parameter's Value is reset to the value carried in the editor args.
                            parameter.Value = PropertyEditorValues.BindingTypeNoneOriginalValue;
                        }
                    }

                }
            }
            finally
            {
                this.CurrentCanvas.CanvasViewModel.UndoService.IsUndoExecuting = false;
            }
        }

        public override void PostExecute(object parameter)
        {
            // A non-null parameter marks a new edit rather than a redo, so redo history is
            // disposed and cleared.
            if (parameter != null && //if we're executing a redo command we don't want to clear the redo stack.
                (CurrentCanvas.CanvasViewModel.UndoService.RedoStack.Count > 0))
            {
                // Each discarded redo entry is disposed before the stack is cleared.
                foreach (UndoableWebViewCommand command in CurrentCanvas.CanvasViewModel.UndoService.RedoStack)
                {
                    command.Dispose();
                }
                CurrentCanvas.CanvasViewModel.UndoService.RedoStack.Clear();
            }
            
            if (this.CurrentCanvas.CanvasViewModel.UndoService.UndoStack.Count > 0)
            {
                UndoableWebViewCommand lastAddedCommand = this.CurrentCanvas.CanvasViewModel.UndoService.UndoStack.Peek();
                // Because && binds tighter than ||, nothing is pushed in two cases. The first is
                // when the top entry is a Value edit of the same parameter name on an element with
                // the same Name. The second is when an apply is running. Edits to other property
                // paths are not collapsed.
                if ((lastAddedCommand.GetType() == typeof(PropertyCommand) &&
                    (lastAddedCommand as PropertyCommand).PropertyEditorValues.PropertyPath == "Value" &&
                    (lastAddedCommand as PropertyCommand).Parameter.ParameterName == this.Parameter.ParameterName) &&
                    (lastAddedCommand as PropertyCommand).Element.Name == Element.Name ||
                    this.CurrentCanvas.CanvasViewModel.UndoService.IsUndoExecuting)
                {
                    //don't push the same command on the stack
                    return;
                }
            }
            // Beyond the undo flag, the push also requires both the parameter and the element's
            // config to report that their changes are undoable.
            if (!this.CurrentCanvas.CanvasViewModel.UndoService.IsUndoExecuting && Parameter.IsParameterChangeUndoable && Element.EditableObjectConfig.AreCommandsUndoable)
            {
                PropertyCommand postExecutedCommand = this.MemberwiseClone() as PropertyCommand;
                this.CurrentCanvas.CanvasViewModel.UndoService.UndoStack.Push(postExecutedCommand);
            }
        }
    }

    /// <summary>
    /// Applies and reverts stored sizes and Canvas positions for a group of elements.
    /// </summary>
    [WebViewCommandAttribute]
    public class ResizeCommand : UndoableWebViewCommand
    {
        public override string Text
        {
            get
            {
                if (this.PreExecuteElements.Count > 1)
                {
                    // For example, three elements give "Resize 3 elements", while one gives
                    // "Resize" followed by its UniqueName.
                    return String.Format("Resize {0} elements",
                                         this.PreExecuteElements.Count);
                }
                return String.Format("Resize {0}",
                                     this.PreExecuteElements.First().UniqueName);
            }
        }

        public override string Name
        {
            get { return "ResizeCommand"; }
        }

        public override bool CanExecuteInternal(object parameter)
        {
            if (App.ViewModel.CurrentEditorMode != EditorModes.Design)
                return false;

            // The command requires at least two selected elements, and all of them must share the
            // first one's parent element.
            if (this.CurrentCanvas.SelectedElements == null || this.CurrentCanvas.SelectedElements.Count < 2)
                return false;

            if (CurrentCanvas.SelectedElements.Any(de => de.ParentDynamicElement != this.CurrentCanvas.SelectedElements.First<DynamicElement>().ParentDynamicElement))
                return false;


            return true;
        }

        public override void ExecuteInternal(object parameter)
        {
            if (parameter != null)
            {
                // The parameter must be an ObservableCollection of DynamicElement; a copy of it
                // becomes PreExecuteElements.
                this.PreExecuteElements = new ObservableCollection<DynamicElement>((ObservableCollection<DynamicElement>)parameter);
            }
            // Every element keyed in PostExecuteElementSizes must also be keyed in
            // PostExecuteElementPositions, or the position lookup throws KeyNotFoundException.
            foreach (DynamicElement element in this.PostExecuteElementSizes.Keys)
            {
                Size postExecuteElementSize = this.PostExecuteElementSizes[element];
                element.Width = postExecuteElementSize.Width;
                element.Height = postExecuteElementSize.Height;
                Position elementPosition = this.PostExecuteElementPositions[element];
                Canvas.SetLeft(element, elementPosition.Left);
                Canvas.SetTop(element, elementPosition.Top);
            }
        }

        public override void Undo()
        {
            // Undo mirrors execute, using the pre-execute sizes and positions under the same key
            // rule.
            foreach (DynamicElement element in this.PreExecuteElementSizes.Keys)
            {
                Size preExecuteElementSize = this.PreExecuteElementSizes[element];
                element.Width = preExecuteElementSize.Width;
                element.Height = preExecuteElementSize.Height;
                Position elementPosition = this.PreExecuteElementPositions[element];
                Canvas.SetLeft(element, elementPosition.Left);
                Canvas.SetTop(element, elementPosition.Top);
            }
        }
    }

    /// <summary>
    /// Changes the canvas selection; it derives from WebViewCommand and not from the undoable base.
    /// </summary>
    [WebViewCommandAttribute]
    public class SelectCommand : WebViewCommand
    {
        public override string Text
        {
            get
            {
                // With zero elements, this reads "Select 0 elements".
                if (this.PreExecuteElements.Count == 1)
                {
                    return String.Format("Select {0}",
                                         this.PreExecuteElements[0].PageElementName);
                }
                return String.Format("Select {0} elements",
                                     this.PreExecuteElements.Count);
            }
        }

        public override string Name
        {
            get { return "SelectCommand"; }
        }

        public override bool CanExecuteInternal(object parameter)
        {
            if (App.ViewModel.CurrentEditorMode != EditorModes.Design)
                return false;

            return true;
        }

        public override void ExecuteInternal(object parameter)
        {
            if (parameter != null)
            {
                // The parameter must be a List of DynamicElement, and it is wrapped in a
                // Collection for SelectElements.
                CurrentCanvas.SelectElements(new Collection<DynamicElement>((List<DynamicElement>)parameter));
                return;
            }
            // A null parameter is forwarded to SelectElements as null, not as an empty collection.
            CurrentCanvas.SelectElements(null);
        }
    }
}
