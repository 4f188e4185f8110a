/*
 * Extends a grid splitter so that IsDisplayed can hide and show the row or column it sits in, and
 * so that its size is stored under SettingName in PersistentWindow.ConfigSet. Setup waits until
 * the parent Grid has a non-zero size: Loaded hooks the grid's SizeChanged and also schedules a
 * delayed attempt. Whichever reaches InitializeState with a sized grid first resolves the target
 * row or column, restores the saved size and applies the current display state. After that,
 * DisplayRowOrColumn collapses or restores the track on each IsDisplayed change, and every
 * completed drag writes the new size back.
 */
using System;

using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using System.ComponentModel;

namespace RemoteConfig.Extras {
    public class ExGridSplitter : GridSplitter {
        public string SettingName { get; set; }
        /// <summary>
        /// Null until set; when state is first initialized, null is treated as displayed.
        /// </summary>
        public bool? IsDisplayed {
           get { return (bool?)base.GetValue(IsDisplayedProperty); }
            set { base.SetValue(IsDisplayedProperty, value); }
        }
        public static readonly DependencyProperty IsDisplayedProperty =
            DependencyProperty.Register("IsDisplayed",
            typeof(bool?),
            typeof(ExGridSplitter),
            new PropertyMetadata(null, IsDisplayedChanged));
         private static void IsDisplayedChanged(DependencyObject sender,
            DependencyPropertyChangedEventArgs e) {
            (sender as ExGridSplitter).DisplayRowOrColumn((bool)e.NewValue);
        }
        /// <summary>
        /// The grid track the splitter resizes. Both Row and Column may be resolved, but IsVertical
        /// picks which one is acted on.
        /// </summary>
        private ColumnDefinition Column;
        private RowDefinition Row;
        private bool IsVertical;
        private GridLength Position;
        private Grid ParentGrid;
        /// <summary>
        /// Set once the grid has been measured; from then on InitializeState returns false without
        /// doing anything.
        /// </summary>
        private bool IsStateInitialized = false;

        public ExGridSplitter() {
            // In design mode no Loaded handler is attached, so the saved layout is never read in
            // the designer; drag completion is still hooked.
            if (!DesignerProperties.GetIsInDesignMode(this) ) {
                Loaded += new RoutedEventHandler(ExGridSplitter_Loaded);
            }
            DragCompleted += new DragCompletedEventHandler(ExGridSplitter_DragCompleted);
        }

        void ExGridSplitter_DragCompleted(object sender, DragCompletedEventArgs e) {
            SavePosition();
        }

        /// <summary>
        /// Walks visual parents recursively and returns the nearest one of type T, or null at the
        /// top of the tree.
        /// </summary>
        T FindParent<T>(DependencyObject child) where T : DependencyObject {
            DependencyObject parentObject = VisualTreeHelper.GetParent(child);
            if (parentObject == null) return null;
            T parent = parentObject as T;
            if (parent != null) return parent;
            else return FindParent<T>(parentObject);
        }
        void ExGridSplitter_Loaded(object sender, RoutedEventArgs e) {
            ParentGrid = FindParent<Grid>(this);
            if (ParentGrid != null) {
                ParentGrid.SizeChanged += new SizeChangedEventHandler(Parent_SizeChanged);
            }
           // This second attempt, 200 ms later, covers a grid that is already sized and raises no
           // further SizeChanged. InitializeState ignores whichever call comes after the first
           // success.
           new OneShotTimer(this.Dispatcher, new TimeSpan(0, 0, 0, 0, 200), () => InitializeState());
        }
        private void Parent_SizeChanged(object sender, SizeChangedEventArgs e) {
            InitializeState();
        }

        /// <summary>
        /// Returns the sum of star weights and outputs the pixels left for star columns. Example:
        /// an 800 px grid with one 100 px column and star columns 1* and 2* returns 3, with
        /// totalPixels 700.
        /// </summary>
        private double ColumnStars(Grid grid, out double totalPixels) {
            double stars = 0;
            totalPixels = grid.ActualWidth;
            foreach (ColumnDefinition cd in grid.ColumnDefinitions) {
                if (cd.Width.IsAbsolute || cd.Width.IsAuto) {
                    totalPixels -= cd.ActualWidth;
                } else if (cd.Width.IsStar) {
                    stars += cd.Width.Value;
                }
            }
            return stars;
        }

        private double RowStars(Grid grid,out double totalPixels) {
            double stars = 0;
            totalPixels = grid.ActualHeight;
            foreach (RowDefinition cd in grid.RowDefinitions) {
                if (cd.Height.IsAbsolute || cd.Height.IsAuto) {
                    totalPixels -= cd.ActualHeight;
                } else if (cd.Height.IsStar) {
                    stars += cd.Height.Value;
                }
            }
            return stars;
        }

        private GridLength? SavedPosition = null;
        private double SavedMinDimension;
        /// <summary>
        /// Acts only when InitializeState returns false, meaning setup already ran or is not yet
        /// possible. During the first successful setup, InitializeState calls back into this method
        /// after setting IsStateInitialized, so the nested check returns false and the display
        /// state is applied once. Hiding stores the size and minimum, zeroes both and collapses the
        /// splitter. Showing restores them if a hide was recorded.
        /// </summary>
        private void DisplayRowOrColumn(bool displayed) {
            if (!InitializeState()) {
                if (Row != null || Column != null) {
                    if (displayed) {
                        if (SavedPosition != null) {
                            Position = SavedPosition.Value;
                            if (IsVertical) {
                                Column.MinWidth = SavedMinDimension;
                            } else {
                                Row.MinHeight = SavedMinDimension;
                            }
                        }
                    } else {
                        SavedPosition = Position;
                        if (IsVertical) {
                            SavedMinDimension = Column.MinWidth;
                            Column.MinWidth = 0;
                        } else {
                            SavedMinDimension = Row.MinHeight;
                            Row.MinHeight = 0;
                        }

                        // A zero star weight gives the track no share of the star space, and
                        // resetting MinWidth or MinHeight to 0 lets it shrink fully.
                        Position = new GridLength(0.0, GridUnitType.Star);
                    }

                    if (IsVertical) {
                        Column.Width = this.Position;
                    } else {
                        Row.Height = this.Position;
                    }
                    this.Visibility = displayed ? Visibility.Visible : Visibility.Collapsed;
                }
            }
        }
        private bool InitializeState() {
            ParentGrid = FindParent<Grid>(this);

            bool ReturnValue = false;
            // A zero width or height means the grid has not been laid out yet; returning false
            // lets a later SizeChanged or the timer retry.
            if( ParentGrid != null && !IsStateInitialized && ParentGrid.ActualWidth != 0 && ParentGrid.ActualHeight != 0) {
                IsStateInitialized = true;
                // A new delegate unsubscribes correctly because delegates compare by target and
                // method; once initialized, no further size changes are needed.
                ParentGrid.SizeChanged -= new SizeChangedEventHandler(Parent_SizeChanged);

                int RowNum = Grid.GetRow(this);
                int ColumnNum = Grid.GetColumn(this);
                Column = ParentGrid.ColumnDefinitions.Count > ColumnNum ? ParentGrid.ColumnDefinitions[ColumnNum] : null;
                Row = ParentGrid.RowDefinitions.Count > RowNum ? ParentGrid.RowDefinitions[RowNum] : null;
                double? saved = null;
                if (!string.IsNullOrEmpty(SettingName)) {
                    saved = PersistentWindow.ConfigSet.GetSplitterSetting(SettingName);
                }
                // A splitter under 10 px wide is treated as a vertical splitter resizing its
                // column. Otherwise a row splitter is tried when its height is under 10 px.
                if (Column != null && !Double.IsNaN(this.Width) && this.Width < 10) {
                    if( saved == null) {
                        if( Column.Width.IsStar) {
                            // With nothing saved, a star column's current pixel width becomes the
                            // size to convert, so the column keeps its rendered width as a star
                            // weight.
                            saved = Column.ActualWidth;
                        }
                    }
                    if (saved != null) {
                        double NewSaved = saved.Value;
                        if (Column.Width.IsStar) {
                            double starwidth;
                            // StarSum is the weight of the other star columns, and the weight w is
                            // solved from saved = w / (w + StarSum) * starwidth. Example: with 600
                            // px of star space, saved 200 and other weights 1, Coef = 200 * 1 /
                            // 400 = 0.5, which gives the column 0.5 / 1.5 of 600 = 200 px.
                            double StarSum = ColumnStars(ParentGrid, out starwidth) - Column.Width.Value;
                            double Coef = 1.0;
                            if (StarSum > .001 && starwidth != saved.Value) {
                                Coef = (saved.Value) * StarSum / (starwidth - saved.Value);
                            }
                            // A saved size larger than the star space would give a negative
                            // weight, so 1.0 is used instead.
                            if (Coef < 0) Coef = 1.0;
                            NewSaved = Coef;
                        }
                        Position = new GridLength(NewSaved, Column.Width.GridUnitType);
                        Column.Width = Position;
                    }
                    else {
                        Position = Column.Width;
                    }
                    IsVertical = true;
                } else if (Row != null && !Double.IsNaN(this.Height) && this.Height < 10) {
                    // Unlike the column branch, a row does not fall back to its actual height when
                    // nothing is saved.
                    if (saved != null) {
                        double NewSaved = saved.Value;
                        if (Row.Height.IsStar) {
                            double starwidth;
                            double StarSum = RowStars(ParentGrid, out starwidth) - Row.Height.Value;
                            double Coef = 1.0;
                            if (StarSum > .001 && starwidth != saved.Value) {
                                Coef = (saved.Value) * StarSum / (starwidth - saved.Value);
                            }
                            if (Coef < 0) Coef = 1.0;
                            NewSaved = Coef;
                        }
                        Position = new GridLength(NewSaved, Row.Height.GridUnitType);
                        Row.Height = Position;
                    } else {
                        Position = Row.Height;
                    }
                }
                this.DisplayRowOrColumn(IsDisplayed.HasValue ? IsDisplayed.Value : true);
                ReturnValue = true;
            }

            return ReturnValue;
        }
        /// <summary>
        /// Records the track's current length value, which for a star track is its weight rather
        /// than pixels. Nothing is stored without a SettingName or a resolved track.
        /// </summary>
        private void SavePosition() {
            if (!string.IsNullOrEmpty(SettingName)) {
                    if (IsVertical && Column != null) {
                        Position = Column.Width;
                    } else if (!IsVertical && Row != null) {
                        Position = Row.Height;
                    }

                if (Row != null || Column != null) {
                    GridLength gLength = Position;
                    double NewSave = gLength.Value;
                    PersistentWindow.ConfigSet.SetSplitterSetting(SettingName, NewSave);
                }
            }
        }


    }
}
