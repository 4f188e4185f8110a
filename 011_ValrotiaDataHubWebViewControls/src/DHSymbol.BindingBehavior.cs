using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Shapes;
using Valrotia.Helper;


namespace Valrotia.DataHubWebView.Controls
{
   /// <summary>
   /// A control that displays animated graphical symbols on a DataHubWebView.
   /// </summary>
   public partial class DHSymbol : ToggleButton, IControlInitialization, IControlSupportedBehavior, IHostAware, System.IDisposable
   {
      #region Non-Animation Behaviors

      [MethodImpl(MethodImplOptions.NoInlining)]
      private void BindNonAnimationBehaviors()
      {

         #region Initialize XAML Value Bindings

         // Rebinding starts from an empty map each time; existing bindings are first released so
         // elements from an earlier visual tree stop receiving values.
         if (m_XamlElementBindings == null)
         {
             m_XamlElementBindings = new Dictionary<string, ObservableCollection<XamlElementBinding>>();
         }
         else
         {
             ClearAllXamlElementBindings();
         }

         #endregion

         //
         // Now begin clue mining in the visual tree and try to bind all of this control's behaviors
         // to all Target DPs that can be found
         //
         foreach (DependencyObject target in this.SearchVisualTree(typeof(DependencyObject)))
         {
            /// Try to find names of Target DPs in each control and create a XamlElementBinding
            /// for the target element and Target DP
            //
            // NOTE: Do this exploratory work only if the target is a Control
            // If the target is a non-descendant of Control (i.e. UIElement) then
            // there is nothing to do besides try to find a binding for each animation behavior
            //



            #region BackgroundBrush

            Control tmpAct = target as Control;

            // A Control whose template has not been applied has no template children, so any
            // target properties it declares in its template could not be reached; applying it here
            // lets this pass and later descendants see them.
            if ((tmpAct != null) && (tmpAct.Template != null))
            {
                // First check to see if this Control's Template has been applied yet
                //    since we can only search for Symbol Target DPs after the ControlTemplate
                //    has been applied
                if (VisualTreeHelper.GetChildrenCount(tmpAct) == 0)
                    tmpAct.ApplyTemplate();
            }

            // Each flag is OR-ed across all descendants, so a behavior counts as supported once
            // any element binds it; the flags are only ever raised in this method.
            m_SupportsBaseColor |= BindTargetProperty(target, (string)target.GetValue(BaseColorTargetPropertyProperty), DHSymbol.BaseColorProperty, DP_BaseColor);

            #endregion


            #region AccentColor1

            m_SupportsAccentColor1 |= BindTargetProperty(target, (string)target.GetValue(AccentColor1TargetPropertyProperty), DHSymbol.AccentColor1Property, DP_AccentColor1);

            #endregion


            #region AccentColor2

            m_SupportsAccentColor2 |= BindTargetProperty(target, (string)target.GetValue(AccentColor2TargetPropertyProperty), DHSymbol.AccentColor2Property, DP_AccentColor2);

            #endregion


            #region ShadowColor

            m_SupportsShadowColor |= BindTargetProperty(target, (string)target.GetValue(ShadowColorTargetPropertyProperty), DHSymbol.ShadowColorProperty, DP_ShadowColor);

            #endregion


            #region Glassiness

            m_SupportsGlassiness |= BindTargetProperty(target, (string)target.GetValue(GlassinessTargetPropertyProperty), DHSymbol.GlassinessProperty, DP_Glassiness);

            #endregion


            #region ConditionColor

            m_SupportsConditionColor |= BindTargetProperty(target, (string)target.GetValue(ConditionColorTargetPropertyProperty), DHSymbol.ConditionColorProperty, DP_ConditionColor);

            #endregion


            #region ConditionColorOpacity

            m_SupportsConditionColorOpacity |= BindTargetProperty(target, (string)target.GetValue(ConditionColorOpacityTargetPropertyProperty), DHSymbol.ConditionColorOpacityProperty, DP_ConditionColorOpacity);

            #endregion


            #region ConditionText

            m_SupportsConditionText |= BindTargetProperty(target, (string)target.GetValue(ConditionTextTargetPropertyProperty), DHSymbol.ConditionTextForSymbolDisplayProperty, DP_ConditionTextForSymbolDisplay);

            #endregion


            #region Progress

            m_SupportsProgress |= BindTargetProperty(target, (string)target.GetValue(ProgressPercentageTargetPropertyProperty), DHSymbol.ProgressPercentageProperty, DP_ProgressPercentage);

            #endregion


            #region ProgressColor

            m_SupportsProgressColor |= BindTargetProperty(target, (string)target.GetValue(ProgressColorTargetPropertyProperty), DHSymbol.ProgressColorProperty, DP_ProgressColor);

            #endregion


         } // end for each descendant
      }

      [MethodImpl(MethodImplOptions.NoInlining)]
      private bool BindTargetProperty(DependencyObject target, string propertyPaths, DependencyProperty dp, string dpNameAsString)
      {
         /// target - a DependencyObject that is a likely candidate to be a clue for what properties can be manipulated on a DHSymbol
         /// dp - our DEPENDENCY PROPERTY ON DHSymbol WHOSE IS TO BE SET VIA DATA-BINDING (I.E. THE DataHubWebView.DHSymbol's DP)
         /// dpNameAsString - our DEPENDENCY PROPERTY ON DHSymbol WHOSE IS TO BE SET VIA DATA-BINDING (I.E. THE DataHubWebView.DHSymbol's DP AS A STRING)
         /// propertyPaths - a string of comma-separated possible paths to our DEPENDENCY PROPERTY ON DHSymbol WHOSE IS TO BE SET VIA DATA-BINDING ('target' will attempt to bind to these)
         if (string.IsNullOrEmpty(propertyPaths.Trim()))
            return false;

         if (dp == null)
            return false;


         // The string is split on commas only, so "Fill, Stroke" yields two paths; blank entries
         // from doubled or trailing commas are skipped below, and each path is trimmed before use.
         string[] paths = propertyPaths.Trim().Split(',');

         for (int i = 0; i < paths.Length; i++)
         {

            if (string.IsNullOrEmpty(paths[i].Trim()))
               continue;

            /// Here, we try to create a data-binding target for the current behavior
            /// The semantics of the XamlElementBinding are as follows:
            ///   - Source of XamlElementBinding is 'target' which for most cases will just be the target XAML element
            ///   - Path of XamlElementBinding is one of propertyPaths, a property on 'target' 
            ///   that receives the value of dp
            try
            {
               XamlElementBinding TargetSymbolBehavior = new XamlElementBinding();
               Binding ElementBindingPath = new Binding(paths[i].Trim());
               ElementBindingPath.Converter = null;
               ElementBindingPath.Source = target;
               // TwoWay is needed so that assigning BoundValue on the XamlElementBinding writes
               // through to the property on the target element; a one-way binding would only flow
               // from the element into BoundValue.
               ElementBindingPath.Mode = BindingMode.TwoWay;
               TargetSymbolBehavior.BindingExpression = BindingOperations.SetBinding(TargetSymbolBehavior, XamlElementBinding.BoundValueProperty, ElementBindingPath);
               TargetSymbolBehavior.PropertyPath = ElementBindingPath.Path;


               // One name can map to many bindings, one for each element and path that declared
               // it.
               if (!m_XamlElementBindings.ContainsKey(dpNameAsString))
               {
                  m_XamlElementBindings.Add(dpNameAsString, new System.Collections.ObjectModel.ObservableCollection<XamlElementBinding>());
               }

               m_XamlElementBindings[dpNameAsString].Add(TargetSymbolBehavior);
            }
            catch (Exception ex)
            {
                m_Trace.TraceWarning(string.Format("{0}: {1}. Unable to bind DHSymbol.{2} to XAML PropertyPath '{3}' ", ex.GetType().Name, ex.Message, dpNameAsString, paths[i]));
            }

         } // foreach path


         // The return value reports whether any binding exists for this name, including ones added
         // by earlier targets in the same pass, so a failing path on a later target still returns
         // true; callers OR the result into their support flags.
         return m_XamlElementBindings.ContainsKey(dpNameAsString);
      }

      [MethodImpl(MethodImplOptions.NoInlining)]
      private void ClearAllXamlElementBindings()
      {
         if (m_XamlElementBindings == null)
            return;


         foreach (string key in m_XamlElementBindings.Keys)
         {
            foreach (XamlElementBinding item in m_XamlElementBindings[key])
            {
               // Setting the bound value to UnsetValue pushes that through the two-way binding to
               // the element before the entry is dropped.
               item.SetValue(XamlElementBinding.BoundValueProperty, DependencyProperty.UnsetValue);
            }
         }
         m_XamlElementBindings.Clear();


         return;
      }

      [MethodImpl(MethodImplOptions.NoInlining)]
      private void UpdateNonAnimationBehaviors()
      {
         UpdateXamlElementBoundValues(DP_BaseColor, this.BaseColor);
         UpdateXamlElementBoundValues(DP_AccentColor1, this.AccentColor1);
         UpdateXamlElementBoundValues(DP_AccentColor2, this.AccentColor2);
         UpdateXamlElementBoundValues(DP_ShadowColor, this.ShadowColor);
         UpdateXamlElementBoundValues(DP_Glassiness, this.Glassiness);
         UpdateXamlElementBoundValues(DP_ConditionColor, this.ConditionColor);
         UpdateXamlElementBoundValues(DP_ConditionColorOpacity, this.ConditionColorOpacity);
         UpdateXamlElementBoundValues(DP_ConditionTextForSymbolDisplay, this.ConditionTextForSymbolDisplay);
         UpdateXamlElementBoundValues(DP_ProgressPercentage, this.ProgressPercentage);
         UpdateXamlElementBoundValues(DP_ProgressColor, this.ProgressColor);
      }

      [MethodImpl(MethodImplOptions.NoInlining)]
      private void UpdateXamlElementBoundValues(string dpNameAsString, object value)
      {
         // Names with no bindings, or a call before any binding pass, are ignored, so updates are
         // safe before the template is applied.
         if ((m_XamlElementBindings != null) && (m_XamlElementBindings.ContainsKey(dpNameAsString)))
         {
            foreach (XamlElementBinding element in m_XamlElementBindings[dpNameAsString])
            {
               element.BoundValue = value;
            }
         }
      }


      #endregion


      [MethodImpl(MethodImplOptions.NoInlining)]
      private void BuildBlinkStoryboard()
      {
         // Marked before anything else so the flag is set even if building throws part way.
         m_BlinkStoryboardRebuilt = true;

         // Condition outputs are refreshed first because the blink timelines set below depend on
         // the current condition state.
         DetermineConditionOutputs();  // get the current state of the condition data

         if (Resources.Contains(STORYBOARD_Blink))
         {
            // The previous blink storyboard is stopped before it is replaced under the same
            // resource key, otherwise the old animation would keep running on the elements.
            BeginStopStoryboard(Resources[STORYBOARD_Blink] as Storyboard, false);
         }
         Storyboard sb = new Storyboard();
         sb.Duration = BlinkRateAsDuration;

         sb.AutoReverse = BlinkAutoReverse;
         // The blink repeats until stopped; with AutoReverse each cycle plays forward and back
         // within the storyboard's duration.
         sb.RepeatBehavior = System.Windows.Media.Animation.RepeatBehavior.Forever;

         AddResource(this, sb, STORYBOARD_Blink);

         //apply the storyboard to all elements that are animatable
         foreach (DependencyObject target in this.SearchVisualTree(typeof(DependencyObject)))
         {
            // Only UIElements get blink timelines; other descendants in the visual tree are
            // skipped.
            if (target as UIElement is UIElement)
            {
               SetBlinkTimelineProperties(sb, target as UIElement, null);
            }
         }

         // The storyboard is also kept in the list of storyboards as well as in the resources.
         m_Storyboards.Add(sb);
      }

   }
}
