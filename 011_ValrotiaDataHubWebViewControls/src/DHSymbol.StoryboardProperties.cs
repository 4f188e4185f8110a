/*
 * Builds and refreshes WPF storyboards that rotate and move elements in this control's visual
 * tree, driven by settings attached to each element (type, from/to/by, inverse, speed ratio, fill
 * and easing). BuildMoveStoryboard creates a storyboard, registers it as a resource and in
 * m_Storyboards, then walks the descendants so SetMoveTimelineProperties can add one
 * DoubleAnimation per qualifying element. m_AnimationTargets is the shared map from each child
 * timeline back to its element. The Update methods use that map to re-apply timing to existing
 * children when rates or auto-reverse change.
 */
using System;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using System.Windows.Media.Animation;
using Valrotia.DataHubWebView.Controls.Symbol;
using Valrotia.Helper;

namespace Valrotia.DataHubWebView.Controls
{
    public partial class DHSymbol :
        ToggleButton,
        IControlInitialization,
        IControlSupportedBehavior,
        IHostAware,
        IDisposable
    {
        /// <summary>
        /// Ensures that all of the given rotation-related timeline properties are
        /// properly specified.
        /// </summary>
        /// <param name="sb">The storyboard being adjusted.</param>
        /// <param name="element">The target element to which the rotation must be
        /// applied.</param>
        /// <param name="animation">The active animation being adjusted.</param>
        /// <remarks>Must be called on UI thread.</remarks>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SetRotationTimelineProperties(Storyboard sb, UIElement element, Timeline animation)
        {
            // All settings are read from the element itself, so each descendant can rotate
            // differently.
            RotationType type = (RotationType)element.GetValue(RotationTypeProperty);
            double from = (double)element.GetValue(RotationFromProperty);
            double to = (double)element.GetValue(RotationToProperty);
            double by = (double)element.GetValue(RotationByProperty);
            bool inv = (bool)element.GetValue(RotationInverseProperty);
            double speed = (double)element.GetValue(RotationSpeedRatioProperty);
            FillBehavior fill = (FillBehavior)element.GetValue(RotationFillBehaviorProperty);
            EasingFunction easingType = (EasingFunction)element.GetValue(RotationEasingFunctionProperty);
            EasingMode easingMode = (EasingMode)element.GetValue(RotationEasingModeProperty);
            int arg1 = (int)element.GetValue(RotationEasingArg1Property);
            int arg2 = (int)element.GetValue(RotationEasingArg2Property);

            // Elements with the default rotation type, or with no span (from equals to and by is
            // zero), get nothing and leave m_SupportsRotation untouched.
            if (type == default(RotationType))
                return;
            if (from == to && by == 0)
                return;

            // A negative speed ratio becomes a positive SpeedRatio with the direction flipped. For
            // example, speed -2 with inv false becomes speed 2 with inv true.
            if (speed < 0)
            {
                speed = -speed;
                inv = !inv;
            }
            // The flag and the easing function are set before the Normal check, so any other
            // non-default type still marks rotation as supported but builds no animation here.
            m_SupportsRotation = true;
            EasingFunctionBase easingFunc = CreateEasingFunctionBase(easingType, easingMode, arg1, arg2);

            if (type != RotationType.Normal)
                return;

            // When called from UpdateRotationStoryboardProperties, the existing child is passed in
            // and updated in place. Only a timeline that is not a DoubleAnimation, such as null,
            // leads to a new one aimed at the element's RotateTransform Angle.
            DoubleAnimation doubleAnimation = animation as DoubleAnimation;
            if (doubleAnimation == null)
            {
                // It doesn't exist so create it and add it to the parent Storyboard
                doubleAnimation = new DoubleAnimation();
                RotateTransform rotation = GetTransform(element, typeof (RotateTransform)) as RotateTransform;
                Storyboard.SetTarget(doubleAnimation, rotation);
                Storyboard.SetTargetProperty(doubleAnimation, new PropertyPath(RotateTransform.AngleProperty));
                m_AnimationTargets.Add(doubleAnimation, element);
                StoryboardAddChild(sb, doubleAnimation);
            }
            // The child copies the parent's timing so it stays in step with the storyboard's
            // current rate, auto-reverse and repeat settings.
            doubleAnimation.Duration = sb.Duration;
            doubleAnimation.AutoReverse = sb.AutoReverse;
            doubleAnimation.RepeatBehavior = sb.RepeatBehavior;

            // Comparison binds tighter than XOR, so this is inv ^ (RotationRate < 0). Either one
            // reverses the direction, and both together cancel out.
            bool check = inv ^ this.RotationRate < 0;
            // A whole-turn span is animated as one relative turn. For example, from 0 to 720 with
            // by 0 gives By 360, or -360 when reversed. Any other span swaps its ends when
            // reversed, so 0 to 90 reversed runs 90 to 0.
            if (from != to && (to - from) % 360 == 0 && by % 360 == 0)
            {
                doubleAnimation.By = check ? -360 : 360;
            }
            else
            {
                doubleAnimation.From = check ? to : from;
                doubleAnimation.To = check ? from : to;
            }

            doubleAnimation.SpeedRatio = speed;
            doubleAnimation.FillBehavior = fill;
            doubleAnimation.EasingFunction = easingFunc;
        }

        /// <summary>
        /// Add move storyboard if not already added; built like the rotation storyboard, with each
        /// element's move animating the property its MoveTargetProperty names.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void BuildMoveStoryboard()
        {
            // The rebuild flag is set and DetermineConditionOutputs runs before any child is
            // built.
            m_MoveStoryboardRebuilt = true;
            DetermineConditionOutputs();

            // The old move storyboard is stopped and its children are dropped from
            // m_AnimationTargets, so the map does not keep entries for timelines that are being
            // replaced.
            if (Resources.Contains(STORYBOARD_Move))
            {
                BeginStopStoryboard(Resources[STORYBOARD_Move] as Storyboard, false, null);
                foreach (Timeline timeline in (Resources[STORYBOARD_Move] as Storyboard).Children)
                {
                    m_AnimationTargets.Remove(timeline);
                }
            }

            Storyboard move = new Storyboard();
            m_Storyboards.Add(move);
            // Children copy these values. Duration comes from MoveRateAsDuration, and the
            // storyboard repeats forever.
            move.Duration = MoveRateAsDuration;
            move.AutoReverse = MoveAutoReverse;
            move.RepeatBehavior = RepeatBehavior.Forever;
            AddResource(this, move, STORYBOARD_Move);

            // Every visual descendant is visited. Only UIElements can carry move settings and
            // receive an animation.
            foreach (DependencyObject descendant in this.SearchVisualTree(typeof(DependencyObject)))
            {
                if (descendant is UIElement)
                {
                    SetMoveTimelineProperties(move, descendant as UIElement);
                }
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SetMoveTimelineProperties(Storyboard sb, UIElement element)
        {
            MoveType type = (MoveType)element.GetValue(MoveTypeProperty);
            string target = (string)element.GetValue(MoveTargetPropertyProperty);
            double from = (double)element.GetValue(MoveFromProperty);
            double to = (double)element.GetValue(MoveToProperty);
            double by = (double)element.GetValue(MoveByProperty);
            bool inv = (bool)element.GetValue(MoveInverseProperty);
            double speed = (double)element.GetValue(MoveSpeedRatioProperty);

            // An element needs a non-default move type, a non-empty target property name and a
            // non-zero span; otherwise it is skipped.
            if (type == default(MoveType) || string.IsNullOrEmpty(target))
                return;
            if (from == to && by == 0)
                return;

            // As with rotation, a negative speed ratio becomes positive and flips the direction.
            if (speed < 0)
            {
                speed = -speed;
                inv = !inv;
            }
            m_SupportsMove = true;

            // Unlike rotation, a new animation is always created here, because the move storyboard
            // is rebuilt rather than updated child by child.
            DoubleAnimation doubleAnimation = new DoubleAnimation();
            Storyboard.SetTarget(doubleAnimation, element);
            // The string is parsed as a property path on the element itself, so it must name an
            // animatable double property.
            Storyboard.SetTargetProperty(doubleAnimation, new PropertyPath(target));
            m_AnimationTargets.Add(doubleAnimation, element);
            StoryboardAddChild(sb, doubleAnimation);
            doubleAnimation.Duration = sb.Duration;
            doubleAnimation.AutoReverse = sb.AutoReverse;
            doubleAnimation.RepeatBehavior = sb.RepeatBehavior;

            // As with rotation, the inverse flag and a negative MoveRate each reverse the move.
            bool check = inv ^ this.MoveRate < 0;
            // A non-zero by takes precedence over from/to and moves relative to the current value.
            // For example, by 50 when reversed becomes By -50.
            if (by != 0)
            {
                doubleAnimation.By = check ? -by : by;
            }
            else
            {
                doubleAnimation.From = check ? to : from;
                doubleAnimation.To = check ? from : to;
            }

            doubleAnimation.SpeedRatio = speed;
            // Fill and easing are read straight from the element rather than cached in locals.
            doubleAnimation.FillBehavior = (FillBehavior)element.GetValue(MoveFillBehaviorProperty);
            doubleAnimation.EasingFunction = CreateEasingFunctionBase((EasingFunction)element.GetValue(MoveEasingFunctionProperty),
                (EasingMode)element.GetValue(MoveEasingModeProperty), (int)element.GetValue(MoveEasingArg1Property), (int)element.GetValue(MoveEasingArg2Property));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void BuildXScaleStoryboard()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void BuildYScaleStoryboard()
        {
        }

        /// <summary>
        /// Updates the storyboard for blink property
        /// </summary>
        /// <remarks>Must be called on UI thread.</remarks>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void UpdateBlinkStoryboardProperties()
        {
            // Reapplies the rate and auto-reverse, then re-runs the blink settings for each child
            // using the element stored for it in m_AnimationTargets. This relies on every child
            // having been registered there.
            Storyboard sb = (Resources[STORYBOARD_Blink] as Storyboard);
            if (sb != null)
            {
                sb.Duration = BlinkRateAsDuration;
                sb.AutoReverse = BlinkAutoReverse;
                foreach (Timeline t in sb.Children)
                    SetBlinkTimelineProperties(sb, m_AnimationTargets[t], t);
            }
        }

        /// <summary>
        /// Updates the storyboard for rotation property
        /// </summary>
        /// <remarks>Must be called on UI thread.</remarks>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void UpdateRotationStoryboardProperties()
        {
            // Passing the existing child makes SetRotationTimelineProperties update it in place,
            // so from, to, by, direction and easing are all refreshed.
            Storyboard sb = (Resources[STORYBOARD_Rotation] as Storyboard);
            if (sb != null)
            {
                sb.Duration = RotationRateAsDuration;
                sb.AutoReverse = RotationAutoReverse;
                foreach (Timeline t in sb.Children)
                    SetRotationTimelineProperties(sb, m_AnimationTargets[t], t);
            }
        }

        /// <summary>
        /// Updates the storyboard for move property,
        /// </summary>
        /// <remarks>Must be called on UI thread.</remarks>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void UpdateMoveStoryboardProperties()
        {
            // Move updates are narrower than blink or rotation updates: only duration and
            // auto-reverse are copied to children, and only when they have changed.
            Storyboard sb = (Resources[STORYBOARD_Move] as Storyboard);
            if (sb == null)
                return;

            // Changes to from/to/by, speed or easing are not applied here and need
            // BuildMoveStoryboard.
            if (sb.Duration != MoveRateAsDuration || sb.AutoReverse != MoveAutoReverse)
            {
                sb.Duration = MoveRateAsDuration;
                sb.AutoReverse = MoveAutoReverse;

                foreach (Timeline t in sb.Children)
                {
                    t.Duration = sb.Duration;
                    t.AutoReverse = sb.AutoReverse;
                }
            }

        }
    }
}
