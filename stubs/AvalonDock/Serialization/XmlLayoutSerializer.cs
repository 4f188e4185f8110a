// Stand-in for AvalonDock's XmlLayoutSerializer (AvalonDock.Layout.Serialization): writes a manager's
// layout as XML and reads it back, handing each content read to LayoutSerializationCallback.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Controls;
using System.Xml.Linq;

namespace AvalonDock.Layout.Serialization
{
    public class LayoutSerializationCallbackEventArgs : EventArgs
    {
        public LayoutSerializationCallbackEventArgs(LayoutContent model, object previousContent)
        {
            Model = model;
            Content = previousContent;
        }

        public LayoutContent Model { get; private set; }

        /// <summary>
        /// The content the model gets: at first that of the content with the same ContentId in the
        /// layout being replaced.
        /// </summary>
        public object Content { get; set; }

        /// <summary>
        /// Leaves the model out of the layout read.
        /// </summary>
        public bool Cancel { get; set; }
    }

    public class XmlLayoutSerializer
    {
        private readonly DockingManager m_Manager;

        public XmlLayoutSerializer(DockingManager manager)
        {
            m_Manager = manager;
        }

        public event EventHandler<LayoutSerializationCallbackEventArgs> LayoutSerializationCallback;

        public DockingManager Manager
        {
            get { return m_Manager; }
        }

        public void Serialize(Stream stream)
        {
            LayoutRoot root = m_Manager.Layout;
            var xml = new XElement("LayoutRoot",
                Write(root.RootPanel, "RootPanel"),
                Write(root.LeftSide, "LeftSide"),
                Write(root.RightSide, "RightSide"),
                Write(root.TopSide, "TopSide"),
                Write(root.BottomSide, "BottomSide"),
                new XElement("Hidden", root.Hidden.Select(anchorable => Write(anchorable, null))));
            xml.Save(stream);
        }

        public void Deserialize(Stream stream)
        {
            XElement xml = XElement.Load(stream);
            LayoutRoot previous = m_Manager.Layout;
            Dictionary<string, object> previousContents = previous.Descendents().OfType<LayoutContent>().Concat(previous.Hidden)
                .Where(content => content.ContentId != null)
                .GroupBy(content => content.ContentId)
                .ToDictionary(group => group.Key, group => group.First().Content);
            var hidden = new List<LayoutAnchorable>();

            var root = new LayoutRoot
            {
                RootPanel = (LayoutPanel)Read(xml.Element("RootPanel")?.Elements().FirstOrDefault()) ?? new LayoutPanel(),
                LeftSide = (LayoutAnchorSide)Read(xml.Element("LeftSide")?.Elements().FirstOrDefault()),
                RightSide = (LayoutAnchorSide)Read(xml.Element("RightSide")?.Elements().FirstOrDefault()),
                TopSide = (LayoutAnchorSide)Read(xml.Element("TopSide")?.Elements().FirstOrDefault()),
                BottomSide = (LayoutAnchorSide)Read(xml.Element("BottomSide")?.Elements().FirstOrDefault())
            };
            foreach (XElement element in xml.Element("Hidden")?.Elements() ?? Enumerable.Empty<XElement>())
            {
                hidden.Add((LayoutAnchorable)Read(element));
            }

            foreach (LayoutContent content in root.Descendents().OfType<LayoutContent>().Concat(hidden).ToList())
            {
                object previousContent;
                previousContents.TryGetValue(content.ContentId ?? string.Empty, out previousContent);
                var args = new LayoutSerializationCallbackEventArgs(content, previousContent);
                LayoutSerializationCallback?.Invoke(this, args);
                if (args.Cancel)
                {
                    content.Parent?.RemoveChild(content);
                    hidden.Remove(content as LayoutAnchorable);
                }
                else
                {
                    content.Content = args.Content;
                }
            }
            foreach (LayoutAnchorable anchorable in hidden)
            {
                anchorable.HiddenIn = root;
                root.Hidden.Add(anchorable);
            }
            m_Manager.Layout = root;
        }

        private static XElement Write(ILayoutElement element, string wrapper)
        {
            if (element == null)
            {
                return null;
            }
            var xml = new XElement(element.GetType().Name);
            var content = element as LayoutContent;
            if (content != null)
            {
                xml.SetAttributeValue("ContentId", content.ContentId);
                xml.SetAttributeValue("Title", content.Title);
                xml.SetAttributeValue("IsSelected", content.IsSelected);
            }
            var panel = element as LayoutPanel;
            if (panel != null)
            {
                xml.SetAttributeValue("Orientation", panel.Orientation);
            }
            var documents = element as LayoutDocumentPane;
            if (documents != null)
            {
                xml.SetAttributeValue("ShowHeader", documents.ShowHeader);
            }
            var container = element as ILayoutContainer;
            if (container != null)
            {
                xml.Add(container.Children.Select(child => Write(child, null)));
            }
            return wrapper == null ? xml : new XElement(wrapper, xml);
        }

        private static ILayoutElement Read(XElement xml)
        {
            if (xml == null)
            {
                return null;
            }
            switch (xml.Name.LocalName)
            {
                case "LayoutPanel":
                    var panel = new LayoutPanel { Orientation = (Orientation)Enum.Parse(typeof(Orientation), (string)xml.Attribute("Orientation") ?? "Horizontal") };
                    AddChildren(panel.Children, xml);
                    return panel;
                case "LayoutAnchorablePane":
                    var anchorables = new LayoutAnchorablePane();
                    AddChildren(anchorables.Children, xml);
                    return anchorables;
                case "LayoutDocumentPane":
                    var documents = new LayoutDocumentPane { ShowHeader = (bool?)xml.Attribute("ShowHeader") ?? true };
                    AddChildren(documents.Children, xml);
                    return documents;
                case "LayoutAnchorGroup":
                    var group = new LayoutAnchorGroup();
                    AddChildren(group.Children, xml);
                    return group;
                case "LayoutAnchorSide":
                    var side = new LayoutAnchorSide();
                    AddChildren(side.Children, xml);
                    return side;
                case "LayoutAnchorable":
                    return ReadContent(new LayoutAnchorable(), xml);
                case "LayoutDocument":
                    return ReadContent(new LayoutDocument(), xml);
                default:
                    throw new InvalidDataException("Unknown layout element " + xml.Name.LocalName);
            }
        }

        private static LayoutContent ReadContent(LayoutContent content, XElement xml)
        {
            content.ContentId = (string)xml.Attribute("ContentId");
            content.Title = (string)xml.Attribute("Title");
            content.IsSelected = (bool?)xml.Attribute("IsSelected") ?? false;
            return content;
        }

        private static void AddChildren<T>(ICollection<T> children, XElement xml) where T : class
        {
            foreach (XElement child in xml.Elements())
            {
                children.Add((T)(object)Read(child));
            }
        }
    }
}
