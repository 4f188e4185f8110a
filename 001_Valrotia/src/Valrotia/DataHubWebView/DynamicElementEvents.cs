using System;
using System.Windows;
using System.Windows.Controls;
using System.Collections.Generic;
using System.Collections;

namespace Valrotia.DataHubWebView
	{
	/// <summary>
	/// Event arguments passed to DynamicElementSelected etc.
	/// </summary>
	public class DynamicElementEventArgs : EventArgs
		{
		public DynamicElement				element;
		public ICollection<DynamicElement>	selections;
		public Rect							size;

		public DynamicElementEventArgs(EditCanvas canvas, DynamicElement selected, ICollection<DynamicElement> allselected)
			{
			element			= selected;
			selections		= allselected;
			if (selected != null)
				{
				// Position comes from the Canvas.Left and Canvas.Top attached properties, which
				// read as 0 when never set.
				size.X			= Canvas.GetLeft(selected);	
				size.Y			= Canvas.GetTop(selected);
				size.Width		= selected.Width;
				size.Height		= selected.Height;
				}
			else
				{
				// With nothing selected, the whole canvas is reported from the origin. canvas is
				// only read here, so it may be null when an element is selected.
				size.X			= 0;
				size.Y			= 0;
				size.Width		= canvas.Width;
				size.Height		= canvas.Height;
				}
			}
        }

    /// <summary>
    /// EventArgs passed to the DynamicElementToolTip event - asks the user to control
    /// whether to show a ToolTip for the given element
    /// </summary>
    public class DynamicElementToolTipEventArgs : EventArgs
        {
        public DynamicElement           DynamicElement;
        public string                   ToolTipText;
        /// <summary>
        /// Why this tooltip is being requested
        /// </summary>
        public DynamicElementToolTipReasons Reason;

        public DynamicElementToolTipEventArgs(DynamicElement dynamicElement, DynamicElementToolTipReasons reason, string toolTipText)
        {
            DynamicElement = dynamicElement;
            Reason = reason;
            ToolTipText = toolTipText;
        }
        }
	}
