/*
 * Defines the common bindable fields of an event view item as dependency properties: name,
 * category and its numeric id, areas, source, message, event type, severity, event time and
 * attributes. Each CLR property is a thin wrapper over GetValue and SetValue. None of them has a
 * change callback or metadata, so values come only from callers, such as
 * AEViewCondition.UpdateInfo, that assign them.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Ink;
using System.Windows.Media.Animation;

namespace Valrotia.DHSilverlightAPI
{
    /// <summary>
    /// Derives from DependencyObject so that its properties can be bound and raise change
    /// notifications. AEViewCondition extends it with condition state.
    /// </summary>
    public class AEViewEvent : DependencyObject
    {

        public static readonly DependencyProperty NameProperty = DependencyProperty.Register("Name", typeof(string), typeof(AEViewEvent), null);

        public static readonly DependencyProperty CategoryProperty = DependencyProperty.Register("Category", typeof(AECategory), typeof(AEViewEvent), null);

        /// <summary>
        /// Lists are stored as given, so changing a list's contents raises no property
        /// notification; only assigning a new list does.
        /// </summary>
        public static readonly DependencyProperty AreasProperty = DependencyProperty.Register("Areas", typeof(List<AEArea>), typeof(AEViewEvent), null);

        public static readonly DependencyProperty SourceProperty = DependencyProperty.Register("Source", typeof(AESource), typeof(AEViewEvent), null);

        /// <summary>
        /// Registered under the name PointValue, though the wrapper property that reads and writes
        /// it is Message.
        /// </summary>
        public static readonly DependencyProperty MessageProperty = DependencyProperty.Register("PointValue", typeof(string), typeof(AEViewEvent), null);

        public static readonly DependencyProperty EventTypeProperty = DependencyProperty.Register("EventType", typeof(AEEventType), typeof(AEViewEvent), null);

        public static readonly DependencyProperty CategoryIdProperty = DependencyProperty.Register("CategoryId", typeof(int), typeof(AEViewEvent), null);

        /// <summary>
        /// AEConditionStatus registers its own separate Severity property, which receives this
        /// value only when UpdateInfo builds a snapshot.
        /// </summary>
        public static readonly DependencyProperty SeverityProperty = DependencyProperty.Register("Severity", typeof(int), typeof(AEViewEvent), null);

        public static readonly DependencyProperty TimeEventProperty = DependencyProperty.Register("TimeEvent", typeof(FileTime), typeof(AEViewEvent), null);

        public static readonly DependencyProperty AttributesProperty = DependencyProperty.Register("Attributes", typeof(List<AEAttribute>), typeof(AEViewEvent), null);
        /// <summary>
        /// Each getter casts the stored object directly, so it returns whatever value was last
        /// assigned through the matching setter.
        /// </summary>
        public string Name
        {
            get { return (string)GetValue(NameProperty); }
            set { SetValue(NameProperty, value); }
        }

        public AECategory Category
        {
            get { return (AECategory)GetValue(CategoryProperty); }
            set { SetValue(CategoryProperty, value); }
        }

        public List<AEArea> Areas
        {
            get { return (List<AEArea>)GetValue(AreasProperty); }
            set { SetValue(AreasProperty, value); }
        }

        public AESource Source
        {
            get { return (AESource)GetValue(SourceProperty); }
            set { SetValue(SourceProperty, value); }
        }

        public string Message
        {
            get { return (string)GetValue(MessageProperty); }
            set { SetValue(MessageProperty, value); }
        }

        public AEEventType EventType
        {
            get { return (AEEventType)GetValue(EventTypeProperty); }
            set { SetValue(EventTypeProperty, value); }
        }

        public int CategoryId
        {
            get { return (int)GetValue(CategoryIdProperty); }
            set { SetValue(CategoryIdProperty, value); }
        }

        public int Severity
        {
            get { return (int)GetValue(SeverityProperty); }
            set { SetValue(SeverityProperty, value); }
        }

        public FileTime TimeEvent
        {
            get { return (FileTime)GetValue(TimeEventProperty); }
            set { SetValue(TimeEventProperty, value); }
        }

        public List<AEAttribute> Attributes
        {
            get { return (List<AEAttribute>)GetValue(AttributesProperty); }
            set { SetValue(AttributesProperty, value); }
        }
    }
}
