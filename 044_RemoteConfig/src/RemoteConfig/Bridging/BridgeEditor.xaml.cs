/*
 * A WPF window for editing the bridge list of a bridging configuration. It never edits list
 * entries directly: it works on a separate copy held as CurrentBridge in the supplied
 * UiBridgingConfig. Selecting a list row copies that entry into CurrentBridge, and Apply writes it
 * back to the matching entry or appends a new one. Saved transforms can be loaded into
 * CurrentBridge or stored from it under a name. SetDataContext must run before the handlers do
 * anything, since almost all of them go through bridgeConfig.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Valrotia.NancyApi.Model;
using Valrotia.DataHubAPI;
using RemoteConfig.Extras;

namespace RemoteConfig.Bridging {
    /// <summary>
    /// Interaction logic for BridgeEditor.xaml
    /// </summary>
    public partial class BridgeEditor : PersistentWindow {
        #region Properties
        /// <summary>
        /// Supplied by SetDataContext; until then the handlers that check it do nothing.
        /// </summary>
        UiBridgingConfig bridgeConfig;
        UiConfig UiConfig {
            get { return DataContext as UiConfig; }
        }

        /// <summary>
        /// Dereferences bridgeConfig with no check, so it is only usable after SetDataContext.
        /// </summary>
        BridgingConfiguration FeatureConfig {
            get {
                return bridgeConfig.Config;
            }
        }

        /// <summary>
        /// The working copy that the editor controls change. If bridgeConfig is null, the setter
        /// drops the value but still raises the notification.
        /// </summary>
        Bridge CurrentBridge {
            get {
                return bridgeConfig != null ? bridgeConfig.CurrentBridge : null;
            }
            set {
                if (Equals(CurrentBridge, value)) {
                    return;
                }
                if (bridgeConfig != null) {
                    bridgeConfig.CurrentBridge = value;
                }
                OnPropertyChanged("CurrentBridge");
            }
        }

        /// <summary>
        /// Remembers the last loaded transform, because the combo box clears its own selection
        /// right after loading.
        /// </summary>
        BridgeTransform lastPickedTransform = null;

        /// <summary>
        /// The actual list instance selected by the user, which removal needs; CurrentBridge is
        /// only a copy of it.
        /// </summary>
        Bridge selectedBridge = null;
        Bridge SelectedBridge {
            get { return selectedBridge; }
            set {
                if (Equals(selectedBridge, value)) {
                    return;
                }
                selectedBridge = value;
                OnPropertyChanged("SelectedBridge");
            }
        }
        #endregion
        #region Constructor
        public BridgeEditor() {
            InitializeComponent();
            Loaded += BridgeEditor_Loaded;
            // SetDataContext switches this to a different key when a UiConfig is supplied.
            SetWindowConfiguration("BridgeEditorPosition");
        }

        void BridgeEditor_Loaded(object sender, RoutedEventArgs e) {
            // Fixes the first row to the height measured for TransformBox at load time.
            LayoutRoot.RowDefinitions[0].Height = new GridLength(TransformBox.DesiredSize.Height);
        }

        public void SetDataContext(UiConfig uiConfig, UiBridgingConfig featureConfig) {
            bridgeConfig = featureConfig;
            DataContext = uiConfig;
            // Controls inside LayoutRoot bind to the bridging config, while the window itself
            // binds to the UiConfig.
            LayoutRoot.DataContext = featureConfig;
            // This has to come after bridgeConfig is set; otherwise the setter would have nowhere
            // to store the bridge.
            CurrentBridge = NewDefaultBridge();
            if (uiConfig != null) {
                SetWindowConfiguration("BridgeEditorDialogPosition");
            }
        }   

        /// <summary>
        /// Holds the defaults: a direct forward copy with range 0 to 100 on both sides, multiply 1
        /// and add 0, and empty source and destination.
        /// </summary>
        Bridge NewDefaultBridge() {
            Bridge result = new Bridge() {
                 IsDirectCopy =  true, 
                    Multiply = 1.0, 
                    Add = 0.0, 
                    IsForward = true, 
                    SrcMin =  0, 
                    SrcMax = 100, 
                    DstMin = 0, 
                    DstMax =  100, 
                    Destination = String.Empty, 
                    Flags = 0, 
                    IsClampMax = false, 
                    IsClampMin = false, 
                    IsEnabled = true, 
                    IsForceConsistency = false, 
                    IsInverse = false, 
                    IsLinearRangeMap = false, 
                    IsLinearTransform = false, 
                    Source = String.Empty };
            return result;
        }
        #endregion
        #region Event handlers
        private void LVBridges_SelectionChanged(object sender, SelectionChangedEventArgs e) {
            if (e.AddedItems != null && e.AddedItems.Count > 0) {
                SelectedBridge = (Bridge)e.AddedItems[0];
            } else {
                SelectedBridge = null;
            }
            if (bridgeConfig != null) {
                // CopyBridge(null) gives a default bridge, so clearing the selection resets the
                // editor instead of leaving stale values.
                bridgeConfig.CurrentBridge = CopyBridge(SelectedBridge);
            }
        }

        private void BClose_Click(object sender, RoutedEventArgs e) {
            Close();
        }

        /// <summary>
        /// A null selection gives an empty string. For a domain used as destination, the result is
        /// the domain name followed by a colon and the unqualified form of sourceName, so the
        /// destination point takes the source point's name.
        /// </summary>
        string SelectionName(object selection, string sourceName, bool isDestination) {
            string resultName = string.Empty;
            if (selection != null) {
                if (selection is DataDomain) {
                    string dname = (selection as DataDomain).Name;
                    if (isDestination) {
                        dname += ":" + DataPointBase.unqualifyName(sourceName);
                    }
                    resultName = dname;
                } else {
                    resultName = ((DataPointBase)(selection as DataPoint)).Name;
                }
            }
            return resultName;
        }

        private void SourcePointControl_BranchSelectionChanged(object sender, object e) {
            if (bridgeConfig != null) {
                string adjustDestinationName = null;
                // The destination is recomputed only when a data point was picked and the current
                // destination has the same unqualified name as the current source. This is checked
                // before Source is overwritten, because the test needs the old source.
                if (e is DataPoint && !string.IsNullOrEmpty(CurrentBridge.Destination)) {
                    string unQualName = DataPointBase.unqualifyName(CurrentBridge.Source);
                    string undDestin = DataPointBase.unqualifyName(CurrentBridge.Destination);
                    if (unQualName == undDestin) {
                        // For a destination of "B:Temp", this gives the domain name "B".
                        string domName = CurrentBridge.Destination.Split(':')[0];
                        DataDomain dest = UiConfig.DataConnection.Model.LookupDomain(domName);
                        // If LookupDomain finds no domain, SelectionName returns an empty string,
                        // and the destination is cleared.
                        adjustDestinationName = this.SelectionName(dest, ((DataPoint)e).FullName, true);
                    }
                }
                CurrentBridge.Source = this.SelectionName(e, CurrentBridge.Source, false);
                if (adjustDestinationName != null) {
                    CurrentBridge.Destination = adjustDestinationName;
                }
            }
        }

        private void DestPointControl_BranchSelectionChanged(object sender, object e) {
            if (bridgeConfig != null) {
                // Clicking and selection both set the destination the same way, based on the
                // current source.
                CurrentBridge.Destination = this.SelectionName(e, CurrentBridge.Source, true);
            }
        }

        private void SourcePointControl_BranchClicked(object sender, object e) {
        }

        private void DestPointControl_BranchClicked(object sender, object e) {
            if (bridgeConfig != null) {
                CurrentBridge.Destination = this.SelectionName(e, CurrentBridge.Source, true);
            }
        }

        /// <summary>
        /// The checkbox handlers keep the direction flags consistent: ForceConsistency and Inverse
        /// exclude each other, and Forward is turned back on whenever Inverse is off.
        /// </summary>
        private void CBForward_Checked(object sender, RoutedEventArgs e) {
            if (CurrentBridge != null) {
                if (CurrentBridge.IsInverse.Value) {
                    CurrentBridge.IsForceConsistency = false;
                }
            }
        }

        private void CBForward_Unchecked(object sender, RoutedEventArgs e) {
            if (CurrentBridge != null) {
                // Unchecking Forward while Inverse is off re-checks it, so at least one direction
                // stays selected.
                if (!CurrentBridge.IsInverse.Value) {
                    CurrentBridge.IsForward = true;
                }
            }
        }

        private void CBForceConsistency_Checked(object sender, RoutedEventArgs e) {
            if (CurrentBridge != null) {
                CurrentBridge.IsInverse = false;
            }
        }

        private void CBForceConsistency_Unchecked(object sender, RoutedEventArgs e) {
        }

        private void CBInverse_Checked(object sender, RoutedEventArgs e) {
            if (CurrentBridge != null) {
                CurrentBridge.IsForceConsistency = false;
            }
        }

        private void CBInverse_Unchecked(object sender, RoutedEventArgs e) {
            if (CurrentBridge != null) {
                CurrentBridge.IsForward = true;
            }
        }

        private void CBStoredTransforms_SelectionChanged(object sender, SelectionChangedEventArgs e) {
            // Setting SelectedIndex to -1 below raises this handler again with no added items, and
            // the Count check ignores that call.
            if (e.AddedItems.Count > 0 && CurrentBridge != null) {
                BridgeTransform transform = e.AddedItems[0] as BridgeTransform;
                CurrentBridge.DstMax = transform.DstMax;
                CurrentBridge.DstMin = transform.DstMin;
                CurrentBridge.Flags = transform.Flags;
                CurrentBridge.IsClampMax = transform.IsClampMax;
                CurrentBridge.IsClampMin = transform.IsClampMin;
                CurrentBridge.IsDirectCopy = transform.IsDirectCopy;
                CurrentBridge.IsForceConsistency = transform.IsForceConsistency;
                CurrentBridge.IsForward = transform.IsForward;
                CurrentBridge.IsInverse = transform.IsInverse;
                CurrentBridge.IsLinearRangeMap = transform.IsLinearRangeMap;
                CurrentBridge.IsLinearTransform = transform.IsLinearTransform;
                CurrentBridge.Multiply = transform.Multiply;
                CurrentBridge.Add = transform.Add;
                CurrentBridge.SrcMax = transform.SrcMax;
                CurrentBridge.SrcMin = transform.SrcMin;
                lastPickedTransform = transform;
                // Clearing the selection lets the same transform be picked again and raise
                // SelectionChanged.
                CBStoredTransforms.SelectedIndex = -1;
            }
        }

        private void BRemoveTransform_Click(object sender, RoutedEventArgs e) {
            // Falls back to the last loaded transform, because the combo box selection is normally
            // already cleared.
            BridgeTransform toRemove = CBStoredTransforms.SelectedItem as BridgeTransform ?? lastPickedTransform;
            if (toRemove != null) {
                FeatureConfig.Transforms.Remove(toRemove);
                lastPickedTransform = null;
            }
        }

        private void BStoreTransform_Click(object sender, RoutedEventArgs e) {
            string tname = TextPromptDialog.ShowDialog(this, "Enter a name for this transformation", "Stored Transformation", null, TextPromptOptions.None, "BridgeTransformDialogPosition");
            // An empty or cancelled name stores nothing.
            if (!string.IsNullOrEmpty(tname)){
                BridgeTransform bt = new BridgeTransform(tname, CurrentBridge.Flags, CurrentBridge.IsDirectCopy, CurrentBridge.IsLinearTransform, CurrentBridge.IsLinearRangeMap, CurrentBridge.IsForward, CurrentBridge.IsInverse, CurrentBridge.IsForceConsistency, CurrentBridge.IsClampMin, CurrentBridge.IsClampMax, CurrentBridge.Multiply, CurrentBridge.Add, CurrentBridge.SrcMin, CurrentBridge.SrcMax, CurrentBridge.DstMin, CurrentBridge.DstMax);
                // A transform with the same name is replaced: the old one is removed and the new
                // one is appended at the end of the list.
                BridgeTransform oldList = FeatureConfig.Transforms.FirstOrDefault(x => x.Name == tname);
                if (oldList != null) {
                    FeatureConfig.Transforms.Remove(oldList);
                }
                FeatureConfig.Transforms.Add(bt);
            }
        }

        Bridge CopyBridge(Bridge src) {
            // Starts from the defaults, so a null source gives a default bridge rather than null.
            Bridge res = NewDefaultBridge();
            if (src != null) {
                res.CopyFrom(src);
            }
            return res;
        }
        private void BApply_Click(object sender, RoutedEventArgs e) {
            // FindBridge matches in both directions, so an existing A-to-B entry is overwritten
            // when A and B are applied in reverse order.
            Bridge thisOne = FindBridge(CurrentBridge.Source, CurrentBridge.Destination);
            if (thisOne != null) {
                thisOne.CopyFrom(CurrentBridge);
            } else {
                // A copy is added, so later edits do not touch the list entry until Apply is
                // clicked again.
                thisOne = CopyBridge(CurrentBridge);
                // A new entry is added only when both source and destination are set.
                if (!(string.IsNullOrEmpty(thisOne.Source) || string.IsNullOrEmpty(thisOne.Destination))) {
                    FeatureConfig.Bridges.Add(thisOne);
                    thisOne.IsSelected = true;
                }
            }
        }
        Bridge FindBridge(string sourceName, string destName) {
            return FeatureConfig.Bridges.FirstOrDefault(x => (x.Source == sourceName && x.Destination == destName) || (x.Source == destName && x.Destination == sourceName));
        }

        private void BRemoveBridge_Click(object sender, RoutedEventArgs e) {
            if (SelectedBridge != null) {
                // Removes the selected list instance; CurrentBridge keeps its values, so it can be
                // applied again.
                FeatureConfig.Bridges.Remove(SelectedBridge);
            }
        }
        #endregion
    }
}
