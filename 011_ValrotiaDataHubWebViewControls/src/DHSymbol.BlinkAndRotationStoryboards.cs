/*
 * Builds the WPF storyboards that make a DHSymbol blink or rotate. Blink settings are read as
 * attached properties from each rendered element. The symbol's BlinkType decides which timeline is
 * created or updated on a shared storyboard, and each new timeline is recorded in
 * m_AnimationTargets against the element it drives. Every timeline copies the storyboard's
 * duration, auto-reverse and repeat settings, so the storyboard needs those set before the call. A
 * rotation rebuild drops the old storyboard's DoubleAnimation entries from that map, creates a
 * fresh forever-repeating storyboard in Resources, and hands every UIElement in the visual tree to
 * the rotation timeline setup.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Collections.Generic;
using System.Windows.Controls.Primitives;
using Valrotia.DataHubWebView.Controls.Symbol;
using Valrotia.Helper;

namespace Valrotia.DataHubWebView.Controls
{
    public partial class DHSymbol : ToggleButton, IControlInitialization, IControlSupportedBehavior, IHostAware, IDisposable
    {
        /// <summary>
        /// Setup animation properties for a blink animation
        /// </summary>
        /// <param name="animation">A blink animation object</param>
        /// <param name="element">The element rendered for this symbol.</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SetBlinkTimelineProperties(Storyboard sb, UIElement element, Timeline animation)
        {
            // All blink settings are read from attached properties on the element passed in, so
            // each element of the symbol carries its own values within one storyboard.
            double from = (double)element.GetValue(BlinkFromProperty);
            double to = (double)element.GetValue(BlinkToProperty);
            double by = (double)element.GetValue(BlinkByProperty);
            bool inverse = (bool)element.GetValue(BlinkInverseProperty);
            double speedRatio = (double)element.GetValue(BlinkSpeedRatioProperty);
            FillBehavior fillBehavior = (FillBehavior)element.GetValue(BlinkFillBehaviorProperty);
            EasingFunction easingFunction = (EasingFunction)element.GetValue(BlinkEasingFunctionProperty);
            EasingMode easingMode = (EasingMode)element.GetValue(BlinkEasingModeProperty);
            int easingArg1 = (int)element.GetValue(BlinkEasingArg1Property);
            int easingArg2 = (int)element.GetValue(BlinkEasingArg2Property);
            string targetProperty = (string)element.GetValue(BlinkTargetPropertyProperty);
            string colorTargetProperty = (string)element.GetValue(BlinkColorTargetPropertyProperty);

            // With neither target property set, the element takes no part in blinking, and
            // m_SupportsBlink is left as it was.
            if (string.IsNullOrEmpty(targetProperty) && string.IsNullOrEmpty(colorTargetProperty))
                return;

            // This flag is set before the BlinkType checks, so it stays true even when the chosen
            // type then returns without building a timeline, for example FadeInOut with only a
            // color target.
            m_SupportsBlink = true;
            // The easing is built once here, but only the FadeInOut and FadeToColor timelines use
            // it; the key-frame types ignore it.
            EasingFunctionBase easing = CreateEasingFunctionBase(easingFunction, easingMode, easingArg1, easingArg2);

            // BlinkType belongs to the symbol, not to the element, so every element gets the same
            // kind of timeline.
            switch (BlinkType)
            {
                case BlinkType.FadeInOut:
                    {
                        if (string.IsNullOrEmpty(targetProperty))
                            return;

                        // A passed-in timeline of the matching type is updated in place. Otherwise
                        // a new one is created, aimed at the element, registered in
                        // m_AnimationTargets and added to the storyboard, so calls that pass the
                        // existing timeline do not add it again.
                        DoubleAnimation fade = animation as DoubleAnimation;
                        if (fade == null)
                        {
                            fade = new DoubleAnimation();
                            Storyboard.SetTarget(fade, element);
                            Storyboard.SetTargetProperty(fade, new PropertyPath(string.IsNullOrEmpty(targetProperty) ? "Opacity" : targetProperty, new object[0]));
                            m_AnimationTargets.Add(fade, element);
                            StoryboardAddChild(sb, fade);
                        }

                        // Timing is copied from the storyboard so this child runs in step with it.
                        fade.Duration = sb.Duration;
                        fade.AutoReverse = sb.AutoReverse;
                        fade.RepeatBehavior = sb.RepeatBehavior;
                        // Inverse swaps the endpoints and negates By. With From 0.2, To 1 and By
                        // 0.5, it animates from 1 to 0.2 with By -0.5.
                        fade.From = inverse ? to : from;
                        fade.To = inverse ? from : to;
                        fade.By = inverse ? -1d * by : by;
                        fade.SpeedRatio = speedRatio;
                        fade.FillBehavior = fillBehavior;
                        fade.EasingFunction = easing;
                        break;
                    }

                case BlinkType.OnOff:
                    {
                        if (string.IsNullOrEmpty(targetProperty))
                            return;

                        DoubleAnimationUsingKeyFrames onOff = animation as DoubleAnimationUsingKeyFrames;
                        if (onOff == null)
                        {
                            onOff = new DoubleAnimationUsingKeyFrames();
                            Storyboard.SetTarget(onOff, element);
                            Storyboard.SetTargetProperty(onOff, new PropertyPath(string.IsNullOrEmpty(targetProperty) ? "Opacity" : targetProperty, new object[0]));

                            // Key frame 0 switches the value to 0 and key frame 1 switches it back
                            // to 1; discrete frames jump without interpolation.
                            DiscreteDoubleKeyFrame offFrame = new DiscreteDoubleKeyFrame();
                            offFrame.Value = 0d;
                            onOff.KeyFrames.Add(offFrame);

                            DiscreteDoubleKeyFrame onFrame = new DiscreteDoubleKeyFrame();
                            onFrame.Value = 1d;
                            onOff.KeyFrames.Add(onFrame);

                            m_AnimationTargets.Add(onOff, element);
                            StoryboardAddChild(sb, onOff);
                        }

                        onOff.Duration = sb.Duration;
                        onOff.AutoReverse = sb.AutoReverse;
                        onOff.RepeatBehavior = sb.RepeatBehavior;
                        // The off switch falls at a quarter of BlinkRate and the on switch at
                        // three quarters, each converted by CalculateDurationFromRate. For a
                        // BlinkRate of 2, the rates passed are 0.5 and 1.5.
                        onOff.KeyFrames[0].KeyTime = KeyTime.FromTimeSpan(CalculateDurationFromRate(BlinkRate * 0.25).TimeSpan);
                        onOff.KeyFrames[1].KeyTime = KeyTime.FromTimeSpan(CalculateDurationFromRate(BlinkRate * 0.75).TimeSpan);
                        break;
                    }

                case BlinkType.FadeToColor:
                    {
                        if (string.IsNullOrEmpty(colorTargetProperty))
                            return;

                        ColorAnimation colorFade = animation as ColorAnimation;
                        if (colorFade == null)
                        {
                            colorFade = new ColorAnimation();
                            Storyboard.SetTarget(colorFade, element);
                            Storyboard.SetTargetProperty(colorFade, new PropertyPath(string.IsNullOrEmpty(colorTargetProperty) ? "Color" : colorTargetProperty, new object[0]));
                            m_AnimationTargets.Add(colorFade, element);
                            StoryboardAddChild(sb, colorFade);
                        }

                        colorFade.Duration = sb.Duration;
                        colorFade.AutoReverse = sb.AutoReverse;
                        colorFade.RepeatBehavior = sb.RepeatBehavior;
                        // Only To is set and By is cleared; From is never assigned here, so the
                        // fade starts from the property's current color.
                        colorFade.To = BlinkColor;
                        colorFade.By = null;
                        colorFade.SpeedRatio = speedRatio;
                        colorFade.FillBehavior = fillBehavior;
                        colorFade.EasingFunction = easing;
                        break;
                    }

                case BlinkType.ToggleToColor:
                    {
                        if (string.IsNullOrEmpty(colorTargetProperty))
                            return;

                        ColorAnimationUsingKeyFrames colorToggle = animation as ColorAnimationUsingKeyFrames;
                        if (colorToggle == null)
                        {
                            colorToggle = new ColorAnimationUsingKeyFrames();
                            Storyboard.SetTarget(colorToggle, element);
                            Storyboard.SetTargetProperty(colorToggle, new PropertyPath(string.IsNullOrEmpty(colorTargetProperty) ? "Color" : colorTargetProperty, new object[0]));
                            // Two empty discrete frames are created here and filled below on every
                            // call: the blink color first, then the element's own color.
                            colorToggle.KeyFrames.Add(new DiscreteColorKeyFrame());
                            colorToggle.KeyFrames.Add(new DiscreteColorKeyFrame());
                            m_AnimationTargets.Add(colorToggle, element);
                            StoryboardAddChild(sb, colorToggle);
                        }

                        colorToggle.Duration = sb.Duration;
                        colorToggle.AutoReverse = sb.AutoReverse;
                        colorToggle.RepeatBehavior = sb.RepeatBehavior;
                        colorToggle.KeyFrames[0].Value = BlinkColor;
                        colorToggle.KeyFrames[0].KeyTime = KeyTime.FromTimeSpan(CalculateDurationFromRate(BlinkRate * 0.25).TimeSpan);

                        // Read the element's current color through a temporary binding.
                        Binding binding = new Binding(colorTargetProperty);
                        binding.Source = element;
                        XamlElementBinding elementBinding = new XamlElementBinding();
                        BindingOperations.SetBinding(elementBinding, XamlElementBinding.BoundValueProperty, binding);

                        // The color is read right after the binding is attached, which works
                        // because the binding has an explicit Source; any value that is not a
                        // Color falls back to Transparent.
                        colorToggle.KeyFrames[1].Value = elementBinding.BoundValue is Color ? (Color)elementBinding.BoundValue : Colors.Transparent;
                        colorToggle.KeyFrames[1].KeyTime = KeyTime.FromTimeSpan(CalculateDurationFromRate(BlinkRate * 0.75).TimeSpan);
                        // Resets the helper's bound value once the color has been copied into the
                        // key frame.
                        elementBinding.SetValue(XamlElementBinding.BoundValueProperty, DependencyProperty.UnsetValue);
                        break;
                    }

                // Other BlinkType values build nothing.
                default:
                    return;
            }
        }

        /// <summary>
        /// Add rotation storyboard if not already added.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void BuildRotationStoryboard()
        {
            // Marks the rotation storyboard as rebuilt, and DetermineConditionOutputs runs before
            // the old storyboard is replaced.
            m_RotationStoryboardRebuilt = true;
            DetermineConditionOutputs();

            if (Resources.Contains(STORYBOARD_Rotation))
            {
                // An existing rotation storyboard is passed to BeginStopStoryboard, and its
                // DoubleAnimation children are removed from m_AnimationTargets, so the map does
                // not keep timelines of the replaced storyboard.
                BeginStopStoryboard(Resources[STORYBOARD_Rotation] as Storyboard, false, null);
                foreach (Timeline timeline in (Resources[STORYBOARD_Rotation] as Storyboard).Children)
                {
                    m_AnimationTargets.Remove(timeline as DoubleAnimation);
                }
            }

            // The new storyboard is tracked in m_Storyboards and stored under the same resource
            // key that the check above looks up.
            Storyboard rotation = new Storyboard();
            m_Storyboards.Add(rotation);
            rotation.Duration = RotationRateAsDuration;
            rotation.AutoReverse = RotationAutoReverse;
            // Rotation always repeats forever; only its duration and auto-reverse come from the
            // rotation properties.
            rotation.RepeatBehavior = RepeatBehavior.Forever;
            AddResource(this, rotation, STORYBOARD_Rotation);

            // Every UIElement found in the visual tree, not only the direct children, is passed to
            // SetRotationTimelineProperties with a null timeline.
            foreach (DependencyObject descendant in this.SearchVisualTree(typeof(DependencyObject)))
            {
                if (descendant is UIElement)
                {
                    SetRotationTimelineProperties(rotation, descendant as UIElement, null);
                }
            }
        }
    }
}
