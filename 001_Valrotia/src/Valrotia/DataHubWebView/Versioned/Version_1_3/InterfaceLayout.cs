/*
 * Holds a version 1.3 interface layout and turns it into the current
 * Valrotia.DataHubWebView.InterfaceLayout. The layout covers page size, grid styling, background,
 * connection settings, edit metadata and child objects, all kept in plain fields behind
 * pass-through properties. A loader fills these properties, then calls ConvertToCurrent through
 * IVersionedClassConverter. That method builds a fresh current layout and converts each child
 * through the child's own converter. It copies a few scalars only when they differ from their
 * default and copies the rest unconditionally.
 */
namespace Valrotia.DataHubWebView.Versioned.Version_1_3
{
    using System;
    using System.Collections.ObjectModel;
    using System.Windows;
    using System.Windows.Media;

    /// <summary>
    /// Derives from DependencyObject but stores every value in an ordinary field rather than a
    /// dependency property, so setting a property here raises no change notification from this
    /// class.
    /// </summary>
    public class InterfaceLayout : DependencyObject, IVersionedClassConverter
    {
        /// <summary>
        /// No initializer, so this stays null until assigned; ConvertToCurrent enumerates it with
        /// foreach and throws NullReferenceException if it was never set.
        /// </summary>
        private ObservableCollection<EditableObjectConfig> _Children;
        private int _Width;
        private int _Height;
        private int _GridSize;
        private Brush _GridBackground;
        /// <summary>
        /// An unset Color is all zeros, that is transparent black, and ConvertToCurrent treats
        /// exactly that value as "not given".
        /// </summary>
        private Color _GridLineColor;
        private string _BackgroundImageSource;
        private Stretch _BackgroundImageStretch;
        private RunModeBackground _RunModeBackground;
        /// <summary>
        /// Fully qualified because the enum lives in the Controls namespace rather than this
        /// versioned one.
        /// </summary>
        private Valrotia.DataHubWebView.Controls.BadDataAdornmentDefaultType _BadDataAdornmentDefault;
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
        /// <summary>
        /// Copied as is during conversion, with no zero check, so an unset zoom arrives as 0.0.
        /// </summary>
        private double _Zoom;
        private string _Version;
        private string _AppVersion;

        /// <summary>
        /// Every accessor carries MethodImpl NoInlining, which stops the JIT from inlining it;
        /// apart from that each getter returns and each setter stores its backing field with no
        /// validation.
        /// </summary>
        public ObservableCollection<EditableObjectConfig> Children { [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] get    {
      return this._Children;    }
   [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] set    {
      this._Children = value;    } }

        public int Width { [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] get    {
      return this._Width;    }
   [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] set    {
      this._Width = value;    } }

        public int Height { [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] get    {
      return this._Height;    }
   [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] set    {
      this._Height = value;    } }

        public int GridSize { [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] get    {
      return this._GridSize;    }
   [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] set    {
      this._GridSize = value;    } }

        public Brush GridBackground { [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] get    {
      return this._GridBackground;    }
   [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] set    {
      this._GridBackground = value;    } }

        public Color GridLineColor { [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] get    {
      return this._GridLineColor;    }
   [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] set    {
      this._GridLineColor = value;    } }

        public string BackgroundImageSource { [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] get    {
      return this._BackgroundImageSource;    }
   [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] set    {
      this._BackgroundImageSource = value;    } }

        public Stretch BackgroundImageStretch { [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] get    {
      return this._BackgroundImageStretch;    }
   [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] set    {
      this._BackgroundImageStretch = value;    } }

        public RunModeBackground RunModeBackground { [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] get    {
      return this._RunModeBackground;    }
   [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] set    {
      this._RunModeBackground = value;    } }

        public Valrotia.DataHubWebView.Controls.BadDataAdornmentDefaultType BadDataAdornmentDefault { [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] get    {
      return this._BadDataAdornmentDefault;    }
   [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] set    {
      this._BadDataAdornmentDefault = value;    } }

        public string HostName { [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] get    {
      return this._HostName;    }
   [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] set    {
      this._HostName = value;    } }

        public string PageName { [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] get    {
      return this._PageName;    }
   [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] set    {
      this._PageName = value;    } }

        public string FileName { [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] get    {
      return this._FileName;    }
   [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] set    {
      this._FileName = value;    } }

        /// <summary>
        /// Unlike Width or GridSize, ports are copied even when zero, so a zero here replaces
        /// whatever default the current layout had.
        /// </summary>
        public int Port { [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] get    {
      return this._Port;    }
   [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] set    {
      this._Port = value;    } }

        public int WebPort { [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] get    {
      return this._WebPort;    }
   [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] set    {
      this._WebPort = value;    } }

        public string Domains { [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] get    {
      return this._Domains;    }
   [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] set    {
      this._Domains = value;    } }

        public string Owner { [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] get    {
      return this._Owner;    }
   [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] set    {
      this._Owner = value;    } }

        public string Description { [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] get    {
      return this._Description;    }
   [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] set    {
      this._Description = value;    } }

        public string LastEditedBy { [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] get    {
      return this._LastEditedBy;    }
   [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] set    {
      this._LastEditedBy = value;    } }

        public string LastEditedDateTime { [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] get    {
      return this._LastEditedDateTime;    }
   [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] set    {
      this._LastEditedDateTime = value;    } }

        public double Zoom { [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] get    {
      return this._Zoom;    }
   [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] set    {
      this._Zoom = value;    } }

        public string Version { [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] get    {
      return this._Version;    }
   [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] set    {
      this._Version = value;    } }

        public string AppVersion { [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] get    {
      return this._AppVersion;    }
   [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] set    {
      this._AppVersion = value;    } }

        #region IVersionedClassConverter Members

        /// <summary>
        /// Explicit interface implementation, so it can only be called through an
        /// IVersionedClassConverter reference, as the child loop below also does.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
object IVersionedClassConverter.ConvertToCurrent()
        {
            // Any value skipped by the checks below keeps whatever the current type's constructor
            // set.
            Valrotia.DataHubWebView.InterfaceLayout interfaceLayout = new Valrotia.DataHubWebView.InterfaceLayout();
            // Child order is preserved because each converted child is appended in enumeration
            // order.
            foreach (EditableObjectConfig child in Children)
            {
                // Each child must implement IVersionedClassConverter or the cast throws
                // InvalidCastException. Because the result goes through "as", a converted value of
                // another type becomes null and is added as a null entry rather than failing.
                interfaceLayout.Children.Add(((IVersionedClassConverter)child).ConvertToCurrent() as Valrotia.DataHubWebView.EditableObjectConfig);
            }
            // Zero means "not set": a stored Width of 0 leaves the current default in place, while
            // 800 is copied. Negative values pass the check and are copied.
            if (Width != 0)
            {
                interfaceLayout.Width = Width;
            }
            if (Height != 0)
            {
                interfaceLayout.Height = Height;
            }
            // The same zero test applies to the grid size, so a grid size of 0 cannot be carried
            // over.
            if (GridSize != 0)
            {
                interfaceLayout.GridSize = GridSize;
            }
            // A null brush keeps the current type's default background instead of clearing it.
            if (GridBackground != null)
            {
                interfaceLayout.GridBackground = GridBackground;
            }
            // Only the exact all-zero color is skipped. A transparent color with other channels
            // set, such as alpha 0 and red 255, still counts as given and is copied.
            if (GridLineColor != Color.FromArgb(0, 0, 0, 0))
            {
                interfaceLayout.GridLineColor = GridLineColor;
            }
            // Both null and empty paths keep the default image source, so an empty string cannot
            // clear it.
            if (!String.IsNullOrEmpty(BackgroundImageSource))
            {
                interfaceLayout.BackgroundImageSource = BackgroundImageSource;
            }
            // Enum values are copied with no default check, so an unset stretch arrives as its
            // first enum member.
            interfaceLayout.BackgroundImageStretch = BackgroundImageStretch;
            interfaceLayout.RunModeBackground = this.RunModeBackground;
            // Reads the backing field directly, which gives the same value as the
            // BadDataAdornmentDefault getter.
            interfaceLayout.BadDataAdornmentDefault = _BadDataAdornmentDefault;
            // From here on, strings are copied even when null, overwriting any non-null default
            // the current layout may have.
            interfaceLayout.HostName = HostName;
            interfaceLayout.PageName = PageName;
            interfaceLayout.FileName = FileName;
            interfaceLayout.Port = Port;
            interfaceLayout.WebPort = WebPort;
            interfaceLayout.Domains = Domains;
            interfaceLayout.Owner = Owner;
            interfaceLayout.Description = Description;
            interfaceLayout.LastEditedBy = LastEditedBy;
            // Kept as a string, so no date parsing or format check happens during conversion.
            interfaceLayout.LastEditedDateTime = LastEditedDateTime;
            interfaceLayout.Zoom = Zoom;
            // The stored version strings are carried over unchanged; conversion does not stamp the
            // current version onto the result.
            interfaceLayout.Version = Version;
            interfaceLayout.AppVersion = AppVersion;
            // Returned as object, so the caller must cast it back to the current InterfaceLayout
            // type.
            return interfaceLayout;
        }

        #endregion IVersionedClassConverter Members
    }
}
