/*
 * Represents one platform name with a targeted flag as dependency properties marked for XAML
 * writing, and converts between a collection of these and a single delimited string.
 * StringToPlatformSupport parses a stored list into entries that are all targeted.
 * PlatformSupportToString writes back only the targeted entries, so untargeted ones are dropped on
 * a round trip. Equality and hashing come from the ToString text.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using System.Text;

namespace Valrotia.DataHubWebView
{
    using Valrotia.Helper;
    using Scripting.SSharp.Runtime;

    [XamlWriterClass]

    [Promote(false)]
    public partial class InterfaceLayoutPlatform : DependencyObject, IEquatable<InterfaceLayoutPlatform> 
    {
        /// <summary>
        /// Registers both properties with no metadata, so an unset Platform reads as null and an
        /// unset IsTargeted reads as false.
        /// </summary>
        static InterfaceLayoutPlatform()
        {
            PlatformProperty = DependencyProperty.Register("Platform", typeof(string), typeof(InterfaceLayoutPlatform), null);
            IsTargetedProperty = DependencyProperty.Register("IsTargeted", typeof(bool), typeof(InterfaceLayoutPlatform), null);
        }

        public InterfaceLayoutPlatform()
        {
        }

        public InterfaceLayoutPlatform(string platform, bool isTargeted)
        {
            Platform = platform;
            IsTargeted = isTargeted;
        }

        public static readonly DependencyProperty PlatformProperty;
        [XamlWriterMember(true, true, null)]
        public string Platform
        {
            get { return (string)GetValue(PlatformProperty); }
            set { SetValue(PlatformProperty, value); }
        }

        public static readonly DependencyProperty IsTargetedProperty;
        [XamlWriterMember(true, true, false)]
        public bool IsTargeted
        {
            get { return (bool)GetValue(IsTargetedProperty); }
            set { SetValue(IsTargetedProperty, value); }
        }

        public InterfaceLayoutPlatform Copy()
        {
            return new InterfaceLayoutPlatform() { Platform = this.Platform, IsTargeted = this.IsTargeted };
        }

        /// <summary>
        /// Null becomes empty and yields an empty collection; "|" and "," both separate names,
        /// empty pieces are dropped and names are not trimmed, so "Win|Mac,,Linux" gives three
        /// targeted entries.
        /// </summary>
        public static ObservableCollection<InterfaceLayoutPlatform> StringToPlatformSupport(string targetedPlatforms)
        {
            if (targetedPlatforms == null)
                targetedPlatforms = string.Empty;
            var platformSupport = new ObservableCollection<InterfaceLayoutPlatform>();
            foreach (string platformName in targetedPlatforms.Split(new string[] { "|", "," }, 
                StringSplitOptions.RemoveEmptyEntries))
            {
                platformSupport.Add(new InterfaceLayoutPlatform(platformName, true));
            }
            return platformSupport;
        }

        /// <summary>
        /// Joins the names of targeted entries with "|", adding a separator only between names;
        /// e.g. Win true, Mac false, Linux true gives "Win|Linux".
        /// </summary>
        public static string PlatformSupportToString(ObservableCollection<InterfaceLayoutPlatform> platformSupport)
        {
            var sb = new StringBuilder();
            foreach (var platform in platformSupport)
            {
                if (platform.IsTargeted)
                {
                    if (sb.Length > 0)
                        sb.Append("|");
                    sb.Append(platform.Platform);
                }
            }
            return sb.ToString();
        }

        /// <summary>
        /// Hides the base method, so it runs only through a reference of this class's type; it
        /// hashes the ToString text.
        /// </summary>
        public new int GetHashCode()
        {
            return ToString().GetHashCode();
        }

        /// <summary>
        /// Casting to object selects the Equals(Object) overload, which compares ToString hashes
        /// such as "Win:True".
        /// </summary>
        public bool Equals(InterfaceLayoutPlatform other) { return Equals((object)other); }

        public new bool Equals(Object obj)
        {
            return ((obj is InterfaceLayoutPlatform) && (this.GetHashCode() == (obj as InterfaceLayoutPlatform).GetHashCode()));
        }

        public override string ToString()
        {
            return string.Format("{0}:{1}", this.Platform, this.IsTargeted);
        }
    }
}
