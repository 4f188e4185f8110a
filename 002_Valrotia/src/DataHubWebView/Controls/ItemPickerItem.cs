/*
 * Wraps a value with a display key and a tool tip, and converts items to and from one
 * tab-separated line of key, value and tool tip. Decoding gives the value back only as its text,
 * not as the original object. The list helpers wrap each element with its own text as the key.
 */
using System;
using System.Collections.Generic;

namespace Valrotia.DataHubWebView.Controls {
	public partial class ItemPickerItem {
		#region Private Member Variables

		private string m_Key;
		private object m_Value;
		private string m_ToolTip;

		#endregion


		#region Constructors

		/// <summary>
		/// An item whose key is the text of its value.
		/// </summary>
		public ItemPickerItem(object item) : this(item == null ? null : item.ToString(), item, null) {
		}

		public ItemPickerItem(string key, object value, string toolTip) {
			m_Key = key;
			m_Value = value;
			m_ToolTip = toolTip;
		}

		#endregion


		#region Public Properties

		public string Key {
			get {
				return m_Key;
			}
			set {
				m_Key = value;
			}
		}

		public object Value {
			get {
				return m_Value;
			}
			set {
				m_Value = value;
			}
		}

		public string ToolTip {
			get {
				return m_ToolTip;
			}
			set {
				m_ToolTip = value;
			}
		}

		#endregion


		#region Public Methods

		public override string ToString() {
			return Key;
		}

		/// <summary>
		/// Value must not be null, because ToString is called on it. A null Key or ToolTip formats
		/// as empty text. A tab inside any part would shift the fields when the line is decoded.
		/// </summary>
		public string ToEncodedString() {
			return String.Format("{0}\t{1}\t{2}", Key, Value.ToString(), ToolTip);
		}

		/// <summary>
		/// encodedString must not be null, because Split is called on it directly.
		/// </summary>
		public static ItemPickerItem FromEncodedString(string encodedString) {
			string key, value, toolTip;

			// Unpack the key, value and tool tip
			String[] split = encodedString.Split(new String[] { "\t" }, StringSplitOptions.None);
			// Missing or empty fields become String.Empty, so "a" decodes to key "a" with an empty
			// value and tool tip. Fields after the third are ignored.
			if ((split.Length > 0) && !String.IsNullOrEmpty(split[0])) {
				key = split[0];
			} else {
				key = String.Empty;
			}
			if ((split.Length > 1) && !String.IsNullOrEmpty(split[1])) {
				value = split[1];
			} else {
				value = String.Empty;
			}
			if ((split.Length > 2) && !String.IsNullOrEmpty(split[2])) {
				toolTip = split[2];
			} else {
				toolTip = String.Empty;
			}

			// Use these to construct an item
			return new ItemPickerItem(key, value, toolTip);
		}

		/// <summary>
		/// A null list gives an empty list rather than null. This overload is needed because
		/// IList&lt;string&gt; cannot be passed where IList&lt;object&gt; is expected.
		/// </summary>
		public static IList<ItemPickerItem> GetItemPickerItems(IList<string> items) {
			IList<ItemPickerItem> itemPickerItems = new List<ItemPickerItem>();
			if (items != null) {
				foreach (string item in items) {
					itemPickerItems.Add(new ItemPickerItem(item));
				}
			}
			return itemPickerItems;
		}

		/// <summary>
		/// A null element gets a null key through the single-argument constructor. A null list
		/// yields an empty result.
		/// </summary>
		public static IList<ItemPickerItem> GetItemPickerItems(IList<object> items) {
			IList<ItemPickerItem> itemPickerItems = new List<ItemPickerItem>();
			if (items != null) {
				foreach (object item in items) {
					itemPickerItems.Add(new ItemPickerItem(item));
				}
			}
			return itemPickerItems;
		}

		#endregion
	}
}
