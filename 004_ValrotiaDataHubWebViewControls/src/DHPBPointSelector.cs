/*
 * A WPF control keeps a collection of chartable points and an encoded string form of it in step,
 * using dependency-property change callbacks. The hosting application converts between the two
 * forms through its IApplicationData interface. Host objects arrive through IHostAware. Until
 * SetHostingApplication supplies an object implementing IApplicationData, neither callback
 * converts anything. That reference is static, so every selector uses whichever host was set most
 * recently. OnApplyTemplate only loads the control's icon.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media;
using System.Windows.Media.Animation;
namespace Valrotia.DataHubWebView.Controls
{
public class DHPBPointSelector : DHPBBase, IHostAware
{
	private IApplication m_HostingApplication;

	/// <summary>
	/// Static and shared by all instances; any instance's SetHostingApplication replaces it for
	/// every selector.
	/// </summary>
	private static IApplicationData m_HostingApplicationData;

	private static IApplicationDiagnostics m_HostingApplicationDiagnostics;

	private IPage m_HostingPage;

	private IPageElement m_HostingElement;

	public static readonly DependencyProperty SelectedPointsProperty;

	public static readonly DependencyProperty EncodedPointsProperty;

	public static readonly DependencyProperty DefaultColorProperty;

	public DHPBPointSelector()
	{
	}

	public ObservableCollection<IChartablePoint> SelectedPoints
	{
		get
		{
			return (ObservableCollection<IChartablePoint>)GetValue(SelectedPointsProperty);
		}
		set
		{
			SetValue(SelectedPointsProperty, value);
		}
	}

	/// <summary>
	/// Runs only when a different collection object is assigned, so adding or removing items in the
	/// existing collection does not refresh EncodedPoints.
	/// </summary>
	private static void SelectedPoints_Changed(DependencyObject sender, DependencyPropertyChangedEventArgs e)
	{
		DHPBPointSelector dHPBPointSelector = sender as DHPBPointSelector;
		if (dHPBPointSelector != null && m_HostingApplicationData != null)
		{
			dHPBPointSelector.EncodedPoints = m_HostingApplicationData.EncodeChartablePoints(dHPBPointSelector.SelectedPoints);
		}
	}

	public string EncodedPoints
	{
		get
		{
			return (string)GetValue(EncodedPointsProperty);
		}
		set
		{
			SetValue(EncodedPointsProperty, value);
		}
	}

	private static void EncodedPoints_Changed(DependencyObject sender, DependencyPropertyChangedEventArgs e)
	{
		DHPBPointSelector dHPBPointSelector = sender as DHPBPointSelector;
		if (dHPBPointSelector != null && m_HostingApplicationData != null)
		{
			// Re-encoding the current points first stops a feedback loop. When
			// SelectedPoints_Changed writes EncodedPoints, this callback finds the strings equal
			// and does not decode again.
			if (m_HostingApplicationData.EncodeChartablePoints(dHPBPointSelector.SelectedPoints) != dHPBPointSelector.EncodedPoints)
			{
				dHPBPointSelector.SelectedPoints = m_HostingApplicationData.DecodeChartablePoints(dHPBPointSelector.EncodedPoints);
			}
		}
	}

	public Color DefaultColor
	{
		get
		{
			return (Color)GetValue(DefaultColorProperty);
		}
		set
		{
			SetValue(DefaultColorProperty, value);
		}
	}

	private static void Input_Changed(DependencyObject sender, DependencyPropertyChangedEventArgs e)
	{
		(sender as DHPBPointSelector).UpdateOutputValues();
	}

	public override void OnApplyTemplate()
	{
		base.OnApplyTemplate();
		// The icon is looked up by the key PBPointSelector through the base class's GetIconUri.
		PART_ControlImage.Source = new System.Windows.Media.Imaging.BitmapImage(GetIconUri("PBPointSelector"));
	}

	protected override void UpdateOutputValues()
	{
	}

	void IHostAware.SetHostingApplication(IApplication hostingApplication)
	{
		m_HostingApplication = hostingApplication;
		// The object casts force a reference comparison, so the field is reassigned only when a
		// different host object is passed. A host lacking the interface leaves it null.
		if ((object)m_HostingApplicationData != (object)hostingApplication)
		{
			m_HostingApplicationData = hostingApplication as IApplicationData;
		}
		if ((object)m_HostingApplicationDiagnostics != (object)hostingApplication)
		{
			m_HostingApplicationDiagnostics = hostingApplication as IApplicationDiagnostics;
		}
	}

	void IHostAware.SetHostingPage(IPage hostingPage)
	{
		m_HostingPage = hostingPage;
	}

	void IHostAware.SetHostingElement(IPageElement hostingElement)
	{
		m_HostingElement = hostingElement;
	}

	private void HostingApplication_EditorModeChanged(object sender, EditorModeChangedEventArgs e)
	{
	}

	private static void HostingApplication_ApplicationDataRefreshed(object sender, EventArgs e)
	{
	}

	static DHPBPointSelector()
	{
		SelectedPointsProperty = System.Windows.DependencyProperty.Register("SelectedPoints", typeof(System.Collections.ObjectModel.ObservableCollection<Valrotia.DataHubWebView.Controls.IChartablePoint>), typeof(Valrotia.DataHubWebView.Controls.DHPBPointSelector), new System.Windows.PropertyMetadata(null, SelectedPoints_Changed));
		// Defaults to an empty string, so nothing is decoded until a value is set while a host is
		// present.
		EncodedPointsProperty = System.Windows.DependencyProperty.Register("EncodedPoints", typeof(string), typeof(Valrotia.DataHubWebView.Controls.DHPBPointSelector), new System.Windows.PropertyMetadata(string.Empty, EncodedPoints_Changed));
		// Defaults to orange and has no change callback.
		DefaultColorProperty = System.Windows.DependencyProperty.Register("DefaultColor", typeof(System.Windows.Media.Color), typeof(Valrotia.DataHubWebView.Controls.DHPBPointSelector), new System.Windows.PropertyMetadata(System.Windows.Media.Colors.Orange));
		m_HostingApplicationData = null;
		m_HostingApplicationDiagnostics = null;
	}
}
}
