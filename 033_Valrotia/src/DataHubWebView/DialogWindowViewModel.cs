/*
 * Holds the bindable state of the dialog window: window title, title, icon, resize mode, sizing
 * mode and the hosted content control. Each setter stores the new value and raises a property
 * change only when it differs from the current one, so repeated assignments don't refresh
 * bindings. The window given to the constructor is passed on to the WindowViewModel base.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace DataHubWebView
{
    /// <summary>
    /// This is the view model for the Dialog Window
    /// </summary>
    public class DialogWindowViewModel : WindowViewModel
    {
        private string mWindowTitle;
        public string WindowTitle
        {
            get { return mWindowTitle; }
            set
            {
                // string.Equals accepts null on either side, so assigning null to an already null
                // title raises no change.
                if (string.Equals(mWindowTitle, value)) return;

                mWindowTitle = value;
                OnPropertyChanged(nameof(WindowTitle));
            }
        }

        private string mTitle;
        public string Title
        {
            get { return mTitle; }
            set
            {
                if (string.Equals(mTitle, value)) return;

                mTitle = value;
                OnPropertyChanged(nameof(Title));
            }
        }
        private ImageSource mIcon;

        public ImageSource Icon
        {
            get { return mIcon; }
            set
            {
                if (Equals(mIcon, value)) return;

                mIcon = value;
                OnPropertyChanged(nameof(Icon));
            }
        }
        
        /// <summary>
        /// Dialogs start with a fixed size unless a caller sets another resize mode.
        /// </summary>
        private ResizeMode mResizeMode = ResizeMode.NoResize;
        public ResizeMode ResizeMode
        {
            get { return mResizeMode; }
            set
            {
                // Enum comparison, so reassigning the same mode is a no-op with no notification.
                if (mResizeMode == value) return;

                mResizeMode = value;
                OnPropertyChanged(nameof(ResizeMode));
            }
        }
        
        // Be default, the dialog box will automatically size itself to fill the content.
        private SizeToContent mSizeToContent = SizeToContent.WidthAndHeight;
        public SizeToContent SizeToContent
        {
            get { return mSizeToContent; }
            set
            {
                if (mSizeToContent == value) return;

                mSizeToContent = value;
                OnPropertyChanged(nameof(SizeToContent));
            }
        }

        /// <summary>
        /// The control shown as the dialog body; replacing it raises a change notification for
        /// Content.
        /// </summary>
        private Control mContent;
        public Control Content
        {
            get { return mContent; }
            set
            {
                // Equals with the same instance returns early, so assigning the current control
                // again raises nothing.
                if (Equals(mContent, value)) return;

                mContent = value;
                OnPropertyChanged(nameof(Content));
            }
        }

        /// <summary>
        /// All setup is done by the base class; the properties keep their field defaults until
        /// callers set them.
        /// </summary>
        public DialogWindowViewModel(Window window)
            : base(window)
        {

        }
    }
}
