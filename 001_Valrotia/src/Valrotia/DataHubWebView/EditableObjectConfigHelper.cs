/*
 * Brings EditableObjectConfig records in line with their DynamicElement on the canvas: position,
 * z-order and size, then, for containers, the child list, recursing down the element tree.
 * CopyObjectConfig refreshes an element's config before copying it. UpdateChildElements walks a
 * config tree and applies that refresh to each child that has an element.
 */
using System;
using System.Linq;
using System.Windows.Controls;

namespace Valrotia.DataHubWebView
{
    public static class EditableObjectConfigHelper
    {
        public static void UpdateObjectConfigInfo(DynamicElement de, EditableObjectConfig ec)
        {
            if (ec != null)
            {
                ec.X = Canvas.GetLeft(de);
                ec.Y = Canvas.GetTop(de);
                ec.Z = Canvas.GetZIndex(de);

                // A NaN Width means automatic sizing, so the rendered size is stored instead; e.g.
                // Width NaN with ActualWidth 120 stores 120.
                ec.Width = Double.IsNaN(de.Width) ? de.ActualWidth : de.Width;
                ec.Height = Double.IsNaN(de.Height) ? de.ActualHeight : de.Height;

                // update children
                if (de.DynamicElementChildren.Count > 0 || ec.Children.Count > 0)
                {
                    if (ec.IsContainer)
                    {
                        // Children are rebuilt only when both counts agree; e.g. 3 child elements
                        // against 2 child configs traces an error and leaves ec.Children
                        // unchanged. When rebuilt, the list takes each child's own config in
                        // element order, each refreshed recursively.
                        if (de.DynamicElementChildren.Count == ec.Children.Count)
                        {
                            ec.Children.Clear();

                            foreach (DynamicElement childDynamicElement in de.DynamicElementChildren)
                            {
                                ec.Children.Add(childDynamicElement.EditableObjectConfig);
                                UpdateObjectConfigInfo(childDynamicElement, childDynamicElement.EditableObjectConfig);
                            }
                        }
                        else
                        {
                            Diagnostics.Trace.TraceError(String.Format(
                                "Control contains inconsistent child information (DE='{0}', EC='{1}').",
                                de.UniqueName, ec.ControlID),
                                true);
                        }
                    }
                    else
                    {
                        Diagnostics.Trace.TraceError(String.Format(
                            "Control contains nested child objects but is not marked as a container (DE='{0}', EC='{1}').",
                            de.UniqueName, ec.ControlID),
                            true);
                    }
                }
            }
            else
            {
                // A missing config throws here, whereas CopyObjectConfig returns null for it.
                throw new Exception(String.Format("EditableObjectConfig is null for DynamicElement '{0}'.", de.UniqueName));
            }
        }

        public static EditableObjectConfig CopyObjectConfig(DynamicElement de)
        {
            EditableObjectConfig ec = de.EditableObjectConfig;

            if (ec != null)
            {
                EditableObjectConfigHelper.UpdateObjectConfigInfo(de, ec);
                // Refreshing first gives the copy the current position and size; the copy is then
                // pointed back at the same element.
                ec = ec.Copy(false, false);
                ec.DynamicElement = de;
            }

            return ec;
        }

        public static void UpdateChildElements(EditableObjectConfig ec)
        {
            if (ec.IsContainer && ec.Children != null && ec.Children.Count > 0)
            {
                foreach (EditableObjectConfig childEC in ec.Children)
                {
                    if (childEC.DynamicElement != null)
                    {
                        // Called for its refresh of the child's own config; the returned copy is
                        // discarded.
                        EditableObjectConfigHelper.CopyObjectConfig(childEC.DynamicElement);
                    }
                    EditableObjectConfigHelper.UpdateChildElements(childEC);
                }
            }
        }
    }
}
