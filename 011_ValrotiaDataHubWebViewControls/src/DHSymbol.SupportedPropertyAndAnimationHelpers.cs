#region
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using System.Windows.Media.Animation;
using Valrotia.DataHubWebView.Controls;
#endregion

namespace Valrotia.DataHubWebView.Controls
{
    public partial class DHSymbol : ToggleButton, IControlInitialization, IControlSupportedBehavior, IHostAware, IDisposable
    {
        #region IControlSupportedBehavior

        /// <summary>
        /// Gets whether a specified property is supported by this control.
        /// </summary>
        /// <param name="propertyName">
        /// Name of the property to check.
        /// </param>
        /// <returns>
        /// true if the property is supported.
        /// false otherwise.
        /// </returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        bool IControlSupportedBehavior.DoesControlSupportProperty(string propertyName)
        {
            // An indexed name keeps only the part before the first bracket, so "ColorTable[2]" is
            // checked as "ColorTable".
            if (Enumerable.Contains(propertyName, '['))
            {
                propertyName = propertyName.Substring(0, propertyName.IndexOf('['));
            }

            // Related look and animation properties share one support flag, so the whole group is
            // supported or not supported together.
            switch (propertyName)
            {
                case DP_BaseColor:
                    return m_SupportsBaseColor;
                case DP_AccentColor1:
                    return m_SupportsAccentColor1;
                case DP_AccentColor2:
                    return m_SupportsAccentColor2;
                case DP_ShadowColor:
                    return m_SupportsShadowColor;
                case DP_Glassiness:
                    return m_SupportsGlassiness;
                case DP_ConditionColor:
                case DP_ColorTable:
                case DP_ConditionColorOverride:
                    return m_SupportsConditionColor;
                case DP_ConditionColorOpacity:
                    return m_SupportsConditionColorOpacity;
                case DP_ConditionText:
                case DP_TextTable:
                case DP_ConditionTextOverride:
                    return m_SupportsConditionText;
                case DP_IsBlinkingTable:
                case DP_IsBlinkingOverride:
                case DP_BlinkRateTable:
                case DP_BlinkRateOverride:
                case DP_UseBlinkOverride:
                case DP_BlinkAutoReverse:
                case DP_BlinkType:
                case DP_BlinkColor:
                    return m_SupportsBlink;
                // Blink dash arrays are always reported as unsupported, whatever the blink
                // setting.
                case DP_BlinkDashArray:
                    return false;
                case DP_IsRotatingTable:
                case DP_IsRotatingOverride:
                case DP_RotationRateTable:
                case DP_RotationRateOverride:
                case DP_UseRotationOverride:
                case DP_RotationAutoReverse:
                    return m_SupportsRotation;
                case DP_IsMovingTable:
                case DP_IsMovingOverride:
                case DP_MoveRateTable:
                case DP_MoveRateOverride:
                case DP_UseMoveOverride:
                case DP_MoveAutoReverse:
                case DP_MoveStartPoint:
                case DP_MoveEndPoint:
                    return m_SupportsMove;
                case DP_IsShowingProgressTable:
                case DP_IsShowingProgressOverride:
                case DP_ProgressValueTable:
                case DP_ProgressValueOverride:
                case DP_UseProgressOverride:
                case DP_ProgressMin:
                case DP_ProgressMax:
                    return m_SupportsProgress;
                case DP_ProgressColor:
                    return m_SupportsProgressColor;
                // Progress direction is always reported as unsupported, even when progress itself
                // is supported.
                case DP_ProgressDirection:
                    return false;
            }

            // Any other name is supported only if the runtime type has a public property with that
            // exact name. An unknown name returns false rather than throwing.
            return (GetType().GetProperty(propertyName) != null);
        }
        #endregion

        #region IHostAware

        /// <summary>
        /// Helper to add an element to the resources collection.
        /// </summary>
        /// <param name="resourceParent">
        /// Element whose resources are checked for an existing key.
        /// </param>
        /// <param name="resource">
        /// Resource object to save.
        /// </param>
        /// <param name="key">
        /// Key to store the resource with.
        /// </param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void AddResource(FrameworkElement resourceParent, object resource, string key)
        {
            // An existing entry with the same key is removed before the add, because adding a key
            // that is already present throws.
            if (resourceParent.Resources.Contains(key))
            {
                Resources.Remove(key);
            }

            Resources.Add(key, resource);
        }
        #endregion

        #region Transform support

        /// <summary>
        /// Helper to get the appropriate transform type from the root of a visual tree.
        /// </summary>
        /// <param name="element">
        /// Root element to check for tranforms.
        /// </param>
        /// <param name="transformType">
        /// Transform to retrieve from the visual tree.
        /// </param>
        /// <returns>
        /// Transform of the requested type if found.
        /// Otherwise, creates a new transform of the requested type.
        /// </returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private Transform GetTransform(UIElement element, Type transformType)
        {
            // The group is rebuilt in a fixed order: other transforms first, then scale, then
            // rotate, then translate. Children of a TransformGroup apply in order, so the shape is
            // scaled and spun about its origin before it is moved, and a move path is not itself
            // rotated or scaled.
            Transform renderTransform = element.RenderTransform;
            List<Transform> transformChildren = new List<Transform>();
            Transform scaleTransform = null;
            Transform rotateTransform = null;
            Transform translateTransform = null;

            // A lone render transform is wrapped in a group so rotate, move and scale effects can
            // sit beside it. The origin is set to the centre only here, so rotation and scaling
            // happen about the middle of the element.
            if (!(renderTransform is TransformGroup))
            {
                Transform existingTransform = renderTransform;
                renderTransform = new TransformGroup();
                if (null != existingTransform)
                {
                    (renderTransform as TransformGroup).Children.Add(existingTransform);
                }
                element.RenderTransform = renderTransform;
                element.RenderTransformOrigin = new Point(0.5, 0.5);
            }

            TransformGroup transformGroup = renderTransform as TransformGroup;

            foreach (Transform t in transformGroup.Children)
            {
                // A transform of the exact requested type is returned as is, and the group is left
                // in its current order. Only a newly created transform causes the reordering
                // below.
                if (t.GetType() == transformType)
                {
                    return t;
                }

                if (t is RotateTransform)
                {
                    rotateTransform = t;
                }
                else if (t is TranslateTransform)
                {
                    translateTransform = t;
                }
                else if (t is ScaleTransform)
                {
                    scaleTransform = t;
                }
                else
                {
                    // Transforms that are not scale, rotate or translate keep their relative order
                    // and stay ahead of the three managed kinds.
                    transformChildren.Add(t);
                }
            }

            // The requested type must have a public parameterless constructor. A new rotate,
            // translate or scale transform replaces any earlier one of the same kind in its slot.
            Transform newTransform = Activator.CreateInstance(transformType) as Transform;

            if (newTransform is RotateTransform)
            {
                rotateTransform = newTransform;
            }
            else if (newTransform is TranslateTransform)
            {
                translateTransform = newTransform;
            }

            if (newTransform is ScaleTransform)
            {
                scaleTransform = newTransform;
            }

            // The children are cleared and added back so the fixed order holds no matter where the
            // transforms sat before.
            transformGroup.Children.Clear();

            foreach (Transform t in transformChildren)
            {
                transformGroup.Children.Add(t);
            }

            if (null != scaleTransform)
            {
                transformGroup.Children.Add(scaleTransform);
            }

            if (null != rotateTransform)
            {
                transformGroup.Children.Add(rotateTransform);
            }

            if (null != translateTransform)
            {
                transformGroup.Children.Add(translateTransform);
            }

            return newTransform;
        }
        #endregion

        #region Animation Support

        /// <summary>
        /// Helper method to support adding children to a storyboard while it is playing.
        /// </summary>
        /// <param name="sb">
        /// Storyboard to add a new child to.
        /// </param>
        /// <param name="animation">
        /// New child element to add.
        /// </param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void StoryboardAddChild(Storyboard sb, Timeline animation)
        {
            // Silverlight does not allow the children of an active storyboard to change, so it is
            // stopped first and begun again after the add. The restart begins from the start, so
            // the earlier playback position is lost.
            ClockState bClockState = sb.GetCurrentState();

            if (bClockState != ClockState.Stopped)
            {
                m_Trace.TraceVerbose("Attempting to add a Storyboard animation child while the Storyboard is active.");
            }

            if (bClockState != ClockState.Stopped)
            {
                sb.Stop();
            }

            sb.Children.Add(animation);
            if (bClockState != ClockState.Stopped)
            {
                sb.Begin();
            }
        }

        /// <summary>
        /// Attempts to either stop a <see cref="Storyboard"/> or stop
        /// and play a <see cref="Storyboard"/>.
        /// </summary>
        /// <param name="storyboard">
        /// <see cref="Storyboard"/> to attempt to stop.
        /// </param>
        /// <param name="begin">
        /// True to stop and play.
        /// False to stop.
        /// </param>
        /// <param name="percentComplete">
        /// (optional) Percent completed to start playing at.  Only used if 
        /// begin is true.
        /// </param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void BeginStopStoryboard(Storyboard storyboard, bool begin, double? percentComplete = null)
        {
            // A null storyboard is ignored.
            if (null != storyboard)
            {
                // Can't play through infinitely
                if (storyboard.Duration == new Duration(TimeSpan.MaxValue))
                {
                    begin = false;
                }

                if (begin)
                {
                    // Stopping before Begin makes playback always start from zero, even when the
                    // storyboard was already running.
                    storyboard.Stop();
                    storyboard.Begin();

                    if (percentComplete.HasValue)
                    {
                        // The fraction scales the duration in ticks. For example, 0.25 of a 4
                        // second duration seeks to 1 second. The value is a fraction from 0 to 1,
                        // not a value from 0 to 100.
                        TimeSpan ts = new TimeSpan(Convert.ToInt64((percentComplete.Value * Convert.ToDouble(storyboard.Duration.TimeSpan.Ticks))));
                        storyboard.Seek(ts);
                    }
                }
                else if (ClockState.Stopped != storyboard.GetCurrentState())
                {
                    storyboard.Stop();
                }
            }
        }
        #endregion
    }
}
