/*
 * Holds a platform name, a supported flag and a control file name as WPF dependency properties, so
 * each value can be bound. Instances can be duplicated with Copy and compared by value. Equality
 * and hashing both come from the formatted ToString text rather than from object identity.
 */
using System;
using System.Windows;

namespace Valrotia.DataHubWebView
{
    using Scripting.SSharp.Runtime;

    [Promote(false)]

    public class EditableObjectConfigPlatform : DependencyObject, IEquatable<EditableObjectConfigPlatform> 
    {
        /// <summary>
        /// Registers the three properties with no metadata, so unset values read as null for the
        /// strings and false for IsSupported.
        /// </summary>
        static EditableObjectConfigPlatform()
        {
            PlatformProperty = DependencyProperty.Register("Platform", typeof(string), typeof(EditableObjectConfigPlatform), null);
            IsSupportedProperty = DependencyProperty.Register("IsSupported", typeof(bool), typeof(EditableObjectConfigPlatform), null);
            ControlFileNameProperty = DependencyProperty.Register("ControlFileName", typeof(string), typeof(EditableObjectConfigPlatform), null);
        }

        public EditableObjectConfigPlatform()
        {
        }

        public EditableObjectConfigPlatform(string platform, bool isSupported, string controlFileName)
        {
            Platform = platform;
            IsSupported = isSupported;
            ControlFileName = controlFileName;
        }

        public static readonly DependencyProperty PlatformProperty;
        public string Platform
        {
            get { return (string)GetValue(PlatformProperty); }
            set { SetValue(PlatformProperty, value); }
        }

        public static readonly DependencyProperty IsSupportedProperty;
        public bool IsSupported
        {
            get { return (bool)GetValue(IsSupportedProperty); }
            set { SetValue(IsSupportedProperty, value); }
        }

        public static readonly DependencyProperty ControlFileNameProperty;
        public string ControlFileName
        {
            get { return (string)GetValue(ControlFileNameProperty); }
            set { SetValue(ControlFileNameProperty, value); }
        }

        /// <summary>
        /// Builds a new, separately owned instance holding the current three values; bindings on
        /// this instance are not carried over.
        /// </summary>
        public EditableObjectConfigPlatform Copy()
        {
            return new EditableObjectConfigPlatform() { 
                Platform = this.Platform, 
                IsSupported = this.IsSupported,
                ControlFileName = this.ControlFileName
            };
        }

        /// <summary>
        /// Hides rather than overrides the base method, so it runs only when called through a
        /// reference of this class's type; it hashes the text from ToString.
        /// </summary>
        public new int GetHashCode()
        {
            return ToString().GetHashCode();
        }

        /// <summary>
        /// The cast to object picks the Equals(Object) overload below instead of calling this
        /// method again.
        /// </summary>
        public bool Equals(EditableObjectConfigPlatform other) { return Equals((object)other); }

        /// <summary>
        /// False for null or another type; otherwise two instances match when their ToString hashes
        /// match, e.g. both format as "Win:True (a.xml)".
        /// </summary>
        public new bool Equals(Object obj)
        {
            return ((obj is EditableObjectConfigPlatform) && (this.GetHashCode() == (obj as EditableObjectConfigPlatform).GetHashCode()));
        }

        public override string ToString()
        {
            return string.Format("{0}:{1} ({2})", this.Platform, this.IsSupported, this.ControlFileName);
        }
    }
}
