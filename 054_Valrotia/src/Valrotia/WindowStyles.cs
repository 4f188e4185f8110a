/*
 * Lists Win32 window style bits, extended style bits and window-long index values as ints. Values
 * above 0x7FFFFFFF, such as WS_POPUP, use unchecked casts, so they become negative ints with the
 * same bit pattern. Combined styles are built by OR-ing single bits.
 */
namespace Valrotia
{
	public static class WindowStyles
	{
#region WINDOW_STYLE
		public readonly static int WS_BORDER = unchecked((int)0x00800000);
		public readonly static int WS_CAPTION = unchecked((int)0x00C00000);
		public readonly static int WS_CHILD = unchecked((int)0x40000000);
		/// <summary>
		/// Several names share one bit. WS_CHILDWINDOW equals WS_CHILD, WS_MINIMIZE equals
		/// WS_ICONIC, WS_SIZEBOX equals WS_THICKFRAME, and WS_GROUP and WS_TABSTOP equal the
		/// minimize and maximize box bits, so a set bit cannot show which name was meant.
		/// </summary>
		public readonly static int WS_CHILDWINDOW = unchecked((int)0x40000000);
		public readonly static int WS_CLIPCHILDREN = unchecked((int)0x02000000);
		public readonly static int WS_CLIPSIBLINGS = unchecked((int)0x04000000);
		public readonly static int WS_DISABLED = unchecked((int)0x08000000);
		public readonly static int WS_DLGFRAME = unchecked((int)0x00400000);
		public readonly static int WS_GROUP = unchecked((int)0x00020000);
		public readonly static int WS_HSCROLL = unchecked((int)0x00100000);
		public readonly static int WS_ICONIC = unchecked((int)0x20000000);
		public readonly static int WS_MAXIMIZE = unchecked((int)0x01000000);
		public readonly static int WS_MAXIMIZEBOX = unchecked((int)0x00010000);
		public readonly static int WS_MINIMIZE = unchecked((int)0x20000000);
		public readonly static int WS_MINIMIZEBOX = unchecked((int)0x00020000);
		public readonly static int WS_OVERLAPPED = unchecked((int)0x00000000);
		/// <summary>
		/// Static readonly fields initialise in declaration order, so WS_SYSMENU and WS_THICKFRAME,
		/// declared further down, are const in order to have their values here. The result is
		/// 0x00CF0000.
		/// </summary>
		public readonly static int WS_OVERLAPPEDWINDOW = WS_OVERLAPPED | WS_CAPTION | WS_SYSMENU | WS_THICKFRAME | WS_MINIMIZEBOX | WS_MAXIMIZEBOX;

		public readonly static int WS_POPUP = unchecked((int)0x80000000);
		/// <summary>
		/// Combines to 0x80880000, which is negative as an int.
		/// </summary>
		public readonly static int WS_POPUPWINDOW = WS_POPUP | WS_BORDER | WS_SYSMENU;
		public readonly static int WS_SIZEBOX = unchecked((int)0x00040000);
		public const int WS_SYSMENU = unchecked((int)0x00080000);
		public readonly static int WS_TABSTOP = unchecked((int)0x00010000);
		public const int WS_THICKFRAME = unchecked((int)0x00040000);
		public readonly static int WS_TILED = unchecked((int)0x00000000);
		public readonly static int WS_TILEDWINDOW = WS_OVERLAPPED | WS_CAPTION | WS_SYSMENU | WS_THICKFRAME | WS_MINIMIZEBOX | WS_MAXIMIZEBOX;
		public readonly static int WS_VISIBLE = unchecked((int)0x10000000);
		public readonly static int WS_VSCROLL = unchecked((int)0x00200000);
#endregion
	}

	public static class ExtendedWindowStyles
	{
		public readonly static int WS_EX_ACCEPTFILES = unchecked((int)0x00000010);
		public readonly static int WS_EX_APPWINDOW = unchecked((int)0x00040000);
		public readonly static int WS_EX_CLIENTEDGE = unchecked((int)0x00000200);
		public readonly static int WS_EX_COMPOSITED = unchecked((int)0x02000000);
		public readonly static int WS_EX_CONTEXTHELP = unchecked((int)0x00000400);
		public readonly static int WS_EX_CONTROLPARENT = unchecked((int)0x00010000);
		public readonly static int WS_EX_DLGMODALFRAME = unchecked((int)0x00000001);
		public readonly static int WS_EX_LAYERED = unchecked((int)0x00080000);
		public readonly static int WS_EX_LAYOUTRTL = unchecked((int)0x00400000);
		/// <summary>
		/// WS_EX_LEFT, WS_EX_LTRREADING and WS_EX_RIGHTSCROLLBAR are zero, so OR-ing them in
		/// changes nothing.
		/// </summary>
		public readonly static int WS_EX_LEFT = unchecked((int)0x00000000);
		public readonly static int WS_EX_LEFTSCROLLBAR = unchecked((int)0x00004000);
		public readonly static int WS_EX_LTRREADING = unchecked((int)0x00000000);
		public readonly static int WS_EX_MDICHILD = unchecked((int)0x00000040);
		public readonly static int WS_EX_NOACTIVATE = unchecked((int)0x08000000);
		public readonly static int WS_EX_NOINHERITLAYOUT = unchecked((int)0x00100000);
		public readonly static int WS_EX_NOPARENTNOTIFY = unchecked((int)0x00000004);
		/// <summary>
		/// WS_EX_WINDOWEDGE is declared later, so it is const to avoid reading zero here; the
		/// result is 0x00000300.
		/// </summary>
		public readonly static int WS_EX_OVERLAPPEDWINDOW = WS_EX_WINDOWEDGE | WS_EX_CLIENTEDGE;
		/// <summary>
		/// Built from the const WS_EX_TOOLWINDOW and WS_EX_TOPMOST, giving 0x00000188.
		/// </summary>
		public readonly static int WS_EX_PALETTEWINDOW = WS_EX_WINDOWEDGE | WS_EX_TOOLWINDOW | WS_EX_TOPMOST;
		public readonly static int WS_EX_RIGHT = unchecked((int)0x00001000);
		public readonly static int WS_EX_RIGHTSCROLLBAR = unchecked((int)0x00000000);
		public readonly static int WS_EX_RTLREADING = unchecked((int)0x00002000);
		public readonly static int WS_EX_STATICEDGE = unchecked((int)0x00020000);
		public const int WS_EX_TOOLWINDOW = unchecked((int)0x00000080);
		public const int WS_EX_TOPMOST = unchecked((int)0x00000008);
		public readonly static int WS_EX_TRANSPARENT = unchecked((int)0x00000020);
		public const int WS_EX_WINDOWEDGE = unchecked((int)0x00000100);
	}

	/// <summary>
	/// Negative indices that choose which window attribute a get or set window-long call uses;
	/// style bits belong at GWL_STYLE and extended bits at GWL_EXSTYLE.
	/// </summary>
	public static class GwlStyles
	{
		public readonly static int GWL_EXSTYLE = (-20);
		public readonly static int GWL_HINSTANCE = (-6);
		public readonly static int GWL_ID = (-12);
		public readonly static int GWL_STYLE = (-16);
		public readonly static int GWL_USERDATA = (-21);
		public readonly static int GWL_WNDPROC = (-4);
	}
}
