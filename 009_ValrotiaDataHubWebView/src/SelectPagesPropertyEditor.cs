/*
 * Lets the user build an ordered list of pages in an expanded editor. AllPagesListBox receives the
 * available pages through IPropertyEditorNeedsItemsSource, and SelectedPagesListBox holds the
 * chosen ones, which can be added, removed and reordered. The chosen list is not the editor's own
 * value: it is read from and written to a related parameter, found by
 * EditorItemsSourceParameterName on the Parameter's parent's parent. OnApplyTemplate seeds the
 * chosen list from that parameter, and OK or Apply write it back as a new collection, so the
 * Parameter must be assigned through IPropertyEditorParameterAwareness before the template is
 * applied.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using Valrotia.DataHubWebView.Controls;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Valrotia.DataHubWebView
{
    [PropertyEditorType("selectpages")]    
    public class SelectPagesPropertyEditor : ExpandedPropertyEditor, IPropertyEditorParameterAwareness, IPropertyEditorNeedsItemsSource
    {
        // Member Variables
        ListBox AllPagesListBox = null;
        ListBox SelectedPagesListBox = null;
        Button AddButton = null;
        Button RemoveButton = null;
        Button MoveUpButton = null;
        Button MoveDownButton = null;

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            AllPagesListBox = this.GetTemplateChild("AllPagesListBox") as ListBox;
            SelectedPagesListBox = this.GetTemplateChild("SelectedPagesListBox") as ListBox;
            AddButton = this.GetTemplateChild("AddButton") as Button;
            RemoveButton = this.GetTemplateChild("RemoveButton") as Button;
            MoveUpButton = this.GetTemplateChild("MoveUpButton") as Button;
            MoveDownButton = this.GetTemplateChild("MoveDownButton") as Button;

            AddButton.Click += new RoutedEventHandler(AddButton_Click);
            RemoveButton.Click += new RoutedEventHandler(RemoveButton_Click);
            MoveUpButton.Click += new RoutedEventHandler(MoveUpButton_Click);
            MoveDownButton.Click += new RoutedEventHandler(MoveDownButton_Click);

            AllPagesListBox.SelectionChanged += new SelectionChangedEventHandler(AllPagesListBox_SelectionChanged);
            SelectedPagesListBox.SelectionChanged += new SelectionChangedEventHandler(SelectedPagesListBox_SelectionChanged);

            // All four buttons start disabled; the selection handlers enable them once something
            // valid is selected.
            AddButton.IsEnabled = false;
            RemoveButton.IsEnabled = false;
            MoveUpButton.IsEnabled = false;
            MoveDownButton.IsEnabled = false;

            FireBindingRequested(this);

            // Dereferences m_Parameter and its parents, so these must be set by now; a missing
            // related parameter, or a value that is not a sequence of ItemPickerItem, leaves the
            // chosen list empty.
            Parameter relatedParameter = m_Parameter.Parent.Parent.GetParameter(m_Parameter.EditorItemsSourceParameterName);
            if (relatedParameter != null)
            {
                if (relatedParameter.Value is IEnumerable<ItemPickerItem>)
                {
                    foreach (ItemPickerItem item in (IEnumerable<ItemPickerItem>)relatedParameter.Value)
                    {
                        SelectedPagesListBox.Items.Add(item);
                    }
                }
            }
        }

        #region IPropertyEditorParameterAwareness

        /// <summary>
        /// Set through the explicit interface property, then read on template apply and on OK or
        /// Apply to locate the related parameter.
        /// </summary>
        Parameter m_Parameter = null;

        Parameter IPropertyEditorParameterAwareness.Parameter
        {
            get
            {
                return m_Parameter;
            }
            set
            {
                m_Parameter = value;
            }
        }

        // Normal diff property binding
        bool IPropertyEditorParameterAwareness.BindNormally
        {
            get
            {
                return true;
            }
        }
        #endregion

        public override string InitializationString
        {
            get
            {
                return null;
            }
            set
            {

            }
        }

        private bool m_IsReadOnly = false;

        public override bool IsReadOnly
        {
            get
            {
                return m_IsReadOnly;
            }
            set
            {
                m_IsReadOnly = value;

                // Acts only once the template has been applied. Cancel stays enabled in read-only
                // mode so the user can still close the editor.
                if (AllPagesListBox != null)
                {
                    AddButton.IsEnabled = !m_IsReadOnly;
                    RemoveButton.IsEnabled = !m_IsReadOnly;
                    OKButton.IsEnabled = !m_IsReadOnly;
                    CancelButton.IsEnabled = true;
                    ApplyButton.IsEnabled = !m_IsReadOnly;
                    MoveUpButton.IsEnabled = !m_IsReadOnly;
                    MoveDownButton.IsEnabled = !m_IsReadOnly;
                }
            }
        }

        public override void Value_Changed()
        {
            if (Value != null)
            {
                IEnumerable<string> enumerable = Value as IEnumerable<string>;
                this.UpdateEditorControls();
            }
        }

        #region control event handlers

        void AllPagesListBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Add is offered only for a selected page not already in the chosen list, so the
            // chosen list holds no duplicates.
            AddButton.IsEnabled = (AllPagesListBox.SelectedItem != null && !SelectedPagesListBox.Items.Contains(AllPagesListBox.SelectedItem));
        }

        void SelectedPagesListBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            RemoveButton.IsEnabled = (SelectedPagesListBox.SelectedItem != null);
            // With three items, index 0 disables Move Up and index 2 disables Move Down.
            MoveUpButton.IsEnabled = (SelectedPagesListBox.SelectedItem != null) && (SelectedPagesListBox.SelectedIndex > 0);
            MoveDownButton.IsEnabled = (SelectedPagesListBox.SelectedItem != null) && (SelectedPagesListBox.SelectedIndex < SelectedPagesListBox.Items.Count - 1);
        }

        void AddButton_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            if (AllPagesListBox.SelectedItem != null)
            {
                if (!SelectedPagesListBox.Items.Contains(AllPagesListBox.SelectedItem))
                {
                    SelectedPagesListBox.Items.Add(AllPagesListBox.SelectedItem);
                    // Selecting the added item makes it the target of later Remove or Move clicks.
                    SelectedPagesListBox.SelectedItem = AllPagesListBox.SelectedItem;
                }
            }
        }

        void RemoveButton_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            if (SelectedPagesListBox.SelectedItem != null)
            {
                SelectedPagesListBox.Items.Remove(SelectedPagesListBox.SelectedItem);
            }
        }    
    
        void MoveUpButton_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            if (SelectedPagesListBox.SelectedItem != null && SelectedPagesListBox.SelectedIndex > 0)
            {
                object toMove = SelectedPagesListBox.SelectedItem;
                int toMoveIndex = SelectedPagesListBox.SelectedIndex;

                SelectedPagesListBox.Items.Remove(toMove);
                // Inserting at the old index minus one after the removal places the item just
                // before its former predecessor. Reselecting keeps it selected for repeated clicks
                // and refreshes the button states through SelectionChanged.
                SelectedPagesListBox.Items.Insert(toMoveIndex - 1, toMove);
                SelectedPagesListBox.SelectedItem = toMove;
            }
        }

        void MoveDownButton_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            if (SelectedPagesListBox.SelectedItem != null && SelectedPagesListBox.SelectedIndex < SelectedPagesListBox.Items.Count - 1)
            {
                object toMove = SelectedPagesListBox.SelectedItem;
                int toMoveIndex = SelectedPagesListBox.SelectedIndex;

                SelectedPagesListBox.Items.Remove(toMove);
                // After the removal the next item has shifted into the old index, so inserting at
                // the old index plus one puts the item after it: moving A in [A, B, C] gives [B,
                // A, C].
                SelectedPagesListBox.Items.Insert(toMoveIndex + 1, toMove);
                SelectedPagesListBox.SelectedItem = toMove;
            }
        }
        #endregion

        #region overrides of property editor

        protected override object GetValueFromEditor()
        {
            return null; // update handled through parameter
        }

        public override FrameworkElement GetValueControl()
        {
            // The available-pages list serves as the value control; the chosen list is reached
            // only through the related parameter.
            return AllPagesListBox;
        }

        Selector IPropertyEditorNeedsItemsSource.GetItemsControl()
        {
            return AllPagesListBox;
        }

        string IPropertyEditorNeedsItemsSource.GetItemsSourceType()
        {
            // Asks for pages as the items that fill AllPagesListBox.
            return "Pages";
        }

        /// <summary>
        /// No null entry is requested at the top of the list, and partial matching is turned off.
        /// </summary>
        bool IPropertyEditorNeedsItemsSource.IncludeNullAsFirstItem
        {
            get
            {
                return false;
            }
        }

        bool IPropertyEditorNeedsItemsSource.AllowPartialMatch
        {
            get
            {
                return false;
            }
        }

        #endregion

        #region helpers
        private void UpdateEditorControls()
        {
        }
        #endregion

        #region standard functionality
        private void UpdateRelatedParameter()
        {
            // Looked up again on each call, so the same parent-chain requirements as in
            // OnApplyTemplate apply here.
            Parameter relatedParameter = m_Parameter.Parent.Parent.GetParameter(m_Parameter.EditorItemsSourceParameterName);

            if (relatedParameter != null)
            {
                ObservableCollection<ItemPickerItem> collection = new ObservableCollection<ItemPickerItem>();

                foreach (var item in SelectedPagesListBox.Items)
                {
                    // Every chosen item must be an ItemPickerItem, or this cast throws
                    // InvalidCastException.
                    collection.Add((ItemPickerItem)item);
                }

                // A new collection is assigned on each call instead of changing the one the
                // parameter already holds.
                relatedParameter.Value = collection;
            }
        }

        protected override void OKButton_Click(object sender, RoutedEventArgs e)
        {
            // OK writes the chosen list and then dismisses the editor, while Apply writes it and
            // leaves the editor open.
            UpdateRelatedParameter();
            this.FireExpandedEditorDismissed(this);
        }

        protected override void ApplyButton_Click(object sender, RoutedEventArgs e)
        {
            UpdateRelatedParameter();
        }
        #endregion
    }
}
