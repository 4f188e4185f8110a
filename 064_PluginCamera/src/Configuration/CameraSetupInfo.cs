/*
 * A plain-property snapshot of a CameraSetup, copied field by field when constructed, with each
 * camera property turned into its own info object. It works out the target image size, keeping
 * Parent to read the aspect ratio, and counts bytes sent along with a per-second rate.
 * SetupPropertyInfo finds these public properties by name through reflection, so renaming one
 * changes which setup property names resolve.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Accord.Video;

namespace Plugin_Camera.Configuration
{
    /// <summary>
    /// Holds information about the camera setup. Used internaly.
    /// </summary>
    public class CameraSetupInfo
    {
        public bool IsEnabled { get; set; }
        public string Name { get; set; }
        public int Width { get; set; }
        public int Height { get; set; }

        public int ScaleWidth { get; set; }
        public int ScaleHeight { get; set; }

        public bool PreserveAspectRatio { get; set; }

        public string PointPrefix { get; set; }

        public int FrameMs { get; set; }
        public int Quality { get; set; }
        public bool IsScaled { get; set; }
        public string Resolution { get; set; }

        public long BytesSent { get; set; }
        /// <summary>
        /// Written only by the constructor and CalcBps.
        /// </summary>
        public long BytesPerSecond { get; private set; }
        public string DataDomain { get; set; }

        public CameraType CameraType { get; set; }
        public string Moniker { get; set; }
        public string JpegUrl { get; set; }
        public string MjpegUrl { get; set; }
        public string UserName { get; set; }
        public string Password { get; set; }

        public CameraSetup Parent { get; set; }

        public List<CameraPropertyInfo> Properties { get; set; }

        public IVideoSource Device { get; set; }

        /// <summary>
        /// Start of the current rate window; CalcBps and ResetBps move it forward.
        /// </summary>
        private DateTime bpsTime;

        /// <summary>
        /// Creates an instance from a givven setup.
        /// </summary>
        public CameraSetupInfo(CameraSetup setup)
        {
            Parent = setup;

            IsEnabled = setup.IsEnabled;
            Name = setup.Name;
            Width = setup.Width;
            Height = setup.Height;
            ScaleWidth = setup.ScaleWidth;
            ScaleHeight = setup.ScaleHeight;
            PreserveAspectRatio = setup.PreserveAspectRatio;
            PointPrefix = setup.PointPrefix;
            FrameMs = setup.FrameMs;
            Quality = setup.Quality;
            IsScaled = setup.IsScaled;
            Resolution = setup.Resolution;

            // The virtual ToCameraPropertyInfo picks the info subtype, so an AccordProperty
            // becomes an AccordPropertyInfo and a SetupProperty becomes a SetupPropertyInfo.
            Properties = setup.Properties.Select(x => x.ToCameraPropertyInfo()).ToList();

            DataDomain = setup.DataDomain;
            CameraType = setup.CameraType;
            Moniker = setup.Moniker;
            JpegUrl = setup.JpegUrl;
            MjpegUrl = setup.MjpegUrl;
            UserName = setup.UserName;
            Password = setup.Password;
            BytesSent = 0L;
            BytesPerSecond = 0L;

            bpsTime = DateTime.Now;
        }

        /// <summary>
        /// True when the property is meant for this setup's kind of camera.
        /// </summary>
        public bool PropertyApplies(CameraPropertyInfo prop)
        {
            // Bitwise AND of the two values: the property applies if they share any bit.
            return (prop.CameraTypes & CameraType) != 0;
        }

        /// <summary>
        /// Returns desired image size.
        /// </summary>
        public Size ImageSize
        {
            get
            {
                if (PreserveAspectRatio && Parent.HasAspectRatio)
                {
                    var ox = (double)Width;
                    var oy = (double)Height;

                    var x = ((double)ScaleWidth / Width) * ox;
                    // The aspect ratio is used as height per width.
                    var y = x * Parent.AspectRatio;

                    // Example: ScaleWidth 640, ScaleHeight 400, AspectRatio 0.75 gives y = 480,
                    // which is over 400, so the code below refits to 400 high by 533.3 wide.
                    if (y <= ((double)ScaleHeight / Height) * oy)
                        return new Size(x, y);

                    y = ((double)ScaleHeight / Height) * oy;
                    x = y / Parent.AspectRatio;
                    return new Size(x, y);
                }
                else
                {
                    // Multiplying back by Width gives ScaleWidth, so this branch yields ScaleWidth
                    // by ScaleHeight.
                    var x = ((double)ScaleWidth / Width) * Width;
                    var y = ((double)ScaleHeight / Height) * Height;

                    return new Size(x, y);
                }
            }
        }

        public void CalcBps(long o, long x)
        {
            // Example: BytesSent 5000, x 200, o 4000 gives a delta of 1200, stored only if more
            // than a second has passed. Otherwise the old rate is kept.
            BytesSent += x;
            var delta = BytesSent - o;

            var t = DateTime.Now;
            if ((t - bpsTime).TotalMilliseconds > 1000)
            {
                BytesPerSecond = delta;

                bpsTime = t;
            }
        }

        public void ResetBps()
        {
            // Restarts the timing window only; BytesSent and BytesPerSecond keep their values.
            bpsTime = DateTime.Now;
        }
    }
}
