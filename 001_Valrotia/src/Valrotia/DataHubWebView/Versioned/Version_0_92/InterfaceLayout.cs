/*
 * Holds a layout saved in the 0.92 format and turns it into the current InterfaceLayout through
 * ConvertToCurrent. The properties are plain get/set wrappers over private fields, with no
 * dependency-property registration, so setting them raises no change notification. Conversion
 * first converts each child through that child's own IVersionedClassConverter, then copies the
 * scalar settings. Width, height, grid size, background brush and grid-line colour are copied only
 * when they differ from their zero, null or transparent values. Settings the old format lacks get
 * fixed values.
 */
#pragma warning disable 0219
#pragma warning disable 1591
namespace Valrotia.DataHubWebView.Versioned.Version_0_92
{
	using System;
	using System.Windows;
	using System.Collections.Generic;
	using System.Windows.Media;
	
	public class InterfaceLayout : DependencyObject, IVersionedClassConverter {
		private System.Collections.ObjectModel.ObservableCollection<EditableObjectConfig> _Children;
		private int _Width;
		private int _Height;
		private int _GridSize;
		private global::System.Windows.Media.Brush _GridBackground;
		private global::System.Windows.Media.Color _GridLineColor;
		private string _HostName;
		private string _PageName;
		private string _FileName;
		private int _Port;
		private int _WebPort;
		private string _Domains;
		private string _Owner;
		private string _Description;
		private string _LastEditedBy;
		private string _LastEditedDateTime;
		private double _Zoom;
		private string _Version;
		public System.Collections.ObjectModel.ObservableCollection<EditableObjectConfig> Children {
			get {
				return this._Children;
			}
			set {
				this._Children = value;
			}
		}
		public int Width {
			get {
				return this._Width;
			}
			set {
				this._Width = value;
			}
		}
		public int Height {
			get {
				return this._Height;
			}
			set {
				this._Height = value;
			}
		}
		public int GridSize {
			get {
				return this._GridSize;
			}
			set {
				this._GridSize = value;
			}
		}
		public global::System.Windows.Media.Brush GridBackground {
			get {
				return this._GridBackground;
			}
			set {
				this._GridBackground = value;
			}
		}
		public global::System.Windows.Media.Color GridLineColor {
			get {
				return this._GridLineColor;
			}
			set {
				this._GridLineColor = value;
			}
		}
		public string HostName {
			get {
				return this._HostName;
			}
			set {
				this._HostName = value;
			}
		}
		public string PageName {
			get {
				return this._PageName;
			}
			set {
				this._PageName = value;
			}
		}
		public string FileName {
			get {
				return this._FileName;
			}
			set {
				this._FileName = value;
			}
		}
		public int Port {
			get {
				return this._Port;
			}
			set {
				this._Port = value;
			}
		}
		public int WebPort {
			get {
				return this._WebPort;
			}
			set {
				this._WebPort = value;
			}
		}
		public string Domains {
			get {
				return this._Domains;
			}
			set {
				this._Domains = value;
			}
		}
		public string Owner {
			get {
				return this._Owner;
			}
			set {
				this._Owner = value;
			}
		}
		public string Description {
			get {
				return this._Description;
			}
			set {
				this._Description = value;
			}
		}
		public string LastEditedBy {
			get {
				return this._LastEditedBy;
			}
			set {
				this._LastEditedBy = value;
			}
		}
		public string LastEditedDateTime {
			get {
				return this._LastEditedDateTime;
			}
			set {
				this._LastEditedDateTime = value;
			}
		}
		public double Zoom {
			get {
				return this._Zoom;
			}
			set {
				this._Zoom = value;
			}
		}
		public string Version {
			get {
				return this._Version;
			}
			set {
				this._Version = value;
			}
		}
		/// <summary>
		/// Explicit interface implementation, so it is reachable only through an
		/// IVersionedClassConverter reference. It returns a new object and leaves this instance
		/// unchanged.
		/// </summary>
		object IVersionedClassConverter.ConvertToCurrent() {
			global::Valrotia.DataHubWebView.InterfaceLayout _InterfaceLayout = new global::Valrotia.DataHubWebView.InterfaceLayout();
			// Children must be non-null here or GetEnumerator throws. Every child must implement
			// IVersionedClassConverter or the cast throws InvalidCastException. If a child's
			// result is not the current EditableObjectConfig, the as-cast yields null and null is
			// added.
			using (System.Collections.Generic.IEnumerator<EditableObjectConfig> _Children = this.Children.GetEnumerator()) {
				while (_Children.MoveNext()) {
					EditableObjectConfig _Current = _Children.Current;
					{
						_InterfaceLayout.Children.Add(((IVersionedClassConverter)(_Current)).ConvertToCurrent() as global::Valrotia.DataHubWebView.EditableObjectConfig);
					}
				}
			}
			// Zero counts as unset, so the new object keeps its own value. For example, Width 0 is
			// skipped and Width 800 is copied.
			if ((this.Width != 0)) {
				_InterfaceLayout.Width = this.Width;
			}
			if ((this.Height != 0)) {
				_InterfaceLayout.Height = this.Height;
			}
			if ((0 != this.GridSize)) {
				_InterfaceLayout.GridSize = this.GridSize;
			}
			// A null brush is skipped and leaves the new object's brush in place. A non-null brush
			// is assigned as the same reference, not cloned.
			if ((null != this.GridBackground)) {
				_InterfaceLayout.GridBackground = this.GridBackground;
			}
			// Only the exact all-zero ARGB colour counts as unset. A colour with alpha 0 but
			// nonzero RGB, such as FromArgb(0, 255, 0, 0), still differs and is copied.
			if ((System.Windows.Media.Color.FromArgb(0, 0, 0, 0) != this.GridLineColor)) {
				_InterfaceLayout.GridLineColor = this.GridLineColor;
			}
			// These three settings have no 0.92 counterpart, so every converted layout gets an
			// empty image source, Uniform stretch and UseBoth.
			_InterfaceLayout.BackgroundImageSource = string.Empty;
			_InterfaceLayout.BackgroundImageStretch = global::System.Windows.Media.Stretch.Uniform;
			_InterfaceLayout.RunModeBackground = global::Valrotia.DataHubWebView.RunModeBackground.UseBoth;
			// From here values are copied without checks, so null strings and zero ports or zoom
			// overwrite whatever the new object held.
			_InterfaceLayout.HostName = this.HostName;
			_InterfaceLayout.PageName = this.PageName;
			_InterfaceLayout.FileName = this.FileName;
			_InterfaceLayout.Port = this.Port;
			_InterfaceLayout.WebPort = this.WebPort;
			_InterfaceLayout.Domains = this.Domains;
			_InterfaceLayout.Owner = this.Owner;
			_InterfaceLayout.Description = this.Description;
			_InterfaceLayout.LastEditedBy = this.LastEditedBy;
			_InterfaceLayout.LastEditedDateTime = this.LastEditedDateTime;
			_InterfaceLayout.Zoom = this.Zoom;
			_InterfaceLayout.Version = this.Version;
			// The old format has a single version string, so it fills both Version and AppVersion.
			_InterfaceLayout.AppVersion = this.Version;
			return _InterfaceLayout;
		}
	}
}
#pragma warning restore 1591
#pragma warning restore 0219
