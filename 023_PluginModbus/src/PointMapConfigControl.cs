/*
 * Shows a list of Modbus point and range maps in a details list view and lets the user add, edit,
 * remove and sort them. The Points list is the shared state: SetPoints adopts or refreshes it,
 * UpdatePointMap writes one row per map, and the add, edit and remove handlers change Points and
 * the rows together so each row's Tag stays an element of Points. Add and edit open a
 * DataPointMapWindow and change Points only in its completion callback. The three address flags go
 * to every dialog and into the address column text, so SetAddressFlags redraws every row. Plugin
 * must be assigned before any translation call, since those calls dereference it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Valrotia;

namespace Plugin_Modbus
{
    public partial class PointMapConfigControl : UserControl
    {
        /// <summary>
        /// The maps on display; each row's Tag refers to one of them. Add and remove change this
        /// list in place, so a caller that passed it in through SetPoints sees the changes.
        /// </summary>
        public List<ModbusPointOrRangeMap> Points = new List<ModbusPointOrRangeMap>();
        /// <summary>
        /// The last point or range map accepted in add or edit; the next add starts from a copy of
        /// it with the address moved on by GetNextAddress.
        /// </summary>
        private ModbusPointMap LastPoint = null;
        private ModbusRangeMap LastRange = null;
        /// <summary>
        /// Address flags that are passed to AddressDescription for the address column and to every
        /// DataPointMapWindow.
        /// </summary>
        public bool OneBasedAddressing = false;
        public bool OneBasedBitAddressing = false;
        public bool BitOrderReversed = false;
        public ModbusMain Plugin;

        /// <summary>
        /// These events fire at the start of their button handlers, before any dialog opens, even
        /// when nothing ends up being edited.
        /// </summary>
        public event EventHandler EditPointClicked;
        public event EventHandler AddPointClicked;
        public event EventHandler AddRangeClicked;

        public PointMapConfigControl()
        {
            InitializeComponent();
            // On load the rows are built from whatever Points held before display.
            Load += PointMapConfigControl_Load;
        }

        private string _(string str)
        {
            return Plugin._(str);
        }

        private void TranslateFormText(Control form)
        {
            Plugin.TranslateFormText(form);
        }

        private void PointMapConfigControl_Load(object sender, EventArgs e)
        {
            SetPoints(Points);
        }

        public void SaveColumnState(string regPrefix)
        {
            ModbusMain.SaveColumnWidths(LVPointMaps, regPrefix);
        }

        public void RestoreColumnState(string regPrefix)
        {
            ModbusMain.RestoreColumnWidths(LVPointMaps, regPrefix);
        }

        /// <summary>
        /// Rows are cleared only when a different list is passed; with the same list, each map's
        /// existing row is found by Tag and rewritten in place, so calling again just refreshes the
        /// text.
        /// </summary>
        public void SetPoints(List<ModbusPointOrRangeMap> points)
        {
            if (!ReferenceEquals(points, Points))
            {
                LVPointMaps.Items.Clear();
            }
            Points = points;
            foreach (var spec in Points)
            {
                UpdatePointMap(spec);
            }
        }

        /// <summary>
        /// Re-running SetPoints on the same list redraws the address column with the new flags.
        /// </summary>
        public void SetAddressFlags(bool oneBasedAddressing, bool oneBasedBitAddressing, bool bitOrderReversed)
        {
            OneBasedAddressing = oneBasedAddressing;
            OneBasedBitAddressing = oneBasedBitAddressing;
            BitOrderReversed = bitOrderReversed;

            SetPoints(Points);
        }

        /// <summary>
        /// Comparer installed as the list view's item sorter; SelectedColumn stays -1 until the
        /// first column click sets it.
        /// </summary>
        class ListViewColumnSorter : IComparer
        {
            public int SelectedColumn = -1;
            public bool IsAscending = true;

            /// <summary>
            /// A column with a Tag (only the address column is given one) sorts by Address, then
            /// BitStart, ArrayLength and PointName; every other column compares the cell text, then
            /// breaks ties by Block, Address, BitStart and ArrayLength. Direction flips only the
            /// first key, so ties always fall in ascending order: Address 10 vs 12 gives -2
            /// ascending and 2 descending, while equal addresses with BitStart 3 vs 1 give 2 either
            /// way.
            /// </summary>
            public int Compare(object x, object y)
            {
                ModbusPointOrRangeMap mapX = ((ListViewItem)x).Tag as ModbusPointOrRangeMap;
                ModbusPointOrRangeMap mapY = ((ListViewItem)y).Tag as ModbusPointOrRangeMap;

                string str1 = ((ListViewItem)x).SubItems[SelectedColumn].Text;
                string str2 = ((ListViewItem)y).SubItems[SelectedColumn].Text;
                ColumnHeader column = ((ListViewItem)x).ListView.Columns[SelectedColumn];

                int result = 0;
                if (column.Tag != null)
                {
                    /* address sorting */
                    if (mapX != null && mapY != null)
                    {
                        result = mapX.Address - mapY.Address;
                        result = IsAscending ? result : -result;
                        if (result == 0)
                            result = mapX.BitStart - mapY.BitStart;
                        if (result == 0)
                            result = mapX.ArrayLength - mapY.ArrayLength;
                        if (result == 0)
                            result = mapX.PointName.CompareTo(mapY.PointName);
                    }
                }
                else
                {
                    /* string sorting */
                    result = str1.CompareTo(str2);
                    result = IsAscending ? result : -result;
                    // Tie-breaking needs a map on both rows; otherwise equal text stays 0.
                    if (result == 0 && mapX != null && mapY != null)
                    {
                        result = mapX.Block.CompareTo(mapY.Block);
                        if (result == 0)
                            result = mapX.Address - mapY.Address;
                        if (result == 0)
                            result = mapX.BitStart - mapY.BitStart;
                        if (result == 0)
                            result = mapX.ArrayLength - mapY.ArrayLength;
                    }
                }
                return result;
            }
        }

        /// <summary>
        /// Linear scan by reference equality on Tag; returns null when the map has no row, which
        /// UpdatePointMap treats as a new row.
        /// </summary>
        private ListViewItem FindListItem(ModbusPointOrRangeMap map)
        {
            var mapItem = (ListViewItem)null;
            foreach (ListViewItem item in LVPointMaps.Items)
            {
                if (item.Tag == map)
                {
                    mapItem = item;
                    break;
                }
            }

            return mapItem;
        }

        /// <summary>
        /// Picks one of four fixed Block column labels from the IsInput and IsDiscrete flags of the
        /// type.
        /// </summary>
        private string AddressBlockName(ModbusDataType type)
        {
            if (type.IsInput)
            {
                if (type.IsDiscrete)
                {
                    return "DI - 1";
                }
                else
                {
                    return "AI - 3";
                }
            }
            else
            {
                if (type.IsDiscrete)
                {
                    return "DO - 0";
                }
                else
                {
                    return "AO - 4";
                }
            }
        }

        /// <summary>
        /// Reuses the map's row or creates one tagged with it, fills all eight columns in the
        /// designer's column order, and appends a new row only after it is filled.
        /// </summary>
        private void UpdatePointMap(ModbusPointOrRangeMap map)
        {
            ListViewItem displayItem = FindListItem(map);
            bool add = false;

            if (displayItem == null)
            {
                displayItem = new ListViewItem();
                displayItem.Tag = map;
                add = true;
            }

            var type = map.DataType;

            string addressBaseDescription = map.AddressDescription(OneBasedAddressing, OneBasedBitAddressing);
            string pointDescription = map.PointDescription();
            // A check mark appears only when the map has a type and that type reports the map as
            // writable; a null type leaves it blank.
            string isWritableDescription = (type == null || !type.IsWritable(map)) ? "" : "✓";

            // A new item has a single subitem holding its Text, so seven more make eight, one per
            // column; existing rows already have them.
            if (displayItem.SubItems.Count < 2)
            {
                displayItem.SubItems.Add("");
                displayItem.SubItems.Add("");
                displayItem.SubItems.Add("");
                displayItem.SubItems.Add("");
                displayItem.SubItems.Add("");
                displayItem.SubItems.Add("");
                displayItem.SubItems.Add("");
            }

            displayItem.Text = map.TypeDescription();
            displayItem.SubItems[1].Text = map.FlagDescription();
            displayItem.SubItems[2].Text = (type == null) ? "" : AddressBlockName(type);
            displayItem.SubItems[3].Text = addressBaseDescription;
            displayItem.SubItems[4].Text = isWritableDescription;
            displayItem.SubItems[5].Text = pointDescription;
            // A zero deadband is shown as a blank cell.
            displayItem.SubItems[6].Text = (map.Deadband != 0) ? map.Deadband.ToString() : "";
            displayItem.SubItems[7].Text = map.Transform.ToString();

            if (add)
            {
                LVPointMaps.Items.Add(displayItem);
            }
        }

        /// <summary>
        /// Does nothing when the map has no row.
        /// </summary>
        private void SelectPoint(ModbusPointOrRangeMap spec)
        {
            ListViewItem item = FindListItem(spec);

            if (item != null)
                item.Selected = true;
        }

        private void BAddPoint_Click(object sender, EventArgs e)
        {
            if (AddPointClicked != null)
                AddPointClicked(this, new EventArgs());

            // The template is a fresh map, or a copy of the last accepted point with its address
            // moved on, so consecutive adds fill successive addresses.
            var spec = (LastPoint == null) ? new ModbusPointMap() : LastPoint.Copy() as ModbusPointMap;
            if (LastPoint != null)
            {
                spec.Address = LastPoint.GetNextAddress();
            }

            ModbusPointMap referenceMap = null;
            // The selected row serves as a reference only when it holds a point map; a selected
            // range makes the cast yield null.
            if (LVPointMaps.SelectedItems != null && LVPointMaps.SelectedItems.Count > 0)
            {
                referenceMap = LVPointMaps.SelectedItems[0].Tag as ModbusPointMap;
            }

            var dlg = new DataPointMapWindow(spec, referenceMap, Points);
            dlg.SetAddressFlags(OneBasedAddressing, OneBasedBitAddressing, BitOrderReversed);
            /* if we made a valid setting, save it off */
            dlg.ShowDialogSemiModal(this, () =>
                {
                    // Runs only when the dialog accepts; spec is appended, drawn, selected and
                    // remembered for the next add.
                    LastPoint = spec;
                    Points.Add(spec);
                    UpdatePointMap(spec);
                    SelectPoint(spec);
                }, null);
            // Translation is applied after ShowDialogSemiModal returns.
            TranslateFormText(dlg);
        }

        private void BAddRange_Click(object sender, EventArgs e)
        {
            if (AddRangeClicked != null)
                AddRangeClicked(this, new EventArgs());

            // Same template rule as adding a point, starting from the last accepted range.
            var spec = (LastRange == null) ? new ModbusRangeMap() : LastRange.Copy() as ModbusRangeMap;
            if (LastRange != null)
            {
                spec.Address = LastRange.GetNextAddress();
            }

            ModbusRangeMap referenceMap = null;
            if (LVPointMaps.SelectedItems != null && LVPointMaps.SelectedItems.Count > 0)
            {
                // Only a selected range map is used as the reference; a point map gives null.
                referenceMap = LVPointMaps.SelectedItems[0].Tag as ModbusRangeMap;
            }

            var dlg = new DataPointMapWindow(spec, referenceMap, Points);
            dlg.SetAddressFlags(OneBasedAddressing, OneBasedBitAddressing, BitOrderReversed);
            /* if we made a valid setting, save it off */
            dlg.ShowDialogSemiModal(this, () =>
                {
                    LastRange = spec;
                    Points.Add(spec);
                    UpdatePointMap(spec);
                    SelectPoint(spec);
                }, null);
            TranslateFormText(dlg);
        }

        private void BEdit_Click(object sender, EventArgs e)
        {
            if (EditPointClicked != null)
                EditPointClicked(this, new EventArgs());

            // With no selection this is -1 and the handler does nothing beyond raising the event.
            int selectedIndex = LVPointMaps.SelectedIndices.Count > 0 ? LVPointMaps.SelectedIndices[0] : -1;

            if (selectedIndex != -1)
            {
                var selectedItem = LVPointMaps.Items[selectedIndex];
                var spec = selectedItem.Tag as ModbusPointOrRangeMap;
                if (spec != null)
                {
                    // The dialog edits a copy, so cancelling leaves the stored map untouched.
                    var dlg = new DataPointMapWindow(spec.Copy(), null, Points);
                    dlg.SetAddressFlags(OneBasedAddressing, OneBasedBitAddressing, BitOrderReversed);
                    dlg.ShowDialogSemiModal(this, () =>
                        {
                            if (spec is ModbusPointMap)
                            {
                                LastPoint = spec as ModbusPointMap;
                            }
                            else
                            {
                                LastRange = spec as ModbusRangeMap;
                            }
                            // The accepted values are copied into the existing object, so it keeps
                            // its place in Points and its row's Tag still matches before the row
                            // is redrawn.
                            spec.Copy(dlg.Point);
                            UpdatePointMap(spec);
                        }, null);
                    TranslateFormText(dlg);
                }
            }
        }

        private void BRemove_Click(object sender, EventArgs e)
        {
            // Indices are removed from highest to lowest so each removal leaves lower indices
            // valid: with 2 and 5 selected, row 5 goes before row 2.
            if (LVPointMaps.SelectedIndices.Count > 0)
            {
                var selected = new List<int>();
                foreach (int i in LVPointMaps.SelectedIndices)
                {
                    selected.Add(i);
                }
                selected.Sort();
                var focus = selected[0];

                selected.Reverse();
                foreach (var i in selected)
                {
                    Points.Remove((LVPointMaps.Items[i].Tag as ModbusPointOrRangeMap));
                    LVPointMaps.Items.RemoveAt(i);
                }

                if (LVPointMaps.Items.Count > 0)
                {
                    // Selects the row just above the first removed one, or row 0: removing index 3
                    // selects 2, removing index 0 selects the former row 1, now at 0.
                    LVPointMaps.SelectedIndices.Add(focus < 1 ? 0 : focus - 1);
                }
            }
        }

        /// <summary>
        /// Activating a row behaves like the Edit button.
        /// </summary>
        private void LVPointMaps_ItemActivate(object sender, EventArgs e)
        {
            BEdit_Click(sender, e);
        }

        private void LVPointMaps_ColumnClick(object sender, ColumnClickEventArgs e)
        {
            // Determine if the clicked column is already the column that is 
            // being sorted.
            var lv = sender as ListView;
            ListViewColumnSorter lvwColumnSorter;
            // The sorter is kept on the list view between clicks, so the chosen column and
            // direction carry over.
            if (lv.ListViewItemSorter == null)
            {
                lvwColumnSorter = new ListViewColumnSorter();
            }
            else
            {
                lvwColumnSorter = lv.ListViewItemSorter as ListViewColumnSorter;
            }

            // Clicking the current column again reverses the order; a different column starts
            // ascending.
            if (lvwColumnSorter.SelectedColumn == e.Column)
            {
                // Reverse the current sort direction for this column.
                lvwColumnSorter.IsAscending = !lvwColumnSorter.IsAscending;
            }
            else
            {
                // Set the column number that is to be sorted; default to ascending.
                lvwColumnSorter.SelectedColumn = e.Column;
                lvwColumnSorter.IsAscending = true;
            }

            // Perform the sort with these new sort options.
            lv.ListViewItemSorter = lvwColumnSorter;
            lv.Sort();
        }
    }
}
