/*
 * A configuration node that holds hosts and nested groups. Add and Remove keep each child's
 * ParentGroup link in step with the Children collection.
 */
namespace WebApplicationManager
{
    using System.Collections.ObjectModel;
    using System.Xml.Serialization;

    [XmlRoot]
    public class ConfigurationGroup : ConfigurationBase
    {
        private ObservableCollection<ConfigurationBase> _children;

        /// <summary>
        /// Each child is written as a Host or Group element, chosen by its runtime type.
        /// </summary>
        [XmlArray("Children")]
        [XmlArrayItem("Host", typeof(ConnectionConfiguration))]
        [XmlArrayItem("Group", typeof(ConfigurationGroup))]
        public ObservableCollection<ConfigurationBase> Children
        {
            get { return _children; }
            set
            {
                if (Equals( _children, value))
                    return;

                _children = value;
                OnPropertyChanged(nameof(Children));
            }
        }

        public ConfigurationGroup()
        {
            // Starts with an empty collection, so Add never finds Children null.
            Children = new ObservableCollection<ConfigurationBase>();
        }

        public void Add(ConfigurationBase child)
        {
            // ParentGroup is not serialized, and calling Children.Add directly skips this link.
            child.ParentGroup = this;
            Children.Add(child);
        }

        public void Remove(ConfigurationBase child)
        {
            child.ParentGroup = null;
            Children.Remove(child);
        }
    }
}
