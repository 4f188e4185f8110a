/*
 * Holds a layout in the 1.4 serialized shape and turns it into the current
 * DataHubWebView.InterfaceLayout. Every property here is a plain get/set over a private field,
 * with no validation or change notification. ConvertToCurrent builds a new current-layout object
 * and converts each child through that child's own converter. It then copies a few fields only
 * when they differ from their type default, so the current object's own defaults survive, and
 * copies every other field unconditionally.
 */
using System;
using System.Windows;
using Valrotia.DataHubWebView;
using System.Windows.Media;
using Valrotia.DataHubWebView.Diagnostics;
using System.Runtime.CompilerServices;
using System.Collections.ObjectModel;
namespace Valrotia.DataHubWebView.Versioned.Version_1_4
{
    /// <summary>
    /// Derives from DependencyObject but registers no dependency properties, so all state lives in
    /// the ordinary fields below.
    /// </summary>
    public class InterfaceLayout: DependencyObject, IVersionedClassConverter
    {
        /// <summary>
        /// Never initialized here, so it stays null until assigned, and ConvertToCurrent's foreach
        /// over it throws a NullReferenceException in that case; assign at least an empty
        /// collection before converting.
        /// </summary>
        ObservableCollection<EditableObjectConfig> _Children;
        public ObservableCollection<EditableObjectConfig> Children
        {
            get
            {
                return _Children;
            }
            set
            {
                _Children = value;
            }
        }

        /// <summary>
        /// Zero means "not set" during conversion: with Width 0 the result keeps its own default,
        /// while Width 1024 is copied across. Height and GridSize follow the same rule.
        /// </summary>
        int _Width;
        public int Width
        {
            get
            {
                return _Width;
            }
            set
            {
                _Width = value;
            }
        }

        int _Height;
        public int Height
        {
            get
            {
                return _Height;
            }
            set
            {
                _Height = value;
            }
        }

        int _GridSize;
        public int GridSize
        {
            get
            {
                return _GridSize;
            }
            set
            {
                _GridSize = value;
            }
        }

        Brush _GridBackground;
        public Brush GridBackground
        {
            get
            {
                return _GridBackground;
            }
            set
            {
                _GridBackground = value;
            }
        }

        /// <summary>
        /// The default Color is all-zero ARGB, which is exactly what ConvertToCurrent compares
        /// against, so an unset color is skipped. An explicitly chosen fully transparent black is
        /// skipped as well, because the two cannot be told apart.
        /// </summary>
        Color _GridLineColor;
        public Color GridLineColor
        {
            get
            {
                return _GridLineColor;
            }
            set
            {
                _GridLineColor = value;
            }
        }


        /// <summary>
        /// Conversion treats null and empty string alike and copies neither.
        /// </summary>
        string _BackgroundImageSource;
        public string BackgroundImageSource
        {
            get
            {
                return _BackgroundImageSource;
            }
            set
            {
                _BackgroundImageSource = value;
            }
        }

        /// <summary>
        /// Copied unconditionally, so an unset value carries the enum default Stretch.None into the
        /// result rather than leaving the current type's default in place.
        /// </summary>
        Stretch _BackgroundImageStretch;
        public Stretch BackgroundImageStretch
        {
            get
            {
                return _BackgroundImageStretch;
            }
            set
            {
                _BackgroundImageStretch = value;
            }
        }

        RunModeBackground _RunModeBackground;
        public RunModeBackground RunModeBackground
        {
            get
            {
                return _RunModeBackground;
            }
            set
            {
                _RunModeBackground = value;
            }
        }

        /// <summary>
        /// Declared with the Controls namespace type, and ConvertToCurrent reads the backing field
        /// directly; that gives the same value as the property, since the getter only returns the
        /// field.
        /// </summary>
        DataHubWebView.Controls.BadDataAdornmentDefaultType _BadDataAdornmentDefault;
        public DataHubWebView.Controls.BadDataAdornmentDefaultType BadDataAdornmentDefault
        {
            get
            {
                return _BadDataAdornmentDefault;
            }
            set
            {
                _BadDataAdornmentDefault = value;
            }
        }

        /// <summary>
        /// These script strings are passed to the result as they stand, null included; nothing here
        /// parses or checks them.
        /// </summary>
        string _PageLoadStartedScript;
        public string PageLoadStartedScript
        {
            get
            {
                return _PageLoadStartedScript;
            }
            set
            {
                _PageLoadStartedScript = value;
            }
        }

        string _PageLoadCompleteScript;
        public string PageLoadCompleteScript
        {
            get
            {
                return _PageLoadCompleteScript;
            }
            set
            {
                _PageLoadCompleteScript = value;
            }
        }

        string _ShortcutKeyFilterPattern;
        public string ShortcutKeyFilterPattern
        {
            get
            {
                return _ShortcutKeyFilterPattern;
            }
            set
            {
                _ShortcutKeyFilterPattern = value;
            }
        }

        string _ShortcutKeyPatternToHandleHere;
        public string ShortcutKeyPatternToHandleHere
        {
            get
            {
                return _ShortcutKeyPatternToHandleHere;
            }
            set
            {
                _ShortcutKeyPatternToHandleHere = value;
            }
        }

        string _ShortcutKeyPressedScript;
        public string ShortcutKeyPressedScript
        {
            get
            {
                return _ShortcutKeyPressedScript;
            }
            set
            {
                _ShortcutKeyPressedScript = value;
            }
        }

        string _HostName;
        public string HostName
        {
            get
            {
                return _HostName;
            }
            set
            {
                _HostName = value;
            }
        }

        string _PageName;
        public string PageName
        {
            get
            {
                return _PageName;
            }
            set
            {
                _PageName = value;
            }
        }

        string _FileName;
        public string FileName
        {
            get
            {
                return _FileName;
            }
            set
            {
                _FileName = value;
            }
        }

        /// <summary>
        /// Unlike Width, a zero Port or WebPort is still copied across, overwriting whatever the
        /// current type would start with.
        /// </summary>
        int _Port;
        public int Port
        {
            get
            {
                return _Port;
            }
            set
            {
                _Port = value;
            }
        }

        int _WebPort;
        public int WebPort
        {
            get
            {
                return _WebPort;
            }
            set
            {
                _WebPort = value;
            }
        }

        string _Domains;
        public string Domains
        {
            get
            {
                return _Domains;
            }
            set
            {
                _Domains = value;
            }
        }


        string _Owner;
        public string Owner
        {
            get
            {
                return _Owner;
            }
            set
            {
                _Owner = value;
            }
        }

        string _Description;
        public string Description
        {
            get
            {
                return _Description;
            }
            set
            {
                _Description = value;
            }
        }

        string _LastEditedBy;
        public string LastEditedBy
        {
            get
            {
                return _LastEditedBy;
            }
            set
            {
                _LastEditedBy = value;
            }
        }

        /// <summary>
        /// Kept as a string, so conversion copies the text verbatim without parsing it as a date.
        /// </summary>
        string _LastEditedDateTime;
        public string LastEditedDateTime
        {
            get
            {
                return _LastEditedDateTime;
            }
            set
            {
                _LastEditedDateTime = value;
            }
        }

        /// <summary>
        /// Copied unconditionally, so a Zoom of 0.0 reaches the result unchanged.
        /// </summary>
        double _Zoom;
        public double Zoom
        {
            get
            {
                return _Zoom;
            }
            set
            {
                _Zoom = value;
            }
        }

        /// <summary>
        /// Copied verbatim; this method does not rewrite it to name the current version.
        /// </summary>
        string _Version;
        public string Version
        {
            get
            {
                return _Version;
            }
            set
            {
                _Version = value;
            }
        }

        string _AppVersion;
        public string AppVersion
        {
            get
            {
                return _AppVersion;
            }
            set
            {
                _AppVersion = value;
            }
        }

        // IVersionedClassConverter
        [MethodImpl(MethodImplOptions.NoInlining)]
        object IVersionedClassConverter.ConvertToCurrent()
        {
            // this data is already the most recent version, so there is no conversion process needed
            // we just need to copy the data over to the new object

            var result = new DataHubWebView.InterfaceLayout();

            // Children are converted in collection order, so their order in the result matches.
            // The explicit interface cast throws InvalidCastException for a child that does not
            // implement IVersionedClassConverter. If a child's conversion returns some other type,
            // the 'as' cast yields null and that null is added to result.Children.
            foreach (EditableObjectConfig child in Children)
            {
                result.Children.Add(((IVersionedClassConverter)child).ConvertToCurrent() as global::Valrotia.DataHubWebView.EditableObjectConfig);
            }

            // Only non-zero values are copied, leaving the result's own defaults for sizes never
            // set in this data.
            if (Width != 0)
            {
                result.Width = Width;
            }

            if (Height != 0)
            {
                result.Height = Height;
            }

            if (GridSize != 0)
            {
                result.GridSize = GridSize;
            }

            // A null brush is skipped, so the result keeps its default background.
            if (GridBackground != null)
            {
                result.GridBackground = GridBackground;
            }

            // Color is a value type and cannot be null, so "unset" is detected by comparing with
            // the all-zero color instead of a null check.
            if (GridLineColor != Color.FromArgb(0, 0, 0, 0))
            {
                result.GridLineColor = GridLineColor;
            }

            // IsNullOrEmpty makes both null and "" count as "no image".
            if (!String.IsNullOrEmpty(BackgroundImageSource))
            {
                result.BackgroundImageSource = BackgroundImageSource;
            }

            // From here to the end of the method every value is assigned without a guard, so
            // defaults such as Stretch.None, zero ports and null strings all overwrite the
            // result's own values.
            result.BackgroundImageStretch = BackgroundImageStretch;

            result.RunModeBackground = RunModeBackground;

            // These five assignments read backing fields directly rather than going through the
            // properties; the result is the same because the getters add no logic.
            result.BadDataAdornmentDefault = _BadDataAdornmentDefault;

            result.PageLoadStartedScript = _PageLoadStartedScript;

            result.PageLoadCompleteScript = _PageLoadCompleteScript;

            result.ShortcutKeyFilterPattern = _ShortcutKeyFilterPattern;

            result.ShortcutKeyPatternToHandleHere = _ShortcutKeyPatternToHandleHere;

            result.ShortcutKeyPressedScript = _ShortcutKeyPressedScript;

            // Host, page and file names go across as they stand, null or empty included.
            result.HostName = HostName;

            result.PageName = PageName;

            result.FileName = FileName;

            // Zero is a legal value here and is not treated as "not set", unlike Width, Height and
            // GridSize above.
            result.Port = Port;

            result.WebPort = WebPort;

            result.Domains = Domains;

            result.Owner = Owner;

            result.Description = Description;

            // The edit metadata is copied as stored, so the converted layout still names the last
            // editor and timestamp from this data rather than the conversion moment.
            result.LastEditedBy = LastEditedBy;

            result.LastEditedDateTime = LastEditedDateTime;

            result.Zoom = Zoom;

            result.Version = Version;

            result.AppVersion = AppVersion;

            // Returned as object to match the interface, so callers must cast it back to
            // DataHubWebView.InterfaceLayout.
            return result;
        }
    }
}
