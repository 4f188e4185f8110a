using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System;
using System.IO;

namespace Valrotia.DataHubWebView
{
  #pragma warning disable 1591

  /// <summary>
  /// Provides static support methods for handling images. Tracks bitmap 
  /// image allocation and disposal.
  /// </summary>
  public static partial class ImageHelper
  {

    #region Private members

    /// <summary>
    /// When tracking image allocations, this is a map between an image
    /// and its BitmapAllocationState. The owner can be null, just to
    /// get track of images that are not owned by other controls.
    /// </summary>
    private static Dictionary<ImageSource, BitmapAllocationState> _Images = new Dictionary<ImageSource, BitmapAllocationState>();

    /// <summary>
    /// When tracking image allocations, holds the allocation states of
    /// images that have been released.
    /// </summary>
    private static List<BitmapAllocationState> _Released = new List<BitmapAllocationState>();

    /// <summary>
    /// True until the first call to Dispose.
    /// </summary>
    private static bool _FirstDispose = true;

    /// <summary>
    /// Number of tracked images still held at the first dispose; those images are treated as
    /// permanent.
    /// </summary>
    private static int _PermanentImages = 0;

    #endregion

    /// <summary>
    /// Used to allow tracking of statistics on bitmaps. This could cause 
    /// a memory leak but prevents recoding of the source.
    /// </summary>
    private static bool IsTrackingImageAllocation = false;

    /// <summary>
    /// Creates a bitmap image.
    /// </summary>
    /// <param name="owner">The owner, or null.</param>
    /// <param name="uriSource">The uri.</param>
    /// <returns>The image.</returns>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static ImageSource CreateBitmapImage(object owner, Uri uriSource)
    {
      BitmapImage bitmapImage = new BitmapImage();
      // None clears the default DelayCreation option, so creation is not deferred until the image
      // is first used.
      bitmapImage.CreateOptions = BitmapCreateOptions.None;
      bitmapImage.UriSource = uriSource;
      // Add throws on a duplicate key, but each call creates a new BitmapImage, so the key is
      // always new.
      if (IsTrackingImageAllocation)
      {
        BitmapAllocationState bas = new BitmapAllocationState(owner, bitmapImage, uriSource);
        _Images.Add(bitmapImage, bas);
      }
      return bitmapImage;
    }

    /// <summary>
    /// Creates a bitmap image.
    /// </summary>
    /// <param name="owner">The owner, or null.</param>
    /// <param name="bytes">The bytes in the bitmap.</param>
    /// <returns>The image.</returns>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static ImageSource CreateBitmapImage(object owner, byte[] bytes)
    {
      BitmapImage bitmapImage = new BitmapImage();
      bitmapImage.CreateOptions = BitmapCreateOptions.None;
      // The stream wraps the given array without copying and is read-only; a null array throws
      // before any image is returned.
      bitmapImage.BeginInit();
      bitmapImage.StreamSource = new MemoryStream(bytes, 0, bytes.Length, false);
      bitmapImage.EndInit();
      return bitmapImage;
    }

    /// <summary>
    /// The image must be created with ImageHelper.CreateBitmapImage.
    /// </summary>
    /// <param name="owner">The owner of the image, must be an Image control. Can be null if bi is null.</param>
    /// <param name="bi">The bitmap image allocated by this class with CreateBitmapImage.</param>
    /// <returns>True if the image was found.</returns>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static bool ReleaseBitmapImage(object owner, ImageSource bi)
    {
      // Clearing Source detaches the image from its control even when tracking is off.
      if (owner is Image)
      {
        Image image = owner as Image;
        image.Source = null;
      }
      if (IsTrackingImageAllocation)
      {
        if (bi != null)
        {
          // Only images recorded by the Uri overload of CreateBitmapImage while tracking was on
          // are found; images from the byte overload never are.
          if (_Images.ContainsKey(bi))
          {
            BitmapAllocationState bas = _Images[bi];
            // Clearing the owner drops the reference to the control, so the released record does
            // not keep it alive.
            bas.owner = null;
            _Images.Remove(bi);
            _Released.Add(bas);
            return true;
          }
        }
        // With tracking on, false means bi was null or was never recorded.
        return false;
      }
      return false;
    }

    /// <summary>
    /// This should be called typically when disposing the IHost, or other main
    /// entry into the data hub application.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static void DisposeBitmapImages()
    {
      // Only the first call records the permanent count; later calls leave it unchanged.
      if (_FirstDispose)
      {
        _PermanentImages = _Images.Count;
      }
      foreach (BitmapAllocationState item in _Released)
      {
      }
      // Replacing the list discards the released records; records still in _Images are kept.
      _Released = new List<BitmapAllocationState>();
      _FirstDispose = false;
    }

    /// <summary>
    /// Class to track bitmap allocation owners.
    /// </summary>
    private partial class BitmapAllocationState
    {
      public ImageSource imageSource;
      public string[] callStack;
      public object owner;
      Uri uriSource;

      /// <summary>
      /// Keeps where the image was made (the call stack now), for the allocation report.
      /// </summary>
      public BitmapAllocationState(object owner, ImageSource imageSource, Uri uriSource)
      {
        this.owner = owner;
        this.imageSource = imageSource;
        this.uriSource = uriSource;
        callStack = Environment.StackTrace.Split('\n');
      }
    }
  }
}
#pragma warning restore 1591
