namespace Valrotia.DataHubWebView
{
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using System.Windows.Controls;
    using global::DataHubWebView;

    /// <summary>
    /// What the editor commands read and change on the drawing surface: the selection, the
    /// canvas's view model (its commands and undo service) and element positions for undo.
    /// </summary>
    public partial class EditCanvas
    {
        private EditCanvasViewModel m_CanvasViewModel;

        /// <summary>
        /// Created on first use, with every [WebViewCommand] bound to this canvas.
        /// </summary>
        public EditCanvasViewModel CanvasViewModel
        {
            get
            {
                if (m_CanvasViewModel == null)
                {
                    m_CanvasViewModel = new EditCanvasViewModel();
                    m_CanvasViewModel.Commands = CommandHelper.GetCommands(typeof(WebViewCommandAttribute), this);
                }

                return m_CanvasViewModel;
            }
        }

        /// <summary>
        /// The selection; a selection given as another kind of collection is taken over as a
        /// Collection so that it can be indexed.
        /// </summary>
        public Collection<DynamicElement> SelectedElements
        {
            get
            {
                if (m_SelectedElements != null && !(m_SelectedElements is Collection<DynamicElement>))
                {
                    m_SelectedElements = new Collection<DynamicElement>(m_SelectedElements.ToList());
                }

                return (Collection<DynamicElement>)m_SelectedElements;
            }
        }

        /// <summary>
        /// Reports the newly added (selected) element as the selection, then as a new element.
        /// </summary>
        public void FireNewElementSelectedEvent()
        {
            FireSelectionEvent(m_SelectedElements?.FirstOrDefault());
            NewElementSelected?.Invoke(this, System.EventArgs.Empty);
        }

        /// <summary>
        /// Adds the selection to the container and returns the container (the new selection).
        /// With recreateContainer the container had been taken off the canvas (a group dissolved
        /// by undo): a new element for its configuration (same name, place and size) is put on the
        /// canvas first and takes the selection.
        /// </summary>
        public DynamicElement AddSelectedElementsToContainer(DynamicElement container, string containerControlId, bool recreateContainer)
        {
            if (recreateContainer && container != null && container.EditableObjectConfig != null)
            {
                container = InternalAdd(null, container.EditableObjectConfig, Canvas.GetLeft(container), Canvas.GetTop(container), Panel.GetZIndex(container), container.Width, container.Height, false, true);
            }

            AddSelectedElementsToContainer(container, containerControlId);
            return m_SelectedElements.FirstOrDefault();
        }

        /// <summary>
        /// Puts each element back at its recorded canvas position (unset sides stay NaN) and
        /// reports the move as a position-only change.
        /// </summary>
        public void ArrangeElementsToPosition(Dictionary<DynamicElement, global::DataHubWebView.Core.Position> positions)
        {
            if (positions == null || positions.Count == 0)
            {
                return;
            }

            foreach (KeyValuePair<DynamicElement, global::DataHubWebView.Core.Position> entry in positions)
            {
                Canvas.SetLeft(entry.Key, entry.Value.Left);
                Canvas.SetRight(entry.Key, entry.Value.Right);
                Canvas.SetTop(entry.Key, entry.Value.Top);
                Canvas.SetBottom(entry.Key, entry.Value.Bottom);
            }

            DoSizeChanged(positions.Keys.First(), true);
        }
    }
}
