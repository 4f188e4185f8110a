// Stand-in for AvalonDock's layout model (AvalonDock.Layout): a root with a panel of anchorable and
// document panes and four anchor sides; anchorables can be hidden and shown again.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;

namespace AvalonDock.Layout
{
    public interface ILayoutElement
    {
        ILayoutContainer Parent { get; }

        LayoutRoot Root { get; }
    }

    public interface ILayoutContainer : ILayoutElement
    {
        IEnumerable<ILayoutElement> Children { get; }

        void RemoveChild(ILayoutElement element);

        void InsertChildAt(int index, ILayoutElement element);

        int IndexOfChild(ILayoutElement element);
    }

    public abstract class LayoutElement : DependencyObject, ILayoutElement
    {
        public ILayoutContainer Parent { get; internal set; }

        public LayoutRoot Root
        {
            get
            {
                ILayoutElement element = this;
                while (element.Parent != null)
                {
                    element = element.Parent;
                }
                return element as LayoutRoot ?? (this as LayoutAnchorable)?.HiddenIn;
            }
        }

        /// <summary>
        /// Tells the root that the layout changed, so the manager shows it again.
        /// </summary>
        protected void RaiseUpdated()
        {
            Root?.RaiseUpdated();
        }
    }

    [ContentProperty("Content")]
    public abstract class LayoutContent : LayoutElement
    {
        private string m_Title;
        private object m_Content;
        private bool m_IsSelected;
        private bool m_IsActive;

        public string ContentId { get; set; }

        public string Title
        {
            get { return m_Title; }
            set { m_Title = value; RaiseUpdated(); }
        }

        public object Content
        {
            get { return m_Content; }
            set { m_Content = value; RaiseUpdated(); }
        }

        public bool IsSelected
        {
            get { return m_IsSelected; }
            set
            {
                m_IsSelected = value;
                if (value && Parent != null)
                {
                    foreach (LayoutContent sibling in Parent.Children.OfType<LayoutContent>().Where(c => c != this))
                    {
                        sibling.m_IsSelected = false;
                    }
                }
                RaiseUpdated();
            }
        }

        /// <summary>
        /// Whether the user can interact with the content; on by default.
        /// </summary>
        public bool IsEnabled
        {
            get { return m_IsEnabled; }
            set { m_IsEnabled = value; RaiseUpdated(); }
        }
        private bool m_IsEnabled = true;

        /// <summary>
        /// The active content is also the selected one of its pane.
        /// </summary>
        public bool IsActive
        {
            get { return m_IsActive; }
            set
            {
                m_IsActive = value;
                if (value)
                {
                    IsSelected = true;
                }
            }
        }
    }

    public class LayoutDocument : LayoutContent
    {
    }

    public class LayoutAnchorable : LayoutContent
    {
        private ILayoutContainer m_PreviousContainer;
        private int m_PreviousIndex;

        public event EventHandler IsVisibleChanged;

        internal LayoutRoot HiddenIn { get; set; }

        /// <summary>
        /// Visible while it stands in a pane or group of the layout; setting it hides or shows it.
        /// </summary>
        public bool IsVisible
        {
            get { return Parent != null; }
            set
            {
                if (value)
                {
                    Show();
                }
                else
                {
                    Hide();
                }
            }
        }

        /// <summary>
        /// Moves the anchorable into the root's hidden list, remembering where it stood.
        /// </summary>
        public void Hide()
        {
            if (Parent == null)
            {
                return;
            }
            LayoutRoot root = Root;
            m_PreviousContainer = Parent;
            m_PreviousIndex = Parent.IndexOfChild(this);
            Parent.RemoveChild(this);
            if (root != null)
            {
                HiddenIn = root;
                root.Hidden.Add(this);
                root.RaiseUpdated();
            }
            IsVisibleChanged?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Puts a hidden anchorable back where it stood, or else in the first anchorable pane.
        /// </summary>
        public void Show()
        {
            if (Parent != null)
            {
                return;
            }
            LayoutRoot root = HiddenIn;
            ILayoutContainer container = m_PreviousContainer != null && m_PreviousContainer.Root == root
                ? m_PreviousContainer
                : root?.Descendents().OfType<LayoutAnchorablePane>().FirstOrDefault();
            if (container == null)
            {
                return;
            }
            root?.Hidden.Remove(this);
            HiddenIn = null;
            container.InsertChildAt(Math.Min(m_PreviousIndex, container.Children.Count()), this);
            RaiseUpdated();
            IsVisibleChanged?.Invoke(this, EventArgs.Empty);
        }
    }

    [ContentProperty("Children")]
    public abstract class LayoutGroup<T> : LayoutElement, ILayoutContainer where T : class, ILayoutElement
    {
        protected LayoutGroup()
        {
            Children = new ObservableCollection<T>();
            Children.CollectionChanged += Children_CollectionChanged;
        }

        public ObservableCollection<T> Children { get; private set; }

        IEnumerable<ILayoutElement> ILayoutContainer.Children
        {
            get { return Children; }
        }

        public void RemoveChild(ILayoutElement element)
        {
            Children.Remove((T)element);
        }

        public void InsertChildAt(int index, ILayoutElement element)
        {
            Children.Insert(index, (T)element);
        }

        public int IndexOfChild(ILayoutElement element)
        {
            return Children.IndexOf(element as T);
        }

        private void Children_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.OldItems != null)
            {
                foreach (LayoutElement item in e.OldItems.OfType<LayoutElement>().Where(item => item.Parent == this))
                {
                    item.Parent = null;
                }
            }
            if (e.NewItems != null)
            {
                foreach (LayoutElement item in e.NewItems.OfType<LayoutElement>())
                {
                    item.Parent = this;
                }
            }
            RaiseUpdated();
        }
    }

    public class LayoutPanel : LayoutGroup<LayoutElement>
    {
        public Orientation Orientation { get; set; }
    }

    public class LayoutAnchorablePane : LayoutGroup<LayoutAnchorable>
    {
    }

    public class LayoutDocumentPane : LayoutGroup<LayoutContent>
    {
        private bool m_ShowHeader = true;

        public bool ShowHeader
        {
            get { return m_ShowHeader; }
            set { m_ShowHeader = value; RaiseUpdated(); }
        }
    }

    public class LayoutAnchorGroup : LayoutGroup<LayoutAnchorable>
    {
    }

    public class LayoutAnchorSide : LayoutGroup<LayoutAnchorGroup>
    {
    }

    [ContentProperty("RootPanel")]
    public class LayoutRoot : LayoutElement, ILayoutContainer
    {
        private LayoutPanel m_RootPanel;
        private readonly LayoutAnchorSide[] m_Sides = new LayoutAnchorSide[4];

        public LayoutRoot()
        {
            Hidden = new ObservableCollection<LayoutAnchorable>();
            RootPanel = new LayoutPanel();
        }

        /// <summary>
        /// Raised whenever an element of the layout changes.
        /// </summary>
        public event EventHandler Updated;

        public LayoutPanel RootPanel
        {
            get { return m_RootPanel; }
            set { m_RootPanel = Adopt(m_RootPanel, value); }
        }

        public LayoutAnchorSide LeftSide
        {
            get { return m_Sides[0]; }
            set { m_Sides[0] = Adopt(m_Sides[0], value); }
        }

        public LayoutAnchorSide RightSide
        {
            get { return m_Sides[1]; }
            set { m_Sides[1] = Adopt(m_Sides[1], value); }
        }

        public LayoutAnchorSide TopSide
        {
            get { return m_Sides[2]; }
            set { m_Sides[2] = Adopt(m_Sides[2], value); }
        }

        public LayoutAnchorSide BottomSide
        {
            get { return m_Sides[3]; }
            set { m_Sides[3] = Adopt(m_Sides[3], value); }
        }

        /// <summary>
        /// The anchorables hidden by the user.
        /// </summary>
        public ObservableCollection<LayoutAnchorable> Hidden { get; private set; }

        public IEnumerable<ILayoutElement> Children
        {
            get { return new ILayoutElement[] { RootPanel, LeftSide, RightSide, TopSide, BottomSide }.Where(child => child != null); }
        }

        public void RemoveChild(ILayoutElement element)
        {
            if (element == RootPanel) RootPanel = null;
            for (int i = 0; i < m_Sides.Length; i++)
            {
                if (element == m_Sides[i]) m_Sides[i] = Adopt(m_Sides[i], null);
            }
        }

        public void InsertChildAt(int index, ILayoutElement element)
        {
            if (element is LayoutPanel)
            {
                RootPanel = (LayoutPanel)element;
            }
        }

        public int IndexOfChild(ILayoutElement element)
        {
            return Children.ToList().IndexOf(element);
        }

        internal void RaiseUpdated()
        {
            Updated?.Invoke(this, EventArgs.Empty);
        }

        private T Adopt<T>(T previous, T value) where T : LayoutElement
        {
            if (previous != null)
            {
                previous.Parent = null;
            }
            if (value != null)
            {
                value.Parent = this;
            }
            RaiseUpdated();
            return value;
        }
    }

    public static class Extensions
    {
        /// <summary>
        /// Every element beneath the given one, parents before their children.
        /// </summary>
        public static IEnumerable<ILayoutElement> Descendents(this ILayoutElement element)
        {
            var container = element as ILayoutContainer;
            if (container == null)
            {
                yield break;
            }
            foreach (ILayoutElement child in container.Children.ToList())
            {
                yield return child;
                foreach (ILayoutElement descendent in child.Descendents())
                {
                    yield return descendent;
                }
            }
        }
    }
}
