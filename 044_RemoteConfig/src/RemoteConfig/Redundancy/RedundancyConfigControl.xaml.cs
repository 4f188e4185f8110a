/*
 * Hosts the redundancy feature's configuration page, a list of redundancy pairs that the user
 * adds, edits and removes. ConfigControlBase supplies UiFeatureConfig, whose Config holds the pair
 * collection bound under LayoutRoot. The list's selection is copied into
 * UiFeatureConfig.SelectedRedundancyPair, and the Edit and Remove buttons and double-click act
 * only on that property. Adding and editing both go through one dialog path that works on a
 * separate pair object and commits it only when the dialog returns true.
 */
#pragma warning disable 1591

namespace RemoteConfig.Redundancy
{
	using System;
	using System.Linq;
    using System.Windows;
	using System.Windows.Controls;
	using System.Windows.Input;
	using Valrotia;
	using Valrotia.NancyApi.Model;
    using RemoteConfig.Extras;

	public partial class RedundancyConfigControl : ConfigControlBase<RedundancyApiWrapper, RedundancyConfiguration, UiRedundancyConfig>
	{
		#region Constructors

		public RedundancyConfigControl()
		{
			InitializeComponent();
		}
		#endregion
		#region Protected methods
		public override string FeatureName
		{
			get { return "Redundancy"; }
		}

		public override string TranslationDomain
		{
			get { return "redundancy"; }
		}

		RedundancyConfiguration RedundancyConfig
		{
			get { return UiFeatureConfig.Config; }
		}

		/// <summary>
		/// The base reset runs first, and LayoutRoot is then rebound so its bindings see the
		/// current UiFeatureConfig.
		/// </summary>
		public override void ResetConfiguration()
		{
			base.ResetConfiguration();

            LayoutRoot.DataContext = UiFeatureConfig;
		}

		#endregion

		#region Event handlers
		/// <summary>
		/// A null current means "add" and a non-null one means "edit". The dialog always edits
		/// testPair, never current, so cancelling leaves the stored pair and the list unchanged.
		/// </summary>
		private void DoAddEditDialog(RedundancyPair current)
		{
			var dlg = new RedundancyPairDialog();

            // These defaults apply only when adding. On edit, CopyFrom then overwrites them with
            // current's values. The label is made from the "RED" prefix and the labels already in
            // use, so a new pair gets a label that takes the existing ones into account.
            var testPair = new RedundancyPair()
				                {
					                Flags = 0, 
									SwitchFlags = 0,
									NoForceBackward = true,
									CurrentInputPoint = "",
						            Disabled = false,
						            Forward = true,
						            Input1StatePoint = "",
						            Input2StatePoint = "",
						            InputDomain1 = "",
						            InputDomain2 = "",
						            Inverse = true,
						            Label = LabelGenerator.Generate("RED", RedundancyConfig.RedundancyPairs.Select(x => x.Label).ToList()),
						            OutputDomain = "",
						            PauseTime = 2.0,
						            PreferencePoint = "",
						            Quality = 0,
						            SwitchAcceptUninitialized = false,
						            SwitchAlwaysCopyModel = false,
						            SwitchAnyQuality = true,
						            SwitchAnyValue = false,
						            SwitchFillOnPause = false,
						            SwitchInvertLogic = false,
						            SwitchNever = false,
						            SwitchNeverCopyModel = false,
						            SwitchNoCopy = false,
						            SwitchOnTime = false,
						            SwitchPoint = "",
						            SwitchPrefer1 = false,
						            SwitchPrefer2 = false,
						            SwitchQuality = false,
						            SwitchShowDomainStats = false,
						            SwitchUsePattern = false,
						            SwitchValidUninitialized = false,
						            SwitchValue = false,
						            ValueString = "0",
				                };

            if (current != null)
				testPair.CopyFrom(current);

            UiFeatureConfig.ApplyRedundancyPair(testPair);
			dlg.SetDataContext(UiConfig, UiFeatureConfig, testPair);
			// ShowDialog returns a nullable bool. Only an explicit true commits, so a false result
			// or a window closed with no result discards testPair.
			var result = dlg.ShowDialog();

            if (result.HasValue && result.Value)
            {
				// On edit, the values are copied back into the existing object, which keeps its
				// place and identity in the collection. On add, the new object is appended.
				if (current != null)
					current.CopyFrom(testPair);
				else
					RedundancyConfig.RedundancyPairs.Add(testPair);
            }
        }

		private void BAdd_Click(object sender, RoutedEventArgs e)
		{
			DoAddEditDialog(null);
		}

		private void BEdit_Click(object sender, RoutedEventArgs e)
		{
			if (UiFeatureConfig.SelectedRedundancyPair != null)
			{
				DoAddEditDialog(UiFeatureConfig.SelectedRedundancyPair);
			}
		}

		private void BRemove_Click(object sender, RoutedEventArgs e)
		{
			if (UiFeatureConfig.SelectedRedundancyPair != null)
			{
				// Removes the selected object from the collection. The selection then changes, so
				// the handler below resets SelectedRedundancyPair.
				RedundancyConfig.RedundancyPairs.Remove(UiFeatureConfig.SelectedRedundancyPair);
			}
		}

		private void LVRedundancySets_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
            // Only the first newly added item is used. When nothing was added, such as after a
            // deselection or the removal of the selected row, the selection is cleared, and Edit
            // and Remove then do nothing.
            if (e.AddedItems.Count > 0)
            {
                UiFeatureConfig.SelectedRedundancyPair = (RedundancyPair)e.AddedItems[0];
            }
            else
            {
                UiFeatureConfig.SelectedRedundancyPair = null;
            }
			
		}

		private void LVRedundancySets_MouseDoubleClick(object sender, MouseButtonEventArgs e)
		{
			// A double-click reuses the Edit path, so with nothing selected it has no effect.
			BEdit_Click(sender, e);
		}
		#endregion
	}
}
