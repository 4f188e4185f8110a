/*
 * Persists window geometry and grid column widths for the current Windows user as comma-separated
 * strings, one named value each, under the key at RegistryPath. Each method opens the key with
 * CreateSubKey, which also creates it when absent, and closes it in a finally block. The loaders
 * fall back to defaults or null instead of throwing.
 */
namespace Plugin_OPCUA {
    using System;
    using System.Collections.Generic;
    using Microsoft.Win32;
    using System.Drawing;
    using System.Text;

    public class RegistryAccesser {
        public static string RegistryPath = @"";

        /// <summary>
        /// Save position and size to registry.
        /// </summary>
        public static void SavePositionSize(string name, int x, int y, int height, int width) {
            RegistryKey root = Registry.CurrentUser.CreateSubKey(RegistryPath);
            try {
                StringBuilder sb = new StringBuilder();
                sb.Append(x);
                sb.Append(",");
                sb.Append(y);
                sb.Append(",");
                sb.Append(height);
                sb.Append(",");
                sb.Append(width);
                root.SetValue(name, sb.ToString());
            } finally {
                root.Close();
            }
        }

        /// <summary>
        /// Load position and size from registry.
        /// </summary>
        public static Rectangle LoadPositionSize(string name)
        {
            // Returns 100,100,300,300 when the value is missing, does not split into exactly four
            // parts, or raises any exception; a single unparsable part falls back to its own
            // default.
            RegistryKey root = Registry.CurrentUser.CreateSubKey(RegistryPath);
            try
            {
                String strValue = (String)root.GetValue(name);
                if (strValue == null)
                {
                    return new Rectangle(100, 100, 300, 300);
                }
                string[] strs = strValue.Split(',');
                if (strs.Length != 4)
                {
                    return new Rectangle(100, 100, 300, 300);
                }

                int x = 0;
                int y = 0;
                int height = 0;
                int width = 0;
                if (!int.TryParse(strs[0], out x))
                {
                    x = 100;
                }
                if (!int.TryParse(strs[1], out y))
                {
                    y = 100;
                }
                if (!int.TryParse(strs[2], out height))
                {
                    height = 300;
                }
                if (!int.TryParse(strs[3], out width))
                {
                    width = 300;
                }
                // Reorders to Rectangle's width-then-height arguments: a stored "10,20,400,600"
                // gives x 10, y 20, width 600 and height 400.
                return new Rectangle(x, y, width, height);
            }
            catch
            {
                return new Rectangle(100, 100, 300, 300);
            }
            finally
            {
                root.Close();
            }
        }

        /// <summary>
        /// Save the cell widths to the registry.
        /// </summary>
        public static void SaveWidths(string name, IList<int> wigths)
        {
            // Joins the widths with commas, so 80, 120 and 200 give "80,120,200"; an empty list
            // writes an empty string.
            RegistryKey root = Registry.CurrentUser.CreateSubKey(RegistryPath);
            try
            {
                StringBuilder sb = new StringBuilder();
                foreach (int wigth in wigths)
                {
                    if (sb.Length > 0)
                    {
                        sb.Append(",");
                    }
                    sb.Append(wigth);
                }
                root.SetValue(name, sb.ToString());
            }
            finally
            {
                root.Close();
            }
        }

        /// <summary>
        /// Load the cell widths from the registry.
        /// </summary>
        public static IList<int> LoadWidths(string name)
        {
            // Returns null when the value is missing or any part fails to parse. An empty stored
            // string splits into one empty part and so also yields null.
            RegistryKey root = Registry.CurrentUser.CreateSubKey(RegistryPath);
            try
            {
                String valueStr = (String)root.GetValue(name);
                if (valueStr == null)
                {
                    return null;
                }
                var valueStrs = valueStr.Split(',');
                List<int> wightlist = new List<int>();
                foreach (string str in valueStrs)
                {
                    int tmp = 0;
                    if (!int.TryParse(str, out tmp))
                    {
                        return null;
                    }
                    // Negative widths are replaced with 120, so "80,-1,200" loads as 80, 120, 200.
                    if (tmp < 0)
                    {
                        tmp = 120;
                    }
                    wightlist.Add(tmp);
                }
                return wightlist;
            }
            catch
            {
                return null;
            }
            finally
            {
                root.Close();
            }
        }
    }
}
