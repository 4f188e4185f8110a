/*
 * Event data naming the camera that a list action refers to; the add action passes null.
 */
using System;
using Valrotia.NancyApi.Model;

namespace RemoteConfig.Camera
{
   public class CameraClickEventArgs : EventArgs
   {
      public Valrotia.NancyApi.Model.Camera Camera;

      public CameraClickEventArgs( Valrotia.NancyApi.Model.Camera camera )
      {
         Camera = camera;
      }
   }
}
