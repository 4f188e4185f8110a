/*
 * Holds extension helpers for Windows Forms and LINQ. Dialog emulation disables the owner's root
 * window through user32 style bits, shows the form modelessly and re-enables the owner when it
 * closes. ListView column layout and form bounds are saved to and restored from comma-separated
 * strings under HKEY_CURRENT_USER, and the Save and Restore pairs must use the same key and names.
 * Except and Intersect take a lambda wrapped in LambdaComparer.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Valrotia
{
	/// <summary>
	/// Turns an equality lambda into an IEqualityComparer for LINQ set operators.
	/// </summary>
	public class LambdaComparer<T> : IEqualityComparer<T>
	{
		private readonly Func<T, T, bool> _expression;

		public LambdaComparer(Func<T, T, bool> lambda)
		{
			_expression = lambda;
		}

		public bool Equals(T x, T y)
		{
			return _expression(x, y);
		}

		public int GetHashCode(T obj)
		{
			// A constant hash puts every item in one bucket, so hashed set operations fall back to
			// calling the lambda for each candidate pair. This keeps results right for any lambda
			// but makes them quadratic.
			return 0;
		}
	}

	public static class ExtensionMethods
	{
		public delegate void Lambda();
		private const Int32 GWL_STYLE = -16,
				GW_OWNER = 4,
				GA_ROOT = 2,
				GA_ROOTOWNER = 3,
				WS_DISABLED = 0x8000000;

		[System.Runtime.InteropServices.DllImport("user32.dll")]
		private static extern Int32 GetWindowLong(IntPtr hWnd, Int32 nIndex);

		[System.Runtime.InteropServices.DllImport("user32.dll")]
		private static extern Int32 SetWindowLong(IntPtr hWnd, Int32 nIndex, Int32 dwNewLong);

		[System.Runtime.InteropServices.DllImport("user32.dll")]
		private static extern IntPtr GetAncestor(IntPtr hWnd, UInt32 uCmd);

		private static void SetNativeEnabled(IntPtr handle, Boolean enabled)
		{
			// Clears WS_DISABLED and then ORs it back only when disabling, so all other style bits
			// are kept. For example, style 0x10000000 becomes 0x18000000 when disabled and goes
			// back to 0x10000000 when enabled.
			SetWindowLong(handle, GWL_STYLE, (GetWindowLong(handle, GWL_STYLE) & ~WS_DISABLED) | (enabled ? 0 : WS_DISABLED));
		}

		private static IntPtr GetTopParent(System.Windows.Forms.Control control)
		{
			var result = IntPtr.Zero;
			// A null control yields IntPtr.Zero rather than a window handle.
			if(control != null)
				result = GetAncestor(control.Handle, GA_ROOT);
			return result;
		}

		/// <summary>
		/// Down and dirty "show dialog" emulation for windows forms.
		/// It's no where near as complete as the WPF showdialog so 
		/// refer to the wpf class for a full listing of all its 
		/// missing properties and events.
		/// </summary>
		public static void ShowDialogSemiModal(this System.Windows.Forms.Form form, System.Windows.Forms.Control owner,
				Lambda onOk, Lambda onCancel)
		{
			// The owner's top-level window is disabled before the form is shown, so input goes
			// only to the new form, as with a modal dialog, while the call returns at once.
			SetNativeEnabled(GetTopParent(owner), false);
			form.Show(owner);
			// Callbacks run only after the form closes, chosen by DialogResult: OK runs onOk, and
			// any other result, including closing with the window button, runs onCancel. After
			// either one, the owner is re-enabled.
			form.FormClosed += delegate
					{
						if(form.DialogResult == System.Windows.Forms.DialogResult.OK)
						{
							if(onOk != null)
								onOk();
						}
						else
						{
							if(onCancel != null)
								onCancel();
						}
						form.EndDialogSemiModal(owner);
					};
		}

		/// <summary>
		/// Re-enables the owner's root window. It is called automatically on close, and it can also
		/// be called directly.
		/// </summary>
		public static void EndDialogSemiModal(this System.Windows.Forms.Form form, System.Windows.Forms.Control owner)
		{
			SetNativeEnabled(GetTopParent(owner), true);
		}

		//Misc extension methods
		public static void SaveColumnWidths(this System.Windows.Forms.ListView grid, string regKeyBase, string registryNamePrefix)
		{
			// A null or empty prefix makes this a no-op, matching RestoreColumnWidths.
			if(!string.IsNullOrEmpty(registryNamePrefix))
			{
				string[] widths = new string[grid.Columns.Count];
				string[] orders = new string[grid.Columns.Count];
				int i = 0;
				foreach(System.Windows.Forms.ColumnHeader header in grid.Columns)
				{
					// Both arrays are indexed by position in Columns, not by display position. For
					// example, two columns stored as "120,80" and "1,0" mean column 0 is 120 wide
					// and shown second.
					orders[i] = header.DisplayIndex.ToString();
					widths[i++] = header.Width.ToString();
				}

				var key = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(regKeyBase);
				if(key != null)
				{
					key.SetValue(registryNamePrefix + "_widths", string.Join(",", widths));
					key.SetValue(registryNamePrefix + "_orders", string.Join(",", orders));
					key.Close();
				}
			}
		}

		public static void RestoreColumnWidths(this System.Windows.Forms.ListView grid, string regKeyBase, string registryNamePrefix)
		{
			if(!string.IsNullOrEmpty(registryNamePrefix))
			{
				var key = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(regKeyBase);
				if(key != null)
				{
					var widthsRaw = key.GetValue(registryNamePrefix + "_widths");
					var ordersRaw = key.GetValue(registryNamePrefix + "_orders");
					key.Close();

					// Splitting on both comma and space lets values that were edited by hand with
					// spaces still parse. A missing or non-string value gives an empty array, so
					// nothing changes.
					var widths = widthsRaw is string ? (widthsRaw as string).Split(',', ' ') : new string[0];
					var orders = ordersRaw is string ? (ordersRaw as string).Split(',', ' ') : new string[0];

					for(int i = 0; i < widths.Length; ++i)
					{
						int newWidth;
						// Extra stored entries beyond the current column count, and unparseable
						// entries, are skipped one by one. This keeps a layout saved with more
						// columns usable.
						if(grid.Columns.Count > i && int.TryParse(widths[i], out newWidth))
							grid.Columns[i].Width = newWidth;
					}

					for(int i = 0; i < orders.Length; ++i)
					{
						int newIndex;
						if(grid.Columns.Count > i && int.TryParse(orders[i], out newIndex))
							grid.Columns[i].DisplayIndex = newIndex;
					}
				}
			}
		}

		public static void SaveWindowSize(this System.Windows.Forms.Form window, string regKeyBase, string keyname)
		{
			try
			{
				Microsoft.Win32.RegistryKey SettingKey;
				string settingRegistryKey = regKeyBase;

				SettingKey = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(settingRegistryKey, true);
				if(SettingKey == null)
					SettingKey = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(settingRegistryKey);

				// Only the normal state is saved, so closing while minimized or maximized keeps
				// the last restored bounds instead of minimized or full-screen values.
				if(SettingKey != null && window.WindowState == System.Windows.Forms.FormWindowState.Normal)
				{
					SettingKey.SetValue(keyname, String.Format("{0},{1},{2},{3}", window.Left, window.Top, window.Width, window.Height));
					SettingKey.Close();
				}
			}
			catch { }
		}

		public static void RestoreWindowSize(this System.Windows.Forms.Form window, string regKeyBase, string keyname, bool positionOnly = false)
		{
			string settingRegistryKey = regKeyBase;

			var SettingKey = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(settingRegistryKey);
			if(SettingKey != null)
			{
				int val;
				object dataRaw = SettingKey.GetValue(keyname);
				if(dataRaw is string)
				{
					var data = (dataRaw as string).Split(',', ' ');
					// The value must split into exactly four parts, Left, Top, Width and Height,
					// or it is ignored as a whole.
					if(data.Length == 4)
					{
						if(int.TryParse(data[0], out val))
							window.Left = val;
						if(int.TryParse(data[1], out val))
							window.Top = val;
						// With positionOnly set, the form keeps its current size and only moves.
						if(!positionOnly)
						{
							if(int.TryParse(data[2], out val))
								window.Width = val;
							if(int.TryParse(data[3], out val))
								window.Height = val;
						}
					}
				}

				// confirm the window is on a real screen, otherwise reposition it
				bool IsOnScreen = false;
				foreach(var screen in System.Windows.Forms.Screen.AllScreens)
				{
					var bounds = new System.Drawing.Rectangle(screen.Bounds.Left, screen.Bounds.Top, screen.Bounds.Width, screen.Bounds.Height);
					// The form counts as visible only if its whole rectangle fits inside one
					// screen. A window that spans two monitors therefore also gets moved to (0,0).
					// This check runs whenever the key exists, even if no value was stored.
					if(bounds.Contains(window.Bounds))
						IsOnScreen = true;
				}
				if(!IsOnScreen)
					window.Location = new System.Drawing.Point(0, 0);

				SettingKey.Close();
			}
		}

		public static IEnumerable<T> Except<T>(this IEnumerable<T> listA, IEnumerable<T> listB, Func<T, T, bool> lambda)
		{
			return listA.Except(listB, new LambdaComparer<T>(lambda));
		}

		public static IEnumerable<T> Intersect<T>(this IEnumerable<T> listA, IEnumerable<T> listB, Func<T, T, bool> lambda)
		{
			return listA.Intersect(listB, new LambdaComparer<T>(lambda));
		}

		public static bool IsBase64String(this string s)
		{
			// The length must be a multiple of 4, including any leading or trailing whitespace the
			// pattern allows. "QUJD" passes, and "QUJ" fails on length before the regex runs.
			return s.Length % 4 == 0 && System.Text.RegularExpressions.Regex.IsMatch(s, @"^\s*[a-zA-Z0-9\+/]*={0,2}\s*$");
		}
	}
}
