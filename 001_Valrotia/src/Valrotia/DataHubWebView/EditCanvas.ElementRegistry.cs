/*
 * Keeps the canvas's registry of dynamic elements keyed by unique name and wires each element's
 * events into the canvas. SetDynamicElementUniqueName picks a free name, and
 * DynamicElement_UniqueNameChanged moves the registry entry from the old key to the new one,
 * rewrites parameter bindings that used the old name and rebinds controls that refer to the
 * element. Position and size parameter changes on a selected element re-place the grab handles and
 * raise the sized event. UpdateElementLists clears the cached element lists, re-sorts the
 * children, drops selected elements that are no longer present and registers container property
 * notifications, whose static callbacks refresh command state or hover animations.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Browser;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Xml.Linq;
using Valrotia.DataHubWebView.Diagnostics;
using Valrotia.Helper;

namespace Valrotia.DataHubWebView
{
	public partial class EditCanvas : Canvas, Controls.IPage
	{
		#region DynamicElement Event Hookup / Unhookup
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void HookDynamicElementEvents(DynamicElement de)
		{
			// Removing before adding leaves exactly one subscription even when an element is
			// hooked more than once, so the handler never fires twice for one event.
			de.LoadCompleteEvent -= Control_LoadCompleteEvent;
			de.LoadCompleteEvent += Control_LoadCompleteEvent;

			// NB: This hard-coded Parameter hook-up would probably be refactored into
			// something a bit more generic if we ever get round to supporting more
			// control types with a standard interface.
			if (de.EditableObjectConfig != null)
			{
				// Any of the four parameters may be missing and only those found get a handler; X
				// and Y go to the position handler, width and height to the size handler.
				Parameter xParam = de.EditableObjectConfig.GetParameter("ContentX");
				Parameter yParam = de.EditableObjectConfig.GetParameter("ContentY");
				Parameter widthParam = de.EditableObjectConfig.GetParameter("ContentWidth");
				Parameter heightParam = de.EditableObjectConfig.GetParameter("ContentHeight");
				if (xParam != null)
				{
					xParam.ValueChanged -= DynamicElement_PositionChanged;
					xParam.ValueChanged += DynamicElement_PositionChanged;
				}
				if (yParam != null)
				{
					yParam.ValueChanged -= DynamicElement_PositionChanged;
					yParam.ValueChanged += DynamicElement_PositionChanged;
				}
				if (widthParam != null)
				{
					widthParam.ValueChanged -= DynamicElement_SizeChanged;
					widthParam.ValueChanged += DynamicElement_SizeChanged;
				}
				if (heightParam != null)
				{
					heightParam.ValueChanged -= DynamicElement_SizeChanged;
					heightParam.ValueChanged += DynamicElement_SizeChanged;
				}
			}

			// Hook up mouse events so that dragging and right-clicking can occur even on
			// inactive DynamicElements.
			HookMouseEventsAndForwardToCover(de, true);
		}
		#endregion // DynamicElement Event Hookup / Unhookup

		#region DynamicElement Name
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void SetDynamicElementUniqueName(DynamicElement de, string suggestedName = null)
		{
			string name;
			if (de == null) { return; }

			// The suggested name is kept when it is free or already maps to this same element, so
			// giving an element its own current name is not treated as a clash.
			if (!string.IsNullOrEmpty(suggestedName) &&
				(!m_DynamicElements.ContainsKey(suggestedName) || m_DynamicElements[suggestedName] == de))
			{
				name = suggestedName;
				Trace.TraceInformation(string.Format("Set DynamicElement UniqueName to '{0}' (using existing Name).", name));
			}
			else
			{
				if (!string.IsNullOrEmpty(suggestedName) && m_DynamicElements.ContainsKey(suggestedName))
				{
					Trace.TraceInformation(string.Format("DynamicElement UniqueName '{0}' already in use.", suggestedName));
				}

				// Base proposed name on control name
				string baseName = "UnknownControl";
				if (de.EditableObjectConfig != null)
				{
					// Strips every non-word character from the control name, so "Bar Chart" gives
					// the base "BarChart".
					baseName = Regex.Replace(de.EditableObjectConfig.ControlName, @"[^\w]", "");
				}
				// Counters are kept per base name and only ever grow, so names freed by deletions
				// are not reused; a new counter starts at 0, making the first generated name end
				// in 1.
				if (!m_DynamicElementNameCounters.ContainsKey(baseName))
				{
					m_DynamicElementNameCounters.Add(baseName, 0);
				}
				string tempName = baseName;
				// Example: with the counter at 2 and "BarChart3" already taken, the loop tries
				// BarChart3 and then BarChart4, which is free, leaving the counter at 4.
				do
				{
					name = tempName + (++m_DynamicElementNameCounters[baseName]);
				}
				while (m_DynamicElements.ContainsKey(name));

				if (!de.IsStandalone)
				{
					Trace.TraceInformation(string.Format("Set DynamicElement UniqueName to '{0}' (generated Name).", name));
				}
			}

			// When the name is unchanged, assigning null and then the name again produces two real
			// changes, so the unique-name change handling runs and the name is re-registered
			// instead of the assignment being a no-op.
			if (de.UniqueName != name)
			{
				de.UniqueName = name;
			}
			else
			{
				de.UniqueName = null;
				de.UniqueName = name;
			}
		}
		#endregion DynamicElement Uniqueness/Name

		#region Managing AllDynamicElements/TopLevelDynamicElements
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void AddChildElement(FrameworkElement element)
		{
			Children.Add(element);
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void RemoveChildElement(FrameworkElement element)
		{
			// Nested elements are removed from their parent's DynamicElementChildren; top-level
			// dynamic elements and plain framework elements are removed from the canvas's own
			// Children.
			DynamicElement de = element as DynamicElement;
			if (de != null && de.ParentDynamicElement != null)
			{
				de.ParentDynamicElement.DynamicElementChildren.Remove(de);
			}
			else
			{
				Children.Remove(element);
			}
			// Only dynamic elements lose their registry entry and are reported through
			// ElementDeleted, which also receives the current selection.
			if (de != null)
			{
				UnregisterDynamicElementName(de);
				if (ElementDeleted != null)
				{
					ElementDeleted(this, new DynamicElementEventArgs(this, de, m_SelectedElements));
				}
			}
		}
		#endregion // Managing AllDynamicElements/TopLevelDynamicElements

		#region DynamicElement Name Management
		[MethodImpl(MethodImplOptions.NoInlining)]
		public bool IsDynamicElementNameRegistered(DynamicElement de)
		{
			// True only when the name is a key and that key maps to this exact instance; another
			// element holding the same name gives false.
			if (de != null && (!string.IsNullOrEmpty(de.UniqueName)))
			{
				if (m_DynamicElements.ContainsKey(de.UniqueName))
				{
					return (m_DynamicElements[de.UniqueName] == de);
				}
			}
			return false;
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void RegisterDynamicElementName(DynamicElement de)
		{
			if (de != null && !string.IsNullOrEmpty(de.UniqueName))
			{
				// A clashing name is logged as an error and not added, so the element already
				// holding the key keeps it.
				if (!m_DynamicElements.ContainsKey(de.UniqueName))
				{
					Trace.TraceInformation(string.Format("Registering DynamicElement UniqueName '{0}'...", de.UniqueName));
					m_DynamicElements.Add(de.UniqueName, de);
				}
				else if (m_DynamicElements[de.UniqueName] != de)
				{
					Trace.TraceError(string.Format("A DynamicElement with the UniqueName '{0}' already exists in m_DynamicElements.", de.UniqueName));
				}
				else
				{
					Trace.TraceInformation(string.Format("DynamicElement UniqueName '{0}' already registered for this element", de.UniqueName));
				}
			}
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void UnregisterDynamicElementName(DynamicElement de)
		{
			if (de != null)
			{
				UnregisterDynamicElementName(de.UniqueName);
			}
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void UnregisterDynamicElementName(string uniqueName)
		{
			// Null, empty or unknown names are ignored silently.
			if (!string.IsNullOrEmpty(uniqueName) && m_DynamicElements.ContainsKey(uniqueName))
			{
				m_DynamicElements.Remove(uniqueName);
				Trace.TraceInformation(string.Format("Unregistered '{0}' as a DynamicElement UniqueName.", uniqueName));
			}
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		public bool IsDynamicElementNameInUse(string name)
		{
			return m_DynamicElements.ContainsKey(name);
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void DynamicElement_UniqueNameChanged(object sender, DependencyPropertyChangedEventArgs e)
		{
			DynamicElement de = sender as DynamicElement;
			if (de == null) { return; }

			// Standalone elements never enter the registry.
			if (de.IsStandalone) { return; }

			// The old key is removed by value because the element already carries its new name.
			if (e.OldValue != null)
			{
				UnregisterDynamicElementName(((string)e.OldValue));
			}
			if (e.NewValue != null)
			{
				RegisterDynamicElementName(de);
			}

			// Binding expressions are rewritten only for a real rename; a first assignment or a
			// clear to null has no pair of names to swap.
			if ((e.OldValue != null) && (e.NewValue != null))
			{
				// Update all bindings on Parameters to use new name
				ChangeParameterBindingExpressionsToUseNewElementName(GetAllDynamicElements(false), (string)e.OldValue, de.UniqueName);
			}
			// Rebinding and refreshing the adorning icons are skipped while the page is loading.
			if (e.NewValue != null && !m_ProgressIndicator_IsPageCurrentlyLoading)
			{
				// Re-bind any controls that need it
				RebindControlsThatReferToThisElement(GetAllDynamicElements(false), de);

				// Update names in mouse icons if selected
				SetElementAdorningIcons(null);
			}
		}
		#endregion // DynamicElement Name Management

		#region Managing DynamicElement listing and z-ordering
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void DynamicElement_PositionChanged(object sender, EventArgs e)
		{
			Parameter param = sender as Parameter;
			if (param == null) { return; }

			// The hosting element may be null, which the shared handler ignores.
			DynamicElement element = param.GetHostingDynamicElement();
			DynamicElement_PositionOrSizeChanged(element, true);
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void DynamicElement_SizeChanged(object sender, EventArgs e)
		{
			Parameter param = sender as Parameter;
			if (param == null) { return; }

			DynamicElement element = param.GetHostingDynamicElement();
			DynamicElement_PositionOrSizeChanged(element, false);
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void DynamicElement_PositionOrSizeChanged(DynamicElement de, bool isPositionChange)
		{
			// Grab handles and the sized event concern only the selection, so changes to
			// unselected elements are ignored.
			if (de != null && m_SelectedElements.Contains(de))
			{
				PlaceGrabHandles(false);
				FireSizedEvent(de, isPositionChange);
			}
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void UpdateElementLists()
		{
			// Set all IEnumerable lists to null, which means that if anyone tries to access them,
			// they'll be recreated since the info has changed.
			m_SortedChildren = null;
			m_AllDynamicElements = null;
			m_AllDynamicElementsReversed = null;
			m_TopLevelDynamicElements = null;
			m_TopLevelDynamicElementsReversed = null;
			// SortChildren runs after the caches are cleared so it works from the current
			// children.
			SortChildren();

			// The selection is copied before clearing so it can be rebuilt from elements still on
			// the canvas; a deleted selected element drops out while the others stay in their
			// original order.
			Collection<DynamicElement> selectedElemsCopy = new Collection<DynamicElement>();
			foreach (DynamicElement selectedElement in m_SelectedElements)
			{
				selectedElemsCopy.Add(selectedElement);
			}
			m_SelectedElements.Clear();
			foreach (DynamicElement selectedElemCopy in selectedElemsCopy)
			{
				if (GetAllDynamicElements(false).Contains(selectedElemCopy))
				{
					m_SelectedElements.Add(selectedElemCopy);
				}
			}
			// Each call walks every element again, registering the named property for notification
			// on each container.
			RegisterContainerPropertyChanges(GetAllDynamicElements(false), "CanSelectChild");
			RegisterContainerPropertyChanges(GetAllDynamicElements(false), "CanUngroup");
			RegisterContainerPropertyChanges(GetAllDynamicElements(false), "CanAddChild");
			RegisterContainerPropertyChanges(GetAllDynamicElements(false), "CanRemoveChild");
			RegisterContainerPropertyChanges(GetAllDynamicElements(false), "SelectedChildName");
			RegisterContainerPropertyChanges(GetAllDynamicElements(false), "SelectSelectedChild");
			RegisterContainerPropertyChanges(GetAllDynamicElements(false), "RemoveSelectedChild");
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void RegisterContainerPropertyChanges(IEnumerable<DynamicElement> elements, string propertyName)
		{
			foreach (DynamicElement element in elements)
			{
				Controls.IControlContainer icc = element.GetInterface(typeof(Controls.IControlContainer), false, false) as Controls.IControlContainer;

				// Registration requires both a config flagged as a container and an
				// IControlContainer interface on the element.
				if ((element.EditableObjectConfig != null) && (element.EditableObjectConfig.IsContainer) && (icc != null))
				{
					PropertyEditorHelper.RegisterForNotification(propertyName, icc as DependencyObject);
				}
			}
		}
		#endregion // Managing DynamicElement listing and z-ordering

		#region IControlContainer PropertyEditorHelper notification management

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void ContainerCanUngroup_Changed(DependencyObject sender, DependencyPropertyChangedEventArgs e)
		{
			Controls.IControlContainer container = sender as Controls.IControlContainer;
			UIElement visualElement = sender as UIElement;
			if (container == null || visualElement == null)
			{
				return;
			}

			// As a static callback it finds its canvas by walking up the visual tree, and it does
			// nothing when no canvas is found or while the page is loading.
			EditCanvas editCanvas = visualElement.FindVisualParent(typeof(EditCanvas), null) as EditCanvas;
			if (editCanvas == null || editCanvas.m_ProgressIndicator_IsPageCurrentlyLoading)
			{
				return;
			}
			// The container must also sit inside a dynamic element, otherwise the change is
			// ignored.
			DynamicElement de = visualElement.FindVisualParent(typeof(DynamicElement), null) as DynamicElement;
			if (de == null)
			{
				return;
			}
			// Command state is refreshed only when both the old and the new value are non-null.
			if (e.OldValue != null && e.NewValue != null)
			{
				editCanvas.FireCommandStateChangedEvent(null, null);
			}
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void ContainerCanSelectChild_Changed(DependencyObject sender, DependencyPropertyChangedEventArgs e)
		{
			// Selecting, adding and removing capabilities all react the same way, by rerunning the
			// container's mouse hover animations.
			RerunMouseHoverAnimationsForControlContainer(sender);
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void ContainerCanAddChild_Changed(DependencyObject sender, DependencyPropertyChangedEventArgs e)
		{
			RerunMouseHoverAnimationsForControlContainer(sender);
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void ContainerCanRemoveChild_Changed(DependencyObject sender, DependencyPropertyChangedEventArgs e)
		{
			RerunMouseHoverAnimationsForControlContainer(sender);
		}
		#endregion // IControlContainer PropertyEditorHelper notification management

	}
}
