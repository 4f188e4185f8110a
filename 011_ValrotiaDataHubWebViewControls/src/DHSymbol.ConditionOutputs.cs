/*
 * Maps the symbol's Condition string to one row of parallel lookup tables and copies that row's
 * color, text, blink, rotation, movement, progress and user values into the control's properties.
 * The row is found either by case-insensitive text match or by the first numeric upper bound the
 * value fits under. For each output group an override value replaces the table value when its Use
 * flag is set or when no row matches. Before-and-after snapshots yield change flags, and the
 * placeholder image is then chosen and reloaded if needed. Two smaller helpers clear the
 * supported-behavior flags and format the set ones into a readable summary.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;
using Valrotia.DataHubWebView;
using LookupTableMatchType = Valrotia.DataHubWebView.Controls.Symbol.LookupTableMatchType;

namespace Valrotia.DataHubWebView.Controls
{
    public partial class DHSymbol : ToggleButton, IControlInitialization, IControlSupportedBehavior, IHostAware, IDisposable
    {
        #region Private Methods

        /// <summary>
        /// Recomputes every condition-driven output from Condition and the tables. It does nothing
        /// until TextMatchKeysTable exists, even in NumericRange mode. The index it finds is shared
        /// through m_LookupTableIndex.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void DetermineConditionOutputs()
        {
            string imageName;
            Color newConditionColor;
            string newConditionText;

            if (TextMatchKeysTable == null)
                return;

            // A null Condition becomes empty so the string calls below have a value. An empty
            // condition matches only an empty key and never parses as a number.
            if (Condition == null)
                Condition = string.Empty;

            Color oldConditionColor = ConditionColor;
            string oldConditionText = ConditionText;

            // Determine whether this condition is valid.
            m_LookupTableIndex = -1;
            switch (LookupTableMatchType)
            {
                case LookupTableMatchType.TextMatch:
                    {
                        // Each table must hold at least MaximumConditions entries. With duplicate
                        // keys, the lowest index wins because the loop breaks on the first match.
                        for (int i = 0; i < MaximumConditions; i++)
                        {
                            if (TextMatchKeysTable[i].ToUpper() == Condition.ToString().ToUpperInvariant())
                            {
                                m_LookupTableIndex = i;
                                break;
                            }
                        }
                    }
                    break;
                case LookupTableMatchType.NumericRange:
                    {
                        double conditionAsNumber;
                        // Invariant culture with NumberStyles.Float, so "2.5" parses on any
                        // locale. Text that does not parse leaves the index at -1, an invalid
                        // condition.
                        if (double.TryParse(Condition, NumberStyles.Float, NumberFormatInfo.InvariantInfo, out conditionAsNumber))
                        {
                            if (IsConditionBoolean)
                            {
                                // Boolean conditions collapse to 0 or 1. For example, "-3" becomes
                                // 1 and "0" stays 0, so only the first two thresholds matter in
                                // practice.
                                if (conditionAsNumber != 0)
                                    conditionAsNumber = 1;
                            }
                            for (int i = 0; i < MaximumConditions; i++)
                            {
                                // Thresholds act as inclusive upper bounds checked in order. With
                                // table [10, 20, 30], a condition of 15 picks index 1, 10 picks
                                // index 0, and 35 matches nothing.
                                if (conditionAsNumber <= NumericValueRangeTable[i])
                                {
                                    m_LookupTableIndex = i;
                                    break;
                                }
                            }
                        }
                    }
                    break;
                default:
                    m_Trace.TraceWarning(string.Format("Unexpected value in swtich statement: {0}.", LookupTableMatchType.ToString()));
                    break;
            }

            // Hold off on updating to avoid unnecessary animation changes if we're only changing conditions and not *all* the visuals.
            m_SuspendUpdates = true;

            // Determine whether this condition is valid.
            ConditionIsValid = m_LookupTableIndex >= 0;

            if (ConditionIsValid)
            {
                CurrentTableIndex = m_LookupTableIndex;
                // ConditionFormatString receives the zero-based index as its first argument.
                CurrentTableIndexString = string.Format(ConditionFormatString, CurrentTableIndex);
            }
            else
            {
                CurrentTableIndex = -1;
                CurrentTableIndexString = "N/A: Out of range";
            }

            // When the condition is invalid, the override value is used even if
            // UseConditionColorOverride is false. The same rule holds for text, blink, rotation,
            // move and progress below.
            newConditionColor = ConditionIsValid && !UseConditionColorOverride ? ColorTable[m_LookupTableIndex] : ConditionColorOverride;
            newConditionText = ConditionIsValid && !UseConditionTextOverride ? TextTable[m_LookupTableIndex] : ConditionTextOverride;
            ConditionColor = newConditionColor;
            ConditionText = newConditionText;
            if (ShowConditionText)
            {
                // Text that is empty or only whitespace is turned into null, so nothing is
                // displayed.
                ConditionTextForSymbolDisplay = ConditionText.Trim() == string.Empty ? null : ConditionText;
            }
            else
            {
                this.ConditionTextForSymbolDisplay = null;
            }

            // Determine blinking.
            bool oldIsBlinking = IsBlinking;
            double oldBlinkRate = BlinkRate;
            // IsBlinking and BlinkRate share one switch, UseBlinkOverride, so both come from the
            // table row or both from the overrides.
            IsBlinking = ConditionIsValid && !UseBlinkOverride ? IsBlinkingTable[m_LookupTableIndex] : IsBlinkingOverride;
            BlinkRate = ConditionIsValid && !UseBlinkOverride ? BlinkRateTable[m_LookupTableIndex] : BlinkRateOverride;
            double blinkRate = BlinkRate;
            BlinkRateAsDuration = CalculateDurationFromRate(blinkRate);

            // Determine rotation.
            bool oldIsRotating = IsRotating;
            double oldRotationRate = RotationRate;
            IsRotating = ConditionIsValid && !UseRotationOverride ? IsRotatingTable[m_LookupTableIndex] : IsRotatingOverride;
            RotationRate = ConditionIsValid && !UseRotationOverride ? RotationRateTable[m_LookupTableIndex] : RotationRateOverride;
            // A zero rate forces rotation off even when the table or override says it should
            // rotate.
            if (RotationRate == 0)
            {
                IsRotating = false;
            }
            RotationRateAsDuration = CalculateDurationFromRPM(RotationRate);

            // Determine movement.
            bool oldIsMoving = IsMoving;
            double oldMoveRate = MoveRate;
            IsMoving = ConditionIsValid && !UseMoveOverride ? IsMovingTable[m_LookupTableIndex] : IsMovingOverride;
            MoveRate = ConditionIsValid && !UseMoveOverride ? MoveRateTable[m_LookupTableIndex] : MoveRateOverride;
            double moveRate = MoveRate;
            MoveRateAsDuration = CalculateDurationFromRate(moveRate);

            // Determine progress.
            bool oldIsProgressing = IsShowingProgress;
            double oldProgressValue = ProgressPercentage;

            // Progress values are read only when progress is shown; otherwise the percentage stays
            // 0.
            IsShowingProgress = ConditionIsValid && !UseProgressOverride ? IsShowingProgressTable[m_LookupTableIndex] : IsShowingProgressOverride;
            double progressValue = 0;
            double progressPercentage = 0;
            if (IsShowingProgress)
            {
                progressValue = ConditionIsValid && !UseProgressOverride ? ProgressValueTable[m_LookupTableIndex] : ProgressValueOverride;
                // The value is normalized to 0 to 1. With min 0, max 200 and value 50, the result
                // is 0.25. If max is not above min, the percentage stays 0.
                if (ProgressMax > ProgressMin)
                {
                    progressPercentage = (progressValue - ProgressMin) / (ProgressMax - ProgressMin);
                }
                // Clamping keeps out-of-range values inside 0 to 1. For example, a value of 250
                // with max 200 gives 1.
                progressPercentage = Math.Min(Math.Max(progressPercentage, 0), 1);
            }
            ProgressPercentage = progressPercentage;

            // Populate UserTable values.
            UserText1 = ConditionIsValid ? UserText1Table[m_LookupTableIndex] : string.Empty;
            // These user outputs have no override. An invalid condition yields empty text, 0,
            // false, Transparent and null.
            UserText2 = ConditionIsValid ? UserText2Table[m_LookupTableIndex] : string.Empty;
            UserValue1 = ConditionIsValid ? UserValue1Table[m_LookupTableIndex] : 0;
            UserValue2 = ConditionIsValid ? UserValue2Table[m_LookupTableIndex] : 0;
            UserBoolean1 = ConditionIsValid ? UserBoolean1Table[m_LookupTableIndex] : false;
            UserBoolean2 = ConditionIsValid ? UserBoolean2Table[m_LookupTableIndex] : false;
            UserColor1 = ConditionIsValid ? UserColor1Table[m_LookupTableIndex] : Colors.Transparent;
            UserColor2 = ConditionIsValid ? UserColor2Table[m_LookupTableIndex] : Colors.Transparent;
            UserObject1 = ConditionIsValid ? UserObject1Table[m_LookupTableIndex] : null;
            UserObject2 = ConditionIsValid ? UserObject2Table[m_LookupTableIndex] : null;

            // Reenable updating (since we have all the properties sent that we needed).
            m_SuspendUpdates = false;

            // Note which outputs differ from the old ones.
            m_ConditionHasChanged = oldConditionColor != ConditionColor || oldConditionText != ConditionText;
            // Each flag compares the snapshot taken before assignment with the value just
            // computed, so it is true only if the output actually moved.
            m_BlinkHasChanged = oldIsBlinking != IsBlinking || oldBlinkRate != BlinkRate;
            m_RotationHasChanged = oldIsRotating != IsRotating || oldRotationRate != RotationRate;
            m_MoveHasChanged = oldIsMoving != IsMoving || oldMoveRate != MoveRate;
            m_ProgressHasChanged = oldIsProgressing != IsShowingProgress || oldProgressValue != ProgressPercentage;
            // Sign flags catch direction or zero crossings, not magnitude. A rate going from 2 to
            // -1, or from 0 to 0.5, sets the flag; a rate going from 2 to 5 does not.
            m_BlinkRateSignHasChanged = Math.Sign(oldBlinkRate) != Math.Sign(BlinkRate);
            m_RotationRateSignHasChanged = Math.Sign(oldRotationRate) != Math.Sign(RotationRate);
            m_MoveRateSignHasChanged = Math.Sign(oldMoveRate) != Math.Sign(MoveRate);
            // This default image path is kept unless the special case below replaces it.
            imageName = @"Images/DHSymbolDefaultImage.png";

            // Any exception while choosing the special image is swallowed, so imageName keeps its
            // default.
            try
            {
                // The special image applies only in Run mode, for an invalid condition, under that
                // exact SymbolSet name and with no CategoryFilter.
                if (m_HostingApplication != null && m_HostingApplication.EditorMode == EditorModes.Run && !ConditionIsValid && SymbolSet == "Valrotia Symbols" && string.IsNullOrEmpty(CategoryFilter))
                {
                    switch (Condition.ToLower())
                    {
                        case "jane doe":
                        case "john roe":
                        case "mary major":
                        case "richard miles":
                        case "alice example":
                        case "bruce sample":
                        case "carol tester":
                        case "dave example":
                        case "erin sample":
                        case "frank tester":
                            // The path is built from the condition with spaces removed and its
                            // case kept. For example, "ab cd" gives
                            // "/DataHubWebView;component/Icons/128/abcd.jpg".
                            imageName = string.Format("{0}/{1}/{2}.{3}", new object[] { @"/DataHubWebView;component/Icons", 128, Condition.Replace(" ", string.Empty), "jpg" });
                            break;
                    }
                }
            }
            catch
            {
            }

            // The template part is null before the template is applied, and then no image update
            // happens. A Source that is not a BitmapImage is also left alone.
            Image image = GetTemplateChild("SymbolPlaceholderImage") as Image;
            // Only update if different
            if (image != null && image.Source is BitmapImage && !((BitmapImage)image.Source).UriSource.OriginalString.Contains(imageName))
            {
                // Rebuild.  Forece ReleaseBitmapImage just in case anyways.
                ImageHelper.ReleaseBitmapImage(image, image.Source);
                // The old bitmap is released first, then a new one is created from the relative
                // URI. This runs only when the current source's original URI does not already
                // contain imageName.
                image.Source = ImageHelper.CreateBitmapImage(image, new Uri(imageName, UriKind.Relative));
            }
        }

        /// <summary>
        /// Clears all thirteen m_Supports flags so they can be set again from scratch.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ResetSupportedBehaviorFlags()
        {
            m_SupportsAccentColor1 = false;
            m_SupportsAccentColor2 = false;
            m_SupportsBaseColor = false;
            m_SupportsConditionColor = false;
            m_SupportsConditionColorOpacity = false;
            m_SupportsConditionText = false;
            m_SupportsBlink = false;
            m_SupportsRotation = false;
            m_SupportsMove = false;
            m_SupportsProgress = false;
            m_SupportsProgressColor = false;
            m_SupportsShadowColor = false;
            m_SupportsGlassiness = false;
        }

        /// <summary>
        /// Builds a summary from the support flags in a fixed display order. Each entry starts with
        /// a newline, a tab and a bullet.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private string GetSupportedBehavior()
        {
            StringBuilder supportedBehaviors = new StringBuilder();
            if (m_SupportsBaseColor)
                supportedBehaviors.Append("\n\t• Base Color");
            if (m_SupportsAccentColor1)
                supportedBehaviors.Append("\n\t• Accent Color 1");
            if (m_SupportsAccentColor2)
                supportedBehaviors.Append("\n\t• Accent Color 2");
            if (m_SupportsShadowColor)
                supportedBehaviors.Append("\n\t• Shadow Color");
            if (m_SupportsGlassiness)
                supportedBehaviors.Append("\n\t• Glassiness");
            if (m_SupportsConditionColor)
                supportedBehaviors.Append("\n\t• Condition Color");
            if (m_SupportsConditionColorOpacity)
                supportedBehaviors.Append("\n\t• Condition Color Opacity");
            if (m_SupportsConditionText)
                supportedBehaviors.Append("\n\t• Condition Text");
            if (m_SupportsBlink)
                supportedBehaviors.Append("\n\t• Blink");
            if (m_SupportsRotation)
                supportedBehaviors.Append("\n\t• Rotation");
            if (m_SupportsMove)
                supportedBehaviors.Append("\n\t• Move");
            if (m_SupportsProgress)
                supportedBehaviors.Append("\n\t• Progress");
            // The header is inserted ahead of the entries, so base color plus blink gives "This
            // symbol supports:\n\t• Base Color\n\t• Blink". With no flags set, the result is just
            // "None".
            if (supportedBehaviors.Length > 0)
            {
                supportedBehaviors.Insert(0, "This symbol supports:");
            }
            else
            {
                supportedBehaviors.Append("None");
            }
            return supportedBehaviors.ToString();
        }

        #endregion
    }
}
