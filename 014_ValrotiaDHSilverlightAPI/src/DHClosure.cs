/*
 * Connects a TableData.Row to a set of controls. Read only raises ReadInvoked. Write prepares each
 * SubData and then raises WriteInvoked. For each SubData, Write either gives a reference-typed
 * property named by the control's Tag an empty Binding, or registers with the row, under the
 * SubData's id, a point-change delegate that stores the incoming value in the row and in that
 * property. Those delegates are registered just before WriteInvoked is raised and unset right
 * after it, so they exist only while its handlers run.
 */
using System;
using System.Xml.Linq;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Data;

namespace Valrotia.DHSilverlightAPI
{
    public class DHClosure
    {

        /// <summary>
        /// Updates the control with the TableData Value
        /// </summary>
        public event EventHandler ReadInvoked;

        /// <summary>
        /// Backing delegate for WriteInvoked. Write raises it after the output lambdas are
        /// registered with the row and before they are unset.
        /// </summary>
        private EventHandler m_writeInvoked;

        /// <summary>
        /// Describes one control tied to the row. The id keys the output lambda in the row, and
        /// name is the column head handed to the setter. The getter reads the control's current
        /// value. The setter stores a point value into the row and is created by the first Write
        /// that finds it null.
        /// </summary>
        public class SubData
        {
            public long id;
            public string name;
            public FrameworkElement elem;
            public TableData.Row.Getter getter;
            public TableData.Row.Setter setter;
        }

        /// <summary>
        /// May be null, in which case Write registers nothing and only raises WriteInvoked.
        /// </summary>
        public List<SubData> subdata;

        public event EventHandler WriteInvoked
        {
            add 
            {
                if (m_writeInvoked == null)
                    m_writeInvoked = value;
                else
                    m_writeInvoked = (EventHandler)Delegate.Combine(m_writeInvoked, value);
            }
            remove
            {
                m_writeInvoked = (EventHandler)Delegate.Remove(m_writeInvoked, value);
            }
        }

        public void Read()
        {
            if (ReadInvoked != null)
                ReadInvoked(this, new EventArgs());
        }

        /// <summary>
        /// Write runs in three steps, and the order matters: register one output lambda per
        /// SubData, raise WriteInvoked, then unset every lambda by id.
        /// </summary>
        public void Write()
        {
            //set values
            TableData.Row.Setter nullsetter = delegate(TableData.Row row, string head, Type type, object v)
            { 
            };

            if (subdata != null)
            {
                foreach (SubData sd in subdata)
                {
                    DependencyObject dc = sd.elem as DependencyObject;
                    DependencyProperty dp = null;

                    if (dc != null)
                    {
                        // A DependencyProperty kept in the control's Tag names the property that
                        // incoming point values are written to.
                        dp = dc.GetValue(FrameworkElement.TagProperty) as DependencyProperty;
                        if (dp != null && sd.setter == null)
                        {
                            Type st = dc.GetType().GetProperty(dp.Name).PropertyType;

                            // A property whose type is a class other than string cannot take a
                            // converted scalar. It gets an empty Binding, which binds it to the
                            // control's DataContext, and no output lambda is registered for it.
                            if (st.IsValueType == false && st != typeof(string))
                            {
                                BindingOperations.SetBinding(dc, dp, new Binding());
                                continue;
                            }
                        }
                    }
                    // This value is read once per Write. When no setter exists yet, its runtime
                    // type fixes how later point values are converted.
                    object v = sd.getter(sd.elem);
                    DataHubPoint.PointChangedDelegate del = (DataHubPoint p, object u) =>
                    {
                        SubData sdd = u as SubData;

                        // The lock is taken on the SubData handed back as userdata, so calls for
                        // the same control do not overlap.
                        lock (sdd)
                        {
                            if (sdd.setter != nullsetter)
                                sdd.setter(this.m_row, sdd.name, p.Value.GetType(), p.Value);

                            if (dc != null && dp != null)
                                dc.SetValue(dp, p.Value);
                        }
                        if (dc != null)
                        {
                            // Clearing Tag means a later Write finds no DependencyProperty on this
                            // control. From then on, values reach it only through the row setter.
                            dc.ClearValue(FrameworkElement.TagProperty);
                        }
                    };

                    // The setter converts the incoming point value to the type read from the
                    // control now. It is stored in sd, so later Write calls reuse it.
                    if (sd.setter == null)
                    { // Use the current type as the binding type.

                        // For example, if the control held 2.5 when the setter was created, an
                        // incoming point value of "3" is stored in the row as the double 3.0.
                        if (v is double)
                        {
                            sd.setter = (TableData.Row r, string h, Type t, object o) => 
                            {
                                r.SetValue(h, Convert.ToDouble(o));
                            };
                        }
                        else if (v is int)
                        {
                            sd.setter = (TableData.Row r, string h, Type t, object o) => 
                            {
                                r.SetValue(h, Convert.ToInt32(o));
                            };
                        }
                        else
                        {
                            // Any other current value, such as a string, makes every later point
                            // value go into the row through Convert.ToString.
                            string val = v.ToString();
                            sd.setter = (TableData.Row r, string h, Type t, object o) =>
                            {
                                r.SetValue(h, Convert.ToString(o));
                            };
                        }
                    }

                    // The SubData is passed along with the delegate, and the row hands it back as
                    // the userdata argument.
                    m_row.SetOutputLambda(sd.id, sd, del);
                }
            }

            if (m_writeInvoked != null)
                m_writeInvoked(this, new EventArgs());

            if (subdata != null)
            {
                foreach (SubData sd in subdata)
                {
                    // Removing each lambda by id ends the window that opened when WriteInvoked was
                    // raised.
                    m_row.UnsetOutputLambda(sd.id);
                }
            }
        }

        private TableData.Row m_row;
        /// <summary>
        /// The row is kept for every later Write. Both the setters and SetOutputLambda act on it.
        /// </summary>
        public DHClosure(TableData.Row row)
        {
            m_row = row;
        }
    }

}
