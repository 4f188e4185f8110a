using System;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows;
using System.Windows.Media.Animation;
using Valrotia.DataHubWebView.Controls;
using Valrotia.DataHubWebView.Literals;
using System.Windows.Controls.Primitives;
using System.Windows.Markup;
using System.Windows.Controls.DataVisualization.Charting;
using System.Windows.Controls.DataVisualization;
using System.Windows.Resources;
using System.Runtime.CompilerServices;

namespace Valrotia.DataHubWebView
{
    // Defines the default behavior for the derivative classes of this type
    public partial class DynamicElement:PageElement, IPageElement, IDisposable
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetAdorningRectangle(AdornmentStyle style = AdornmentStyle.None)
        {
            if (AdorningRectangle == null) return;
            AdornmentStyle currentStyle = (AdorningRectangle.Tag is AdornmentStyle ? (AdornmentStyle)(AdorningRectangle.Tag) : AdornmentStyle.None);
            if (!m_HostingEditCanvas.IsRunMode())
            {
                if ((style == AdornmentStyle.None) || (style == AdornmentStyle.Locked))
                {
                    if ((currentStyle != AdornmentStyle.Hide) && (EditableObjectConfig != null))
                    {
                        if (!this.EditableObjectConfig.SupportsPlatforms(m_HostingPage.TargetPlatforms))
                        {
                            style = AdornmentStyle.PlatformSupportError;
                        }
                    }
                }
                if ((style == AdornmentStyle.None) || (style == AdornmentStyle.Locked))
                {
                    if ((currentStyle != AdornmentStyle.Hide) && (EditableObjectConfig != null))
                    {
                        if (!this.EditableObjectConfig.HasConfigPrototype)
                        {
                            style = AdornmentStyle.ConfigurationError;
                        }
                    }
                }
                if ((style == AdornmentStyle.None) || (style == AdornmentStyle.Locked))
                {
                    if ((currentStyle != AdornmentStyle.Hide) && (HasXamlError))
                    {
                        style = AdornmentStyle.XamlError;
                    }
                }
            }
            if (currentStyle == style) return;

            Brush fillBrush = null;
            Brush strokeBrush = null;
            double strokeThickness = 0;
            DoubleCollection strokeDashArray = null;
            bool isContainer = (EditableObjectConfig != null) && this.EditableObjectConfig.IsContainer;
            bool actionOnChildren = false;
            AdornmentStyle styleForChildren = AdornmentStyle.None;
            AdornmentStyle rectangleStyleForChildren = AdornmentStyle.None;
            switch(style)
            {
                case AdornmentStyle.PlatformSupportError:
                    {
                        fillBrush = AnimationHelper.CreateHatchBrush((Color)Application.Current.Resources["ThemeErrorFillColor"], Colors.Transparent);
                        actionOnChildren = false;
                        break;
                    }
                case AdornmentStyle.Hover:
                    {
                        if (isContainer)
                        {
                            fillBrush = (Brush)Application.Current.Resources["ThemeDynamicElementHoverGroupBrush"];
                            strokeBrush = (Brush)Application.Current.Resources["ThemeMediumBrush"];
                            strokeThickness = 1;
                            strokeDashArray = null;
                        }
                        else
                        {
                            fillBrush = (Brush)Application.Current.Resources["ThemeDynamicElementHoverBrush"];
                            strokeBrush = (Brush)Application.Current.Resources["ThemeNeutralVeryDarkBrush"];
                            strokeThickness = 1;
                            strokeDashArray = null;
                        }
                        actionOnChildren = true;
                        styleForChildren = AdornmentStyle.ChildOfGroup;
                        rectangleStyleForChildren = AdornmentStyle.None;
                        if (!Literals.Configuration.UI.DynamicElement.ShowGlassyEffectWhenHoveringOverElement) fillBrush = null;
                        if (!Literals.Configuration.UI.DynamicElement.ShowBorderWhenHoveringOverElement) strokeBrush = null;
                        break;
                    }
                case AdornmentStyle.SimpleBindingSource:
                    {
                        fillBrush = (Brush)Application.Current.Resources["ThemeDynamicElementSimpleBindingSourceBrush"];
                        strokeBrush = (Brush)Application.Current.Resources["ThemeNeutralVeryDarkBrush"];
                        strokeThickness = 1;
                        strokeDashArray = null;
                        actionOnChildren = false;
                        break;
                    }
                case AdornmentStyle.ConfigurationError:
                    {
                        fillBrush = AnimationHelper.CreateHatchBrush((Color)Application.Current.Resources["ThemeErrorFillColor"], Colors.Transparent);
                        actionOnChildren = false;
                        break;
                    }
                case AdornmentStyle.DynamicElementCapture:
                    {
                        fillBrush = (Brush)Application.Current.Resources["ThemeDynamicElementHoverBrush"];
                        strokeBrush = (Brush)Application.Current.Resources["ThemeDarkAccentBrush"];
                        strokeThickness = 2;
                        strokeDashArray = new DoubleCollection { 5, 2 };
                        actionOnChildren = false;
                        break;
                    }
                case AdornmentStyle.XamlError:
                    {
                        fillBrush = AnimationHelper.CreateHatchBrush((Color)Application.Current.Resources["ThemeErrorFillColor"], Colors.Transparent);
                        actionOnChildren = false;
                        break;
                    }
                case AdornmentStyle.UriTargetNotFound:
                    {
                        fillBrush = (Brush)Application.Current.Resources["ThemeDynamicElementHoverBrush"];
                        strokeBrush = new SolidColorBrush(Colors.Orange);
                        strokeThickness = 2;
                        actionOnChildren = false;
                        break;
                    }
                case AdornmentStyle.ScriptError:
                    {
                        fillBrush = (Brush)Application.Current.Resources["ThemeDynamicElementScriptErrorBrush"];
                        strokeBrush = (Brush)Application.Current.Resources["ThemeNeutralVeryDarkBrush"];
                        strokeThickness = 2;
                        actionOnChildren = false;
                        break;
                    }
                case AdornmentStyle.Selected:
                    {
                        if (isContainer)
                        {
                            fillBrush = (Brush)Application.Current.Resources["ThemeDynamicElementHoverGroupBrush"];
                            strokeBrush = (Brush)Application.Current.Resources["ThemeDarkAccentBrush"];
                            strokeThickness = 2;
                            strokeDashArray = new DoubleCollection { 5, 2 };
                        }
                        else
                        {
                            fillBrush = (Brush)Application.Current.Resources["ThemeDynamicElementHoverBrush"];
                            strokeBrush = (Brush)Application.Current.Resources["ThemeDarkAccentBrush"];
                            strokeThickness = 2;
                            strokeDashArray = new DoubleCollection { 5, 2 };
                        }
                        actionOnChildren = true;
                        styleForChildren = AdornmentStyle.ChildOfGroup;
                        rectangleStyleForChildren = AdornmentStyle.None;
                        break;
                    }
                case AdornmentStyle.Flash:
                    {
                        fillBrush = (Brush)Application.Current.Resources["ThemeDynamicElementHoverBrush"];
                        strokeBrush = (Brush)Application.Current.Resources["ThemeLightAccentBrush"];
                        strokeThickness = 2;
                        strokeDashArray = new DoubleCollection { 5, 2 };
                        actionOnChildren = false;
                        break;
                    }
                case AdornmentStyle.Locked:
                    {
                        fillBrush = (Brush)Application.Current.Resources["ThemeDynamicElementHoverBrush"];
                        strokeBrush = new SolidColorBrush(Colors.Orange);
                        strokeThickness = 2;
                        strokeDashArray = new DoubleCollection { 5, 2 };
                        actionOnChildren = false;
                        break;
                    }
                case AdornmentStyle.DataBindingQualityBad:
                    {
                        fillBrush = AnimationHelper.CreateHatchBrush((Color)Application.Current.Resources["ThemeErrorFillColor"], Colors.Transparent);
                        actionOnChildren = false;
                        break;
                    }
                case AdornmentStyle.ParameterBindingError:
                    {
                        fillBrush = (Brush)Application.Current.Resources["ThemeDynamicElementHoverBrush"];
                        strokeBrush = new SolidColorBrush(Colors.Red);
                        strokeThickness = 2;
                        strokeDashArray = new DoubleCollection { 1, 2 };
                        actionOnChildren = false;
                        break;
                    }
                case AdornmentStyle.ChildOfGroup:
                    {
                        fillBrush = (Brush)Application.Current.Resources["ThemeDynamicElementHoverBrush"];
                        strokeBrush = (Brush)Application.Current.Resources["ThemeLightAccentBrush"];
                        strokeThickness = 2;
                        strokeDashArray = new DoubleCollection { 5, 2 };
                        actionOnChildren = false;
                        break;
                    }
                case AdornmentStyle.None:
                    {
                        actionOnChildren = true;
                        styleForChildren = AdornmentStyle.None;
                        rectangleStyleForChildren = AdornmentStyle.None;
                        break;
                    }

                default:
                    {

                        throw new System.Exception(string.Format(ResourceManagerHelper.GetResourceTextString("EX_UnexpectedSwitchValue"), style.ToString()));
                    }
            }

            AdorningRectangle.Tag = style;
            AdorningRectangle.Opacity = 1;
            AdorningRectangle.Fill = fillBrush;
            AdorningRectangle.Stroke = strokeBrush;
            AdorningRectangle.StrokeThickness = strokeThickness;
            AdorningRectangle.StrokeDashArray = strokeDashArray;
            AdorningRectangle.Effect = null;
            AdorningRectangle.Visibility = fillBrush == null && strokeBrush == null ? Visibility.Collapsed : Visibility.Visible;
            if (style == AdornmentStyle.Flash)
            {
                AnimationHelper.RunAnimation(AdorningRectangle, "Opacity", 0, 1, true, FillBehavior.HoldEnd, new RepeatBehavior(2));
            }
            else if (style == AdornmentStyle.ScriptError)
            {
                AnimationHelper.RunAnimation(AdorningRectangle, "Opacity", 0, 1, true, FillBehavior.HoldEnd, new RepeatBehavior(4));
            }

            if ((styleForChildren == AdornmentStyle.ChildOfGroup) && (!Literals.Configuration.UI.DynamicElement.ShowAdorningIconWhenSelectionIsGroup))
            {
                styleForChildren = AdornmentStyle.None;
            }

            if ((isContainer) && (actionOnChildren))
            {
                foreach (DynamicElement childDe in DynamicElementChildren)
                {
                    childDe.SetAdorningIcon(styleForChildren, null);
                    childDe.SetAdorningRectangle(rectangleStyleForChildren);
                }
            }


        }
    }
}
