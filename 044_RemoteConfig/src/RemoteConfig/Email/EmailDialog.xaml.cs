/*
 * Edits the email actions of the EmailConfiguration bound to the layout. It keeps two actions:
 * SelectedEmailAction is the entry in the saved list, and EditedEmailAction is a separate copy for
 * the editing pane. Edits reach the list only through Create, which adds a copy, or Modify, which
 * copies the edits into the selected entry. A blank edited action is built at startup, so Create
 * works before anything is selected. OK and Cancel only set DialogResult.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Collections.ObjectModel;
using System.Windows;
using Valrotia.NancyApi.Model;
using System.Windows.Controls;

namespace RemoteConfig.Email
{
   /// <summary>
   /// Interaction logic for EmailDialog.xaml
   /// </summary>
   public partial class EmailDialog : PersistentWindow, INotifyPropertyChanged
   {
      public EmailConfigControl    ParentControl;

      private EmailAction _selectedEmailAction;
      public EmailAction SelectedEmailAction
      {
         get => _selectedEmailAction;
         set
         {
            // Assigning the same action again raises no change notification.
            if (Equals( _selectedEmailAction, value ))
               return;
            _selectedEmailAction = value;
            OnPropertyChanged( nameof( SelectedEmailAction ) );
         }
      }

      private EmailAction _editedEmailAction;
      public EmailAction EditedEmailAction
      {
         get => _editedEmailAction;
         set
         {
            if (Equals( _editedEmailAction, value ))
               return;
            _editedEmailAction = value;
            OnPropertyChanged( nameof( EditedEmailAction ) );
         }
      }

      /// <summary>
      /// Read from the layout's DataContext on every access, so it follows whatever configuration
      /// is bound at the time.
      /// </summary>
      private EmailConfiguration Config => LayoutRoot.DataContext as EmailConfiguration;

      public EmailDialog( EmailConfigControl parentControl )
      {
         ParentControl = parentControl;
         InitializeComponent();
         SetWindowConfiguration( "EmailDialogPosition" );

         var emailSpec = new EmailSpec( null, null, null, null, "text", null, "html" );
         // The blank action starts with four empty "And"/"==" clauses and a "NoTrigger" trigger.
         var condition = new Valrotia.NancyApi.Model.Condition( false,
                                        new ObservableCollection<ConditionClause>
                                        {
                                           new ConditionClause( false,"And","==",null,null),
                                           new ConditionClause( false,"And","==",null,null),
                                           new ConditionClause( false,"And","==",null,null),
                                           new ConditionClause( false,"And","==",null,null)
                                        } );
         EditedEmailAction = new EmailAction
                             (
                              true,
                              emailSpec,
                              condition,
                              new Valrotia.NancyApi.Model.EventTrigger( "NoTrigger" )
                             );
      }

      #region Event Handlers

      #region Header Help button
      private void BHelp_Click( object sender, RoutedEventArgs e )
      {
      }
      #endregion

      #region Action Pane

      private void ActionPane_ActionSelected( object sender, EmailAction e )
      {
         // Keeps the list entry itself so that Modify and Delete act on the stored action.
         SelectedEmailAction = e;
         // Make a copy of the selected action so that changes in the editing pane don't affect the save list
         EditedEmailAction = e.Copy();
      }

      private void ActionPane_ActionCreate( object sender, EventArgs e )
      {
         if (EditedEmailAction != null)
         {
            // Make a copy of the edited action for the save list, so updates in the edit pane don't change the list
            var added = EditedEmailAction.Copy();
            Config.EmailActions.EmailActions.Add( added );
            // Selecting the new entry makes a later Modify or Delete target it.
            SelectedEmailAction = added;
            ActionPane.SetSelectedAction( added );
         }
      }

      private void ActionPane_ActionModify( object sender, EventArgs e )
      {
         // CopyFrom overwrites the existing list object, so the list keeps the same item and only
         // its contents change.
         if (EditedEmailAction != null && SelectedEmailAction != null)
            SelectedEmailAction.CopyFrom( EditedEmailAction );
      }

      private void ActionPane_ActionDelete( object sender, EventArgs e )
      {
         if (SelectedEmailAction != null)
            Config.EmailActions.EmailActions.Remove( SelectedEmailAction );
      }
      #endregion

      #region OK Button
      private void BOk_Click( object sender, RoutedEventArgs e )
      {
         // Setting DialogResult closes the window and becomes the ShowDialog result.
         DialogResult = true;
      }
      #endregion

      #region Cancel Button
      private void BCancel_Click( object sender, RoutedEventArgs e )
      {
         DialogResult = false;
      }
      #endregion

      #endregion

   }
}
