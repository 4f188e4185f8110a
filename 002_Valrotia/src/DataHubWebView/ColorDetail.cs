/*
 * Holds a named color with a numeric code, its Color value and a Brush. Two instances count as
 * equal whenever their Color values match.
 */
#region "Imports"

using System.Windows.Media;
using Scripting.SSharp.Runtime;

#endregion

namespace Valrotia.DataHubWebView {
	[Promote(true)]
	public class ColorDetail {
		#region "Data Members"
		private string mName;
		private uint mCode;
		private Color mColor;
		private Brush mBrush;
		#endregion

		#region "Properties"
		public string Name {
			get {
				return mName;
			}
			set {
				mName = value;
			}
		}

		public uint Code {
			get {
				return mCode;
			}
			set {
				mCode = value;
			}
		}

		public Color Color {
			get {
				return mColor;
			}
			set {
				mColor = value;
			}
		}

		public Brush Brush {
			get {
				return mBrush;
			}
			set {
				mBrush = value;
			}
		}
		#endregion

		#region "Overrides"
		/// <summary>
		/// Name, Code and Brush are ignored, so two details with different names but the same Color
		/// are equal. GetHashCode hashes that same Color, which keeps hash-based collections
		/// consistent with this rule.
		/// </summary>
		public override bool Equals(object obj) {
			return (obj is ColorDetail) && (this.Color == (obj as ColorDetail).Color);
		}

		public override int GetHashCode() {
			return Color.GetHashCode();
		}
		#endregion

	}

}
