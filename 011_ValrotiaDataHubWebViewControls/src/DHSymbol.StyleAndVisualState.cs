/*
 * Resolves which symbol-map entry this toggle button shows and turns it into a XAML style file and
 * key. It then applies that style from a control template file and builds and drives the blink,
 * rotation and move storyboards. LoadSymbolMapSymbol chooses one Symbol among the versions that
 * share the selected ID and writes its set, ID, version, category, file path and style key back
 * onto the control. LoadXamlStyle fetches the Style for XamlStyleKey from m_ControlTemplateFile,
 * copies some of its setter values onto the control and applies the template. Once the tables have
 * been initialized, OnApplyTemplate calls InitializeStoryboardsAndBehavior, which rebuilds the
 * storyboards and ends in UpdateVisualState. Both load methods do nothing while
 * SymbolNeedsUpgradeFromBeta returns true.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media.Animation;

using Valrotia.DataHubWebView;

namespace Valrotia.DataHubWebView.Controls
{
    public partial class DHSymbol : ToggleButton, IControlInitialization, IControlSupportedBehavior, IHostAware, IDisposable
    {

        #region "XamlStyle" and SymbolMapSymbol

        /// <summary>
        /// Selection order is: the entry matching SelectedSymbolVersion when versionSpecific is
        /// true and that version is positive; then one matching a positive PreferredSymbolVersion;
        /// then the highest SymbolSetVersion. Example: matches at versions 1.0 and 2.0,
        /// versionSpecific false and no preferred version, so the 2.0 entry is chosen.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void LoadSymbolMapSymbol(bool versionSpecific)
        {

            if (!SymbolNeedsUpgradeFromBeta())
            {

                // Calls made while a load is already running return here at once; the flag is
                // cleared only at the end of the method.
                if (m_LoadingSymbolInProgress)
                {
                    return;
                }

                // With neither ID set there is nothing to look up, and the in-progress flag is
                // never raised.
                if (string.IsNullOrEmpty(SelectedSymbolID) && string.IsNullOrEmpty(SymbolID))
                {
                    return;
                }

                m_LoadingSymbolInProgress = true;

                if (string.IsNullOrEmpty(SelectedSymbolID))
                {
                    SelectedSymbolID = SymbolID;
                }

                // A missing or non-positive selected version is treated as unset and replaced by
                // SymbolVersion.
                if (!SelectedSymbolVersion.HasValue || !(SelectedSymbolVersion.Value > 0))
                {
                    SelectedSymbolVersion = SymbolVersion;
                }

                IList<DataHubWebView.Symbol> matchingSymbols = SymbolMapHelper.GetSymbolsByID(SymbolSet, SelectedSymbolID);
                // SelectedSymbols takes the lookup result even when it is null or empty.
                this.SetValue(SelectedSymbolsProperty, matchingSymbols);

                if (matchingSymbols != null && matchingSymbols.Count > 0)
                {

                    // Feeds the version picker, ordered from lowest to highest symbol set version,
                    // with one ItemPickerItem per match.
                    this.SetValue(MatchingSymbolVersionsProperty, matchingSymbols.OrderBy(a => a.ParentSymbolMap.SymbolSetVersion).Select(a => new ItemPickerItem(a)).ToList());

                    DataHubWebView.Symbol matchMatch = null;

                    if (versionSpecific && SelectedSymbolVersion.HasValue && SelectedSymbolVersion.Value > 0)
                    {
                        matchMatch = matchingSymbols.Where(MatchesSelectedVersion).FirstOrDefault();
                    }

                    if (matchMatch == null)
                    {
                        double? preferredSymbolVersion = PreferredSymbolVersion;
                        if (preferredSymbolVersion.HasValue && preferredSymbolVersion.Value > 0)
                        {
                            matchMatch = matchingSymbols.Where(MatchesPreferredVersion).FirstOrDefault();
                        }
                    }

                    if (matchMatch == null)
                    {
                        // First() cannot throw here because the list was checked to be non-empty
                        // above.
                        matchMatch = matchingSymbols.OrderByDescending(a => a.ParentSymbolMap.SymbolSetVersion).First();
                    }

                    SymbolMapSymbol = matchMatch;
                    // The chosen entry overwrites both the Symbol* and SelectedSymbol* values, so
                    // the two sets agree after a successful load.
                    SymbolSet = SymbolMapSymbol.ParentSymbolMap.SymbolSet;
                    SymbolID = SymbolMapSymbol.SymbolID;
                    SymbolVersion = SymbolMapSymbol.ParentSymbolMap.SymbolSetVersion;
                    SelectedSymbolID = SymbolMapSymbol.SymbolID;
                    SelectedSymbolVersion = SymbolMapSymbol.ParentSymbolMap.SymbolSetVersion;
                    CategoryFilter = SymbolMapSymbol.Category;

                    XamlStyleFilename = SymbolMapSymbol.FullPath;
                    // Clearing the key first means the next assignment is a change from null, even
                    // when the new key equals the old one.
                    XamlStyleKey = null;
                    XamlStyleKey = SymbolMapSymbol.Style;

                    // An earlier SymbolID message is cleared only under these two upgrade
                    // instructions.
                    if (UpgradeInstructions == "InitializeUsingSymbolID" || UpgradeInstructions == "InitializeUsingXamlStyle")
                    {
                        SetParameterInformationString("SymbolID", string.Empty, false, false, false);
                    }

                }
                else
                {

                    // The not-found message is reported only while initialization has not
                    // completed.
                    if (!string.IsNullOrEmpty(SelectedSymbolID) && !m_InitializationComplete)
                    {
                        SetParameterInformationString("SymbolID", string.Format("Unable to find a match for Symbol ID {0}.", SymbolID), true, false, true);
                    }

                    // When nothing matches, the picker list, the symbol, both IDs and the style
                    // file and key are cleared; SymbolSet and the version values keep their old
                    // values.
                    this.SetValue(MatchingSymbolVersionsProperty, null);
                    SymbolMapSymbol = null;
                    SelectedSymbolID = null;
                    SymbolID = null;
                    XamlStyleFilename = null;
                    XamlStyleKey = null;

                }

                m_LoadingSymbolInProgress = false;

            }

        }

        #endregion


        #region "XamlStyle"


        /// <summary>
        /// The handler is always removed first, so calling with true twice still subscribes once,
        /// and false only detaches. Nothing happens while no template file is set.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void AttachXamlFile(bool attached)
        {

            if(m_ControlTemplateFile != null)
            {
                m_ControlTemplateFile.RemoveXamlStylesChanged(ControlTemplateFile_XamlStylesChanged);
                if (attached)
                {
                    m_ControlTemplateFile.AddXamlStylesChanged(ControlTemplateFile_XamlStylesChanged);
                }
            }

        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ControlTemplateFile_XamlStylesChanged(object sender, EventArgs e)
        {
            // Reapplies the style each time the template file reports that its styles changed.
            LoadXamlStyle();
        }

        /// <summary>
        /// A style missing from the file sets m_MissingXamlStyle and reports against
        /// SelectedSymbolID. The next successful lookup clears that message before the style is
        /// applied.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void LoadXamlStyle()
        {

            if (!SymbolNeedsUpgradeFromBeta())
            {

                if (m_ControlTemplateFile == null)
                {
                    return;
                }

                if(string.IsNullOrEmpty(XamlStyleKey))
                {
                    return;
                }

                Style style = m_ControlTemplateFile.GetStyle(XamlStyleKey);

                if(style == null)
                {
                    m_MissingXamlStyle = true;
                    SetParameterInformationString("SelectedSymbolID", "Xaml Style is missing.", true, false, true);
                    return;
                }

                if(m_MissingXamlStyle)
                {
                    SetParameterInformationString("SelectedSymbolID", string.Empty, false, false, false);
                }

                this.Style = style;
                m_MissingXamlStyle = false;

                // StyleName and StyleDescription setter values are copied onto the control's own
                // properties. A SymbolID setter whose value differs from the current SymbolID
                // replaces it and is traced.
                foreach(Setter aSetter in (this.Style.Setters as IList<SetterBase>))
                {

                    if (aSetter.Property == StyleNameProperty)
                    {
                        this.SetValue(aSetter.Property, aSetter.Value);
                        continue;
                    }

                    if(aSetter.Property == StyleDescriptionProperty)
                    {
                        this.SetValue(aSetter.Property, aSetter.Value);
                        continue;
                    }

                    if(aSetter.Property == SymbolIDProperty)
                    {
                        if (aSetter.Value != null)
                        {
                            if (aSetter.Value.ToString() != SymbolID)
                            {
                                m_Trace.TraceInformation(string.Format("Selected SymbolID ({0}) does not match Style Setter SymbolID ({1}) -- likely due to directly manipulating the XamlStyle property.", SelectedSymbolID, aSetter.Value));
                                SymbolID = aSetter.Value.ToString();
                                continue;
                            }
                        }
                    }

                }

                // If ApplyTemplate or InitialXamlStyleApplied throws, the message is reported and
                // Style is set back to null.
                try
                {
                    this.ApplyTemplate();
                    InitialXamlStyleApplied();
                }
                catch(Exception ex)
                {
                    SetParameterInformationString("SelectedSymbolID", "XAML template failed: " + ex.Message, true, false, true);
                    this.Style = null;
                }

            }

        }

        #endregion



        /// <summary>
        /// Named template parts are looked up again for every applied template; a part the template
        /// lacks comes back as null through the as casts.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void OnApplyTemplate()
        {

            SymbolPlaceholderTitleTextBlock = GetTemplateChild("SymbolPlaceholderTitleTextBlock") as TextBlock;
            SymbolPlaceholderTextBlock = GetTemplateChild("SymbolPlaceholderTextBlock") as TextBlock;

            string defaultUri = "/DataHubWebView;component/Images/DHSymbolDefaultImage.png";

            Image imageHolder = GetTemplateChild("SymbolPlaceholderImage") as Image;
            if (imageHolder != null)
            {

                // The previous bitmap is released before the default placeholder image is
                // assigned.
                ImageHelper.ReleaseBitmapImage(imageHolder, imageHolder.Source);
                imageHolder.Source = ImageHelper.CreateBitmapImage(imageHolder, new Uri(defaultUri, UriKind.Relative));  // this would take precedence over images in a style, so we set on every new style applied.

            }

            // Storyboards are built here only after the initialization tables exist.
            if(m_HaveTablesBeenInitialized)
            {
                InitializeStoryboardsAndBehavior();
            }

        }


        #region "Behaviors"

        /// <summary>
        /// Does nothing before initialization completes or while updates are suspended. Otherwise
        /// it evaluates the conditions, updates the non-animated behaviors, and then handles the
        /// blink, rotation and move storyboards. A storyboard is restarted only when it was
        /// rebuilt, its behavior changed, or its AutoReverse or Duration no longer matches the
        /// current settings.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void UpdateVisualState()
        {

            if (m_InitializationComplete)
            {

                if (m_SuspendUpdates)
                {
                    return;
                }

                DetermineConditionOutputs();

                UpdateNonAnimationBehaviors();

                Storyboard sb;
                double positionOffsetAsPercentage;

                sb = this.Resources[STORYBOARD_Blink] as Storyboard;
                positionOffsetAsPercentage = 0;
                if (sb != null)
                {
                    if (m_BlinkStoryboardRebuilt || m_BlinkHasChanged || sb.AutoReverse != BlinkAutoReverse || sb.Duration != BlinkRateAsDuration)
                    {

                        if (sb.GetCurrentState() == ClockState.Active)
                        {
                            // The position is taken as a fraction of the old duration before the
                            // properties are updated, so it carries over to a new rate. Example:
                            // 300 ms into a 1 s storyboard gives 0.3.
                            positionOffsetAsPercentage = sb.GetCurrentTime().Ticks / Convert.ToDouble(sb.Duration.TimeSpan.Ticks);
                        }
                        else
                        {
                            positionOffsetAsPercentage = 0;
                        }

                        UpdateBlinkStoryboardProperties();

                        if (m_BlinkRateSignHasChanged)
                        {
                            // When the rate changes sign, the offset is counted from the other
                            // end: 0.3 becomes 0.7.
                            positionOffsetAsPercentage = 1.0 - positionOffsetAsPercentage;
                        }
                        // Starts or stops according to IsBlinking, beginning at the computed
                        // offset.
                        BeginStopStoryboard(sb, IsBlinking, positionOffsetAsPercentage);

                    }
                }

                sb = this.Resources[STORYBOARD_Rotation] as Storyboard;
                positionOffsetAsPercentage = 0;
                if (sb != null)
                {
                    // Same sequence as for blink, using the rotation flags and settings.
                    if (m_RotationStoryboardRebuilt || m_RotationHasChanged || sb.AutoReverse != RotationAutoReverse || sb.Duration != RotationRateAsDuration)
                    {

                        if (sb.GetCurrentState() == ClockState.Active)
                        {
                            positionOffsetAsPercentage = sb.GetCurrentTime().Ticks / Convert.ToDouble(sb.Duration.TimeSpan.Ticks);
                        }
                        else
                        {
                            positionOffsetAsPercentage = 0;
                        }

                        UpdateRotationStoryboardProperties();

                        if (m_RotationRateSignHasChanged)
                        {
                            positionOffsetAsPercentage = 1.0 - positionOffsetAsPercentage;
                        }
                        // Starts or stops according to IsRotating.
                        BeginStopStoryboard(sb, IsRotating, positionOffsetAsPercentage);

                    }
                }

                sb = this.Resources[STORYBOARD_Move] as Storyboard;
                positionOffsetAsPercentage = 0;
                if (sb != null)
                {
                    // Same sequence again, using the move flags and settings.
                    if (m_MoveStoryboardRebuilt || m_MoveHasChanged || sb.AutoReverse != MoveAutoReverse || sb.Duration != MoveRateAsDuration)
                    {

                        if (sb.GetCurrentState() == ClockState.Active)
                        {
                            positionOffsetAsPercentage = sb.GetCurrentTime().Ticks / Convert.ToDouble(sb.Duration.TimeSpan.Ticks);
                        }
                        else
                        {
                            positionOffsetAsPercentage = 0;
                        }

                        UpdateMoveStoryboardProperties();

                        if (m_MoveRateSignHasChanged)
                        {
                            positionOffsetAsPercentage = 1.0 - positionOffsetAsPercentage;
                        }
                        // Starts or stops according to IsMoving.
                        BeginStopStoryboard(sb, IsMoving, positionOffsetAsPercentage);

                    }
                }

                // The rebuilt flags are cleared only after all three storyboards have been
                // checked. The HasChanged and RateSignHasChanged flags are not reset here.
                m_BlinkStoryboardRebuilt = false;
                m_RotationStoryboardRebuilt = false;
                m_MoveStoryboardRebuilt = false;

            }

        }

        /// <summary>
        /// Supported-behavior flags are reset and non-animation behaviors bound before the three
        /// storyboards are rebuilt. SupportedBehavior is then computed and announced before
        /// UpdateVisualState runs. Without initialized tables, a warning is traced but the steps
        /// still run.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void InitializeStoryboardsAndBehavior()
        {

            if (!m_HaveTablesBeenInitialized)
            {
                m_Trace.TraceWarning("ProcessInitializationString() should have already been called!");
            }

            ResetSupportedBehaviorFlags();

            BindNonAnimationBehaviors();

            BuildBlinkStoryboard();
            BuildRotationStoryboard();
            BuildMoveStoryboard();

            SupportedBehavior = GetSupportedBehavior();
            FireSupportedBehaviorChanged();
            UpdateVisualState();

        }

        #endregion

    }
}
