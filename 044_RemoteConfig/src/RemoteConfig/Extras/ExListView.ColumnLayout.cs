/*
 * Wires an ExGridView view into the list's lifecycle. On Initialized it restores the saved column
 * order and starts saving changes, and Loaded and Unloaded reattach and detach the save handlers.
 */
using Itenso.Windows.Controls.ListViewLayout;
using System;
using System.Windows;
using System.Windows.Controls;

namespace RemoteConfig.Extras {
    public partial class ExListView : ListView {
        public string ColumnStateName { get; set; }
        private ListViewLayoutManager layoutManager;
        private ExGridView _gridView;

        public ExListView() {
            Initialized += ExListView_Initialized;

            layoutManager = new ListViewLayoutManager(this);
            Unloaded += ExListView_Unloaded;
            Loaded += ExListView_Loaded;
        }

        void ExListView_Loaded(object sender, RoutedEventArgs e) {
            if (_gridView != null) {
                _gridView.HookColumnWidthsChangedEvents();
            }
        }

        void ExListView_Unloaded(object sender, RoutedEventArgs e) {
            if (_gridView != null)
                _gridView.UnhookColumnWidthsChangedEvents();
        }

        private void ExListView_Initialized(object sender, EventArgs e) {
            // Removed at once so the restore runs only on the first Initialized event; views other
            // than ExGridView are left alone.
            Initialized -= ExListView_Initialized;
            _gridView = View as ExGridView;
            if (_gridView == null) return;

            _gridView.IsInitialized = true;
            _gridView.SetColumnOrder();
            _gridView.HookColumnWidthsChangedEvents();
        }
    }
}
