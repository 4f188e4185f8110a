/*
 * Chooses and shows the small adorning icon on a dynamic element, and adds diagnostic warnings
 * when the element is being edited. Outside run mode, a requested None or Locked style is replaced
 * by the first problem found, in this order: unsupported target platforms, a missing config
 * prototype, invalid control XAML, then parameter errors. A previous Hide style turns all of these
 * checks off. The final style is mapped to an icon name, the old bitmap is released and a new one
 * is loaded, and the icon is counter-scaled against a scaled parent container. The applied style
 * is stored in the icon's Tag, and the next call compares against it so that an unchanged style
 * returns early.
 */
using System;
using Valrotia.DataHubWebView.Literals.Configuration.UI;
using System.Windows;
using System.Windows.Controls;
using System.Xml.Serialization;
using System.Windows.Media;
using System.Windows.Media.Effects;
using Valrotia.DataHubWebView.Controls;
using Valrotia.DataHubWebView.Literals;
using System.Windows.Threading;
using Valrotia.Helper;
using System.Linq.Expressions;
using System.Runtime;
using System.Runtime.CompilerServices;
using System.Windows.Controls.DataVisualization.Charting;

namespace Valrotia.DataHubWebView
{
    using System.Windows.Browser;
    using System.Windows.Automation.Peers;
    using System.Windows.Markup;
    using System.Windows.Media.Animation;

    public partial class DynamicElement : PageElement
    {
        #region Adorning Icon
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetAdorningIcon(AdornmentStyle style, string toolTip = null)
        {
            // Without an icon element there is nothing to adorn, so the call does nothing.
            if (AdorningIcon == null)
            {
                return;
            }

            string iconName = null;
            // Tag holds the style applied by the previous call. A missing or non-style Tag counts
            // as None, so a first call with None returns early after the shadow step.
            AdornmentStyle styleOld = AdorningIcon.Tag is AdornmentStyle ? (AdornmentStyle)AdorningIcon.Tag : AdornmentStyle.None;

            // Diagnostic overrides happen only outside run mode. At run time the requested style
            // is used as given.
            if (!m_HostingEditCanvas.IsRunMode())
            {
                // Each check runs only while the style is still None or Locked. The first check
                // that fails wins and the later ones are skipped. An error also overrides Locked.
                if (style == AdornmentStyle.None || style == AdornmentStyle.Locked)
                {
                    if (styleOld != AdornmentStyle.Hide && EditableObjectConfig != null && EditableObjectConfig.SupportsPlatforms(m_HostingPage.TargetPlatforms) == false)
                    {
                        style = AdornmentStyle.PlatformSupportError;
                        var unsupportedPlatforms = EditableObjectConfig.GetUnsupportedPlatforms(m_HostingPage.TargetPlatforms);
                        toolTip = string.Format("This control does not support {0}.", unsupportedPlatforms);
                    }
                }

                if (style == AdornmentStyle.None || style == AdornmentStyle.Locked)
                {
                    if (styleOld != AdornmentStyle.Hide && EditableObjectConfig != null && EditableObjectConfig.HasConfigPrototype == false)
                    {
                        style = AdornmentStyle.ConfigurationError;
                        toolTip = string.Format("This prototype definition for {0} is missing. Contact your administrator.", string.IsNullOrEmpty(EditableObjectConfig.ControlName) ? ElementName : EditableObjectConfig.ControlName);
                    }
                }

                if (style == AdornmentStyle.None || style == AdornmentStyle.Locked)
                {
                    if (styleOld != AdornmentStyle.Hide && HasXamlError)
                    {
                        style = AdornmentStyle.XamlError;
                        toolTip = string.Format("The control xaml for {0} is invalid. Contact your administrator.", (EditableObjectConfig == null || string.IsNullOrEmpty(EditableObjectConfig.ControlName)) ? ElementName : EditableObjectConfig.ControlName);
                    }
                }

                if (style == AdornmentStyle.None || style == AdornmentStyle.Locked)
                {
                    // Parameter checks also depend on a global configuration switch. This block
                    // sets no tooltip, so the caller's tooltip, if any, is kept.
                    if (styleOld != AdornmentStyle.Hide && Valrotia.DataHubWebView.Literals.Configuration.UI.DynamicElement.ShowParameterErrorAdorningIcon && EditableObjectConfig != null)
                    {
                        // These three checks do not exclude each other. A script error count above
                        // zero overwrites a binding error, so ScriptError takes priority.
                        if (EditableObjectConfig.GetParameterErrorCount(ParameterErrorType.SimpleBinding) > 0 || EditableObjectConfig.GetParameterErrorCount(ParameterErrorType.PointBinding) > 0)
                        {
                            style = AdornmentStyle.ParameterBindingError;
                        }

                        if (EditableObjectConfig.GetParameterErrorCount(ParameterErrorType.ExternallySet) > 0)
                        {
                            style = AdornmentStyle.ParameterBindingError;
                        }

                        if (EditableObjectConfig.GetParameterErrorCount(ParameterErrorType.Script) > 0)
                        {
                            style = AdornmentStyle.ScriptError;
                        }
                    }
                }
            }

            // The shadow is attached once, when it is enabled and no effect is set yet. It comes
            // before the early return, so a call that leaves the style unchanged still gets the
            // shadow.
            if (Valrotia.DataHubWebView.Literals.Configuration.UI.DynamicElement.ShowAdorningIconShadow && AdorningIcon.Effect == null)
            {
                AdorningIcon.Effect = Valrotia.DataHubWebView.Literals.Configuration.UI.DynamicElement.ShowAdorningIconShadow ? AdorningIconEffect : null;
            }

            // An unchanged style keeps the current image, transform and tooltip. A new tooltip
            // passed with the same style is therefore not applied.
            if (style == styleOld)
            {
                return;
            }

            // An empty name means no icon. None and Hide leave it empty, which collapses the icon
            // further down.
            iconName = string.Empty;

            switch (style)
            {
                case AdornmentStyle.None:
                case AdornmentStyle.Hide:
                    break;

                // Styles not meant for this icon throw an exception with a resource-based message,
                // and so does any unlisted value through the default branch.
                case AdornmentStyle.Hover: throw new Exception(string.Format(ResourceManagerHelper.GetResourceTextString("EX_UnexpectedSwitchValue"), style.ToString()));
                case AdornmentStyle.Selected: iconName = "Selected"; break;
                case AdornmentStyle.Flash: throw new Exception(string.Format(ResourceManagerHelper.GetResourceTextString("EX_UnexpectedSwitchValue"), style.ToString()));
                case AdornmentStyle.SimpleBindingSource: throw new Exception(string.Format(ResourceManagerHelper.GetResourceTextString("EX_UnexpectedSwitchValue"), style.ToString()));
                case AdornmentStyle.ChildOfGroup: iconName = "Group"; break;
                case AdornmentStyle.Locked: iconName = "Locked"; break;
                case AdornmentStyle.ParameterBindingError: iconName = "Warning"; break;
                case AdornmentStyle.ConfigurationError: iconName = "Warning"; break;
                case AdornmentStyle.XamlError: iconName = "Warning"; break;
                case AdornmentStyle.DynamicElementCapture: throw new Exception(string.Format(ResourceManagerHelper.GetResourceTextString("EX_UnexpectedSwitchValue"), style.ToString()));
                case AdornmentStyle.DataBindingQualityBad: throw new Exception(string.Format(ResourceManagerHelper.GetResourceTextString("EX_UnexpectedSwitchValue"), style.ToString()));
                case AdornmentStyle.ScriptError: iconName = "ScriptError"; break;
                case AdornmentStyle.UriTargetNotFound: iconName = "Warning"; break;
                case AdornmentStyle.PlatformSupportError: iconName = "Warning"; break;

                default: throw new Exception(string.Format(ResourceManagerHelper.GetResourceTextString("EX_UnexpectedSwitchValue"), style.ToString()));
            }

            // The old bitmap is released before Source is replaced. An empty name leaves Source
            // null.
            ImageHelper.ReleaseBitmapImage(AdorningIcon, AdorningIcon.Source);
            AdorningIcon.Source = (string.IsNullOrEmpty(iconName))
                ? null
                : ImageHelper.CreateBitmapImage(AdorningIcon, new Uri(ResourceManagerHelper.GetIconPath(iconName, 16), UriKind.Relative));

            // Inside a parent container that has a transform group, the icon gets the inverse of
            // the parent's scale, so it stays the same size on screen.
            if (!string.IsNullOrEmpty(iconName) && ParentDynamicElement != null)
            {
                IControlContainer parentControlContainer = ParentDynamicElement.GetInterface(typeof(IControlContainer), false, false) as IControlContainer;
                if (parentControlContainer != null)
                {
                    TransformGroup parentTransform = parentControlContainer.GetTransform(true) as TransformGroup;
                    if (parentTransform != null)
                    {
                        TransformGroup transform = Valrotia.Helper.CompositeTransformExtensions.CreateCompositeTransform();

                        // The zero check avoids dividing by zero. On that axis the icon keeps the
                        // scale the new composite transform starts with.
                        if (parentTransform.GetScaleX() != 0)
                        {
                            transform.SetScaleX(1 / parentTransform.GetScaleX());
                        }

                        if (parentTransform.GetScaleY() != 0)
                        {
                            transform.SetScaleY(1 / parentTransform.GetScaleY());
                        }

                        transform.SetTranslateX(0);
                        // This shifts the icon down by its height times the parent's extra scale.
                        // For example, with Height 16 and parent ScaleY 2, the inverse scale is
                        // 0.5 and TranslateY = 16 × (2 − 1) × 0.5 = 8. With parent ScaleY 0.5, the
                        // inverse is 2 and the result is −16, which is clamped to 0 below.
                        transform.SetTranslateY(0 + AdorningIcon.Height * (parentTransform.GetScaleY() - 1) * transform.GetScaleY());
                        if (transform.GetTranslateY() < 0)
                        {
                            transform.SetTranslateY(0);
                        }

                        AdorningIcon.RenderTransform = transform;
                    }
                }
            }

            // Visibility follows the icon name only, so None and Hide collapse the icon.
            AdorningIcon.Visibility = string.IsNullOrEmpty(iconName) ? Visibility.Collapsed : Visibility.Visible;

            // A tooltip is shown only on a visible icon with non-empty text. Hit testing is tied
            // to this, so an icon without a tooltip does not take mouse input from the element
            // beneath it.
            bool showToolTip = AdorningIcon.Visibility == Visibility.Visible && !string.IsNullOrEmpty(toolTip);
            ToolTipService.SetToolTip(AdorningIcon, showToolTip ? toolTip : null);
            AdorningIcon.IsHitTestVisible = showToolTip;
            // Tag is written last, so it records what was actually applied. If the switch throws,
            // the previous Tag stays in place.
            AdorningIcon.Tag = style;
        }
        #endregion
    }
}
