/*
 * Loads the markup-defined control that a DynamicElement hosts and connects it to the editing
 * canvas. LoadMyControl looks up the shared ElementDefinition for ElementName in the static
 * registry that AddControlToList fills. It then does one of three things: applies cached markup,
 * starts the single read of the control URL, or queues the element on the definition's waiting
 * list while another element's read is pending. A successful read goes through onReadSucceeded and
 * ApplyXaml_Worker, which parses and templates the control and ends in onLoadComplete. A failed
 * read resets the definition and reloads every queued element, and ReloadChildControl clears this
 * element's state so the cycle can run again.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Threading;
using System.Windows.Media;
using System.Windows.Markup;
using System.Windows.Browser;
using System.Windows.Data;
using System.Windows.Media.Animation;
using System.Windows.Media.Effects;
using System.Linq;
using System.IO;
using System.Windows.Markup;

using Valrotia.Helper;
using Valrotia.DataHubWebView.Controls;
using Valrotia.DataHubWebView.Diagnostics;
using Valrotia.DataHubWebView.Resources;
using Valrotia.DataHubWebView;


using System.Text.RegularExpressions;

namespace Valrotia.DataHubWebView
{
	public partial class DynamicElement : PageElement, IControlBase
	{
		#region Constructor

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void DynamicElement_LoadedOrReloaded(object sender, RoutedEventArgs e)
		{
			// Standalone elements skip naming and event hookup on the hosting canvas.
			if (IsStandalone)
				return;

			Trace.TraceInformation(string.Format("loading: {0}", UniqueName));

			SetHostAwareness();

			// The name comes from the config's HostingDynamicElementName if it is set, otherwise
			// from ElementName, and stays null if both are empty.
			string sanitizedUniqueName = null;

			if (this.EditableObjectConfig != null && !string.IsNullOrEmpty(this.EditableObjectConfig.HostingDynamicElementName))
				sanitizedUniqueName = this.EditableObjectConfig.HostingDynamicElementName;
			else if (!string.IsNullOrEmpty(ElementName))
				sanitizedUniqueName = ElementName;

			// A unique name is assigned only when none is registered yet, so a reload keeps its
			// earlier name; events are hooked on every load or reload.
			if (!m_HostingEditCanvas.IsDynamicElementNameRegistered(this))
				m_HostingEditCanvas.SetDynamicElementUniqueName(this, sanitizedUniqueName);
			m_HostingEditCanvas.HookDynamicElementEvents(this);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void DynamicElement_Unloaded(object sender, RoutedEventArgs e)
		{
			if (!IsStandalone)
				Trace.TraceInformation(string.Format("unloading: {0}", UniqueName));
		}


		[MethodImpl(MethodImplOptions.NoInlining)]
		public void LoadMyControl()
		{
			Trace.TraceInformation(string.Format("loading   : {0} | {1}", UniqueName, ElementName));

			ElementDefinition ed = LookupElementDefinition(this.ElementName);

			// No definition is registered under this name, so a placeholder image is shown
			// instead; isPlaceholder true keeps it out of the markup cache.
			if (ed == null)
			{
				string errorXAML = string.Format(@"<UserControl
	xmlns=""http://schemas.microsoft.com/winfx/2006/xaml/presentation""
	xmlns:x=""http://schemas.microsoft.com/winfx/2006/xaml"">
	<Image Source=""Images/ControlErrorPlaceholder.png""/>
</UserControl>");

				ApplyXaml(errorXAML, true);
				return;
			}

			// The config is copied from the prototype only when missing; ReloadChildControl nulls
			// it so a reload starts from a fresh copy.
			if (this.EditableObjectConfig == null)
				this.EditableObjectConfig = ed.Config.Copy(false, false);
			// ElementName is realigned to the definition's ControlID whenever the two differ.
			if (this.ElementName.CompareTo(ed.Config.ControlID) != 0)
				this.ElementName = ed.Config.ControlID;

			this.URL = ed.Url;

			// Cached markup is applied at once, and the element leaves the waiting list because it
			// is being served now.
			if (ed.XamlCache != null)
			{
				if (ed.WaitingList.ContainsKey(this.UniqueName))
				{
					ed.WaitingList.Remove(this.UniqueName);
				}
				ApplyXaml(ed.XamlCache);
			}
			else if (this.URL == null)
			{
				return;
			}
			else
			{
				// XamlRequested marks that a read has started, so later elements with the same
				// name queue instead of starting a second read.
				if (!ed.XamlRequested)
				{
					if (ed.WaitingList.ContainsKey(this.UniqueName))
					{
						ed.WaitingList.Remove(this.UniqueName);
					}
					ReadControlXaml(this.URL);
					ed.XamlRequested = true;
				}
				else
				{
					// The check stops the same UniqueName from being queued twice.
					if (ed.WaitingList.ContainsKey(this.UniqueName))
						return;

					ed.WaitingList.Add(this.UniqueName, this);
				}
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void onLoadComplete(Control control)
		{
			// Adornments are added even when control is null, which happens on the failure paths.
			AddElementAdornments();

			if (control != null && this.EditableObjectConfig != null)
			{
				// Binding updates stay off while interfaces, behaviors and initialization strings
				// are set up, then parameters are preprocessed and rebound in one pass.
				this.EditableObjectConfig.BindingUpdatesEnabled = false;
				FindAndStoreControlInterfaces();	//	Must be done after final xaml is applied
				SetSupportedBehavior();

				SetHostAwareness();

				SetControlInitializationString();

				if (ControlContainer != null)
					ControlContainer.SizeAndPositionAreLocked = this.EditableObjectConfig.IsLocked;

				this.EditableObjectConfig.PreprocessParameters();
				this.EditableObjectConfig.BindingUpdatesEnabled = true;
				this.EditableObjectConfig.BindParameters(true, true);
				InitializeThemeSupport();
			}

			// The flag is set before the event is raised, so handlers already see the load as
			// complete.
			HasLoadCompleted = true;

			if (LoadCompleteEvent != null)
					LoadCompleteEvent(this, new LoadCompleteEventArgs(control));
		} 

		/// <summary>
		/// True once the element has finished loading its control (onLoadComplete), until the control
		/// is reloaded.
		/// </summary>
		public bool HasLoadCompleted { get; private set; }
		
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void ReloadChildControl()
		{
			// State is reset only if a control was applied; otherwise this only calls
			// LoadMyControl.
			if (m_Element != null)
			{
				m_Element = null;
				HasLoadCompleted = false;
				URL = null;

				this.EditableObjectConfig = null;
				Children.Clear();
			}

			LoadMyControl();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void onReadSucceeded(string result)
		{
			ApplyXaml(result);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		void ApplyXaml(string xaml)
		{
			ApplyXaml(xaml, false);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		void ApplyXaml(string xaml, bool isPlaceholder)
		{
			ApplyXaml_Worker(xaml, isPlaceholder);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		void ApplyXaml_Worker(string xaml, bool isPlaceholder)
		{
			bool hasTemplate = false;

			// A new container is created and added on every call; ReloadChildControl clears
			// Children before calling again.
			ControlContainer = new DHControlContainer();
			Children.Add(ControlContainer);

			// m_StaticIDs holds m_IDs only while the control is being built and is set back to
			// null below.
			m_StaticIDs = m_IDs;
			SetID(this, "DynamicElement");
			SetID(ControlContainer, "DHControlContainer");

			Control control = null;

			try
			{
				Trace.TraceVerbose(string.Format("About to load control: {0}", isPlaceholder ? "placeholder" : URL));

				// remove the class declaration
				xaml = Regex.Replace(xaml, "x:Class=[\"][^\"]*[\"]", "");

				HasXamlError = false;
				// The cast throws if the markup's root is not a Control; that error is caught
				// below and reported like a parse error.
				control = (Control)XamlReader.Parse(xaml);

				m_Element = control;

				Trace.TraceInformation(string.Format("Successfully loaded control from: {0}", isPlaceholder ? "placeholder" : URL));

				ControlContainer.Content = control;
			}
			catch (Exception ex)
			{
				// On failure, control stays null, nothing is cached, and onLoadComplete still runs
				// with null.
				HasXamlError = true;
				string s = string.Format("Failed to load control:\n\t• {0}\n\nException='{1}'", GetRelativeUrl(URL, "Content/"), ex.Message);
				Trace.TraceError(s + (ex.InnerException != null ? string.Format("\n\nInner Exception='{0}'", ex.InnerException.Message) : null));
				m_HostingApplication.RequestMessageDialog(this, s, Severity.Error);
			}
			// Template errors are swallowed; hasTemplate stays false, which skips the descendant
			// templating, the SizeChanged hookup and the border bindings.
			try
			{
				ControlContainer.ApplyTemplate();
				hasTemplate = true;
			}
			catch (Exception) { }

			if (control != null &&
				hasTemplate)
			{
				control.ApplyTemplate();
				if (control is UserControl)
				{
					//See this post for details as to why we need to do a special applied template on all children in our control 
					//http://stackoverflow.com/questions/2484338/custom-silverlight-controls-in-a-different-dll-are-missing-dependency-properties
					//basically, a control that you declare in the m_Element (User Control) which is part of a differnent DLL (Telerik Controls for example)
					//will initialize its template if you set hte .Content of a Usercontrol. But it wont initialize its dependency properties
					//unless you explicitly call appltTemplate on it
					ApplyTemplateToAllVisualDescendents(((UserControl)control).Content as DependencyObject);
				}
			}

			m_StaticIDs = null;

			// Only real markup that parsed cleanly is cached, and the cached text is already
			// stripped of its x:Class attribute.
			if (!HasXamlError && !isPlaceholder)
				CacheElementDefinition(ElementName, xaml);

			if (hasTemplate)
			{
				SizeChanged += DynamicElement_SizeChanged;

				// The element's border thickness properties follow the template parts with these
				// names.
				Border border = ControlContainer.FindVisualChild<DHControlContainer>(typeof(Border), "PART_ContainerBorder") as Border;
				Border innerBorder = ControlContainer.FindVisualChild<DHControlContainer>(typeof(Border), "PART_ContainerInnerBorder") as Border;

				BindingOperations.SetBinding(this, ContainerBorderThicknessProperty, new Binding("BorderThickness") { Source = border });
				BindingOperations.SetBinding(this, ContainerInnerBorderThicknessProperty, new Binding("BorderThickness") { Source = innerBorder });
			}

			onLoadComplete(control);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void ApplyTemplateToAllVisualDescendents(DependencyObject obj)
		{
			if (obj == null)
				return;

			// Only controls that have a template but no visual children yet get ApplyTemplate; a
			// FileNotFoundException from one control is ignored so the rest are still processed.
			foreach (Control childControl in obj.GetVisualDescendantsAndSelf().OfType<Control>())
			{
				if (childControl != null && childControl.Template != null && VisualTreeHelper.GetChildrenCount(childControl) == 0)
				{
					try
					{
						childControl.ApplyTemplate();
					}
					catch (System.IO.FileNotFoundException) { }
				}
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void onReadFailed(string arg)
		{
			HasXamlError = true;

			ElementDefinition ed = LookupElementDefinition(ElementName);

			if (ed != null)
			{
				// The cache flags are cleared so that a later LoadMyControl for this name reads
				// the URL again.
				ed.XamlCache = null;
				ed.XamlRequested = false;

				// The cache flags are cleared before the waiting elements are reloaded, so the
				// first of them requests the markup again and the others wait for that request.
				ed.WaitingList.Values.ToList().ForEach(dynelem => dynelem.ReloadChildControl());
			}

			string configFileName;
			// The path is cut after the first "Content/", case-insensitively; for example,
			// "Site/Content/cfg/a.xml" becomes "cfg/a.xml".
			if (this.EditableObjectConfig.ConfigFileName.IndexOf("Content/", StringComparison.OrdinalIgnoreCase) >= 0)
				configFileName = this.EditableObjectConfig.ConfigFileName.Substring(this.EditableObjectConfig.ConfigFileName.IndexOf("Content/", StringComparison.OrdinalIgnoreCase) + "Content/".Length);
			else
				configFileName = this.EditableObjectConfig.ConfigFileName;

			string errorMessage = string.Format("Failed to load control '{0}':\n\t• Config: {1}\n\t• Control: {2}\n\n{3}", ElementName, configFileName, GetRelativeUrl(URL, "Content/"), arg);

			Trace.TraceError(errorMessage);

			m_HostingApplication.RequestMessageDialog(this, errorMessage, Severity.Error);

			// onLoadComplete(null) skips config binding but still marks the load complete and
			// raises the event.
			onLoadComplete(null);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private string GetRelativeUrl(string url, string relativeRoot)
		{
			string relativeUrl = url.Substring(url.IndexOf(relativeRoot, StringComparison.OrdinalIgnoreCase) + relativeRoot.Length);
			if (relativeUrl.StartsWith("/"))
				relativeUrl = relativeUrl.Substring(1);
			return relativeUrl;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void SetDataConnection(DataConnection connection)
		{
			// The connection is static, so it is shared by every DynamicElement.
			m_DataConnection = connection;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public DynamicElement Copy()
		{
			DynamicElement copy = new DynamicElement();
			copy.ParentContainerIndex = this.ParentContainerIndex;
			copy.ParentDynamicElement = this.ParentDynamicElement;

			// Child elements are copied recursively through this same method.
			foreach (var elem in this.DynamicElementChildren)
				copy.DynamicElementChildren.Add(elem.Copy());

			copy.UniqueName = null;	//	DO NOT USE copy.UniqueName HERE - RESULTS IN BAD REGISTRATIONS (YES, WE KNOW THIS IS REALLY STUPID)!!!
			copy.ElementName = this.ElementName;
			copy.URL = this.URL;

			Canvas.SetLeft(copy, Canvas.GetLeft(this));
			Canvas.SetTop(copy, Canvas.GetTop(this));
			Canvas.SetZIndex(copy, Canvas.GetZIndex(this));
			copy.Width = this.Width;
			copy.Height = this.Height;

			if (this.EditableObjectConfig != null)
			{
				EditableObjectConfig ectrlCopy = this.EditableObjectConfig.Copy(false, false);
				ectrlCopy.DynamicElement = copy;

				copy.EditableObjectConfig = ectrlCopy;

				// The copied config takes the source's current canvas position, and a NaN Width or
				// Height falls back to the actual rendered size.
				ectrlCopy.X = Canvas.GetLeft(this);
				ectrlCopy.Y = Canvas.GetTop(this);
				ectrlCopy.Z = Canvas.GetZIndex(this);
				ectrlCopy.Width = double.IsNaN(this.Width) ? ActualWidth : this.Width;
				ectrlCopy.Height = double.IsNaN(this.Height) ? ActualHeight : this.Height;
			}

			return copy;
		}

		#endregion

		#region Methods

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void AddControlToList(EditableObjectConfig prototype, string urlToControlXaml)
		{
			// The registry stores a copy rather than the prototype; common parameters are added
			// only to the copy, while both are initialized.
			EditableObjectConfig ectrl = prototype.Copy(false, true);

			if (ectrl.SupportsCommonParameters)
				ectrl.AddCommonControlParameters();

			prototype.ValidatePrototype();
			prototype.InitializePrototype();

			ectrl.InitializePrototype();

			// Registering the same ControlID again replaces the earlier definition, together with
			// its cached markup and waiting list.
			if (m_AllControlConfigs.ContainsKey(ectrl.ControlID))
				m_AllControlConfigs.Remove(ectrl.ControlID);

			m_AllControlConfigs.Add(ectrl.ControlID, new ElementDefinition(ectrl, urlToControlXaml));
		} 
		#endregion
	}
}
