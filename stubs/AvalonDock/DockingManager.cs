// Stand-in for AvalonDock's DockingManager: shows its layout plainly, panels side by side, each pane as
// tabs of its visible contents, the anchor sides' anchorables as tabs along the edges.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using AvalonDock.Controls;
using AvalonDock.Layout;

namespace AvalonDock
{
    [ContentProperty("Layout")]
    public class DockingManager : ContentControl
    {
        private LayoutRoot m_Layout;
        private readonly List<ContentControl> m_Hosts = new List<ContentControl>();

        public DockingManager()
        {
            Layout = new LayoutRoot();
        }

        public LayoutRoot Layout
        {
            get { return m_Layout; }
            set
            {
                if (m_Layout != null)
                {
                    m_Layout.Updated -= Layout_Updated;
                }
                m_Layout = value;
                if (m_Layout != null)
                {
                    m_Layout.Updated += Layout_Updated;
                }
                ShowLayout();
            }
        }

        private void Layout_Updated(object sender, EventArgs e)
        {
            ShowLayout();
        }

        /// <summary>
        /// Builds the view of the layout again; the contents leave the previous view first.
        /// </summary>
        private void ShowLayout()
        {
            foreach (ContentControl host in m_Hosts)
            {
                host.Content = null;
            }
            m_Hosts.Clear();

            var view = new DockPanel();
            if (m_Layout != null)
            {
                AddSide(view, m_Layout.LeftSide, Dock.Left);
                AddSide(view, m_Layout.RightSide, Dock.Right);
                AddSide(view, m_Layout.TopSide, Dock.Top);
                AddSide(view, m_Layout.BottomSide, Dock.Bottom);
                if (m_Layout.RootPanel != null)
                {
                    view.Children.Add(Show(m_Layout.RootPanel));
                }
            }
            Content = view;
        }

        private void AddSide(DockPanel view, LayoutAnchorSide side, Dock dock)
        {
            if (side == null || !side.Children.Any(group => group.Children.Count > 0))
            {
                return;
            }
            UIElement tabs = ShowTabs(new TabControl(), side.Children.SelectMany(group => group.Children), true);
            DockPanel.SetDock(tabs, dock);
            view.Children.Add(tabs);
        }

        private UIElement Show(LayoutElement element)
        {
            var panel = element as LayoutPanel;
            if (panel != null)
            {
                var grid = new Grid();
                foreach (LayoutElement child in panel.Children)
                {
                    UIElement view = Show(child);
                    if (panel.Orientation == Orientation.Horizontal)
                    {
                        grid.ColumnDefinitions.Add(new ColumnDefinition());
                        Grid.SetColumn(view, grid.ColumnDefinitions.Count - 1);
                    }
                    else
                    {
                        grid.RowDefinitions.Add(new RowDefinition());
                        Grid.SetRow(view, grid.RowDefinitions.Count - 1);
                    }
                    grid.Children.Add(view);
                }
                return grid;
            }

            var documents = element as LayoutDocumentPane;
            if (documents != null)
            {
                return ShowTabs(new LayoutDocumentPaneControl(), documents.Children, documents.ShowHeader);
            }

            var anchorables = element as LayoutAnchorablePane;
            if (anchorables != null)
            {
                return ShowTabs(new TabControl(), anchorables.Children, true);
            }

            return new Grid();
        }

        private UIElement ShowTabs(TabControl tabs, IEnumerable<LayoutContent> contents, bool showHeaders)
        {
            foreach (LayoutContent content in contents)
            {
                var tab = new TabItem
                {
                    Header = content.Title,
                    Content = content.Content,
                    Visibility = showHeaders ? Visibility.Visible : Visibility.Collapsed
                };
                m_Hosts.Add(tab);
                tabs.Items.Add(tab);
                if (content.IsSelected)
                {
                    tabs.SelectedItem = tab;
                }
            }
            if (tabs.SelectedIndex < 0 && tabs.Items.Count > 0)
            {
                tabs.SelectedIndex = 0;
            }
            return tabs;
        }
    }
}

namespace AvalonDock.Controls
{
    /// <summary>
    /// The tabs that show a document pane.
    /// </summary>
    public class LayoutDocumentPaneControl : TabControl
    {
    }
}
