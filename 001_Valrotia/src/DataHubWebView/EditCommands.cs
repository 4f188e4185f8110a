/*
 * Defines commands for the drawing surface: ungrouping a container, zooming, and setting the zoom
 * focal point. Each command supplies a Name key, localized Text, a CanExecuteInternal gate,
 * ExecuteInternal and Undo. The ungroup and zoom commands record state before and after running so
 * Undo can reverse the change. Ungroup saves the selected group and the children it produces, and
 * its Undo wraps those children in a new group container. The zoom base class saves the current
 * scale, then applies either the subclass's fixed Zoom step or a percent taken from the parameter.
 * The focal point commands turn the point on or off and store the resulting point.
 */
using Valrotia.DataHubWebView;
using DataHubWebView.Core;
using Valrotia.DataHubWebView.Controls;
using EditorModes = Valrotia.DataHubWebView.EditorModes;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using ICSharpCode.SharpZipLib.Zip;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Ink;
using System.Security.AccessControl;
using System.Security.Principal;

namespace DataHubWebView
{
	#region WebViewCommands
	//=============================================================
	// Ungroup Command
	[WebViewCommand]
	[RequiresAnyContextWebPermissions("WebDesignMode_EditPage", "WebDesignMode_EditOtherOwnerPage")]
	public partial class UngroupCommand : UndoableWebViewCommand
    {
        //Title for the Context Menu
        public override string Text
        {
            get { return _("Ungroup"); }
        }

        //Unique Command Name for the Command
        public override string Name
        {
            // ExecuteInternal builds its confirmation with this literal key rather than Name, so
            // CancelGroupCommand's confirmation also uses the ungroup key.
            get { return "COMMAND_FormatArrangeUngroup"; }
        }

        //Constructor for the  Command
        public UngroupCommand() : base()
		{
		}

        //Determines if the Command can execute any Action
        public override bool CanExecuteInternal(object parameter)
        {
            //Check for the EditorMode.
            if (App.ViewModel.CurrentEditorMode != EditorModes.Design) return false;

			// Exactly one element must be selected, because ExecuteInternal and Undo read only
			// PreExecuteElements.First().
			if (CurrentCanvas.SelectedElements == null || CurrentCanvas.SelectedElements.Count != 1) return false;

            DynamicElement dynamicElement = CurrentCanvas.SelectedElements.First();

            // An element with no children has nothing to ungroup.
            if (dynamicElement.DynamicElementChildren == null || dynamicElement.DynamicElementChildren.Count == 0) return false;
			
			EditableObjectConfig editableObjectConfig = dynamicElement.EditableObjectConfig;
			if (editableObjectConfig == null || !editableObjectConfig.IsContainer) return false;

			if (editableObjectConfig.IsLocked)
				return false;

			// An element that exposes IControlContainer can refuse ungrouping through CanUngroup.
			// An element without that interface passes this check.
			var controlContainer = dynamicElement.GetInterface(typeof(IControlContainer)) as IControlContainer;
			if (controlContainer != null && !controlContainer.CanUngroup)
				return false;

			// Only top-level groups qualify; a group nested inside another element is rejected.
			if (dynamicElement.ParentDynamicElement != null)
				return false;
			
			return true;
        }

        //Ungroup Command Execution
        public override void ExecuteInternal(object parameter)
        {
            // A non-null parameter replaces the recorded elements and must be an
            // ObservableCollection<DynamicElement>, or the cast throws. With a null parameter, the
            // PreExecuteElements already held are used as they are.
            if (parameter != null)
                PreExecuteElements = new ObservableCollection<DynamicElement>((ObservableCollection<DynamicElement>)parameter);

            // These are format arguments 0 and 1 of the localized confirmation text: the number of
            // children and the group's unique name.
            var childCount = PreExecuteElements.First().DynamicElementChildren.Count;
            var name = PreExecuteElements.First ().UniqueName;
            var msg = string.Format(ResourceManagerHelper.GetResourceTextString("CONFIRM_COMMAND_FormatArrangeUngroup"), childCount, name);

			// Preconfirmed - occurs when selecting an objects and running this command programmatically
			if (parameter != null && App.ViewModel.ShowUngroupReminder)
				Common.ConfirmCommand (new CommandArguments ("COMMAND_FormatArrangeUngroup", PreExecuteElements, ConfirmationReasonFlags.CommandDefault),
					ConfirmationReasonFlags.CommandDefault, (string)msg, DialogButtons.Yes | DialogButtons.No, ExecuteUngroup);
			else
            {
                // The recorded group is selected first because UngroupSelectedElement acts on the
                // current selection.
                CurrentCanvas.SelectElements(PreExecuteElements);
                CurrentCanvas.UngroupSelectedElement(true);
            }
  
            // In the confirmation branch, this snapshot is taken whether or not the ungroup has
            // run yet. ExecuteUngroup assigns PostExecuteElements again once it ungroups.
            PostExecuteElements = new ObservableCollection<DynamicElement>(CurrentCanvas.SelectedElements);

        }

        /// <summary>
        /// Runs the ungroup once the user has confirmed it.
        /// </summary>
        private void ExecuteUngroup(object parameter)
        {
            CurrentCanvas.SelectElements(PreExecuteElements);
            CurrentCanvas.UngroupSelectedElement(true);
            PostExecuteElements = new ObservableCollection<DynamicElement>(CurrentCanvas.SelectedElements);
        }

        //Ungroup Command Undo
        public override void Undo()
        {
            // Reselects the children that the ungroup produced and wraps them in a group
            // container, passing the original group element and the container type string.
            CurrentCanvas.SelectElements(PostExecuteElements);
            var selectedContainer = CurrentCanvas.AddSelectedElementsToContainer (PreExecuteElements.First (), "Valrotia:GroupContainer:1", true);
            // The regrouped container is a new element, so it is passed to the undo service's
            // UpdateDynamicElementsInStack.
            if (selectedContainer != null)
                CurrentCanvas.CanvasViewModel.UndoService.UpdateDynamicElementsInStack(new List<DynamicElement> { selectedContainer });
            // PreExecuteElements now holds only the new container, so a later ExecuteInternal with
            // a null parameter selects and ungroups that container instead of the old one.
            if (PreExecuteElements != null && selectedContainer != null)
            {
                PreExecuteElements.Clear();
                PreExecuteElements.Add(selectedContainer);
            }
        }
    }

	//=============================================================
	// Cancel Group Command
	[WebViewCommand]
	[RequiresAnyContextWebPermissions("WebDesignMode_EditPage", "WebDesignMode_EditOtherOwnerPage")]
	public class CancelGroupCommand : UngroupCommand
	{
		/// <summary>
		/// Inherits every gate, execute and undo step from UngroupCommand; only Name and Text
		/// differ.
		/// </summary>
		public override string Name
		{
			get { return "COMMAND_FormatArrangeCancelGroup"; }
		}

		public override string Text
		{
			get { return _("Cancel Group"); }
		}
	}

	//=============================================================
	//
	//								Zoom Commands
	//
	//=============================================================
	// Zoom Command
	public abstract class ZoomCommand : UndoableWebViewCommand
	{
		/// <summary>
		/// Each concrete command picks a fixed zoom step here; Zoom.ZoomPercent means the target comes
		/// from the command parameter.
		/// </summary>
		abstract protected Zoom Zoom { get; }

		/// <summary>
		/// True only when the dynamic variable holds a boxed true. A missing or non-bool value
		/// counts as false.
		/// </summary>
		protected bool AllowZoomInKioskView
		{
			get
			{
				return ScriptHelper.GetDynamicVariable("WV.AllowZoomInKioskView") is bool &&
						(bool)ScriptHelper.GetDynamicVariable("WV.AllowZoomInKioskView");
			}
		}

		//Zoom commands allow undo/redo operation
		public override bool IsUndoableInRunMode
		{
			// Zoom changes stay undoable in run mode.
			get
			{
				return true;
			}
		}

		public override bool CanExecuteInternal(object parameter)
		{
			// In kiosk mode, zoom is refused unless WV.AllowZoomInKioskView allows it. Every other
			// mode passes.
			if (App.ViewModel.CurrentEditorMode == EditorModes.Kiosk && !AllowZoomInKioskView)
				return false;

			return true;
		}

		public override void ExecuteInternal(object parameter)
		{
			// The scale before the change is saved first so Undo can restore it.
			PreExecuteCanvasZoomScale = CurrentCanvas.GetCurrentZoomScale ();
			if (Zoom == Zoom.ZoomPercent)
            {
				// While the undo service reports IsExecuting, the percent branch applies nothing.
				if (!CurrentCanvas.CanvasViewModel.UndoService.IsExecuting)
                {
					if (parameter != null)
                    {
						// A ZoomPercentModel supplies its value directly. Any other parameter is
						// parsed from its ToString(), so text "2" sets 2. If parsing fails,
						// PostExecuteCanvasZoomScale keeps its previous value.
						if (parameter is ZoomPercentModel)
							PostExecuteCanvasZoomScale = (parameter as ZoomPercentModel).ZoomPercentValue;
						else 
						{
							Double percent;
							if (Double.TryParse(parameter.ToString(), out percent))
								PostExecuteCanvasZoomScale = percent;
						}
					}
					// Runs even when the parameter is null, and then re-applies the stored
					// PostExecuteCanvasZoomScale.
					App.ApplyZoom(PostExecuteCanvasZoomScale);
                }
            }
			else
				App.ApplyZoom (Zoom);
		}

		public override void Undo()
		{
			// Restores the scale saved at the start of ExecuteInternal.
			App.ApplyZoom(PreExecuteCanvasZoomScale);
		}

	}

	// Zoom in Command
	[WebViewCommand]
	[RequiresAnyWebPermissions("WebRunMode_ViewPage", "WebRunMode_ViewOtherOwnerPage")]
	[RequiresControlRequestablePermission]
	public class ZoomInCommand : ZoomCommand
	{
		public override string Name
		{
			get { return "COMMAND_ZoomIn"; }
		}

		public override string Text
		{
			get { return _("Zoom In"); }
		}

		protected override Zoom Zoom
		{
			get { return Zoom.ZoomIn; }
		}

		public override bool CanExecuteInternal(object parameter)
		{
			if (App.ViewModel.CurrentEditorMode == EditorModes.Kiosk && !AllowZoomInKioskView)
				return false;

			// Disabled once the scale, rounded to three decimals, reaches the largest
			// ZoomInOutPercent value divided by 100. For example, if that largest value were 800,
			// the limit is 8.0, and a scale of 7.9996 rounds to 8.0 and disables the command.
			if (Math.Round(CurrentCanvas.GetCurrentZoomScale(), 3) >= EnumHelper.GetEnumValues<ZoomInOutPercent>().Select(v => (int)v / 100D).Max())
				return false;

			return true;
		}
	}

	// Zoom out Command
	[WebViewCommand]
	[RequiresAnyWebPermissions("WebRunMode_ViewPage", "WebRunMode_ViewOtherOwnerPage")]
	[RequiresControlRequestablePermission]
	public class ZoomOutCommand : ZoomCommand
	{
		public override string Name
		{
			get { return "COMMAND_ZoomOut"; }
		}

		public override string Text
		{
			get { return _("Zoom Out"); }
		}

		protected override Zoom Zoom
		{
			get { return Zoom.ZoomOut; }
		}

		public override bool CanExecuteInternal(object parameter)
		{
			if (App.ViewModel.CurrentEditorMode == EditorModes.Kiosk && !AllowZoomInKioskView)
				return false;

			// Mirror of the zoom-in check: disabled once the rounded scale reaches the smallest
			// ZoomInOutPercent value divided by 100.
			if (Math.Round(CurrentCanvas.GetCurrentZoomScale(), 3) <= EnumHelper.GetEnumValues<ZoomInOutPercent>().Select(v => (int)v / 100D).Min())
				return false;

			return true;
		}
	}

	// Zoom min command
	[WebViewCommand]
	[RequiresAnyWebPermissions("WebRunMode_ViewPage", "WebRunMode_ViewOtherOwnerPage")]
	[RequiresControlRequestablePermission]
	public class ZoomMinCommand : ZoomCommand
	{
		public override string Name
		{
			get { return "COMMAND_ZoomMin"; }
		}

		protected override Zoom Zoom
		{
			get { return Zoom.ZoomMin; }
		}

		public override string Text
		{
			get { return _("Minimum"); }
		}

		public override bool CanExecuteInternal(object parameter)
		{
			if (App.ViewModel.CurrentEditorMode == EditorModes.Kiosk && !AllowZoomInKioskView)
				return false;

			// Uses the same lower bound as ZoomOutCommand, so both commands are disabled together
			// at the minimum.
			if (Math.Round(CurrentCanvas.GetCurrentZoomScale(), 3) <= EnumHelper.GetEnumValues<ZoomInOutPercent>().Select(v => (int)v / 100D).Min())
				return false;

			return true;
		}
	}

	// Zoom max command
	[WebViewCommand]
	[RequiresAnyWebPermissions("WebRunMode_ViewPage", "WebRunMode_ViewOtherOwnerPage")]
	[RequiresControlRequestablePermission]
	public class ZoomMaxCommand : ZoomCommand
	{
		public override string Name
		{
			get { return "COMMAND_ZoomMax"; }
		}

		protected override Zoom Zoom
		{
			get { return Zoom.ZoomMax; }
		}

		public override string Text
		{
			get { return _("Maximum"); }
		}

		public override bool CanExecuteInternal(object parameter)
		{
			if (App.ViewModel.CurrentEditorMode == EditorModes.Kiosk && !AllowZoomInKioskView)
				return false;

			// Uses the same upper bound as ZoomInCommand, so both commands are disabled together
			// at the maximum.
			if (Math.Round(CurrentCanvas.GetCurrentZoomScale(), 3) >= EnumHelper.GetEnumValues<ZoomInOutPercent>().Select(v => (int)v / 100D).Max())
				return false;

			return true;
		}
	}

	// Zoom BestFit Command
	[WebViewCommand]
	[RequiresAnyWebPermissions("WebRunMode_ViewPage", "WebRunMode_ViewOtherOwnerPage")]
	[RequiresControlRequestablePermission]
	public class ZoomBestFitCommand : ZoomCommand
	{
		public override string Name
		{
			get { return "COMMAND_ZoomBestFit"; }
		}

		public override string Text
		{
			get { return _("Fit"); }
		}

		/// <summary>
		/// No range check here; only the kiosk check in the base class gates this command, as it
		/// does for the fixed-percentage commands below.
		/// </summary>
		protected override Zoom Zoom
		{
			get { return Zoom.ZoomBestFit; }
		}
	}

	// Zoom Toggle BestFit Command
	[WebViewCommand]
	[RequiresAnyWebPermissions("WebRunMode_ViewPage", "WebRunMode_ViewOtherOwnerPage")]
	[RequiresControlRequestablePermission]
	public class ZoomToggleBestFitCommand : ZoomCommand
	{
		public override string Name
		{
			get { return "COMMAND_ZoomToggleBestFit"; }
		}

		public override string Text
		{
			get { return _("Toggle Best Fit"); }
		}

		protected override Zoom Zoom
		{
			get { return Zoom.ZoomToggleBestFit; }
		}
	}

	// Zoom 25 Command
	[WebViewCommand]
	[RequiresAnyWebPermissions("WebRunMode_ViewPage", "WebRunMode_ViewOtherOwnerPage")]
	[RequiresControlRequestablePermission]
	public class Zoom25Command : ZoomCommand
	{
		public override string Name
		{
			get { return "COMMAND_Zoom25"; }
		}

		public override string Text
		{
			get { return _("25%"); }
		}

		protected override Zoom Zoom
		{
			get { return Zoom.Zoom25; }
		}
	}

	// Zoom 50 Command
	[WebViewCommand]
	[RequiresAnyWebPermissions("WebRunMode_ViewPage", "WebRunMode_ViewOtherOwnerPage")]
	[RequiresControlRequestablePermission]
	public class Zoom50Command : ZoomCommand
	{
		public override string Name
		{
			get { return "COMMAND_Zoom50"; }
		}

		public override string Text
		{
			get { return _("50%"); }
		}

		protected override Zoom Zoom
		{
			get { return Zoom.Zoom50; }
		}
	}

	// Zoom 75 Command
	[WebViewCommand]
	[RequiresAnyWebPermissions("WebRunMode_ViewPage", "WebRunMode_ViewOtherOwnerPage")]
	[RequiresControlRequestablePermission]
	public class Zoom75Command : ZoomCommand
	{
		public override string Name
		{
			get { return "COMMAND_Zoom75"; }
		}

		public override string Text
		{
			get { return _("75%"); }
		}

		protected override Zoom Zoom
		{
			get { return Zoom.Zoom75; }
		}
	}

	// Zoom 100 Command
	[WebViewCommand]
	[RequiresAnyWebPermissions("WebRunMode_ViewPage", "WebRunMode_ViewOtherOwnerPage")]
	[RequiresControlRequestablePermission]
	public class Zoom100Command : ZoomCommand
	{
		public override string Name
		{
			get { return "COMMAND_Zoom100"; }
		}

		public override string Text
		{
			get { return _("Normal"); }
		}

		protected override Zoom Zoom
		{
			get { return Zoom.Zoom100; }
		}
	}

	// Zoom 150 Command
	[WebViewCommand]
	[RequiresAnyWebPermissions("WebRunMode_ViewPage", "WebRunMode_ViewOtherOwnerPage")]
	[RequiresControlRequestablePermission]
	public class Zoom150Command : ZoomCommand
	{
		public override string Name
		{
			get { return "COMMAND_Zoom150"; }
		}

		public override string Text
		{
			get { return _("150%"); }
		}

		protected override Zoom Zoom
		{
			get { return Zoom.Zoom150; }
		}
	}

	// Zoom 200 Command
	[WebViewCommand]
	[RequiresAnyWebPermissions("WebRunMode_ViewPage", "WebRunMode_ViewOtherOwnerPage")]
	[RequiresControlRequestablePermission]
	public class Zoom200Command : ZoomCommand
	{
		public override string Name
		{
			get { return "COMMAND_Zoom200"; }
		}

		public override string Text
		{
			get { return _("200%"); }
		}

		protected override Zoom Zoom
		{
			get { return Zoom.Zoom200; }
		}
	}

	// Zoom 400 Command
	[WebViewCommand]
	[RequiresAnyWebPermissions("WebRunMode_ViewPage", "WebRunMode_ViewOtherOwnerPage")]
	[RequiresControlRequestablePermission]
	public class Zoom400Command : ZoomCommand
	{
		public override string Name
		{
			get { return "COMMAND_Zoom400"; }
		}
		public override string Text
		{
			get { return _("400%"); }
		}

		protected override Zoom Zoom
		{
			get { return Zoom.Zoom400; }
		}
	}

	// Zoom 800 Command
	[WebViewCommand]
	[RequiresAnyWebPermissions("WebRunMode_ViewPage", "WebRunMode_ViewOtherOwnerPage")]
	[RequiresControlRequestablePermission]
	public class Zoom800Command : ZoomCommand
	{
		public override string Name
		{
			get { return "COMMAND_Zoom800"; }
		}

		public override string Text
		{
			get { return _("800%"); }
		}

		protected override Zoom Zoom
		{
			get { return Zoom.Zoom800; }
		}
	}

    //Zoom to Percent is an undoable command
    [WebViewCommand]
    [RequiresAnyWebPermissions("WebRunMode_ViewPage", "WebRunMode_ViewOtherOwnerPage")]
    [RequiresControlRequestablePermission]
    public class ZoomPercentCommand : ZoomCommand
    {
        public override string Name
        {
            get { return "COMMAND_ZoomPercent"; }
        }

        public override string Text
        {
            get { return _("Zoom %"); }
        }

        protected override Zoom Zoom
        {
            get { return Zoom.ZoomPercent; }
        }

        /// <summary>
        /// Unless the undo service is executing, pushes a MemberwiseClone of this command onto the
        /// undo stack. The clone is a shallow copy of this instance's fields at this moment, so the
        /// pushed entry and this instance are separate objects.
        /// </summary>
        public override void PostExecute(object parameter)
        { 
            if (!CurrentCanvas.CanvasViewModel.UndoService.IsExecuting)
            {
                var postZoom = MemberwiseClone() as ZoomPercentCommand;
                CurrentCanvas.CanvasViewModel.UndoService.UndoStack.Push((UndoableWebViewCommand)postZoom);
            }
        }
    }

	//---------------------------------------------------------
	//
	//							Zoom Focal Point
	//
	public abstract class ZoomFocalPointCommand : UndoableWebViewCommand
	{
		bool _IsFocalPointOn;
		protected virtual bool IsFocalPointOn
		{
			get { return _IsFocalPointOn; }
			set
			{
				if (_IsFocalPointOn == value)
					return;

				_IsFocalPointOn = value;
				OnPropertyChanged(BaseViewModel.PropertyName(() => IsFocalPointOn));
			}
		}

		Point? _PostExecuteFocalPoint;
		protected Point? PostExecuteFocalPoint
		{
			get { return _PostExecuteFocalPoint; }
			set
			{
				if (Nullable.Equals(_PostExecuteFocalPoint, value))
					return;

				_PostExecuteFocalPoint = value;
				OnPropertyChanged(BaseViewModel.PropertyName(() => PostExecuteFocalPoint));
			}
		}

		protected bool AllowZoomInKioskView
		{
			get
			{
				return ScriptHelper.GetDynamicVariable("WV.AllowZoomInKioskView") is bool &&
						(bool)ScriptHelper.GetDynamicVariable("WV.AllowZoomInKioskView");
			}
		}

		/// <summary>
		/// Focal point changes are not undoable in run mode, unlike the zoom commands.
		/// </summary>
		public override bool IsUndoableInRunMode
		{
			get
			{
				return false;
			}
		}

		public override bool CanExecuteInternal(object parameter)
		{
			// Refused outside design, run and kiosk modes. In kiosk mode the zoom setting must
			// also allow it.
			if (!App.ViewModel.IsDesignRunOrKioskMode)
				return false;
			if (App.ViewModel.CurrentEditorMode == EditorModes.Kiosk && !AllowZoomInKioskView)
				return false;

			return true;
		}

		public override void ExecuteInternal(object parameter)
		{
			// A non-null parameter must be a boxed bool, or the cast throws, and it switches the
			// focal point on or off. A null parameter re-applies PostExecuteFocalPoint through
			// SetZoomFocalPointHere.
			if (parameter != null) 
			{
				// Subclasses that override only the getter still store the value through the base
				// setter, but the next read returns their fixed value. So SetZoomFocalPoint
				// receives true for the Set command and false for the Clear command, whatever the
				// parameter.
				IsFocalPointOn = (bool)parameter;
				App.SetZoomFocalPoint (IsFocalPointOn);
			}
			else
				App.SetZoomFocalPointHere (PostExecuteFocalPoint);

			// Records the focal point now in effect, so a later run with a null parameter restores
			// it.
			PostExecuteFocalPoint = App.ViewModel.ZoomFocalPoint;
		}

		public override void Undo()
		{
			// Applies the opposite of IsFocalPointOn: Undo of Set clears the focal point, and Undo
			// of Clear turns it on. For Toggle, it reverses the last bool passed in.
			App.SetZoomFocalPoint(!IsFocalPointOn);
		}
	}

	[WebViewCommand]
	[RequiresAllDataHubPermissions("WebView_DesignMode")]
	[RequiresAnyWebPermissions("WebRunMode_ViewPage", "WebRunMode_ViewOtherOwnerPage")]
	public class ToggleZoomFocalPointCommand : ZoomFocalPointCommand
	{
		/// <summary>
		/// Takes its on/off state from the parameter, because it keeps the base IsFocalPointOn.
		/// </summary>
		public override string Name
		{
			get { return "COMMAND_ToggleZoomFocalPoint"; }
		}

		public override string Text
		{
			get { return _("Toggle Zoom Focal Point"); }
		}

		public override string Tooltip
		{
			get { return _("Prompts to set or clear the Zoom Focal Point by clicking the Drawing Surface"); }
		}
	}

	[WebViewCommand]
	[RequiresAllDataHubPermissions("WebView_DesignMode")]
	[RequiresAnyWebPermissions("WebRunMode_ViewPage", "WebRunMode_ViewOtherOwnerPage")]
	public class SetZoomFocalPointCommand : ZoomFocalPointCommand
	{
		public override string Name
		{
			get { return "COMMAND_SetZoomFocalPoint"; }
		}

		public override string Text
		{
			get { return _("Set Zoom Focal Point"); }
		}

		public override string Tooltip
		{
			get { return _("Prompts to set the Zoom Focal Point by clicking the Drawing Surface"); }
		}

		protected override bool IsFocalPointOn
		{
			get { return true; }
		}
	}

	[WebViewCommand]
	[RequiresAllDataHubPermissions("WebView_DesignMode")]
	[RequiresAnyWebPermissions("WebRunMode_ViewPage", "WebRunMode_ViewOtherOwnerPage")]
	public class ClearZoomFocalPointCommand : ZoomFocalPointCommand
	{
		public override string Name
		{
			get { return "COMMAND_ClearZoomFocalPoint"; }
		}

		public override string Text
		{
			get { return _("Clear Zoom Focal Point"); }
		}

		public override string Tooltip
		{
			get { return _("Clears the active Zoom Focal Point (focus becomes center of Drawing Surface)"); }
		}

		protected override bool IsFocalPointOn
		{
			get { return false; }
		}
	}
	#endregion
}
