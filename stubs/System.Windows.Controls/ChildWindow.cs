// Stand-in for the Silverlight SDK's ChildWindow (System.Windows.Controls): a control shown in its own
// window over the application's main window until a DialogResult is set or it is closed.
using System;

namespace System.Windows.Controls
{
    public class ChildWindow : ContentControl
    {
        private Window m_Window;
        private bool? m_DialogResult;

        public static readonly DependencyProperty TitleProperty =
            DependencyProperty.Register("Title", typeof(object), typeof(ChildWindow), new PropertyMetadata(null));

        public event EventHandler Closed;

        public object Title
        {
            get { return GetValue(TitleProperty); }
            set { SetValue(TitleProperty, value); }
        }

        /// <summary>
        /// Setting a result closes the window.
        /// </summary>
        public bool? DialogResult
        {
            get { return m_DialogResult; }
            set
            {
                m_DialogResult = value;
                Close();
            }
        }

        public void Show()
        {
            m_DialogResult = null;
            m_Window = new Window
            {
                Content = this,
                Title = Title == null ? string.Empty : Title.ToString(),
                SizeToContent = SizeToContent.WidthAndHeight,
                WindowStartupLocation = WindowStartupLocation.CenterOwner,
                Owner = Application.Current == null ? null : Application.Current.MainWindow
            };
            m_Window.Closed += (sender, e) =>
            {
                m_Window.Content = null;
                m_Window = null;
                OnClosed(EventArgs.Empty);
            };
            m_Window.Show();
            OnOpened();
        }

        public void Close()
        {
            if (m_Window != null)
            {
                m_Window.Close();
            }
        }

        protected virtual void OnOpened()
        {
        }

        protected virtual void OnClosed(EventArgs e)
        {
            Closed?.Invoke(this, e);
        }
    }
}
