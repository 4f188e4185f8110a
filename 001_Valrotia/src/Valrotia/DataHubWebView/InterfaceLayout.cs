/*
 * Holds the page-level settings of an editable layout as dependency properties; members marked
 * XmlIgnore are left out of XML serialization. Most setting changes run
 * DependencyProperty_Changed. Once a HostingEditCanvas is attached, that method hands the whole
 * layout to the canvas and copies the matching PageProperty value into its property editors.
 * PlatformSupport and TargetPlatforms mirror each other: editing the platform collection rewrites
 * the string, and setting the string rebuilds the collection when it differs. Preprocess swaps the
 * background image for its shadowed URI and re-resolves it against the known image list, leaving a
 * message on the page property when it cannot. Setting IgnoreDependencyPropertyChangedEvent mutes
 * the change callbacks.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Browser;
using System.Xml.Serialization;
using System.Windows;
using System.Windows.Media;
using Valrotia.DataHubWebView.Literals;
using Valrotia.DataHubWebView.Controls;
using Valrotia.Helper;
using System.Collections.ObjectModel;
using System.Text.RegularExpressions;
using System.Runtime.CompilerServices;

namespace Valrotia.DataHubWebView
{
	/// <summary>
	/// As a DependencyObject, every setting below lives in the property store. The CLR properties
	/// only wrap GetValue and SetValue, so a setter also triggers the registered change callback
	/// when the value actually changes.
	/// </summary>
	public class InterfaceLayout : DependencyObject
	{
		#region Fields

		/// <summary>
		/// Page properties searched by GetPageProperty and DependencyProperty_Changed; each entry
		/// ties a property name and label to the dependency property it binds through
		/// DependencyPropertyToBind. Both lookups call FirstOrDefault on it directly, so it must be
		/// set before either runs.
		/// </summary>
		private ObservableCollection<PageProperty> m_PageProperties;

		/// <summary>
		/// Canvas that shows this layout. While it is null, DependencyProperty_Changed returns
		/// without doing anything and PlatformSupport changes are not pushed to SetPlatformSupport.
		/// XmlIgnore keeps it out of serialized layouts.
		/// </summary>
		[XmlIgnore]
		public EditCanvas HostingEditCanvas;

		[XmlIgnore]
		public PageConfig PageConfig;

		/// <summary>
		/// When true, DependencyProperty_Changed, the TargetPlatforms callback and the
		/// canvas-facing part of the PlatformSupport callback do nothing. Values can then be set
		/// without updating the canvas, the editors or the mirrored platform value. It does not
		/// stop the PlatformSupport callback from hooking CollectionChanged on a newly assigned
		/// collection.
		/// </summary>
		internal bool IgnoreDependencyPropertyChangedEvent;

		#endregion

		#region Dependency Properties

		/// <summary>
		/// Registered with no metadata, so no callback runs for Children; adding or removing items
		/// in the collection is never seen by the property system, only replacing the instance.
		/// </summary>
		public static readonly DependencyProperty ChildrenProperty =
			DependencyProperty.Register("Children", typeof(ObservableCollection<EditableObjectConfig>), typeof(InterfaceLayout), null);

		/// <summary>
		/// Width, Height and GridSize default to the drawing-surface constants in Literals. Like
		/// the other settings registered with DependencyProperty_Changed, they refresh the hosting
		/// canvas when they change.
		/// </summary>
		public static readonly DependencyProperty WidthProperty =
			DependencyProperty.Register("Width", typeof(int), typeof(InterfaceLayout),
				new PropertyMetadata(Literals.Configuration.UI.DrawingSurface.DefaultPageWidth, DependencyProperty_Changed));

		public static readonly DependencyProperty HeightProperty =
			DependencyProperty.Register("Height", typeof(int), typeof(InterfaceLayout),
				new PropertyMetadata(Literals.Configuration.UI.DrawingSurface.DefaultPageHeight, DependencyProperty_Changed));

		public static readonly DependencyProperty GridSizeProperty =
			DependencyProperty.Register("GridSize", typeof(int), typeof(InterfaceLayout),
				new PropertyMetadata(Literals.Configuration.UI.DrawingSurface.DefaultGridSize, DependencyProperty_Changed));

		/// <summary>
		/// The default brush in metadata is a single instance shared by every InterfaceLayout that
		/// keeps the default, so it is not to be modified in place.
		/// </summary>
		public static readonly DependencyProperty GridBackgroundProperty =
			DependencyProperty.Register("GridBackground", typeof(Brush), typeof(InterfaceLayout),
				new PropertyMetadata(new SolidColorBrush(Colors.LightGray), DependencyProperty_Changed));

		public static readonly DependencyProperty GridLineColorProperty =
			DependencyProperty.Register("GridLineColor", typeof(Color), typeof(InterfaceLayout),
				new PropertyMetadata(Colors.Gray, DependencyProperty_Changed));

		/// <summary>
		/// Background image path, null by default; Preprocess may replace it with a shadowed or
		/// partially matched URI.
		/// </summary>
		public static readonly DependencyProperty BackgroundImageSourceProperty =
			DependencyProperty.Register("BackgroundImageSource", typeof(string), typeof(InterfaceLayout),
				new PropertyMetadata(null, DependencyProperty_Changed));

		public static readonly DependencyProperty BackgroundImageStretchProperty =
			DependencyProperty.Register("BackgroundImageStretch", typeof(Stretch), typeof(InterfaceLayout),
				new PropertyMetadata(Stretch.Uniform, DependencyProperty_Changed));

		public static readonly DependencyProperty AutoResolveUrisProperty =
			DependencyProperty.Register("AutoResolveUris", typeof(bool), typeof(InterfaceLayout),
				new PropertyMetadata(true, DependencyProperty_Changed));

		public static readonly DependencyProperty RunModeBackgroundProperty =
			DependencyProperty.Register("RunModeBackground", typeof(RunModeBackground), typeof(InterfaceLayout),
				new PropertyMetadata(Valrotia.DataHubWebView.RunModeBackground.UseBoth, DependencyProperty_Changed));

		public static readonly DependencyProperty BadDataAdornmentDefaultProperty =
			DependencyProperty.Register("BadDataAdornmentDefault", typeof(BadDataAdornmentDefaultType), typeof(InterfaceLayout),
				new PropertyMetadata(BadDataAdornmentDefaultType.IconAndShading, DependencyProperty_Changed));

		/// <summary>
		/// HostName, Domains, LastEditedBy and Zoom pass a default but no callback, so changing
		/// them does not refresh the canvas or the property editors.
		/// </summary>
		public static readonly DependencyProperty HostNameProperty =
			DependencyProperty.Register("HostName", typeof(string), typeof(InterfaceLayout),
				new PropertyMetadata(String.Empty));

		public static readonly DependencyProperty PageNameProperty =
			DependencyProperty.Register("PageName", typeof(string), typeof(InterfaceLayout),
				new PropertyMetadata(String.Empty, DependencyProperty_Changed));

		public static readonly DependencyProperty FileNameProperty =
			DependencyProperty.Register("FileName", typeof(string), typeof(InterfaceLayout),
				new PropertyMetadata(String.Empty, DependencyProperty_Changed));

		/// <summary>
		/// Registered with an explicit null callback, and the FullPath property is XmlIgnore, so
		/// the value is neither serialized nor pushed to the canvas.
		/// </summary>
		public static readonly DependencyProperty FullPathProperty =
			DependencyProperty.Register("FullPath", typeof(string), typeof(InterfaceLayout),
				new PropertyMetadata(String.Empty, null));

		/// <summary>
		/// Port, WebPort, LastEditedDateTime, Version and AppVersion are registered without
		/// metadata, so they take the property system's default value and run no change callback.
		/// </summary>
		public static readonly DependencyProperty PortProperty =
			DependencyProperty.Register("Port", typeof(int), typeof(InterfaceLayout), null);

		public static readonly DependencyProperty WebPortProperty =
			DependencyProperty.Register("WebPort", typeof(int), typeof(InterfaceLayout), null);

		public static readonly DependencyProperty DomainsProperty =
			DependencyProperty.Register("Domains", typeof(string), typeof(InterfaceLayout),
				new PropertyMetadata(String.Empty));

		public static readonly DependencyProperty OwnerProperty =
			DependencyProperty.Register("Owner", typeof(string), typeof(InterfaceLayout),
				new PropertyMetadata(String.Empty, DependencyProperty_Changed));

		public static readonly DependencyProperty DescriptionProperty =
			DependencyProperty.Register("Description", typeof(string), typeof(InterfaceLayout),
				new PropertyMetadata(String.Empty, DependencyProperty_Changed));

		public static readonly DependencyProperty LastEditedByProperty =
			DependencyProperty.Register("LastEditedBy", typeof(string), typeof(InterfaceLayout),
				new PropertyMetadata(String.Empty));

		public static readonly DependencyProperty LastEditedDateTimeProperty =
			DependencyProperty.Register("LastEditedDateTime", typeof(string), typeof(InterfaceLayout), null);

		public static readonly DependencyProperty ZoomProperty =
			DependencyProperty.Register("Zoom", typeof(double), typeof(InterfaceLayout),
				new PropertyMetadata(1d));

		public static readonly DependencyProperty PageLoadStartedScriptProperty =
			DependencyProperty.Register("PageLoadStartedScript", typeof(string), typeof(InterfaceLayout),
				new PropertyMetadata(String.Empty, DependencyProperty_Changed));

		public static readonly DependencyProperty PageLoadCompleteScriptProperty =
			DependencyProperty.Register("PageLoadCompleteScript", typeof(string), typeof(InterfaceLayout),
				new PropertyMetadata(String.Empty, DependencyProperty_Changed));

		public static readonly DependencyProperty ShortcutKeyFilterPatternProperty =
			DependencyProperty.Register("ShortcutKeyFilterPattern", typeof(string), typeof(InterfaceLayout),
				new PropertyMetadata(String.Empty, DependencyProperty_Changed));

		public static readonly DependencyProperty ShortcutKeyPatternToHandleHereProperty =
			DependencyProperty.Register("ShortcutKeyPatternToHandleHere", typeof(string), typeof(InterfaceLayout),
				new PropertyMetadata(String.Empty, DependencyProperty_Changed));

		public static readonly DependencyProperty ShortcutKeyPressedScriptProperty =
			DependencyProperty.Register("ShortcutKeyPressedScript", typeof(string), typeof(InterfaceLayout),
				new PropertyMetadata(String.Empty, DependencyProperty_Changed));

		/// <summary>
		/// ZoomFactor and the Viewable properties below use ViewRelatedDependencyProperty_Changed
		/// instead of DependencyProperty_Changed. Updating the zoom, view size, offsets, centers or
		/// scrollbar state therefore never calls SetPageProperties on the canvas, and all of them
		/// are XmlIgnore.
		/// </summary>
		public static readonly DependencyProperty ZoomFactorProperty =
			DependencyProperty.Register("ZoomFactor", typeof(double), typeof(InterfaceLayout),
				new PropertyMetadata(1d, ViewRelatedDependencyProperty_Changed));

		public static readonly DependencyProperty ViewablePageWidthProperty =
			DependencyProperty.Register("ViewablePageWidth", typeof(double), typeof(InterfaceLayout),
				new PropertyMetadata(0d, ViewRelatedDependencyProperty_Changed));

		public static readonly DependencyProperty ViewablePageHeightProperty =
			DependencyProperty.Register("ViewablePageHeight", typeof(double), typeof(InterfaceLayout),
				new PropertyMetadata(0d, ViewRelatedDependencyProperty_Changed));

		public static readonly DependencyProperty ViewableHorizontalOffsetProperty =
			DependencyProperty.Register("ViewableHorizontalOffset", typeof(double), typeof(InterfaceLayout),
				new PropertyMetadata(0d, ViewRelatedDependencyProperty_Changed));

		public static readonly DependencyProperty ViewableVerticalOffsetProperty =
			DependencyProperty.Register("ViewableVerticalOffset", typeof(double), typeof(InterfaceLayout),
				new PropertyMetadata(0d, ViewRelatedDependencyProperty_Changed));

		public static readonly DependencyProperty ViewableHorizontalCenterProperty =
			DependencyProperty.Register("ViewableHorizontalCenter", typeof(double), typeof(InterfaceLayout),
				new PropertyMetadata(0d, ViewRelatedDependencyProperty_Changed));

		public static readonly DependencyProperty ViewableVerticalCenterProperty =
			DependencyProperty.Register("ViewableVerticalCenter", typeof(double), typeof(InterfaceLayout),
				new PropertyMetadata(0d, ViewRelatedDependencyProperty_Changed));

		/// <summary>
		/// Scrollbar visibility is stored as the text name of a Visibility value, defaulting to
		/// Visibility.Collapsed.ToString(), so readers must compare or parse it as a string.
		/// </summary>
		public static readonly DependencyProperty ViewableHorizontalScrollbarVisibilityProperty =
			DependencyProperty.Register("ViewableHorizontalScrollbarVisibility", typeof(string), typeof(InterfaceLayout),
				new PropertyMetadata(Visibility.Collapsed.ToString(), ViewRelatedDependencyProperty_Changed));

		public static readonly DependencyProperty ViewableVerticalScrollbarVisibilityProperty =
			DependencyProperty.Register("ViewableVerticalScrollbarVisibility", typeof(string), typeof(InterfaceLayout),
				new PropertyMetadata(Visibility.Collapsed.ToString(), ViewRelatedDependencyProperty_Changed));

		public static readonly DependencyProperty VersionProperty =
			DependencyProperty.Register("Version", typeof(string), typeof(InterfaceLayout), null);

		public static readonly DependencyProperty AppVersionProperty =
			DependencyProperty.Register("AppVersion", typeof(string), typeof(InterfaceLayout), null);

		/// <summary>
		/// Its callback hooks CollectionChanged on each newly assigned collection so that item
		/// edits keep TargetPlatforms in step.
		/// </summary>
		public static readonly DependencyProperty PlatformSupportProperty =
			DependencyProperty.Register("PlatformSupport", typeof(ObservableCollection<InterfaceLayoutPlatform>), typeof(InterfaceLayout),
				new PropertyMetadata(null, PlatformSupportDependencyProperty_Changed));

		/// <summary>
		/// String form of PlatformSupport produced by
		/// InterfaceLayoutPlatform.PlatformSupportToString; setting it parses the text back into
		/// the collection.
		/// </summary>
		public static readonly DependencyProperty TargetPlatformsProperty =
			DependencyProperty.Register("TargetPlatforms", typeof(string), typeof(InterfaceLayout),
				new PropertyMetadata(String.Empty, TargetPlatformsDependencyProperty_Changed));

		#endregion

		#region Preprocess

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Preprocess()
		{
			// Background Image
			PageProperty bis = GetPageProperty("BackgroundImageSource");
			// Preprocess requires a page property named BackgroundImageSource, because bis is used
			// without a null check; a value that is not a string becomes null here.
			string backgroundImageSource = bis.Value as string;
			string backgroundImageSourceShadow = UriHelper.GetShadowedUriString(backgroundImageSource);
			// The shadowed URI is taken only when it is non-blank and differs from the stored
			// value; otherwise the stored value is kept.
			if (!String.IsNullOrWhiteSpace(backgroundImageSourceShadow) && backgroundImageSourceShadow != backgroundImageSource)
			{
				// Writes through the dependency property this page property binds, so that
				// property's change callback runs and the canvas and editors can pick up the new
				// value.
				this.SetValue(bis.DependencyPropertyToBind, backgroundImageSourceShadow);
			}

			// Checks the value against PropertyEditorHelper.ListOfImages with partial matching
			// requested. An exact entry leaves it untouched; otherwise the value is replaced by a
			// partial match or an information message is attached.
			this.ResolvePagePropertyValueUri(bis, PropertyEditorHelper.ListOfImages, true);
		}

		/// <returns>
		/// True if the resolved uri is different from the original uri.  False if the original uri is unchanged or resolution
		/// couldn't be performed.
		/// </returns>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private bool ResolvePagePropertyValueUri(PageProperty pageProperty, IList<string> targetList, bool allowPartialMatch = false)
		{
			// Nothing to resolve: a null property, a null value, or a value that is empty or
			// whitespace as text returns false without attaching any message.
			if (pageProperty == null || pageProperty.Value == null || String.IsNullOrWhiteSpace(pageProperty.Value.ToString()))
			{
				return false;
			}

			// Without a list of known targets there is nothing to compare against, so no message
			// is set either.
			if (targetList == null)
			{
				return false;
			}

			// A partial match needs both the caller's request and the application's
			// IsAutoResolveUrisEnabled. If either is false, control falls to the error-message
			// branch below.
			allowPartialMatch &= AppHelper.GetApplication().IsAutoResolveUrisEnabled();

			// Make sure current value is not in targetList already (as a full match)
			if (targetList.Contains(pageProperty.Value.ToString(), StringComparer.InvariantCultureIgnoreCase))
			{
				// Exact match found, no need to do anything
				return false;
			}

			bool valueWasReplaced = false;
			// Past the exact-match check, which ignores case so 'Images/A.png' matches
			// 'images/a.png', the value is known to be absent from the list. The original text is
			// kept for the message even if the value is replaced below.
			string savedUri = pageProperty.Value.ToString();
			string informationString = null;
			bool errorMode = false;
			if (allowPartialMatch)
			{
				// ResolveTargetUri is asked for a partial match against the list and returns null
				// when none is found.
				string resolvedUri = UriHelper.ResolveTargetUri(savedUri, targetList, true);
				if (resolvedUri == null)
				{
					// partial match failed
					informationString = @"{0} referred to '{1}' -- that file no longer exists and a partial match could not be found.";
					errorMode = true;
				}
				else
				{
					valueWasReplaced = true;
					// Replaces the value through its bound dependency property, which runs that
					// property's change callback; the message still names the old URI.
					this.SetValue(pageProperty.DependencyPropertyToBind, resolvedUri);
					informationString = @"{0} referred to '{1}' -- that file no longer exists, but a partial match was found and used.";
					errorMode = false;
				}
			}
			else
			{
				// With partial matching off, a value not in the list is reported as an error and
				// left as is.
				informationString = @"{0} referred to '{1}' -- that file no longer exists or is inaccessible.";
				errorMode = true;
			}

			// Every branch above sets a message, so any value that was not an exact match ends up
			// with one.
			if (!String.IsNullOrEmpty(informationString))
			{
				string propertyLabel = pageProperty.Label;

				// Example: label 'Background Image' and saved value 'img/old.png' with partial
				// matching off give "Background Image referred to 'img/old.png' -- that file no
				// longer exists or is inaccessible." in error mode.
				string formattedInformationString = String.Format(informationString, propertyLabel, savedUri);
				Helper.SetInformationString(pageProperty, formattedInformationString, errorMode);
			}

			// True only when a partial match replaced the value; an exact match or a reported
			// error returns false.
			return valueWasReplaced;
		}



		#endregion

		[MethodImpl(MethodImplOptions.NoInlining)]
		public bool TargetsPlatform(
			string platform
			)
		{
			// False when PlatformSupport is null. Otherwise only entries whose Platform equals the
			// name (ignoring case) are checked, and all of them must be targeted; a name with no
			// entry gives true, because All over no items is true. Example: with a single targeted
			// entry 'Web', both 'web' and 'Tablet' give true.
			return PlatformSupport != null &&
					PlatformSupport.Where(p => p.Platform.Equals(platform, StringComparison.InvariantCultureIgnoreCase))
									.All(p => p.IsTargeted);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public bool SupportsTargetedPlatforms(
			EditableObjectConfig ec
			)
		{
			// True when ec supports every targeted platform, and also when no platform is
			// targeted; false when PlatformSupport is null. ec is only dereferenced once at least
			// one platform is targeted.
			return PlatformSupport != null &&
					PlatformSupport.Where(p => p.IsTargeted)
									.All(p => ec.SupportsPlatform(p.Platform));
		}

		public ObservableCollection<EditableObjectConfig> Children
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return (ObservableCollection<EditableObjectConfig>)GetValue(InterfaceLayout.ChildrenProperty); }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { SetValue(InterfaceLayout.ChildrenProperty, value); }
		}

		[XamlWriterMember(true, true)]
		public int Width
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return (int)GetValue(InterfaceLayout.WidthProperty); }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { SetValue(InterfaceLayout.WidthProperty, value); }
		}

		[XamlWriterMember(true, true)]
		public int Height
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return (int)GetValue(InterfaceLayout.HeightProperty); }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { SetValue(InterfaceLayout.HeightProperty, value); }
		}

		[XamlWriterMember(true, true)]
		public int GridSize
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return (int)GetValue(InterfaceLayout.GridSizeProperty); }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { SetValue(InterfaceLayout.GridSizeProperty, value); }
		}

		[XamlWriterMember(true, true)]
		public Brush GridBackground
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return (Brush)GetValue(InterfaceLayout.GridBackgroundProperty); }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { SetValue(InterfaceLayout.GridBackgroundProperty, value); }
		}

		[XamlWriterMember(true, true)]
		public Color GridLineColor
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return (Color)GetValue(InterfaceLayout.GridLineColorProperty); }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { SetValue(InterfaceLayout.GridLineColorProperty, value); }
		}

		[XamlWriterMember(true, true)]
		public string BackgroundImageSource
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return (string)GetValue(InterfaceLayout.BackgroundImageSourceProperty); }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { SetValue(InterfaceLayout.BackgroundImageSourceProperty, value); }
		}

		[XamlWriterMember(true, true)]
		public Stretch BackgroundImageStretch
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return (Stretch)GetValue(InterfaceLayout.BackgroundImageStretchProperty); }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { SetValue(InterfaceLayout.BackgroundImageStretchProperty, value); }
		}

		[XamlWriterMember(true, true)]
		public bool AutoResolveUris
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return (bool)GetValue(InterfaceLayout.AutoResolveUrisProperty); }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { SetValue(InterfaceLayout.AutoResolveUrisProperty, value); }
		}

		[XamlWriterMember(true, true)]
		public RunModeBackground RunModeBackground
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return (RunModeBackground)GetValue(InterfaceLayout.RunModeBackgroundProperty); }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { SetValue(InterfaceLayout.RunModeBackgroundProperty, value); }
		}

		[XamlWriterMember(true, true)]
		public BadDataAdornmentDefaultType BadDataAdornmentDefault
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return (BadDataAdornmentDefaultType)GetValue(InterfaceLayout.BadDataAdornmentDefaultProperty); }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { SetValue(InterfaceLayout.BadDataAdornmentDefaultProperty, value); }
		}

		public string HostName
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return (string)GetValue(InterfaceLayout.HostNameProperty); }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { SetValue(InterfaceLayout.HostNameProperty, value); }
		}

		public string PageName
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return (string)GetValue(InterfaceLayout.PageNameProperty); }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { SetValue(InterfaceLayout.PageNameProperty, value); }
		}

		public string FileName
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return (string)GetValue(InterfaceLayout.FileNameProperty); }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { SetValue(InterfaceLayout.FileNameProperty, value); }
		}

		/// <summary>
		/// XmlIgnore keeps the full path out of the serialized layout, while PageName and FileName
		/// above are serialized and refresh the canvas on change.
		/// </summary>
		[XmlIgnore]
		public string FullPath
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return (string)GetValue(InterfaceLayout.FullPathProperty); }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { SetValue(InterfaceLayout.FullPathProperty, value); }
		}

		public int Port
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return (int)GetValue(InterfaceLayout.PortProperty); }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { SetValue(InterfaceLayout.PortProperty, value); }
		}

		public int WebPort
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return (int)GetValue(InterfaceLayout.WebPortProperty); }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { SetValue(InterfaceLayout.WebPortProperty, value); }
		}

		public string Domains
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return (string)GetValue(InterfaceLayout.DomainsProperty); }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { SetValue(InterfaceLayout.DomainsProperty, value); }
		}

		public string Owner
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return (string)GetValue(InterfaceLayout.OwnerProperty); }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { SetValue(InterfaceLayout.OwnerProperty, value); }
		}

		public string Description
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return (string)GetValue(InterfaceLayout.DescriptionProperty); }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { SetValue(InterfaceLayout.DescriptionProperty, value); }
		}

		public string LastEditedBy
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return (string)GetValue(InterfaceLayout.LastEditedByProperty); }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { SetValue(InterfaceLayout.LastEditedByProperty, value); }
		}

		public string LastEditedDateTime
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return (string)GetValue(InterfaceLayout.LastEditedDateTimeProperty); }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { SetValue(InterfaceLayout.LastEditedDateTimeProperty, value); }
		}

		public double Zoom
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return (double)GetValue(InterfaceLayout.ZoomProperty); }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { SetValue(InterfaceLayout.ZoomProperty, value); }
		}

		public string PageLoadStartedScript
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return (string)GetValue(InterfaceLayout.PageLoadStartedScriptProperty); }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { SetValue(InterfaceLayout.PageLoadStartedScriptProperty, value); }
		}

		public string PageLoadCompleteScript
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return (string)GetValue(InterfaceLayout.PageLoadCompleteScriptProperty); }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { SetValue(InterfaceLayout.PageLoadCompleteScriptProperty, value); }
		}

		public string ShortcutKeyFilterPattern
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return (string)GetValue(InterfaceLayout.ShortcutKeyFilterPatternProperty); }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { SetValue(InterfaceLayout.ShortcutKeyFilterPatternProperty, value); }
		}

		public string ShortcutKeyPatternToHandleHere
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return (string)GetValue(InterfaceLayout.ShortcutKeyPatternToHandleHereProperty); }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { SetValue(InterfaceLayout.ShortcutKeyPatternToHandleHereProperty, value); }
		}

		public string ShortcutKeyPressedScript
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return (string)GetValue(InterfaceLayout.ShortcutKeyPressedScriptProperty); }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { SetValue(InterfaceLayout.ShortcutKeyPressedScriptProperty, value); }
		}

		[XmlIgnore]
		public double ZoomFactor
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return (double)GetValue(InterfaceLayout.ZoomFactorProperty); }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { SetValue(InterfaceLayout.ZoomFactorProperty, value); }
		}

		[XmlIgnore]
		public double ViewablePageWidth
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return (double)GetValue(InterfaceLayout.ViewablePageWidthProperty); }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { SetValue(InterfaceLayout.ViewablePageWidthProperty, value); }
		}

		[XmlIgnore]
		public double ViewablePageHeight
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return (double)GetValue(InterfaceLayout.ViewablePageHeightProperty); }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { SetValue(InterfaceLayout.ViewablePageHeightProperty, value); }
		}

		[XmlIgnore]
		public double ViewableHorizontalOffset
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return (double)GetValue(InterfaceLayout.ViewableHorizontalOffsetProperty); }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { SetValue(InterfaceLayout.ViewableHorizontalOffsetProperty, value); }
		}

		[XmlIgnore]
		public double ViewableVerticalOffset
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return (double)GetValue(InterfaceLayout.ViewableVerticalOffsetProperty); }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { SetValue(InterfaceLayout.ViewableVerticalOffsetProperty, value); }
		}

		[XmlIgnore]
		public double ViewableHorizontalCenter
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return (double)GetValue(InterfaceLayout.ViewableHorizontalCenterProperty); }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { SetValue(InterfaceLayout.ViewableHorizontalCenterProperty, value); }
		}

		[XmlIgnore]
		public double ViewableVerticalCenter
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return (double)GetValue(InterfaceLayout.ViewableVerticalCenterProperty); }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { SetValue(InterfaceLayout.ViewableVerticalCenterProperty, value); }
		}

		[XmlIgnore]
		public string ViewableHorizontalScrollbarVisibility
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return (string)GetValue(InterfaceLayout.ViewableHorizontalScrollbarVisibilityProperty); }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { SetValue(InterfaceLayout.ViewableHorizontalScrollbarVisibilityProperty, value); }
		}

		[XmlIgnore]
		public string ViewableVerticalScrollbarVisibility
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return (string)GetValue(InterfaceLayout.ViewableVerticalScrollbarVisibilityProperty); }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { SetValue(InterfaceLayout.ViewableVerticalScrollbarVisibilityProperty, value); }
		}

		public string Version
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return (string)GetValue(InterfaceLayout.VersionProperty); }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { SetValue(InterfaceLayout.VersionProperty, value); }
		}

		public string AppVersion
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return (string)GetValue(InterfaceLayout.AppVersionProperty); }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { SetValue(InterfaceLayout.AppVersionProperty, value); }
		}

		#region PlatformSupport
		[XamlWriterMember(false, true, null)]
		public ObservableCollection<InterfaceLayoutPlatform> PlatformSupport
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return (ObservableCollection<InterfaceLayoutPlatform>)GetValue(InterfaceLayout.PlatformSupportProperty); }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { SetValue(InterfaceLayout.PlatformSupportProperty, value); }
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private static void PlatformSupportDependencyProperty_Changed(DependencyObject sender, DependencyPropertyChangedEventArgs e)
		{
			// Null when the sender is not an InterfaceLayout; the CollectionChanged handler below
			// captures this reference.
			InterfaceLayout thisInterfaceLayout = (sender as InterfaceLayout);

			// Each newly assigned collection gets a handler that regenerates TargetPlatforms on
			// every add, remove, replace or clear, which in turn runs
			// TargetPlatformsDependencyProperty_Changed. The handler reads the layout's current
			// PlatformSupport, not the collection that raised the event. The hook is attached
			// before the mute check, so it is added even while events are muted.
			if (e.NewValue is ObservableCollection<InterfaceLayoutPlatform>)
			{
				(e.NewValue as ObservableCollection<InterfaceLayoutPlatform>).CollectionChanged +=
					(o2, e2) =>
						{
							thisInterfaceLayout.TargetPlatforms =
								InterfaceLayoutPlatform.PlatformSupportToString(thisInterfaceLayout.PlatformSupport);
						};
			}

			if (thisInterfaceLayout != null && !thisInterfaceLayout.IgnoreDependencyPropertyChangedEvent)
			{
				// Runs the common handler first, so the canvas receives SetPageProperties before
				// SetPlatformSupport.
				DependencyProperty_Changed(sender, e);

				if (thisInterfaceLayout.HostingEditCanvas != null)
				{
					thisInterfaceLayout.HostingEditCanvas.SetPlatformSupport(thisInterfaceLayout);
				}
			}
		}
		#endregion

		#region TargetPlatforms
		[XmlIgnore]
		public string TargetPlatforms
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				SetValue(InterfaceLayout.TargetPlatformsProperty, value);
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return (string)GetValue(InterfaceLayout.TargetPlatformsProperty); }
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private static void TargetPlatformsDependencyProperty_Changed(DependencyObject sender, DependencyPropertyChangedEventArgs e)
		{
			InterfaceLayout thisInterfaceLayout = (sender as InterfaceLayout);
			if (thisInterfaceLayout != null && !thisInterfaceLayout.IgnoreDependencyPropertyChangedEvent)
			{
				// Parses the new string into a fresh collection to compare against the current
				// one.
				ObservableCollection<InterfaceLayoutPlatform> newPlatformSupport =
					InterfaceLayoutPlatform.StringToPlatformSupport(e.NewValue as string);

				bool altered = false;

				// Equal counts are compared index by index with InterfaceLayoutPlatform.Equals, so
				// the same platforms in a different order count as altered. A null current
				// collection, a null parse result or a different count is treated as altered.
				if (thisInterfaceLayout.PlatformSupport != null &&
					newPlatformSupport != null && thisInterfaceLayout.PlatformSupport.Count == newPlatformSupport.Count)
				{
					for (int i = 0; i < thisInterfaceLayout.PlatformSupport.Count; i++)
					{
						altered |=
							!thisInterfaceLayout.PlatformSupport[i].Equals(newPlatformSupport[i]);
					}
				}
				else
				{
					altered = true;
				}

				// Comparing first stops a string that already matches the collection from clearing
				// and refilling PlatformSupport. A refill would raise CollectionChanged and set
				// TargetPlatforms again from inside this callback.
				if (altered)
				{
					if (thisInterfaceLayout.PlatformSupport == null)
					{
						// Assigning a new collection runs
						// PlatformSupportDependencyProperty_Changed, which hooks CollectionChanged
						// before the items are added below.
						thisInterfaceLayout.PlatformSupport =
							new ObservableCollection<InterfaceLayoutPlatform>();
					}
					else
					{
						// Clearing keeps the same instance and its CollectionChanged hook; the
						// Clear and each Add below raise CollectionChanged, which rewrites
						// TargetPlatforms.
						thisInterfaceLayout.PlatformSupport.Clear();
					}

					// Items are copied in parsed order, so PlatformSupport ends up matching the
					// string entry for entry.
					newPlatformSupport.ToList().ForEach(
						p => thisInterfaceLayout.PlatformSupport.Add(p)
						);
				}
			}
		}
		#endregion

		[MethodImpl(MethodImplOptions.NoInlining)]
		public ObservableCollection<PageProperty> GetPageProperties()
		{
			// Returns the field's collection itself, so a caller that modifies it changes what
			// GetPageProperty and DependencyProperty_Changed see.
			return m_PageProperties;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public PageProperty GetPageProperty(string propertyName)
		{
			// A leading 'Page@' prefix is stripped in any letter case, so 'page@GridSize' and
			// 'GridSize' find the same entry; a null name throws from Regex.Replace.
			propertyName = Regex.Replace(propertyName, @"^Page@", "", RegexOptions.IgnoreCase);

			// Names match ignoring case. When none matches, the result is null; when names repeat,
			// the first entry in the collection wins.
			return m_PageProperties.FirstOrDefault(pp => pp.PropertyName.Equals(propertyName, StringComparison.InvariantCultureIgnoreCase));
		}

		#region private

		[MethodImpl(MethodImplOptions.NoInlining)]
		private static void DependencyProperty_Changed(DependencyObject sender, DependencyPropertyChangedEventArgs e)
		{
			InterfaceLayout propertyOwner = (sender as InterfaceLayout);

			// Muted changes and senders that are not an InterfaceLayout are ignored.
			if (propertyOwner != null && !propertyOwner.IgnoreDependencyPropertyChangedEvent)
			{
				// Without a hosting canvas there is nothing to refresh, so the editors are not
				// updated either.
				if (propertyOwner.HostingEditCanvas == null)
				{
					return;
				}

				// Every qualifying change hands the whole layout to the canvas, not just the
				// changed property.
				propertyOwner.HostingEditCanvas.SetPageProperties(propertyOwner);

				// Finds the page property whose DependencyPropertyToBind is the property that
				// changed. Properties without such an entry get only the SetPageProperties call
				// above.
				PageProperty pageProperty = propertyOwner.GetPageProperties().FirstOrDefault(pp => pp.DependencyPropertyToBind.Equals(e.Property));
				if (pageProperty != null)
				{
					// The value editor is written only when it holds something different.
					// Object.Equals is used so that nulls are handled and boxed values compare by
					// value.
					PropertyEditor propertyEditor = PropertyEditorHelper.GetPropertyEditor(pageProperty, PropertyEditorPurposes.Value);
					if (propertyEditor != null)
					{
						if (!Object.Equals(propertyEditor.Value, pageProperty.Value))
						{
							propertyEditor.Value = pageProperty.Value;
						}
					}

					// The expanded editor for the same property is kept in step the same way;
					// either editor may be absent, and an absent one is skipped.
					PropertyEditor propertyEditorShowPropertyEditorPanel = PropertyEditorHelper.GetPropertyEditor(pageProperty, PropertyEditorPurposes.ValueExpanded);
					if (propertyEditorShowPropertyEditorPanel != null)
					{
						if (!Object.Equals(propertyEditorShowPropertyEditorPanel.Value, pageProperty.Value))
						{
							propertyEditorShowPropertyEditorPanel.Value = pageProperty.Value;
						}
					}
				}
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private static void ViewRelatedDependencyProperty_Changed(DependencyObject sender, DependencyPropertyChangedEventArgs e)
		{
		}
		#endregion
	}
}
