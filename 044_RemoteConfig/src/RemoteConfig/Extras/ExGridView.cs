/*
 * Persists the order and widths of a GridView's columns under SettingName in
 * PersistentWindow.ConfigSet and reapplies them. SetColumnOrder reorders the live columns to match
 * the stored state. HookColumnWidthsChangedEvents then saves the whole layout whenever a column's
 * Width or the column collection changes, and UnhookColumnWidthsChangedEvents detaches those
 * handlers. ColumnInfo and GridColumnState are the XML-serializable shape of the stored layout.
 */
using System;
using System.Windows.Controls;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Linq;
using System.Collections.Specialized;
using System.ComponentModel;

namespace RemoteConfig.Extras {
    public class ExGridView : GridView {
        /// <summary>
        /// Column collection changes are saved only while this is true.
        /// </summary>
        public bool IsInitialized { get; set; }
        public string SettingName { get; set; }
        private List<ColumnInfo> _desiredColumnInfo;

        public ExGridView(){
        }
        ~ExGridView() {
        }

        private void SaveWidthsEventHandler(object sender, PropertyChangedEventArgs e) {
            if (e.PropertyName == "Width")
                SaveColumnOrder();
        }
        /// <summary>
        /// Unhooks first, so calling this again, as happens on every Loaded, never subscribes the
        /// same handler twice.
        /// </summary>
        public void HookColumnWidthsChangedEvents() {            
            UnhookColumnWidthsChangedEvents();

            Columns.CollectionChanged += Columns_CollectionChanged;

            foreach (var col in Columns) {
                ((INotifyPropertyChanged)col).PropertyChanged += SaveWidthsEventHandler;
            }
        }
        /// <summary>
        /// Rebuilds Columns in the saved order from a snapshot, then appends any columns the saved
        /// state did not place. Example: live columns A, B, C with saved C, A give C, A, B, and C
        /// and A take their saved widths. Any exception restores the snapshot order.
        /// </summary>
        public void SetColumnOrder() {
            var currentColumns = Columns.ToList();
            try {
                ReadColumnOrder();

                if (_desiredColumnInfo != null) {
                    
                    var remainingColumns = new List<GridViewColumn>(Columns);
                    Columns.Clear();

                    for (int i = 0; i < currentColumns.Count; ++i) {
                        if (i < _desiredColumnInfo.Count) {
                            var col = _desiredColumnInfo.First(x => x.Header.ToString() == _desiredColumnInfo[i].Header);
                            if (col != null) {
                                Columns.Add(currentColumns.First(x => x.Header.ToString() == _desiredColumnInfo[i].Header));
                                Columns[i].Width = col.Width;

                            }
                        }
                    }

                    foreach (var col in remainingColumns) {
                        if (Columns.FirstOrDefault(x => x.Header == col.Header) == null) {
                            Columns.Add(col);

                        }
                    }
                }
            } catch (Exception ex) {
                Console.Write(string.Format("Could not set column order : {0}", ex.Message));

                Columns.Clear();
                foreach (GridViewColumn gvc in currentColumns) {
                    Columns.Add(gvc);
                }
            }
        }
        /// <summary>
        /// Leaves _desiredColumnInfo unchanged when there is no SettingName or nothing is stored,
        /// and logs a read error rather than throwing it.
        /// </summary>
        private void ReadColumnOrder() {
            try {
                if (!string.IsNullOrEmpty(SettingName)) {
                    var gridColumnInfo = PersistentWindow.ConfigSet.GetGridColumnSetting(SettingName);
                    if (gridColumnInfo != null) {
                        _desiredColumnInfo = new List<ColumnInfo>(gridColumnInfo.Columns);
                    }
                }
            } catch (Exception ex) {
                Console.WriteLine(string.Format("Error restoring column information: {0}", ex.Message));
            }
        }
        /// <summary>
        /// Records the header text, position and rendered width of every column, and returns the
        /// state even when it cannot be stored.
        /// </summary>
        public GridColumnState SaveColumnOrder() {
            GridColumnState gridColumnInfo = new GridColumnState();
            if (gridColumnInfo != null && Columns != null) {
                foreach (var column in Columns) {
                    gridColumnInfo.Columns.Add(new ColumnInfo() {
                        Header = Convert.ToString(column.Header),
                        NewIndex = Columns.IndexOf(column),
                        Width = column.ActualWidth,
                    });
                }

                if (!string.IsNullOrEmpty(SettingName) && PersistentWindow.ConfigSet != null) {
                    PersistentWindow.ConfigSet.SetGridColumnSetting(SettingName, gridColumnInfo);
                }
            }
            return gridColumnInfo;
        }
        public void UnhookColumnWidthsChangedEvents() {
            Columns.CollectionChanged -= Columns_CollectionChanged;
            foreach (var col in Columns) {
                ((INotifyPropertyChanged)col).PropertyChanged -= SaveWidthsEventHandler;
            }
        }

        private void Columns_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e) {
            if (IsInitialized)
                SaveColumnOrder();
        }
    }

    /// <summary>
    /// Saved layout of one column, matched back to a live column by its header text.
    /// </summary>
    [XmlRoot]
    public class ColumnInfo {
        [XmlElement]
        public string Header { get; set; }
        [XmlElement]
        public int NewIndex { get; set; }
        [XmlElement]
        public double Width { get; set; }
    }
    /// <summary>
    /// Ordered column list stored per SettingName; the constructor gives each new instance an
    /// empty, non-null Columns list.
    /// </summary>
    [XmlRoot]
    public class GridColumnState {
        [XmlElement]
        public List<ColumnInfo> Columns { get; set; }

        public GridColumnState() {
            Columns = new List<ColumnInfo>();
        }
    }
}
