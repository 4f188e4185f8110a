/*
 * Declares two private enums nested in EditCanvas: eight grab handles numbered 0 to 7, and a
 * choice between single-object and multiple-object outer-bounds handle types.
 */
using Valrotia.DataHubWebView.Controls;
using System.Windows;
using System.Windows.Controls;
using Scripting.SSharp.Runtime;

namespace Valrotia.DataHubWebView
{
	public partial class EditCanvas : Canvas, IPage
	{
		#region Grab Handle properties

		private enum GrabHandle
		{
			/// <summary>
			/// Explicit values keep each handle's integer fixed even if members are reordered.
			/// </summary>
			GRAB_TL = 0,
			GRAB_T = 1, 
			GRAB_TR = 2, 
			GRAB_L = 3, 
			GRAB_R = 4, 
			GRAB_BL = 5, 
			GRAB_B = 6, 
			GRAB_BR = 7
		}

		private enum GrabHandleType
		{
			SingleObject,
			MultipleObjectOuterBounds,
		}

		#endregion
	}
}
