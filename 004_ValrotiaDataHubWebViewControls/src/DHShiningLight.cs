/*
 * A templated light control that recolours the gradient fill of its template and switches between
 * the LightOn, LightOff and LightFlashing visual states. Nearly every dependency property change
 * ends in UpdateStates. UpdateStates does nothing until OnApplyTemplate has cached the template
 * parts, the flashing storyboard and the gradient brush. After that it rewrites the gradient
 * stops, the reflection visibility and the storyboard timing, then picks the visual state. A
 * hosting element supplies editor parameters, whose information strings EnableDisableParameters
 * keeps in step with AutoCalculateGradient. Editor mode changes and the end of initialization run
 * the same update again.
 */
using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using System.Windows.Shapes;
using System.Linq;

namespace Valrotia.DataHubWebView.Controls
{
    public class DHShiningLight : Control, IHostAware, IControlInitialization, IDisposable
    {
        /// <summary>
        /// Sets DefaultStyleKey so the theme style keyed on this type supplies the template.
        /// Subscribes to Loaded so the visual state is applied once more, without transitions, when
        /// the control enters the tree.
        /// </summary>
        public DHShiningLight()
        {
            DefaultStyleKey = typeof(DHShiningLight);
            Loaded += DHShiningLight_Loaded;
        }

        #region Events

        public event EventHandler<ShiningLightEventArgs> LightOn;
        public event EventHandler<ShiningLightEventArgs> LightOff;
        public event EventHandler<ShiningLightEventArgs> LightFlashingChanged;
        public event EventHandler<ShiningLightEventArgs> PrimaryLightColorChanged;
        public event EventHandler<ShiningLightEventArgs> BrightnessAdjustmentChanged;

        /// <summary>
        /// Each Fire method raises its event with this control as sender and in new event args, and
        /// does nothing when there are no subscribers.
        /// </summary>
        void FireLightOn()
        {
            if (LightOn != null)
                LightOn(this, new ShiningLightEventArgs((this)));
        }

        void FireLightOff()
        {
            if (LightOff != null)
                LightOff(this, new ShiningLightEventArgs(this));
        }

        void FireLightFlashingChanged()
        {
            if (LightFlashingChanged != null)
                LightFlashingChanged(this, new ShiningLightEventArgs(this));
        }

        void FirePrimaryLightColorChanged()
        {
            if (PrimaryLightColorChanged != null)
                PrimaryLightColorChanged(this, new ShiningLightEventArgs(this));
        }

        void FireBrightnessAdjustmentChanged()
        {
            if (BrightnessAdjustmentChanged != null)
                BrightnessAdjustmentChanged(this, new ShiningLightEventArgs(this));
        }

        #endregion Events

        #region Dependency Properties

        private const string PARAMETER_GradientStopColor0 = "LinearGradientBrush.GradientStops[0].Color";
        private const string PARAMETER_GradientStopColor1 = "LinearGradientBrush.GradientStops[1].Color";
        private const string PARAMETER_GradientStopColor2 = "LinearGradientBrush.GradientStops[2].Color";
        private const string PARAMETER_GradientStopColor3 = "LinearGradientBrush.GradientStops[3].Color";
        private const string PARAMETER_GradientStopOffset0 = "LinearGradientBrush.GradientStops[0].Offset";
        private const string PARAMETER_GradientStopOffset1 = "LinearGradientBrush.GradientStops[1].Offset";
        private const string PARAMETER_GradientStopOffset2 = "LinearGradientBrush.GradientStops[2].Offset";
        private const string PARAMETER_GradientStopOffset3 = "LinearGradientBrush.GradientStops[3].Offset";

        /// <summary>
        /// The PARAMETER_ constants serve twice: as dependency property names, and as the names
        /// EnableDisableParameters passes to the hosting element to look up editor parameters.
        /// Renaming one therefore affects both.
        /// </summary>
        private const string PARAMETER_IsLightOn = "IsLightOn";
        public static readonly DependencyProperty IsLightOnProperty =
            DependencyProperty.Register(
            PARAMETER_IsLightOn, typeof(bool), typeof(DHShiningLight),
            new PropertyMetadata(true, IsLightOn_Changed));

        public bool IsLightOn
        {
            get { return (bool)GetValue(IsLightOnProperty); }
            set { SetValue(IsLightOnProperty, value); }
        }

        /// <summary>
        /// Raises LightOn or LightOff according to the new value, then goes through the shared
        /// handler so the visual state follows. Both events are raised before the state changes.
        /// </summary>
        static void IsLightOn_Changed(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            DHShiningLight ctrl = sender as DHShiningLight;

            if (ctrl.IsLightOn)
            {
                ctrl.FireLightOn();
            }
            else
            {
                ctrl.FireLightOff();
            }

            DependencyProperty_Changed(sender, e);
        }

        private const string PARAMETER_IsLightFlashing = "IsLightFlashing";
        public static readonly DependencyProperty IsLightFlashingProperty =
            DependencyProperty.Register(
            PARAMETER_IsLightFlashing, typeof(bool), typeof(DHShiningLight),
            new PropertyMetadata(false, IsLightFlashing_Changed));

        public bool IsLightFlashing
        {
            get { return (bool)GetValue(IsLightFlashingProperty); }
            set { SetValue(IsLightFlashingProperty, value); }
        }

        /// <summary>
        /// Raises LightFlashingChanged on every change, in either direction, before the visual
        /// state is updated.
        /// </summary>
        static void IsLightFlashing_Changed(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            DHShiningLight ctrl = sender as DHShiningLight;
            ctrl.FireLightFlashingChanged();

            DependencyProperty_Changed(sender, e);
        }

        private const string PARAMETER_AutoCalculateGradient = "AutoCalculateGradient";
        public static readonly DependencyProperty AutoCalculateGradientProperty =
            DependencyProperty.Register(
            PARAMETER_AutoCalculateGradient, typeof(bool), typeof(DHShiningLight),
            new PropertyMetadata(true, AutoCalculateGradient_Changed));

        public bool AutoCalculateGradient
        {
            get { return (bool)GetValue(AutoCalculateGradientProperty); }
            set { SetValue(AutoCalculateGradientProperty, value); }
        }

        /// <summary>
        /// Refreshes the host's parameter hints before recomputing the gradient. It calls
        /// UpdateStates directly rather than the shared handler, but the effect on the visuals is
        /// the same.
        /// </summary>
        static void AutoCalculateGradient_Changed(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            DHShiningLight ctrl = sender as DHShiningLight;

            // update parameter information
            ctrl.EnableDisableParameters();

            // update light states
            ctrl.UpdateStates(true);
        }

        private const string PARAMETER_ShowGlassReflections = "ShowGlassReflections";
        public static readonly DependencyProperty ShowGlassReflectionsProperty =
            DependencyProperty.Register(
            PARAMETER_ShowGlassReflections, typeof(bool), typeof(DHShiningLight),
            new PropertyMetadata(true, DependencyProperty_Changed));

        public bool ShowGlassReflections
        {
            get { return (bool)GetValue(ShowGlassReflectionsProperty); }
            set { SetValue(ShowGlassReflectionsProperty, value); }
        }

        private const string PARAMETER_ShowMetalReflections = "ShowMetalReflections";
        public static readonly DependencyProperty ShowMetalReflectionsProperty =
            DependencyProperty.Register(
            PARAMETER_ShowMetalReflections, typeof(bool), typeof(DHShiningLight),
            new PropertyMetadata(true, DependencyProperty_Changed));

        public bool ShowMetalReflections
        {
            get { return (bool)GetValue(ShowMetalReflectionsProperty); }
            set { SetValue(ShowMetalReflectionsProperty, value); }
        }

        /// <summary>
        /// The default flash period is one second. UpdateStates copies this value, AutoReverse and
        /// RepeatBehavior onto the flashing storyboard and onto both of its animations.
        /// </summary>
        public static readonly DependencyProperty DurationProperty =
            DependencyProperty.Register(
            "Duration", typeof(Duration), typeof(DHShiningLight),
            new PropertyMetadata(new Duration(new System.TimeSpan(hours: 0,minutes: 0,seconds: 1)), DependencyProperty_Changed));

        public Duration Duration
        {
            get { return (Duration)GetValue(DurationProperty); }
            set { SetValue(DurationProperty, value); }
        }

        public static readonly DependencyProperty AutoReverseProperty =
            DependencyProperty.Register(
            "AutoReverse", typeof(bool), typeof(DHShiningLight),
            new PropertyMetadata(true, DependencyProperty_Changed));

        public bool AutoReverse
        {
            get { return (bool)GetValue(AutoReverseProperty); }
            set { SetValue(AutoReverseProperty, value); }
        }

        public static readonly DependencyProperty RepeatBehaviorProperty =
            DependencyProperty.Register(
            "RepeatBehavior", typeof(RepeatBehavior), typeof(DHShiningLight),
            new PropertyMetadata(RepeatBehavior.Forever, DependencyProperty_Changed));

        public RepeatBehavior RepeatBehavior
        {
            get { return (RepeatBehavior)GetValue(RepeatBehaviorProperty); }
            set { SetValue(RepeatBehaviorProperty, value); }
        }

        private const string PARAMETER_PrimaryLightColor = "PrimaryLightColor";
        /// <summary>
        /// The metadata gives no default value, so the property starts with the default Color value
        /// until it is set.
        /// </summary>
        public static readonly DependencyProperty PrimaryLightColorProperty =
            DependencyProperty.Register(PARAMETER_PrimaryLightColor, typeof(Color), typeof(DHShiningLight), new PropertyMetadata(PrimaryLightColor_Changed));

        public Color PrimaryLightColor
        {
            get { return (Color)GetValue(PrimaryLightColorProperty); }
            set { SetValue(PrimaryLightColorProperty, value); }
        }

        static void PrimaryLightColor_Changed(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            DHShiningLight ctrl = sender as DHShiningLight;
            ctrl.FirePrimaryLightColorChanged();

            DependencyProperty_Changed(sender, e);
        }

        private const string PARAMETER_BrightnessAdjustment = "BrightnessAdjustment";
        /// <summary>
        /// Bypass is the default. In that case AdjustBrightness returns colours unchanged.
        /// </summary>
        public static readonly DependencyProperty BrightnessAdjustmentProperty =
            DependencyProperty.Register(
            PARAMETER_BrightnessAdjustment, typeof(BrightnessAdjustment), typeof(DHShiningLight),
            new PropertyMetadata(BrightnessAdjustment.Bypass, BrightnessAdjustment_Changed));

        public BrightnessAdjustment BrightnessAdjustment
        {
            get { return (BrightnessAdjustment)GetValue(BrightnessAdjustmentProperty); }
            set { SetValue(BrightnessAdjustmentProperty, value); }
        }

        static void BrightnessAdjustment_Changed(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            DHShiningLight ctrl = sender as DHShiningLight;
            ctrl.FireBrightnessAdjustmentChanged();

            DependencyProperty_Changed(sender, e);
        }

        /// <summary>
        /// OnApplyTemplate overwrites this property with the template rectangle's own fill. A brush
        /// assigned afterwards and differing from the current fill replaces that fill in
        /// UpdateStates.
        /// </summary>
        public static readonly DependencyProperty LightGradientBrushProperty =
            DependencyProperty.Register(
            "LightGradientBrush", typeof(GradientBrush), typeof(DHShiningLight),
            new PropertyMetadata(DependencyProperty_Changed));

        public GradientBrush LightGradientBrush
        {
            get { return (GradientBrush)GetValue(LightGradientBrushProperty); }
            set { SetValue(LightGradientBrushProperty, value); }
        }

        /// <summary>
        /// OnApplyTemplate sets this to the template's LightFlashing storyboard. Assigning a
        /// different storyboard later makes UpdateStates use it in place of the template's one.
        /// </summary>
        public static readonly DependencyProperty StoryboardProperty =
            DependencyProperty.Register(
            "Storyboard", typeof(Storyboard), typeof(DHShiningLight),
            new PropertyMetadata(DependencyProperty_Changed));

        public Storyboard Storyboard
        {
            get { return (Storyboard)GetValue(StoryboardProperty); }
            set { SetValue(StoryboardProperty, value); }
        }

        /// <summary>
        /// Shared callback for the remaining properties. It updates with transitions, and it is a
        /// no-op before the template has been applied.
        /// </summary>
        static void DependencyProperty_Changed(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            DHShiningLight ctrl = sender as DHShiningLight;

            ctrl.UpdateStates(true);
        }

        #endregion Dependency Properties

        #region Properties

        /// <summary>
        /// Template parts cached by OnApplyTemplate. UpdateStates dereferences AnimatedRectangle,
        /// the storyboard and both animations without null checks, so they must exist once the
        /// template is in place.
        /// </summary>
        FrameworkElement ControlRoot;
        Shape AnimatedRectangle;

        Storyboard LightFlashingStoryboard;

        DoubleAnimation RectangleAnimation;
        DoubleAnimation EllipseAnimation;

        Path GlassReflection11;
        Path GlassReflection21;
        Path GlassReflection22;
        Path GlassReflection23;
        Path GlassReflection31;
        Path GlassReflection32;
        Path GlassReflection33;
        Path GlassReflection41;
        Path GlassReflection42;
        Path GlassReflection43;
        Path GlassReflection51;

        Path MetalReflection1;
        Path MetalReflection2;
        Path MetalReflection3;

        /// <summary>
        /// Gates UpdateStates. It is set only at the end of OnApplyTemplate, after every cached
        /// part has been filled in.
        /// </summary>
        private bool templateHasBeenApplied = false;

        /// <summary>
        /// The offset of gradient stop 3, recorded when the template is applied and after each
        /// update that is not flashing. It becomes the To value of the rectangle animation.
        /// </summary>
        double lastDesignTimeGradientStop3Offset;

        #endregion Properties

        #region Methods

        void DHShiningLight_Loaded(object sender, RoutedEventArgs e)
        {
            UpdateStates(false);
        }

        /// <summary>
        /// The template must provide ControlRoot with a LightStates group containing a
        /// LightFlashing state. That state's storyboard needs at least two children, the first two
        /// being DoubleAnimations. The template must also provide AnimatedRectangle, filled with a
        /// GradientBrush of at least four stops.
        /// </summary>
        public override void OnApplyTemplate()
        {
            ControlRoot = GetTemplateChild("ControlRoot") as FrameworkElement;
            AnimatedRectangle = GetTemplateChild("AnimatedRectangle") as Shape;
            GlassReflection11 = GetTemplateChild("GlassReflection11") as Path;
            GlassReflection21 = GetTemplateChild("GlassReflection21") as Path;
            GlassReflection22 = GetTemplateChild("GlassReflection22") as Path;
            GlassReflection23 = GetTemplateChild("GlassReflection23") as Path;
            GlassReflection31 = GetTemplateChild("GlassReflection31") as Path;
            GlassReflection32 = GetTemplateChild("GlassReflection32") as Path;
            GlassReflection33 = GetTemplateChild("GlassReflection33") as Path;
            GlassReflection41 = GetTemplateChild("GlassReflection41") as Path;
            GlassReflection42 = GetTemplateChild("GlassReflection42") as Path;
            GlassReflection43 = GetTemplateChild("GlassReflection43") as Path;
            GlassReflection51 = GetTemplateChild("GlassReflection51") as Path;

            MetalReflection1 = GetTemplateChild("MetalReflection1") as Path;
            MetalReflection2 = GetTemplateChild("MetalReflection2") as Path;
            MetalReflection3 = GetTemplateChild("MetalReflection3") as Path;

            LightFlashingStoryboard = FindStoryboard(ControlRoot, "LightStates", "LightFlashing");
            RectangleAnimation = LightFlashingStoryboard.Children[0] as DoubleAnimation;
            EllipseAnimation = LightFlashingStoryboard.Children[1] as DoubleAnimation;

            // Setting LightGradientBrush and Storyboard here triggers DependencyProperty_Changed.
            // Those updates are skipped because templateHasBeenApplied is still false, so nothing
            // runs against half-cached state.
            this.LightGradientBrush = AnimatedRectangle.Fill as GradientBrush;

            Storyboard = LightFlashingStoryboard;

            # region Handle design time defaults for Gradient Stop 3

            lastDesignTimeGradientStop3Offset = LightGradientBrush.GradientStops[3].Offset;

            # endregion Handle design time defaults for Gradient Stop 3

            // Set only after all fields and both dependency properties are assigned. The update
            // below is then the first one that actually runs.
            templateHasBeenApplied = true;

            UpdateStates(useTransitions: false);

        }

        /// <summary>
        /// Writes hint text onto the host's editor parameters, telling the user which properties
        /// currently control the colour. It returns early when there is no hosting element, when
        /// parameters are not accessible, or when the AutoCalculateGradient parameter is not found.
        /// </summary>
        private void EnableDisableParameters()
        {
            // get parameters
            if (m_HostingElement == null || !m_HostingElement.AreParametersAccessible)
                return;

            IPageElementParameter primaryLightColor = m_HostingElement.GetParameter(this, PARAMETER_PrimaryLightColor);
            IPageElementParameter brightnessAdjustment = m_HostingElement.GetParameter(this, PARAMETER_BrightnessAdjustment);
            IPageElementParameter autoCalculateGradient = m_HostingElement.GetParameter(this, PARAMETER_AutoCalculateGradient);

            if (autoCalculateGradient == null)
                return;

            string additionalInfo;
            // If either colour parameter is missing, the hint refers generically to basic or
            // advanced properties. Otherwise it names those parameters by their labels.
            if (primaryLightColor == null || brightnessAdjustment == null)
            {
                if (AutoCalculateGradient)
                {
                    additionalInfo = "Use basic properties to set the color of the light.";
                }
                else
                {
                    additionalInfo = "Use advanced properties to set the color of the light.";
                }
            }
            else
            {
                if (AutoCalculateGradient)
                {
                    additionalInfo =
                        string.Format("Use '{0}' and '{1}' to set the color of the light.",
                        primaryLightColor.Label, brightnessAdjustment.Label);
                }
                else
                {
                    additionalInfo =
                        string.Format("Use advanced properties to set the color of the light.\n'{0}' and '{1}' are currently ignored.",
                        primaryLightColor.Label, brightnessAdjustment.Label);
                }
            }

            autoCalculateGradient.SetInformationString(additionalInfo, false, true, true);

            // The remaining hints go on the colour and brightness parameters themselves, so both
            // must exist.
            if (primaryLightColor == null || brightnessAdjustment == null)
                return;

            string info;
            // With auto-calculation off, both parameters get a note saying they are ignored. With
            // it on, the note is cleared to an empty string.
            if (!AutoCalculateGradient)
            {
                info = string.Format("This property is currently ignored because '{0}' is false.\nUse advanced properties to set the color of the light.",
                    autoCalculateGradient.Label);
            }
            else
            {
                info = string.Empty;
            }

            primaryLightColor.SetInformationString(info, false, true, true);

            brightnessAdjustment.SetInformationString(info, false, true, true);
        }

        # region Update States

        /// <summary>
        /// Brings every visual in line with the current property values. Steps run in order: brush,
        /// storyboard swap, gradient colours, brightness, reflections, timing, visual state, and
        /// finally recording the stop 3 offset. useTransitions is passed through to
        /// VisualStateManager; Loaded and OnApplyTemplate pass false.
        /// </summary>
        private void UpdateStates(bool useTransitions)
        {
            if (!templateHasBeenApplied)
                return;

            if (LightGradientBrush != null)
            {
                // Reassigns the fill only when it differs, so a brush assigned through the
                // property is shown even though it did not come from the template.
                if (AnimatedRectangle.Fill != LightGradientBrush)
                {
                    AnimatedRectangle.Fill = LightGradientBrush;
                }
            }

            # region Use the storyboard assigned to the control

            // A newly assigned storyboard replaces the cached one. Its first two children become
            // the rectangle and ellipse animations, and it is installed into the LightFlashing
            // state of the LightStates group on ControlRoot, so GoToState plays it.
            if (Storyboard != null)
                if (LightFlashingStoryboard != Storyboard)
                {
                    LightFlashingStoryboard = Storyboard;
                    RectangleAnimation = LightFlashingStoryboard.Children[0] as DoubleAnimation;
                    EllipseAnimation = LightFlashingStoryboard.Children[1] as DoubleAnimation;
                    foreach (VisualStateGroup group in VisualStateManager.GetVisualStateGroups(ControlRoot))
                        if (group.Name == "LightStates")
                            foreach (VisualState state in group.States)
                                if (state.Name == "LightFlashing")
                                    state.Storyboard = Storyboard;
                }

            # endregion Use the storyboard assigned to the control

            if (AutoCalculateGradient)
            {
                #region Automatically calculate gradient using PrimaryLightColor

                byte blue;
                byte green;
                byte red;

                // A colour with unequal channels is moved 75% of the way towards its strongest
                // channel to give a paler middle stop. For example, primary (R255, G0, B0): max is
                // 255, blue = .75 * 255 + 0 = 191.25, which rounds to 191; green is likewise 191
                // and red stays 255, so stop 1 is (255, 191, 191).
                if (PrimaryLightColor.R != PrimaryLightColor.B ||
                    PrimaryLightColor.G != PrimaryLightColor.B)
                {
                    byte maxColor = Math.Max(Math.Max(PrimaryLightColor.R, PrimaryLightColor.G), PrimaryLightColor.B);
                    blue = Convert.ToByte(.75 * (maxColor - PrimaryLightColor.B) + PrimaryLightColor.B);
                    green = Convert.ToByte(.75 * (maxColor - PrimaryLightColor.G) + PrimaryLightColor.G);
                    red = Convert.ToByte(.75 * (maxColor - PrimaryLightColor.R) + PrimaryLightColor.R);
                }
                else
                {
                    // In this branch all three channels are equal, so stop 1 comes out the same as
                    // the primary colour.
                    blue = PrimaryLightColor.B;
                    green = PrimaryLightColor.R;
                    red = PrimaryLightColor.R;
                }

                // The gradient runs from a fixed pale yellow at stop 0, through the lightened
                // colour and the primary colour, to black at stop 3. All stops take the primary
                // colour's alpha.
                LightGradientBrush.GradientStops[0].Color = Color.FromArgb(
                    PrimaryLightColor.A,
                    255,
                    255,
                    192);

                LightGradientBrush.GradientStops[1].Color = Color.FromArgb(
                    PrimaryLightColor.A,
                    red,
                    green,
                    blue);

                LightGradientBrush.GradientStops[2].Color = PrimaryLightColor;

                LightGradientBrush.GradientStops[3].Color = Color.FromArgb(
                    PrimaryLightColor.A,
                    0,
                    0,
                    0);
                #endregion Automatically calculate gradient using PrimaryLightColor
            }

            #region Adjust brightness of the gradient

            // Brightness is applied to the middle stops after the automatic calculation only.
            // Stops set in the editor are used as they are.
            if (AutoCalculateGradient)
            {
                // Stops 0 and 3 are left untouched, so brightness changes only the coloured middle
                // of the gradient.
                LightGradientBrush.GradientStops[1].Color =
                    AdjustBrightness(LightGradientBrush.GradientStops[1].Color, BrightnessAdjustment);

                LightGradientBrush.GradientStops[2].Color =
                    AdjustBrightness(LightGradientBrush.GradientStops[2].Color, BrightnessAdjustment);
            }

            #endregion Adjust brightness of the gradient

            SetGlassReflectionVisibility(ShowGlassReflections ? Visibility.Visible : Visibility.Collapsed);
            SetMetalReflectionVisibility(ShowMetalReflections ? Visibility.Visible : Visibility.Collapsed);

            // The storyboard and both of its animations get the same duration, auto-reverse and
            // repeat settings, so the two animations stay in step with the storyboard.
            LightFlashingStoryboard.Duration = this.Duration;

            LightFlashingStoryboard.AutoReverse = this.AutoReverse;
            LightFlashingStoryboard.RepeatBehavior = this.RepeatBehavior;

            RectangleAnimation.Duration = EllipseAnimation.Duration = this.Duration;

            RectangleAnimation.AutoReverse = EllipseAnimation.AutoReverse = this.AutoReverse;
            RectangleAnimation.RepeatBehavior = EllipseAnimation.RepeatBehavior = this.RepeatBehavior;
            // Reuses the recorded stop 3 offset as the animation target.
            RectangleAnimation.To = lastDesignTimeGradientStop3Offset;

            // LightOff wins regardless of IsLightFlashing. Flashing only matters while the light
            // is on.
            if (this.IsLightOn)
            {
                if (this.IsLightFlashing)
                    VisualStateManager.GoToState(this, "LightFlashing", useTransitions);
                else
                    VisualStateManager.GoToState(this, "LightOn", useTransitions);
            }
            else
            {
                VisualStateManager.GoToState(this, "LightOff", useTransitions);
            }

            // Skipped while flashing, so the recorded value keeps the offset from the last update
            // that was not flashing, or from OnApplyTemplate.
            if (!this.IsLightFlashing)
                lastDesignTimeGradientStop3Offset = LightGradientBrush.GradientStops[3].Offset;
        }

        # endregion Update States

        # region Static

        /// <summary>
        /// Returns the colour unchanged for Bypass, for pure black (there is no channel to scale
        /// against) and for fully transparent colours. Otherwise it scales all three channels by
        /// one factor, which keeps their ratios, while alpha stays as it is.
        /// </summary>
        static Color AdjustBrightness(Color color, BrightnessAdjustment adjustment)
        {
            #region Adjust Brightness

            if (adjustment == BrightnessAdjustment.Bypass)
            {
                return color;
            }

            if (Math.Max(Math.Max(color.R, color.G), color.B) == 0)
            {
                // pure black
                return color;
            }

            if (color.A == 0)
            {
                // The alpha channel is transparent make brightness irrelevant
                return color;
            }

            double adjustPercentage = 0d;
            bool adjustBrightness = false;

            // The brighter levels set the fraction of the gap to full brightness to cover: 1, .67
            // or .33. The dimmer levels are plain multipliers: .75, .5 or .25.
            switch (adjustment)
            {
                case BrightnessAdjustment.MuchBrighter:
                    adjustPercentage = 1d;
                    adjustBrightness = true;
                    break;

                case BrightnessAdjustment.Brighter:
                    adjustPercentage = .67d;
                    adjustBrightness = true;
                    break;

                case BrightnessAdjustment.SlightlyBrighter:
                    adjustPercentage = .33d;
                    adjustBrightness = true;
                    break;

                case BrightnessAdjustment.SlightlyDimmer:
                    adjustPercentage = .75d;
                    adjustBrightness = false;
                    break;

                case BrightnessAdjustment.Dimmer:
                    adjustPercentage = .5;
                    adjustBrightness = false;
                    break;

                case BrightnessAdjustment.MuchDimmer:
                    adjustPercentage = .25d;
                    adjustBrightness = false;
                    break;

                case BrightnessAdjustment.Bypass:
                default:
                    adjustPercentage = 0d;
                    break;
            }

            // scale towards full brightness
            if (adjustBrightness)
            {
                // extent is how far the strongest channel can grow before reaching 255. With
                // Brighter and (200, 100, 0): extent = 255 / 200 - 1 = .275 and the factor is 1 +
                // .67 * .275 = 1.18425, giving (237, 118, 0). MuchBrighter uses a factor of 1 +
                // extent, so the strongest channel lands exactly on 255.
                double extent = 255d / Math.Max(Math.Max(color.R, color.G), color.B) - 1d;

                byte adjustedR = Convert.ToByte(color.R * (1d + (adjustPercentage * extent)));
                byte adjustedG = Convert.ToByte(color.G * (1d + (adjustPercentage * extent)));
                byte adjustedB = Convert.ToByte(color.B * (1d + (adjustPercentage * extent)));

                return Color.FromArgb(color.A, adjustedR, adjustedG, adjustedB);
            }
            else
            {
                // Dimming multiplies directly. Dimmer turns (200, 100, 0) into (100, 50, 0).
                // Convert.ToByte rounds to the nearest value, with ties going to even.
                byte adjustedR = Convert.ToByte(color.R * adjustPercentage);
                byte adjustedG = Convert.ToByte(color.G * adjustPercentage);
                byte adjustedB = Convert.ToByte(color.B * adjustPercentage);

                return Color.FromArgb(color.A, adjustedR, adjustedG, adjustedB);
            }

            #endregion Adjust Brightness
        }

        # endregion Static

        /// <summary>
        /// Only the first glass path is checked for null. When it is present, the other ten are
        /// expected to be present as well.
        /// </summary>
        void SetGlassReflectionVisibility(Visibility visibility)
        {
            if (this.GlassReflection11 != null)
            {
                GlassReflection11.Visibility = visibility;
                GlassReflection21.Visibility = visibility;
                GlassReflection22.Visibility = visibility;
                GlassReflection23.Visibility = visibility;
                GlassReflection31.Visibility = visibility;
                GlassReflection32.Visibility = visibility;
                GlassReflection33.Visibility = visibility;
                GlassReflection41.Visibility = visibility;
                GlassReflection42.Visibility = visibility;
                GlassReflection43.Visibility = visibility;
                GlassReflection51.Visibility = visibility;
            }
        }

        /// <summary>
        /// As with the glass paths, only the first metal path is checked before all three are set.
        /// </summary>
        void SetMetalReflectionVisibility(Visibility visibility)
        {
            if (this.MetalReflection1 != null)
            {
                MetalReflection1.Visibility = visibility;
                MetalReflection2.Visibility = visibility;
                MetalReflection3.Visibility = visibility;
            }
        }

        /// <summary>
        /// Returns the storyboard of the first state named stateName inside the first group named
        /// groupName that contains such a state. It returns null when nothing matches, and the
        /// returned storyboard itself may also be null.
        /// </summary>
        public static Storyboard FindStoryboard(FrameworkElement parent, string groupName, string stateName)
        {
            foreach (VisualStateGroup group in VisualStateManager.GetVisualStateGroups(parent))
            {
                if (group.Name == groupName)
                {
                    foreach (VisualState state in group.States)
                    {
                        if (state.Name == stateName)
                        {
                            return state.Storyboard;
                        }
                    }
                }
            }

            return null;
        }

        #endregion Methods

        # region IHostAware

        IApplication m_HostingApplication;
        IApplicationOptions m_HostingApplicationOptions;
        IApplicationDiagnostics m_HostingApplicationDiagnostics;
        IPage m_HostingPage;
        IPageElement m_HostingElement;

        /// <summary>
        /// Unsubscribes from the previous host before storing the new one, so repeated calls never
        /// leave two subscriptions. Passing null detaches from the current host.
        /// </summary>
        public void SetHostingApplication(IApplication hostingApplication)
        {
            if (m_HostingApplication != null)
            {
                m_HostingApplication.EditorModeChanged -= HostingApplication_EditorModeChanged;
            }

            m_HostingApplication = hostingApplication;
            m_HostingApplicationOptions = hostingApplication as IApplicationOptions;
            m_HostingApplicationDiagnostics = hostingApplication as IApplicationDiagnostics;

            if (hostingApplication != null)
            {
                hostingApplication.EditorModeChanged += HostingApplication_EditorModeChanged;
            }
        }

        public void SetHostingPage(IPage hostingPage)
        {
            m_HostingPage = hostingPage;
        }

        public void SetHostingElement(IPageElement hostingElement)
        {
            m_HostingElement = hostingElement;
        }

        /// <summary>
        /// Any switch of editor mode re-runs the full update with transitions.
        /// </summary>
        void HostingApplication_EditorModeChanged(object sender, EditorModeChangedEventArgs e)
        {
            UpdateStates(true);
        }

        # endregion IHostAware

        # region IControlInitialization

        /// <summary>
        /// There is no initialization string: the getter always returns empty and the setter
        /// discards its value.
        /// </summary>
        string IControlInitialization.InitializationString { get { return string.Empty; } set { } }

        bool IControlInitialization.CanInitializeMoreThanOnce { get { return true; } }

        /// <summary>
        /// Once the host finishes initializing, the parameter hints and visuals are brought up to
        /// date, with parameter hints first.
        /// </summary>
        void IControlInitialization.InitializationComplete(bool initializedFromPrototype)
        {
            EnableDisableParameters();
            UpdateStates(true);
        }

        # endregion IControlInitialization

        # region IDispose

        /// <summary>
        /// Detaches from the host's EditorModeChanged event and stops the flashing storyboard. The
        /// Loaded subscription made in the constructor is left in place.
        /// </summary>
        public void Dispose()
        {
            if (this.m_HostingApplication != null)
            {
                this.m_HostingApplication.EditorModeChanged -= HostingApplication_EditorModeChanged;
            }

            if (LightFlashingStoryboard != null)
            {
                LightFlashingStoryboard.Stop();
            }
        }

        #endregion IDispose
    }
}
