using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Automation.Peers;
using System.Windows.Input;
using System.Windows.Media.Animation;
using Valrotia.Helper;

namespace Valrotia.DataHubWebView
{
    /// <summary>
    /// A checkbox list for selecting a set of strings.
    /// </summary>
    /// <remarks>
    /// The list is displayed as a list of checkboxes, one for each item. Selected items are separated by a "|" or ",".
    /// </remarks>
    [PropertyEditorType("checkboxlist")]
    public class CheckBoxListPropertyEditor : ExpandedPropertyEditor, IDisposable
    {
        /// <summary>
        /// Creates a <see cref="CheckBoxListPropertyEditor"/>.
        /// </summary>
        public CheckBoxListPropertyEditor()
        {
            // Each checkbox gets a fixed row of 20 units.
            m_ItemRowHeight = new GridLength( 20.0 );
        }

        /// <summary>
        /// Called when the control template has been applied.
        /// </summary>
        public override void OnApplyTemplate()
        {
            // Call the base class method first.
            base.OnApplyTemplate();

            // Register to lost focus events.
            LostFocus += PropertyEditor_LostFocus;

            // Locate the ContentGrid template child.
            ContentGrid = GetTemplateChild( "ContentGrid" ) as Grid;

            // Clear existing checkboxes.
            ContentGrid.Children.Clear();
            // Rows are cleared along with the children so that reapplying the template does not
            // leave extra empty rows.
            ContentGrid.RowDefinitions.Clear();

            // Generate the checkboxes.
            int l_NumberOfItems = 0;
            // AvailableItems comes from a hash set, so duplicates that differ only in case, such
            // as "Win" and "win", give one checkbox, and the order of the boxes is not guaranteed
            // to follow the initialization string.
            foreach( string l_Item in AvailableItems )
            {
                // Create the checkbox.
                CheckBox l_CheckBox = new CheckBox()
                {
                    Content = l_Item,
                };
                // Each checkbox takes the next row, and a matching RowDefinition is added below,
                // so the row count always equals the item count.
                l_CheckBox.SetValue( Grid.RowProperty, l_NumberOfItems );
                l_CheckBox.SetValue( Grid.ColumnProperty, 0 );

                // Define the row.
                ContentGrid.RowDefinitions.Add( new RowDefinition()
                {
                    Height = m_ItemRowHeight
                } );

                // Add the checkbox to the grid.
                ContentGrid.Children.Add( l_CheckBox );
                
                // This counter is both the row index of the current checkbox and the number of
                // rows created so far.
                l_NumberOfItems++;
            }

            // Fire binding requested event.
            FireBindingRequested( this );
        }

        #region IPropertyEditor Members

        /// <summary>
        /// Gets or sets the initialization string.
        /// </summary>
        public override string InitializationString
        {
            get
            {
                return m_InitializationString;
            }
            set
            {
                m_InitializationString = value;
                // The available items are parsed as soon as the string is set, but checkboxes are
                // only created in OnApplyTemplate, so a later change to this string does not
                // rebuild the grid.
                m_AvailableItems = ParseStrings( m_InitializationString );
            }
        }

        /// <summary>
        /// Gets or sets if the property editor is read-only.
        /// </summary>
        public override bool IsReadOnly
        {
            get
            {
                return m_IsReadOnly;
            }
            set
            {
                m_IsReadOnly = value;

                // Nothing more to update before the template has been applied.
                if( ContentGrid == null ) return;

                // Set the read-only state of child editors.
                foreach( UIElement item in ContentGrid.Children )
                    if( item is Control ) ((Control)item).IsEnabled = !m_IsReadOnly && !(item is CheckBox && m_DisabledItems.Contains( ((CheckBox)item).Content as string ));

                // Set read-only state for buttons.
                OKButton.IsEnabled = !m_IsReadOnly;
                ApplyButton.IsEnabled = !m_IsReadOnly;
                // Cancel stays enabled even when read-only, so the user can always leave the
                // editor.
                CancelButton.IsEnabled = true;
            }
        }

        /// <summary>
        /// Called when the value has been changed.
        /// </summary>
        public override void Value_Changed()
        {
            // The checkboxes are rebuilt from the value on every change, and any unsaved ticks are
            // overwritten.
            UpdateEditorControls();
        }

        /// <summary>
        /// Gets the value from the editor.
        /// </summary>
        /// <returns>
        /// The value derived from the editor.
        /// </returns>
        protected override object GetValueFromEditor()
        {
            // Create a string builder.
            StringBuilder l_Collector = new StringBuilder();

            // Iterate through all grid children.
            foreach( UIElement child in ContentGrid.Children )
            {
                // Check if it's a checkbox.
                if( child is CheckBox == false ) continue;

                // Cast to checkbox.
                var checkBox = child as CheckBox;

                // Get string.
                var content = checkBox.Content as string;

                // Check if it's checked.
                if( checkBox.IsChecked != true ) continue;

                // Check if already something in the string.
                if( l_Collector.Length > 0 ) l_Collector.Append( "|" );

                // Output string.
                l_Collector.Append( content );
            }

            // Return string.
            return l_Collector.ToString();
        }
        
        #endregion

        #region Private Methods

        /// <summary>
        /// Updates the checkbox controls from the current value.
        /// </summary>
        private void UpdateEditorControls()
        {
            // Check if we have something to update.
            if( ContentGrid == null ) return;

            // Convert to hash set.
            var values = ParseStrings( Value as string );

            // Iterate through all grid children.
            foreach( UIElement child in ContentGrid.Children )
            {
                // Check if it's a checkbox.
                if( child is CheckBox == false ) continue;

                // Cast to checkbox.
                var checkBox = child as CheckBox;
                // Matching against the value is case-insensitive because the parsed set uses
                // InvariantCultureIgnoreCase.
                var content = checkBox.Content as string;

                // Set checked state.
                checkBox.IsChecked = values.Contains( content );
                // A checkbox is enabled only when its item is not in the disabled set and the
                // editor is not read-only, so this has to run again whenever either of those
                // changes.
                checkBox.IsEnabled = m_DisabledItems.Contains( content ) == false && m_IsReadOnly == false;
            }
        }

        /// <summary>
        /// Converts the a string into an unique, case-insensitive hash set.
        /// </summary>
        /// <param name="input">Incoming string.</param>
        /// <returns>A case-insensitive hash set containing the strings.</returns>
        /// <remarks><b>If input is null, the resulting hashset is empty and NOT null.</b></remarks>
        private HashSet<string> ParseStrings( string input )
        {
            // Create a hash set.
            var hashSet = new HashSet<String>( StringComparer.InvariantCultureIgnoreCase );

            // Populate hash set.
            if( input != null )
                foreach( var string_value in input.Split( new[] { "|", "," }, StringSplitOptions.RemoveEmptyEntries ) )
                    hashSet.Add( string_value );

            // Return hash set.
            return hashSet;
        }

        /// <summary>
        /// Converts a hash set to an array of strings.
        /// </summary>
        /// <param name="h">Hash set.</param>
        /// <returns>A string array.</returns>
        /// <remarks><b>If the input is null, an empty array is returned.</b></remarks>
        private static string[] HashSetToArray( HashSet<String> h )
        {
            if( h != null ) {
                // The array keeps the hash set's enumeration order, so callers must not rely on it
                // matching the input order.
                var strings = new string[h.Count];
                h.CopyTo( strings );
                return strings;
            } else
                return new String[0];
        }

        /// <summary>
        /// Gets or sets the available items. Pipe(|) or comma(,) separated.
        /// </summary>
        protected string [] AvailableItems
        {
            get
            {
                return HashSetToArray( m_AvailableItems );
            }
            set
            {
                // Setting the items rebuilds the set with the same case-insensitive comparer that
                // ParseStrings uses, so lookups behave the same whichever way the items were set.
                m_AvailableItems = new HashSet<String>( value, StringComparer.InvariantCultureIgnoreCase  );
                UpdateEditorControls();
            }
        }

        /// <summary>
        /// Gets or sets the disabled items.
        /// </summary>
        protected string[] DisabledItems
        {
            get
            {
                return HashSetToArray( m_DisabledItems );
            }
            set
            {
                m_DisabledItems = new HashSet<String>( value, StringComparer.InvariantCultureIgnoreCase );
                UpdateEditorControls();
            }
        }

        /// <summary>
        /// Handles LostFocus events.
        /// </summary>
        private void PropertyEditor_LostFocus( object sender, RoutedEventArgs e )
        {
            // Check whether we really lost focus, or whether the focus just moved to a
            // child of this property editor.
            if( Keyboard.FocusedElement is DependencyObject )
            {
                var focusedElement = Keyboard.FocusedElement as DependencyObject;
                // The value is read again so the cast is done on the same element the type check
                // was made on.
                if( this.SearchVisualTree(typeof(DependencyObject)).Prepend(this).Contains( focusedElement ) ) return;
            }

            // Focus moving to a checkbox inside this editor also raises LostFocus here, so the
            // edit is applied only when the focused element lies outside this editor's visual
            // tree.
            ApplyButton_Click( sender, e );
        }
        
        #endregion

        #region IDisposable Members

        /// <summary>
        /// This unhooks the LostFocus handler that OnApplyTemplate attaches.
        /// </summary>
        void IDisposable.Dispose()
        {
            LostFocus -= PropertyEditor_LostFocus;
        }
        
        #endregion

        private Grid ContentGrid;
        private bool m_IsReadOnly;
        private HashSet<string> m_AvailableItems;
        private HashSet<string> m_DisabledItems = new HashSet<string>( StringComparer.InvariantCultureIgnoreCase );
        private GridLength m_ItemRowHeight;
        private string m_InitializationString;
    }
}
