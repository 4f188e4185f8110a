/*
 * Binds one action definition to a set of point bindings and runs it through a processor created
 * on demand. GetProcessor builds that processor from the definition's action type and caches it,
 * and assigning a new ActionDefinition drops the cached processor. Write and Register send point
 * operations through the processor's owner thread and record each point name.
 * ClearCachedInformation later uses that record to unregister the points and reset the cached
 * state. Copy, CopyFrom and Equals cover only the binding part of the action, not the definition
 * or any runtime state.
 */
using Valrotia;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Xml.Serialization;
using PropertyType = System.Collections.Generic.SortedDictionary<string, object>;

namespace Plugin_Notification
{
    /// <summary>
    /// PointBindings, IsRegex and IsEnabled are the only public read/write properties without
    /// XmlIgnore, so they are what XmlSerializer writes. The definition, processor, state, Id and
    /// point-name sets stay out of XML.
    /// </summary>
    public class ActionBinding : INotifyPropertyChanged, IEquatable<ActionBinding>, IDisposable
    {
        #region Fields
        private ActionDefinition _ActionDefinition;
        private bool disposedValue;
        private Processors.Processor _Processor;
        private ActionState _CurrentState;
        private ObservableCollection<PointBinding> _PointBindings;
        private bool _IsRegex;
        private bool _IsEnabled;
        private Guid _Id;
        private Object _Userdata;
        private bool _IsLive;
        /// <summary>
        /// Holds every name passed to Write, each name once. ClearCachedInformation empties it.
        /// </summary>
        private HashSet<string> _WrittenPoints;
        /// <summary>
        /// Holds the names registered with the owner's registrar through Register.
        /// ClearCachedInformation unregisters each of them.
        /// </summary>
        private HashSet<string> _RegisteredPoints;
        #endregion

        #region Public Properties
        [XmlIgnore]
        public ActionDefinition ActionDefinition
        {
            get
            {
                return _ActionDefinition;
            }
            set
            {
                if (Object.Equals(_ActionDefinition, value))
                    return;
                _ActionDefinition = value;
                OnPropertyChanged("ActionDefinition");
                // Listeners of the ActionDefinition event still see the old Processor. It is
                // cleared only after that event, which raises a second event for Processor.
                this.DefinitionChanged();
            }
        }

        [XmlIgnore]
        public Processors.Processor Processor
        {
            get
            {
                return _Processor;
            }

            private set
            {
                if (Object.Equals(_Processor, value))
                    return;
                _Processor = value;
                OnPropertyChanged("Processor");
            }
        }

        //cached state information
        [XmlIgnore]
        public ActionState CurrentState
        {
            get { return _CurrentState; }
            set
            {
                if (object.Equals(_CurrentState, value))
                    return;
                _CurrentState = value;
                OnPropertyChanged("CurrentState");
            }
        }

        public ObservableCollection<PointBinding> PointBindings
        {
            get { return _PointBindings; }
            set
            {
                if (object.Equals(_PointBindings, value))
                    return;
                _PointBindings = value;
                OnPropertyChanged("PointBindings");
            }
        }

        public bool IsRegex
        {
            get
            {
                return _IsRegex;
            }
            set
            {
                if (_IsRegex == value)
                    return;
                _IsRegex = value;
                OnPropertyChanged("IsRegex");
            }
        }

        public bool IsEnabled
        {
            get
            {
                return _IsEnabled;
            }

            set
            {
                if (_IsEnabled == value)
                    return;
                _IsEnabled = value;
                OnPropertyChanged("IsEnabled");
            }
        }

        /// <summary>
        /// This property is left out of XML, so a binding built by XmlSerializer keeps the fresh
        /// Guid its parameterless constructor made.
        /// </summary>
        [XmlIgnore]
        public Guid Id
        {
            get
            {
                return _Id;
            }
            set
            {
                if (EqualityComparer<Guid>.Default.Equals(_Id, value))
                    return;
                _Id = value;
                OnPropertyChanged("Id");
            }
        }

        [XmlIgnore]
        public object Userdata
        {
            get
            {
                return _Userdata;
            }
            set
            {
                if (object.Equals(_Userdata, value))
                    return;
                _Userdata = value;
                OnPropertyChanged("Userdata");
            }
        }

        [XmlIgnore]
        public bool IsLive
        {
            get { return _IsLive; }
            set
            {
                if (_IsLive == value)
                    return;
                _IsLive = value;
                OnPropertyChanged("IsLive");
            }
        }

        [XmlIgnore]
        public HashSet<string> WrittenPoints
        {
            get { return _WrittenPoints; }
            private set
            {
                if (Object.Equals(_WrittenPoints, value))
                    return;
                _WrittenPoints = value;
                OnPropertyChanged("WrittenPoints");
            }
        }

        [XmlIgnore]
        public HashSet<string> RegisteredPoints
        {
            get { return _RegisteredPoints; }
            private set
            {
                if (Object.Equals(_RegisteredPoints, value))
                    return;
                _RegisteredPoints = value;
                OnPropertyChanged("RegisteredPoints");
            }
        }
        #endregion

        #region Events
        public event PropertyChangedEventHandler PropertyChanged;
        #endregion

        #region Constructors
        /// <summary>
        /// Every new binding gets a fresh Guid, starts enabled and has empty collections. Copy then
        /// overwrites the Guid with the source's Id.
        /// </summary>
        public ActionBinding()
        {
            this.PointBindings = new ObservableCollection<PointBinding>();
            this.Id = Guid.NewGuid();
            this.IsEnabled = true;
            WrittenPoints = new HashSet<string>();

            RegisteredPoints = new HashSet<string>();
        }
        #endregion

        #region Interfaces

        /// <summary>
        /// Id, Userdata and cached state are ignored. IsEnabled must match, and point bindings must
        /// match in the same order, each compared by PointBinding.Equals.
        /// </summary>
        public bool Equals(ActionBinding other)
        {
            //For now, only compare the custom binding part, and not the actual action definitions. If a watch item
            //contains an invalid actiondef id, it won't process. We need to be able to compare it and replace it.
            //So we'll only compare on the regex or point bindings.
            return this.IsRegex == other.IsRegex
                && this.IsEnabled == other.IsEnabled
                && this.PointBindings.SequenceEqual(other.PointBindings);
        }


        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        #endregion

        #region Methods

        public ActionBinding(ActionDefinition action)
            : this()
        {
            this.ActionDefinition = action;
        }



        /// <summary>
        /// Processor must be set whenever RegisteredPoints is non-empty, because each name is
        /// unregistered through the processor's owner before the set is emptied.
        /// </summary>
        public void ClearCachedInformation()
        {
            WrittenPoints.Clear();

            foreach (var name in RegisteredPoints)
                this.Processor.Owner.Registrar.UnregisterPoint(name);
            RegisteredPoints.Clear();

            this.CurrentState = null;
        }


        private void DefinitionChanged()
        {
            //cached information not valid
            Processor = null;
        }


        /// <summary>
        /// The definition's ActionType is matched against each Id in
        /// NotificationConfig.ProcessorList, and the matching type is constructed with owner cast
        /// to NotificationThread. Later calls return the cached instance and ignore owner until a
        /// new definition clears it. The method returns null when no definition is set or no listed
        /// type matches.
        /// </summary>
        public Processors.Processor GetProcessor(ThreadClass owner)
        {
            if (Processor == null && ActionDefinition != null)
            {
                var type = NotificationConfig.ProcessorList.FirstOrDefault(x => x.Id == ActionDefinition.ActionType);
                if (type != null)
                    Processor = Activator.CreateInstance(type.Type, owner as NotificationThread) as Processors.Processor;
            }
            return Processor;
        }


        /// <summary>
        /// Id is taken over, so the copy carries the source's identity, and Userdata refers to the
        /// same object. Each point binding is duplicated through PointBinding.Copy.
        /// ActionDefinition, Processor, CurrentState and the point-name sets are not copied.
        /// </summary>
        public void CopyFrom(ActionBinding other)
        {
            this.Id = other.Id;
            this.IsEnabled = other.IsEnabled;
            this.Userdata = other.Userdata;
            this.IsRegex = other.IsRegex;
            this.PointBindings.Clear();
            foreach (var b in other.PointBindings)
                this.PointBindings.Add(b.Copy());
        }

        public ActionBinding Copy()
        {
            var newT = new ActionBinding();
            newT.CopyFrom(this);
            return newT;
        }


        /// <summary>
        /// Quality defaults to Good. When time is null, the current UTC time is used, converted to
        /// an OLE Automation date.
        /// </summary>
        public bool Write(string name, object value, double? time = null)
        {
            return this.Write(name, value, PointQuality.Good, time ?? DateTime.Now.ToUniversalTime().ToOADate());
        }
        /// <summary>
        /// This overload passes fixed VQT flags (UserData_CacheValue, Timestamp_UseFlags and
        /// Quality_UseFlags), PointWrite.None and a synchronous write.
        /// </summary>
        public bool Write(string name, object value, PointQuality quality, double timestamp)
        {
            return this.Write(name, value, quality, timestamp, PointVQTFlags.UserData_CacheValue | PointVQTFlags.Timestamp_UseFlags | PointVQTFlags.Quality_UseFlags, PointWrite.None, true);
        }
        /// <summary>
        /// The name is recorded before the write, so it stays in WrittenPoints even if WritePoint
        /// returns false. Processor and its owner must be set.
        /// </summary>
        public bool Write(string name, object value, PointQuality quality, double timestamp, PointVQTFlags vqtFlags, PointWrite writeFlags, bool synchronous)
        {
            if (!WrittenPoints.Contains(name))
                WrittenPoints.Add(name);
            return this.Processor.Owner.WritePoint(name, value, quality, timestamp, vqtFlags, writeFlags, synchronous);
        }

        /// <summary>
        /// The registrar is called only the first time this binding asks for a name; repeated calls
        /// just look the point up. The result comes from LookupExistingPoint, not from the
        /// registration.
        /// </summary>
        public DataPoint Register(string name)
        {
            if (!RegisteredPoints.Contains(name))
            {
                RegisteredPoints.Add(name);
                this.Processor.Owner.Registrar.RegisterPoint(name, true);
            }
            return this.Processor.Owner.LookupExistingPoint(name);
        }
        #endregion

        /// <summary>
        /// The disposedValue flag ensures that repeated Dispose calls dispose the processor at most
        /// once.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (disposing)
                {
                    // dispose managed state (managed objects).
                    if (this.Processor != null)
                        this.Processor.Dispose();
                }

                disposedValue = true;
            }
        }

        public virtual void OnPropertyChanged(string propertyName)
        {
            var handler = this.PropertyChanged;
            if (handler != null)
                handler(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
