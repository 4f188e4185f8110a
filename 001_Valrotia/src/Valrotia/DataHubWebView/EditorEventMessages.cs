using System.Windows;

namespace Valrotia.DataHubWebView
{
	using System;


	/// <summary>
	///     The control-to-be-added-to-the-canvas is supplied to you in
	///     the EditableObjectConfig property.
	///     The suggested placement of the control
	///     is also supplied as two properties, named "point" and "size"
	/// </summary>
	public class ControlPlacementEventArgs : EventArgs
	{
		public EditableObjectConfig ec;

		public Point point;

		public Size size;
	}

	/// <summary>
	///     The point is the location where mouse-capture occured
	/// </summary>
	public class MouseCaptureEventArgs : EventArgs
	{
		public Point point;

		public MouseCaptureEventArgs(Point point)
		{
			this.point = point;
		}
	}

	/// <summary>
	///     Fired whenever mouse position changes while it has capture
	/// </summary>
	public class MousePositionEventArgs : EventArgs
	{
		public MouseMoveMode Mode;

		/// <summary>
		/// Mouse position in the canvas's coordinate space.
		/// </summary>
		public Point RelativeToCanvas;

		/// <summary>
		/// Mouse position relative to the element under the mouse.
		/// </summary>
		public Point RelativeToElement;

		/// <summary>
		/// Size of the lasso rectangle during a lasso drag.
		/// </summary>
		public Size LassoSize;

		public DynamicElement DynamicElement;

		public MousePositionEventArgs(MouseMoveMode mode, Point relativeToCanvas, Point relativeToElement, Size lassoSize, DynamicElement dynamicElement)
		{
			Mode = mode;
			RelativeToCanvas = relativeToCanvas;
			RelativeToElement = relativeToElement;
			LassoSize = lassoSize;
			DynamicElement = dynamicElement;
		}
	}

	public class IsRunModeEventArgs : EventArgs
	{
		/// <summary>
		/// True while in run mode, false while editing.
		/// </summary>
		public bool IsRunMode;
	}
}
