using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Valrotia.DataHubWebView.Controls;
using System.Collections.ObjectModel;


namespace Valrotia.DataHubWebView
{
	/// <summary>
	/// Contains the interface display area.
	/// </summary>
	public partial class EditCanvas : Canvas, IPage
	{
		/// <summary>
		/// Immediately removes all banner dynamic elements, including from memory.
		/// </summary>
		/// <param name="bannerPosition"></param>
		public void DeleteAllBannerDynamicElements(BannerPosition bannerPosition)
		{
			Canvas bannerCanvas = null;
			switch (bannerPosition)
			{
				case BannerPosition.Top: bannerCanvas = m_BannerTop; break;
				case BannerPosition.Bottom: bannerCanvas = m_BannerBottom; break;
				case BannerPosition.Left: bannerCanvas = m_BannerLeft; break;
				case BannerPosition.Right: bannerCanvas = m_BannerRight; break;
				default: throw new Exception("Unexpected BannerPosition.");
			}

			// ToList snapshots the banner elements so removing them from the canvas does not
			// change the sequence being enumerated.
			foreach (DynamicElement de in GetAllBannerDynamicElements(bannerPosition).ToList())
			{
				// The name is unregistered before disposal so a later element can reuse it.
				UnregisterDynamicElementName(de);
				DisposeElement(de);
				bannerCanvas.Children.Remove(de);
			}
		}

		/// <summary>
		/// Notifies that the platform support has changed when the passed config is the current page.
		/// </summary>
		/// <param name="page">Config whose platform support has changed.</param>
		public void SetPlatformSupport(InterfaceLayout page)
		{
			// Platform support changes on other pages are ignored.
			if (m_CurrentInterfaceLayout == page)
			{
				FirePlatformSupportChangedEvent();
			}
		}

		#region Canvas Properties & Background

		public CanvasProperties GetCanvasProperties()
		{
			string backgroundImageSource = string.Empty;
			// An image whose source is not a BitmapImage reports an empty source string; without
			// any image the stretch defaults to Uniform.
			if (m_AdorningCanvasBackgroundImage != null && m_AdorningCanvasBackgroundImage.Source is BitmapImage)
				backgroundImageSource = (m_AdorningCanvasBackgroundImage.Source as BitmapImage).UriSource.OriginalString;
			Stretch backgroundImageStretch = m_AdorningCanvasBackgroundImage == null ? Stretch.Uniform : m_AdorningCanvasBackgroundImage.Stretch;
			return new CanvasProperties((int)Width, (int)Height, m_BackgroundColorInDesignMode, m_GridSize, m_GridLineColor, backgroundImageSource, backgroundImageStretch, m_RunModeBackground);
		}

		/// <summary>
		/// Call this method to update the size and styles of this.
		/// </summary>
		/// <param name="page">This can be either a new page or the current one that has been modified</param>
		public void SetPageProperties(InterfaceLayout page)
		{
			// Update the page.
			m_CurrentInterfaceLayout = page;
			ApplyCanvasProperties(page);
			FirePagePropertiesChangedEvent();
		}

		/// <summary>
		/// This method is used by Designer mode and by Banners.
		/// </summary>
		/// <param name="cfg"></param>
		public void SetInterfaceLayoutChildConfigs(InterfaceLayout cfg)
		{
			// Let listeners know that the dynamic elements are being replaced.
			if (m_PageUnloading != null)
				m_PageUnloading(this, EventArgs.Empty);

			// Clear the children.
			DeleteAllElements();

			// The name counters are reset together with the element list so names are numbered
			// afresh for the page being loaded.
			m_DynamicElements.Clear();
			m_DynamicElementNameCounters.Clear();

			ICollection<DynamicElement> newDynamicElements = new Collection<DynamicElement>();
			IDictionary<DynamicElement, string> elementsWithNewNames = new Dictionary<DynamicElement, string>();
			FirePageLoadStartedEvent();
			int numElements = cfg.Children.Count;
			int i = 0;
			// The page's children are rebuilt from the configs of the new elements, because those
			// may differ from the loaded ones (a renamed element, for instance).
			ObservableCollection<EditableObjectConfig> newChildren = new ObservableCollection<EditableObjectConfig>();
			foreach (EditableObjectConfig ec in cfg.Children)
			{
				DynamicElement de;
				// The old host name must be read before InternalAdd, because after it the element
				// may carry a different unique name and the old one would be lost.
				string hostingName = ec.HostingDynamicElementName;              // Remember the hosting name because InternalAdd changes it.
				de = InternalAdd(null, ec, ec.X, ec.Y, ec.Z, ec.Width, ec.Height, false, true);
				newDynamicElements.Add(de);

				// Detect whether changing the name has caused the host name to change.
				if (hostingName != de.UniqueName)
					elementsWithNewNames.Add(de, hostingName);      // Remember the old host name.
				// Nested containers are loaded depth first right after their parent, so every
				// hosted element exists before the bindings are rewritten at the end.
				SetContainerChildConfigs(de, de.EditableObjectConfig, newDynamicElements, elementsWithNewNames); // Recursive handling of containers.
				newChildren.Add(de.EditableObjectConfig);
				++i;
				// Progress is computed after incrementing, so the last element reports 100; with 3
				// children the events carry 33, 66 and 100. The loop body never runs when there
				// are no children, so the division never sees zero.
				int percentLoaded = (100 * i) / numElements;
				FirePageLoadProgressChangedEvent(percentLoaded);
			}

			// Remove all pointers to the configs!
			cfg.Children.Clear();
			// Then refill the collection with the configs of the new elements.
			foreach (var config in newChildren)
				cfg.Children.Add(config);

			// Update element lists so that hosting linkages are "up to date".
			UpdateElementLists();

			// Now that all the children and host dynamic elements have been loaded we can work on the parameter bindings.

			// Inspect all parameter bindings for usages of newly loaded items and their old name.
			foreach (var dyn in elementsWithNewNames.Keys)
				ChangeParameterBindingExpressionsToUseNewElementName(newDynamicElements, elementsWithNewNames[dyn], dyn.UniqueName);
		}

		/// <summary>
		/// This method is used by Designer mode and by Banners.
		/// </summary>
		/// <param name="cfg"></param>
		public void SetContainerChildConfigs(DynamicElement de, EditableObjectConfig ec, ICollection<DynamicElement> newDynamicElements, IDictionary<DynamicElement, string> elementsWithNewNames)
		{
			// Only containers with at least one hosted config recurse; a null or empty child list
			// ends the recursion.
			if (ec.IsContainer && ec.Children != null && ec.Children.Count > 0)
			{
				foreach (EditableObjectConfig hostedConfig in ec.Children)
				{
					// Remember the hosting name because InternalAdd changes it.
					string hostingName = hostedConfig.HostingDynamicElementName;
					// Hosted elements pass false as the last argument where top-level elements
					// pass true, so they are added differently from the page's direct children.
					DynamicElement deChild = InternalAdd(null, hostedConfig, hostedConfig.X, hostedConfig.Y, hostedConfig.Z, hostedConfig.Width, hostedConfig.Height, false, false);
					newDynamicElements.Add(deChild);
					deChild.ParentDynamicElement = de;
					// Every hosted element is placed at container index 0.
					deChild.ParentContainerIndex = 0;
					de.DynamicElementChildren.Add(deChild);

					// Detect whether changing the name has caused the host name to change.
					if (hostingName != deChild.UniqueName)
						elementsWithNewNames.Add(deChild, hostingName);      // Remember the old host name.

					SetContainerChildConfigs(deChild, deChild.EditableObjectConfig, newDynamicElements, elementsWithNewNames); // Recursive handling of containers.
				}
			}
		}

		public void CopyCanvasPropertiesToPageConfig(CanvasProperties canvasProperties, InterfaceLayout page)
		{
			page.Width = canvasProperties.Width;
			page.Height = canvasProperties.Height;
			page.GridBackground = new SolidColorBrush(canvasProperties.BackgroundColor);
			page.GridSize = canvasProperties.GridSize;
			page.GridLineColor = canvasProperties.GridLineColor;
			page.BackgroundImageSource = canvasProperties.BackgroundImageSource;
			page.BackgroundImageStretch = canvasProperties.BackgroundImageStretch;
			page.RunModeBackground = canvasProperties.RunModeBackground;
			// The copied values are applied to the canvas at once, so the canvas and the page
			// config stay in step.
			ApplyCanvasProperties(page);
		}


		void ApplyCanvasProperties(InterfaceLayout page)
		{
			// The size-changed event fires after Width and Height are assigned, so listeners
			// see the new size.
			bool sizeChanged = Width != page.Width || Height != page.Height;

			Width = page.Width;
			Height = page.Height;
			if (sizeChanged)
				FirePageSizeChangedEvent();
			SetGridSize(page.GridSize);
			SetGridLineColor(page.GridLineColor);
			SetCanvasBackgroundImage(page.BackgroundImageSource, page.BackgroundImageStretch);

			// A background image that is missing from the known image list is still applied; the
			// page property only gets an information message naming the missing file.
			if (!string.IsNullOrEmpty(page.BackgroundImageSource) && PropertyEditorHelper.ListOfImages != null && !PropertyEditorHelper.ListOfImages.Contains(page.BackgroundImageSource))
			{
				PageProperty prop = page.GetPageProperty("BackgroundImageSource");
				if (prop != null)
					prop.SetInformationString(string.Format("{0} referred to '{1}' \n-- that file no longer exists.", prop.Label, page.BackgroundImageSource));
			}

			// Design mode keeps a single colour; with a gradient brush the first stop's colour
			// stands in for the whole background.
			m_BackgroundColorInDesignMode = page.GridBackground is SolidColorBrush ? (page.GridBackground as SolidColorBrush).Color : (page.GridBackground as GradientBrush).GradientStops[0].Color;
			m_RunModeBackground = page.RunModeBackground;
			// In run mode with the HTML background option the canvas is transparent, so the
			// hosting page's background shows through.
			Background = IsRunMode() && page.RunModeBackground == RunModeBackground.UseHtmlBackground ?
				new SolidColorBrush(Colors.Transparent) : page.GridBackground;
		}

		void SetCanvasBackgroundImage(string imageSource, Stretch stretch)
		{
			if (!string.IsNullOrEmpty(imageSource))
			{
				// The stored image source is turned into a dynamic URL before it is compared with
				// the current image's URI.
				Uri newUri = new Uri(DataHubConnection.CreateDynamicURL(imageSource));

				// Replace the image unless the current one already shows the same source.
				bool replaceImage = m_AdorningCanvasBackgroundImage == null
					|| !(m_AdorningCanvasBackgroundImage.Source is BitmapImage)
					|| (m_AdorningCanvasBackgroundImage.Source as BitmapImage).UriSource != newUri;

				// When the URI is unchanged the loaded bitmap is kept, and only the size and
				// stretch below are updated.
				if (replaceImage)
				{
					// The adorning canvas holds only the background image, so clearing it drops
					// the previous one before the new one is added.
					m_AdorningCanvas.Children.Clear();

					m_AdorningCanvasBackgroundImage = new System.Windows.Controls.Image();

					// The source loads asynchronously, so the image may be empty until the load
					// completes.
					DataHubHelper.AsyncLoadImage(m_AdorningCanvasBackgroundImage, "Source", newUri, false);
					m_AdorningCanvas.Children.Add(m_AdorningCanvasBackgroundImage);
				}

				// Set its relative size.
				m_AdorningCanvasBackgroundImage.Width = m_AdorningCanvas.Width;
				m_AdorningCanvasBackgroundImage.Height = m_AdorningCanvas.Height;
				m_AdorningCanvasBackgroundImage.Stretch = stretch;
			}
			else
			{
				// Destroy the old content.
				m_AdorningCanvas.Children.Clear();
				if (m_AdorningCanvasBackgroundImage != null)
				{
					// The bitmap is released before the reference is dropped, so an image that is
					// no longer shown does not stay in memory.
					ImageHelper.ReleaseBitmapImage(m_AdorningCanvasBackgroundImage, m_AdorningCanvasBackgroundImage.Source);
					m_AdorningCanvasBackgroundImage = null;
				}
			}
		}

		#endregion

		#region Banners

		public void ClearBannerInterfaceLayout(BannerPosition bannerPosition)
		{
			// Passing null as the layout removes the banner from that edge.
			SetBannerInterfaceLayout(bannerPosition, null);
		}

		/// <summary>
		/// Assigns a banner by interface layout.
		/// </summary>
		/// <param name="bannerPosition"></param>
		/// <param name="cfg"></param>
		public void SetBannerInterfaceLayout(BannerPosition bannerPosition, InterfaceLayout cfg)
		{
			switch (bannerPosition)
			{
				// Clearing the applied flag makes ApplyBanners rebuild this banner even when the
				// same layout is assigned again.
				case BannerPosition.Top: m_BannerInterfaceLayoutTop = cfg; m_BannerInterfaceLayoutAppliedTop = false; break;
				case BannerPosition.Bottom: m_BannerInterfaceLayoutBottom = cfg; m_BannerInterfaceLayoutAppliedBottom = false; break;
				case BannerPosition.Left: m_BannerInterfaceLayoutLeft = cfg; m_BannerInterfaceLayoutAppliedLeft = false; break;
				case BannerPosition.Right: m_BannerInterfaceLayoutRight = cfg; m_BannerInterfaceLayoutAppliedRight = false; break;
				default: throw new Exception(string.Format("Unexpected BannerPosition ({0}).", bannerPosition.ToString()));
			}
			ApplyBanners();
		}

		public BannerPosition GetBannerPosition(InterfaceLayout cfg)
		{
			if (cfg == null)
				return BannerPosition.None;
			// A page can be the banner on several edges at once, so the flags are combined; pages
			// are matched by PageName, not by reference.
			return (
				(m_BannerInterfaceLayoutTop != null && cfg.PageName == m_BannerInterfaceLayoutTop.PageName ? BannerPosition.Top : BannerPosition.None) |
				(m_BannerInterfaceLayoutBottom != null && cfg.PageName == m_BannerInterfaceLayoutBottom.PageName ? BannerPosition.Bottom : BannerPosition.None) |
				(m_BannerInterfaceLayoutLeft != null && cfg.PageName == m_BannerInterfaceLayoutLeft.PageName ? BannerPosition.Left : BannerPosition.None) |
				(m_BannerInterfaceLayoutRight != null && cfg.PageName == m_BannerInterfaceLayoutRight.PageName ? BannerPosition.Right : BannerPosition.None));
		}

		public InterfaceLayout GetBannerInterfaceLayout(BannerPosition bannerPosition)
		{
			switch (bannerPosition)
			{
				case BannerPosition.None: return null;
				case BannerPosition.Top: return m_BannerInterfaceLayoutTop;
				case BannerPosition.Bottom: return m_BannerInterfaceLayoutBottom;
				case BannerPosition.Left: return m_BannerInterfaceLayoutLeft;
				case BannerPosition.Right: return m_BannerInterfaceLayoutRight;
				default: throw new Exception(string.Format("Unexpected BannerPosition ({0}).", bannerPosition.ToString()));
			}
		}

		public bool IsBannerSet(BannerPosition bannerPosition)
		{
			switch (bannerPosition)
			{
				// For None the answer is true only when no banner is set on any edge.
				case BannerPosition.None: return m_BannerInterfaceLayoutTop == null & m_BannerInterfaceLayoutBottom == null & m_BannerInterfaceLayoutLeft == null & m_BannerInterfaceLayoutRight == null;
				case BannerPosition.Top: return m_BannerInterfaceLayoutTop != null;
				case BannerPosition.Bottom: return m_BannerInterfaceLayoutBottom != null;
				case BannerPosition.Left: return m_BannerInterfaceLayoutLeft != null;
				case BannerPosition.Right: return m_BannerInterfaceLayoutRight != null;
				default: throw new Exception(string.Format("Unexpected BannerPosition ({0}).", bannerPosition.ToString()));
			}
		}

		public BannerPosition WhichBannersAreSet()
		{
			BannerPosition bannerPositions = BannerPosition.None;
			if (m_BannerInterfaceLayoutTop != null)
				bannerPositions |= BannerPosition.Top;
			if (m_BannerInterfaceLayoutBottom != null)
				bannerPositions |= BannerPosition.Bottom;
			if (m_BannerInterfaceLayoutLeft != null)
				bannerPositions |= BannerPosition.Left;
			if (m_BannerInterfaceLayoutRight != null)
				bannerPositions |= BannerPosition.Right;
			return bannerPositions;
		}

		#endregion
	}
}
