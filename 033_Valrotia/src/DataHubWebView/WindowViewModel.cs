using System.Windows;
using DataHubWebView.Core;

namespace DataHubWebView
{
    /// <summary>
    /// The view model of a window: its size limits, which it applies to the window, its title bar
    /// height and the size it opens at (NaN until given).
    /// </summary>
    public class WindowViewModel : BaseViewModel
    {
        private readonly Window mWindow;
        private double mTitleHeight;
        private double mWindowInitialWidth = double.NaN;
        private double mWindowInitialHeight = double.NaN;

        public WindowViewModel(Window window)
        {
            mWindow = window;
        }

        public double WindowMinimumWidth
        {
            get { return mWindow.MinWidth; }
            set
            {
                if (mWindow.MinWidth == value) return;
                mWindow.MinWidth = value;
                OnPropertyChanged(nameof(WindowMinimumWidth));
            }
        }

        public double WindowMinimumHeight
        {
            get { return mWindow.MinHeight; }
            set
            {
                if (mWindow.MinHeight == value) return;
                mWindow.MinHeight = value;
                OnPropertyChanged(nameof(WindowMinimumHeight));
            }
        }

        /// <summary>
        /// NaN stands for no upper limit.
        /// </summary>
        public double WindowMaximumWidth
        {
            get { return mWindow.MaxWidth; }
            set
            {
                double maxWidth = double.IsNaN(value) ? double.PositiveInfinity : value;
                if (mWindow.MaxWidth == maxWidth) return;
                mWindow.MaxWidth = maxWidth;
                OnPropertyChanged(nameof(WindowMaximumWidth));
            }
        }

        /// <summary>
        /// NaN stands for no upper limit.
        /// </summary>
        public double WindowMaximumHeight
        {
            get { return mWindow.MaxHeight; }
            set
            {
                double maxHeight = double.IsNaN(value) ? double.PositiveInfinity : value;
                if (mWindow.MaxHeight == maxHeight) return;
                mWindow.MaxHeight = maxHeight;
                OnPropertyChanged(nameof(WindowMaximumHeight));
            }
        }

        public double TitleHeight
        {
            get { return mTitleHeight; }
            set
            {
                if (mTitleHeight == value) return;
                mTitleHeight = value;
                OnPropertyChanged(nameof(TitleHeight));
            }
        }

        public double WindowInitialWidth
        {
            get { return mWindowInitialWidth; }
            set
            {
                if (mWindowInitialWidth.Equals(value)) return;
                mWindowInitialWidth = value;
                OnPropertyChanged(nameof(WindowInitialWidth));
            }
        }

        public double WindowInitialHeight
        {
            get { return mWindowInitialHeight; }
            set
            {
                if (mWindowInitialHeight.Equals(value)) return;
                mWindowInitialHeight = value;
                OnPropertyChanged(nameof(WindowInitialHeight));
            }
        }
    }
}
