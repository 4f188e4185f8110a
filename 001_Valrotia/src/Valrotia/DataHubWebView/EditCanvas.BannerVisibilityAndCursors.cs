/*
 * This code fills four banner canvases (top, left, bottom and right) with the children of an
 * assigned InterfaceLayout and derives how each banner part is shown. It also drives the pointer
 * over the edit canvas, including a custom cursor container that cancels the canvas's own render
 * transform. SetBannerInterfaceLayoutChildConfig builds one banner's DynamicElements and renames
 * their bindings, and SetBannerVisibility reads the label text it leaves behind. SetCursor builds
 * or tears down the cursor container and records the type in m_CustomCursorType, which
 * SynchCustomCursorRenderTransform then switches on. The capture methods store a capture flag and
 * pick the matching cursor.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Browser;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Xml.Linq;
using Valrotia.Helper;
using DataHubWebViewResources;

namespace Valrotia.DataHubWebView
{
  public partial class EditCanvas // Banners
  {
    /// <summary>
    /// Loads the InterfaceLayout assigned to one banner position into that banner's canvas and
    /// returns whether the banner holds content afterwards. The rebuild runs only when the position
    /// is not yet marked applied or reapply is true. It returns false when the layout is null or
    /// when the current InterfaceLayout itself sits in a banner. The applied flags are only read
    /// here, through the local isApplied.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    private bool SetBannerInterfaceLayoutChildConfig (BannerPosition bannerPosition, bool reapply = false)
    {
      InterfaceLayout interfaceLayout = null;
      Canvas bannerCanvas = null;
      bool isApplied = false;
      TextBox tbBannerLabel = null;

      // Each position has its own layout, canvas, applied flag and label TextBox, so the rest of
      // the method works on whichever set is chosen here. Any other value, None included, throws.
      switch (bannerPosition)
      {
        case (BannerPosition.Top):
          interfaceLayout = m_BannerInterfaceLayoutTop;
          bannerCanvas = m_BannerTop;
          isApplied = m_BannerInterfaceLayoutAppliedTop;
          tbBannerLabel = m_BannerLabelTop;
          break;
        case (BannerPosition.Left):
          interfaceLayout = m_BannerInterfaceLayoutLeft;
          bannerCanvas = m_BannerLeft;
          isApplied = m_BannerInterfaceLayoutAppliedLeft;
          tbBannerLabel = m_BannerLabelLeft;
          break;
        case (BannerPosition.Bottom):
          interfaceLayout = m_BannerInterfaceLayoutBottom;
          bannerCanvas = m_BannerBottom;
          isApplied = m_BannerInterfaceLayoutAppliedBottom;
          tbBannerLabel = m_BannerLabelBottom;
          break;
        case (BannerPosition.Right):
          interfaceLayout = m_BannerInterfaceLayoutRight;
          bannerCanvas = m_BannerRight;
          isApplied = m_BannerInterfaceLayoutAppliedRight;
          tbBannerLabel = m_BannerLabelRight;
          break;
        default:
          throw new Exception(String.Format("Unexpected BannerPosition ({0}).", bannerPosition.ToString()));
      }

      // if the current InterfaceLayout is itself shown in a banner position, clear this banner and take no further action
      if (GetBannerPosition(m_CurrentInterfaceLayout) != BannerPosition.None)
      {
        DeleteAllBannerDynamicElements(bannerPosition);
        return false;
      }

      // Clearing the banner before rebuilding means a reapply replaces the elements instead of
      // stacking a second copy on top of them.
      if (!isApplied || reapply)
      {
        DeleteAllBannerDynamicElements(bannerPosition);

        // A null layout leaves the banner empty and the label blank, and SetBannerVisibility then
        // collapses that label because of the empty text.
        if (interfaceLayout == null)
        {
          tbBannerLabel.Text = string.Empty;
          return false;
        }

        // The label shows the page name alone when it equals the file name. For example, PageName
        // "Main" with FileName "main" gives "Main [main]" only if they differ; "Main" and "Main"
        // gives just "Main".
        tbBannerLabel.Text = interfaceLayout.PageName == interfaceLayout.FileName ? interfaceLayout.PageName : string.Format("{0} [{1}]", interfaceLayout.PageName, interfaceLayout.FileName);

        ICollection<DynamicElement> containerChildDEs = new Collection<DynamicElement>(); // we'll need to access banner container DynamicDElements as child configs


        // to ensure proper binding and target/cursor/menu declarations, we need to add the DynamicElements and THEN set the appropriate config values
        IDictionary<DynamicElement, string> bannerContainerCanvasChildDEs = new Dictionary<DynamicElement, string>();
        
        // Each child config becomes a DynamicElement at its stored X, Y, Z, width and height, and
        // that element is added to the banner canvas, not the main surface.
        foreach (EditableObjectConfig ec in interfaceLayout.Children)
        {
          // Get the name of the target (The HostingDynamicElement attribute of the EditableObjectConfig Node)
          string srcDE_UniqueName = ec.HostingDynamicElementName;

          DynamicElement newDE = InternalAdd(null, ec, ec.X, ec.Y, ec.Z, ec.Width, ec.Height, false, false);
          bannerCanvas.Children.Add(newDE);

          containerChildDEs.Add(newDE);
          // When the created element's UniqueName differs from the config's
          // HostingDynamicElementName, the pair is kept so that bindings can be renamed once every
          // element exists.
          if (srcDE_UniqueName != newDE.UniqueName)
            bannerContainerCanvasChildDEs.Add(newDE, srcDE_UniqueName);

          SetContainerChildConfigs(newDE, newDE.EditableObjectConfig, containerChildDEs, bannerContainerCanvasChildDEs); // even after the container has been created, we need to configure the controls nested within the container
        }

        // now process itf layout's child controls
        foreach (DynamicElement displaysDE in bannerContainerCanvasChildDEs.Keys)
        {
          // Bindings in every element created above that name the old element are switched to the
          // new name. This runs after the loop so that elements created later are renamed too.
          string srcDE_UniqueName = bannerContainerCanvasChildDEs[displaysDE];
          // Change bindings to use the translated element names so that the newly added (translated) elements will respond to script requests for properies
          ChangeParameterBindingExpressionsToUseNewElementName(containerChildDEs, srcDE_UniqueName, displaysDE.UniqueName);
        }
        return true;
      }
      else
      {
        return true;
      }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private void SetBannerLabelRotation()
    {
    }

    /// <summary>
    /// Sets the visibility of the banner containers, borders, content canvases, labels and covers
    /// from the mode flags. Backgrounds show in run mode or when design mode shows backgrounds or
    /// content. Content shows in run mode or with design-mode content. Labels show only in design
    /// mode. Every part is hidden while the current layout lies inside a banner.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    private void SetBannerVisibility()
    {
      // A null top container means the banner visuals don't exist yet, so nothing is set.
      if (m_BannerContainerTop == null)
        return;

      Visibility isShow = AreBannersEnabled ? Visibility.Visible : Visibility.Collapsed;
      Visibility coverVisibility = Visibility.Collapsed;

      Visibility backgroundsVisibility = GetBannerPosition(m_CurrentInterfaceLayout) == BannerPosition.None && AreBannersEnabled && (IsRunMode() || AreBannerBackgroundsShowingInDesignMode || IsBannerContentShowingInDesignMode)
        ? Visibility.Visible : Visibility.Collapsed;
      Visibility contentVisibility = GetBannerPosition(m_CurrentInterfaceLayout) == BannerPosition.None && AreBannersEnabled && (IsRunMode() || IsBannerContentShowingInDesignMode)
        ? Visibility.Visible : Visibility.Collapsed;
      Visibility bannerLabelVisibility = GetBannerPosition(m_CurrentInterfaceLayout) == BannerPosition.None && AreBannersEnabled && !IsRunMode() && AreBannerLabelsShowingInDesignMode
        ? Visibility.Visible : Visibility.Collapsed;

      // Example: with banners enabled, run mode on and content not interactive, the containers,
      // borders and content are visible and the covers are shown over them to block input.
      if (GetBannerPosition(m_CurrentInterfaceLayout) != BannerPosition.None)
        isShow = Visibility.Collapsed;
      else if (AreBannersEnabled && IsRunMode() && !IsBannerContentInteractiveInRunMode)
        coverVisibility = Visibility.Visible;

      m_BannerContainerTop.Visibility = m_BannerContainerBottom.Visibility = m_BannerContainerLeft.Visibility = m_BannerContainerRight.Visibility = isShow;
      m_BannerBorderTop.Visibility = m_BannerBorderBottom.Visibility = m_BannerBorderLeft.Visibility = m_BannerBorderRight.Visibility = backgroundsVisibility;
      m_BannerTop.Visibility = m_BannerBottom.Visibility = m_BannerLeft.Visibility = m_BannerRight.Visibility = contentVisibility;

      // A label is shown only when its banner has a layout and non-empty text.
      m_BannerLabelTop.Visibility = m_BannerInterfaceLayoutTop != null && !string.IsNullOrEmpty(m_BannerLabelTop.Text) ? bannerLabelVisibility : Visibility.Collapsed;
      m_BannerLabelBottom.Visibility = m_BannerInterfaceLayoutBottom != null && !string.IsNullOrEmpty(m_BannerLabelBottom.Text) ? bannerLabelVisibility : Visibility.Collapsed;
      m_BannerLabelLeft.Visibility = m_BannerInterfaceLayoutLeft != null && !string.IsNullOrEmpty(m_BannerLabelLeft.Text) ? bannerLabelVisibility : Visibility.Collapsed;
      m_BannerLabelRight.Visibility = m_BannerInterfaceLayoutRight != null && !string.IsNullOrEmpty(m_BannerLabelRight.Text) ? bannerLabelVisibility : Visibility.Collapsed;

      m_BannerCoverTop.Visibility = m_BannerCoverBottom.Visibility = m_BannerCoverLeft.Visibility = m_BannerCoverRight.Visibility = coverVisibility;
    }

    /// <summary>
    /// Looks for an enclosing Canvas named after each banner canvas, testing Top, Bottom, Left and
    /// Right in that order. A null element or no match gives None.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public BannerPosition GetBannerPosition (DynamicElement de)
    {
      if (de != null)
      {
        if (de.FindVisualParent<DynamicElement>(typeof (Canvas), m_BannerTop.Name) is Canvas)
          return BannerPosition.Top;
        else if (de.FindVisualParent<DynamicElement>(typeof (Canvas), m_BannerBottom.Name) is Canvas)
          return BannerPosition.Bottom;
        else if (de.FindVisualParent<DynamicElement>(typeof (Canvas), m_BannerLeft.Name) is Canvas)
          return BannerPosition.Left;
        else if (de.FindVisualParent<DynamicElement>(typeof (Canvas), m_BannerRight.Name) is Canvas)
          return BannerPosition.Right;
      }
      return BannerPosition.None;
    }
  }

  public partial class EditCanvas // Custom Cursors
  {
    /// <summary>
    /// Sets a cursor that needs no custom object and no size.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void SetCursor (DrawingSurfaceCursor cursor)
    {
      SetCursor(cursor, null, 0D, 0D);
    }

    /// <summary>
    /// Replaces the active cursor. The container is created on first need with hit testing off so
    /// it never takes mouse input. The previous image is released and the previous control disposed
    /// before anything new is built.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void SetCursor (DrawingSurfaceCursor cursor, EditableObjectConfig ecCursor, double w, double h)
    {
      if (m_CustomCursorContainer == null)
      {
        m_CustomCursorContainer = new ContentControl();
        m_CustomCursorContainer.Name = "CustomCursorContainer";
        m_CustomCursorContainer.IsHitTestVisible = false;
        m_CustomCursorContainer.SetValue(Canvas.ZIndexProperty, ZINDEX_CustomCursorContainer);
        AddChildElement(m_CustomCursorContainer);
      }

      // remove the current image and clear the custom cursor image cache
      m_CustomCursorContainer.Content = null;
      if (m_CustomCursorImage != null)
      {
        ImageHelper.ReleaseBitmapImage(m_CustomCursorImage, m_CustomCursorImage.Source);
        m_CustomCursorImage = null;
      }
      if (m_CustomCursorControl != null)
      {
        DisposeElement(m_CustomCursorControl); m_CustomCursorControl = null;
      }

      // Handle the cursor type
      switch (cursor)
      {
        // None restores the default pointer and removes the container, so the next call creates a
        // fresh one.
        case DrawingSurfaceCursor.None:
          Cursor = null;
          RemoveChildElement(m_CustomCursorContainer);
          m_CustomCursorContainer = null;
          break;
        // CustomObject shows a hand with a half-transparent preview of the control to be placed,
        // sized w by h. Without ecCursor only the hand is shown.
        case DrawingSurfaceCursor.CustomObject:
          Cursor = Cursors.Hand;
          if (ecCursor != null)
          {
            m_CustomCursorControl = CreateStandaloneControl(ecCursor, 0, 0, w, h);
            m_CustomCursorControl.Opacity = 0.5D;
            m_CustomCursorControl.IsHitTestVisible = false;

            m_CustomCursorContainer.Content = m_CustomCursorControl;
            m_CustomCursorContainer.SetValue(Canvas.ZIndexProperty, ZINDEX_CustomCursorImage);
            m_CustomCursorContainer.Width = w;
            m_CustomCursorContainer.Height = h;
          }
          break;
        // Any other cursor uses a 48 by 48 image found by the enum name through
        // ResourceManagerHelper when UseCustomCursors is on, and the system pointer is hidden.
        // Otherwise it falls back to a hand.
        default:
          m_CustomCursorContainer.Width = 48;
          m_CustomCursorContainer.Height = 48;

          if (UseCustomCursors)
          {
            Cursor = Cursors.None;
            // The image was released and nulled above, so this branch builds a fresh Image on
            // every call.
            if (m_CustomCursorImage == null)
            {
              m_CustomCursorImage = new System.Windows.Controls.Image();
              m_CustomCursorImage.Name = "CustomCursorImage";
              m_CustomCursorImage.Opacity = 1D;
              m_CustomCursorImage.IsHitTestVisible = false;
              m_CustomCursorImage.Width = 48;
              m_CustomCursorImage.Height = 48;
              m_CustomCursorImage.HorizontalAlignment = HorizontalAlignment.Center;
              m_CustomCursorImage.VerticalAlignment = VerticalAlignment.Center;
              m_CustomCursorContainer.Content = m_CustomCursorImage;
            }
            string ImagePath = ResourceManagerHelper.GetCursorPath(cursor.ToString());
            m_CustomCursorImage.Source = ImageHelper.CreateBitmapImage(m_CustomCursorImage, new Uri(ImagePath, UriKind.Relative));
            m_CustomCursorImage.SetValue(Canvas.ZIndexProperty, ZINDEX_CustomCursorImage);
          }
          else
          {
            Cursor = Cursors.Hand;
          }
          break;
      }

      // The container is left collapsed here. The inverse of the canvas's RenderTransform cancels
      // the canvas transform, so the cursor keeps its own size.
      if (m_CustomCursorContainer != null)
      {
        m_CustomCursorContainer.Visibility = Visibility.Collapsed;
        if (cursor != DrawingSurfaceCursor.None)
          m_CustomCursorContainer.RenderTransform = RenderTransform.Inverse as Transform;
      }

      // Grab handles take hits only while no special cursor is active, so a click during placement
      // or zoom capture doesn't start a resize.
      SetGrabHandleHitTestVisibility(cursor == DrawingSurfaceCursor.None);
      m_CustomCursorType = cursor;
      // The type is stored first because the sync step switches on it.
      SynchCustomCursorRenderTransform();
    }

    /// <summary>
    /// Reapplies the inverse canvas transform to the container. The placement preview gets the
    /// canvas transform itself, so it matches the size of the placed control. An image cursor is
    /// shifted by half the extra size, e.g. width 48 at zoom 2 gives 48 * (2 - 1) / 2 = 24 on each
    /// axis.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    private void SynchCustomCursorRenderTransform()
    {
      if (m_CustomCursorContainer != null)
        m_CustomCursorContainer.RenderTransform = RenderTransform.Inverse as Transform;

      switch (m_CustomCursorType)
      {
        case DrawingSurfaceCursor.None:
          break;
        case DrawingSurfaceCursor.CustomObject:
          if (m_CustomCursorControl == null)
            break;
          m_CustomCursorControl.RenderTransform = RenderTransform;
          break;
        default:
          if (m_CustomCursorImage == null)
            break;
          TranslateTransform TT = new TranslateTransform();
          TT.X = m_CustomCursorImage.Width * (GetCurrentZoomScale() - 1D) / 2D;
          TT.Y = m_CustomCursorImage.Height * (GetCurrentZoomScale() - 1D) / 2D;
          m_CustomCursorImage.RenderTransform = TT;
          break;
      }
    }
  }

  public partial class EditCanvas // Keyboard & Mouse
  {
    [MethodImpl(MethodImplOptions.NoInlining)]
    public bool IsCapturingZoomFocalPoint()
    {
      return m_IsCapturingZoomFocalPoint;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public bool IsCapturingNewControlPlacementPoint()
    {
      return m_IsCapturingNewControlPlacementPoint;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public bool IsCapturingTargetDynamicElement()
    {
      return m_IsCapturingTargetDynamicElement;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void CaptureNewControlPlacementPoint(bool capture)
    {
      CaptureNewControlPlacementPoint(capture, null, 0D, 0D);
    }

    /// <summary>
    /// Stores the flag, then shows the placement preview, or removes the cursor when capture ends.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void CaptureNewControlPlacementPoint(bool capture, EditableObjectConfig ecCursor, double w, double h)
    {
      m_IsCapturingNewControlPlacementPoint = capture;
      if (!capture)
        SetCursor(DrawingSurfaceCursor.None);
      else
        SetCursor(DrawingSurfaceCursor.CustomObject, ecCursor, w, h);
    }

    /// <summary>
    /// Zoom capture uses the ZoomFocalPoint image cursor, and ending it returns to None.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void CaptureZoomFocalPoint(bool capture)
    {
      m_IsCapturingZoomFocalPoint = capture;
      SetCursor(m_IsCapturingZoomFocalPoint ? DrawingSurfaceCursor.ZoomFocalPoint : DrawingSurfaceCursor.None);
    }
  }
}
