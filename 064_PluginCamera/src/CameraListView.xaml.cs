/*
 * Carries the camera setup that a camera list event refers to; Camera can be null, as when the
 * list has no selected setup.
 */
using System;
using System.CodeDom.Compiler;
using System.Windows;
using System.Windows.Automation;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Markup;
using System.Windows.Media.Animation;
using Plugin_Camera.Configuration;

namespace Plugin_Camera
{
	public class CameraClickEventArgs : EventArgs
	{
		public CameraSetup Camera;

		public CameraClickEventArgs(CameraSetup camera)
		{
			this.Camera = camera;
		}
	}
}
