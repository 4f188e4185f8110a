/*
 * Mirrors an AECondition as a bindable view object: UpdateInfo copies the parent condition's
 * values into dependency properties, including the ones inherited from AEViewEvent. The
 * constructor runs UpdateInfo once, and later changes on the parent appear only when UpdateInfo is
 * called again. Assigning State triggers a static callback that derives IsActive, IsAcknowledged
 * and IsActiveUnack, so those three follow State instead of being copied. Each UpdateInfo call
 * also builds a new subcondition collection and a new AEConditionStatus snapshot.
 */
using System.Net;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using System.Collections.ObjectModel;
namespace Valrotia.DHSilverlightAPI
{
    public class AEViewCondition : AEViewEvent
    {
        /// <summary>
        /// Unlike the other properties here, this one is registered with a change callback, so
        /// setting State recomputes the three derived boolean flags.
        /// </summary>
        public static readonly DependencyProperty StateProperty = DependencyProperty.Register("State", typeof(AEStateFlags), typeof(AEViewCondition), new PropertyMetadata(StateChanged));

        /// <summary>
        /// Computed in StateChanged, so a value set directly is overwritten the next time State
        /// changes.
        /// </summary>
        public static readonly DependencyProperty IsActiveUnackProperty = DependencyProperty.Register("IsActiveUnack", typeof(bool), typeof(AEViewCondition), null);

        public static readonly DependencyProperty IsActiveProperty = DependencyProperty.Register("IsActive", typeof(bool), typeof(AEViewCondition), null);

        public static readonly DependencyProperty IsAcknowledgedProperty = DependencyProperty.Register("IsAcknowledged", typeof(bool), typeof(AEViewCondition), null);

        public static readonly DependencyProperty ActiveSubconditionProperty = DependencyProperty.Register("ActiveSubcondition", typeof(AESubCondition), typeof(AEViewCondition), null);

        public static readonly DependencyProperty QualityProperty = DependencyProperty.Register("Quality", typeof(int), typeof(AEViewCondition), null);

        public static readonly DependencyProperty TimeLastAckProperty = DependencyProperty.Register("TimeLastAck", typeof(FileTime), typeof(AEViewCondition), null);

        public static readonly DependencyProperty TimeLastSubcondActiveProperty = DependencyProperty.Register("TimeLastSubcondActive", typeof(FileTime), typeof(AEViewCondition), null);

        public static readonly DependencyProperty TimeLastActiveProperty = DependencyProperty.Register("TimeLastActive", typeof(FileTime), typeof(AEViewCondition), null);

        public static readonly DependencyProperty TimeLastInactiveProperty = DependencyProperty.Register("TimeLastInactive", typeof(FileTime), typeof(AEViewCondition), null);

        public static readonly DependencyProperty AcknowledgerProperty = DependencyProperty.Register("Acknowledger", typeof(string), typeof(AEViewCondition), null);

        public static readonly DependencyProperty CommentProperty = DependencyProperty.Register("Comment", typeof(string), typeof(AEViewCondition), null);

        public static readonly DependencyProperty CookieProperty = DependencyProperty.Register("Cookie", typeof(int), typeof(AEViewCondition), null);

        /// <summary>
        /// Holds a copy of the parent's subcondition values taken in UpdateInfo, not the parent's
        /// own collection.
        /// </summary>
        public static readonly DependencyProperty SubconditionsProperty = DependencyProperty.Register("Subconditions", typeof(ObservableCollection<AESubCondition>), typeof(AEViewCondition), null);

        /// <summary>
        /// Replaced by a new object on each UpdateInfo call, so a binding to Status sees a new
        /// instance rather than changed values.
        /// </summary>
        public static readonly DependencyProperty StatusProperty = DependencyProperty.Register("Status", typeof(AEConditionStatus), typeof(AEViewCondition), null);

        /// <summary>
        /// Source of every value that UpdateInfo copies. It must be non-null before UpdateInfo
        /// runs, because UpdateInfo dereferences it on every line.
        /// </summary>
        public AECondition Parent;

        private AlarmViewModel ViewModel;

        /// <summary>
        /// Both references are stored before UpdateInfo is called, because UpdateInfo reads Parent
        /// and would fail if it ran first.
        /// </summary>
        public AEViewCondition(AlarmViewModel viewModel, AECondition parent)
        {
            ViewModel = viewModel;
            Parent = parent;
            UpdateInfo();
        }

        public AEStateFlags State
        {
			get { return (AEStateFlags)GetValue(StateProperty); }
			set { SetValue(StateProperty, value); }
        }

        /// <summary>
        /// Runs when State changes, with sender being the instance whose State was set. Each
        /// derived flag is read from the new value through HasFlag, so every bit is tested on its
        /// own.
        /// </summary>
        private static void StateChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            AEViewCondition condition = sender as AEViewCondition;
            AEStateFlags flags = (AEStateFlags)e.NewValue;
            // True only when ACTIVE and NORMAL are both set and ACK is clear. For example,
            // ACTIVE|NORMAL gives true, ACTIVE|NORMAL|ACK gives false, and ACTIVE alone gives
            // false.
            condition.IsActiveUnack = flags.HasFlag(AEStateFlags.AST_ACTIVE) && !flags.HasFlag(AEStateFlags.AST_ACK) && flags.HasFlag(AEStateFlags.AST_NORMAL);
            condition.IsActive = flags.HasFlag(AEStateFlags.AST_ACTIVE);
            condition.IsAcknowledged = flags.HasFlag(AEStateFlags.AST_ACK);
        }

        public bool IsActiveUnack
        {
            get { return (bool)GetValue(IsActiveUnackProperty); }
            set { SetValue(IsActiveUnackProperty, value); }
        }

        public bool IsActive
        {
            get { return (bool)GetValue(IsActiveProperty); }
            set { SetValue(IsActiveProperty, value); }
        }

        public bool IsAcknowledged
        {
            get { return (bool)GetValue(IsAcknowledgedProperty); }
            set { SetValue(IsAcknowledgedProperty, value); }
        }

        public AESubCondition ActiveSubcondition
        {
            get { return (AESubCondition)GetValue(ActiveSubconditionProperty); }
            set { SetValue(ActiveSubconditionProperty, value); }
        }

        public int Quality
        {
            get { return (int)GetValue(QualityProperty); }
            set { SetValue(QualityProperty, value); }
        }

        public FileTime TimeLastAck
        {
            get { return (FileTime)GetValue(TimeLastAckProperty); }
            set { SetValue(TimeLastAckProperty, value); }
        }

        public FileTime TimeLastSubcondActive
        {
            get { return (FileTime)GetValue(TimeLastSubcondActiveProperty); }
            set { SetValue(TimeLastSubcondActiveProperty, value); }
        }

        public FileTime TimeLastActive
        {
            get { return (FileTime)GetValue(TimeLastActiveProperty); }
            set { SetValue(TimeLastActiveProperty, value); }
        }

        public FileTime TimeLastInactive
        {
            get { return (FileTime)GetValue(TimeLastInactiveProperty); }
            set { SetValue(TimeLastInactiveProperty, value); }
        }

        public string Acknowledger
        {
            get { return (string)GetValue(AcknowledgerProperty); }
            set { SetValue(AcknowledgerProperty, value); }
        }

        public string Comment
        {
            get { return (string)GetValue(CommentProperty); }
            set { SetValue(CommentProperty, value); }
        }

        public int Cookie
        {
            get { return (int)GetValue(CookieProperty); }
            set { SetValue(CookieProperty, value); }
        }

        public ObservableCollection<AESubCondition> Subconditions
        {
            get { return (ObservableCollection<AESubCondition>)GetValue(SubconditionsProperty); }
            set { SetValue(SubconditionsProperty, value); }
        }

        public AEConditionStatus Status
        {
            get { return (AEConditionStatus)GetValue(StatusProperty); }
            set { SetValue(StatusProperty, value); }
        }

        /// <summary>
        /// Pulls the parent's current values into the view properties. Nothing here watches the
        /// parent, so this must be called again after the parent changes.
        /// </summary>
        public void UpdateInfo()
        {
            ActiveSubcondition = Parent.ActiveSubcondition;
            Category = Parent.Category;
            CategoryId = Parent.CategoryId;
            Comment = Parent.Comment;
            Cookie = Parent.Cookie;
            EventType = Parent.EventType;
            Acknowledger = Parent.Acknowleger;
            Message = Parent.Message;
            Name = Parent.Name;
            Quality = Parent.Quality;
            Severity = Parent.Severity;
            Source = Parent.Source;
            // Setting State fires StateChanged when the value differs, which refreshes the three
            // derived flags as part of this update.
            State = Parent.State;
            // Copies the values of the parent's Subconditions into a new ObservableCollection, so
            // later additions to or removals from the parent are not seen until the next
            // UpdateInfo call.
            Subconditions = new ObservableCollection<AESubCondition>(Parent.Subconditions.Values);
            TimeLastAck = Parent.TimeLastAck;
            TimeLastActive = Parent.TimeLastActive;
            TimeLastInactive = Parent.TimeLastInactive;
            TimeLastSubcondActive = Parent.TimeLastSubcondActive;
            TimeEvent = Parent.TimeEvent;
            // Assigns the parent's list reference itself, so edits to that list's contents are
            // shared with the parent without a new assignment.
            Attributes = Parent.Attributes;
            // Built last so that it reads State and Severity after both have just been assigned
            // from the parent. Its values are a snapshot and do not track later State or Severity
            // changes on this object.
            Status = new AEConditionStatus { Condition = this, State = State, Severity = Severity };
        }
    }
}
