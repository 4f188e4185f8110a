/*
 * A view model for one page: it holds descriptive text copied from a PageConfig, plus four
 * timestamps that mark stages of loading the page. It also derives the time spent between those
 * stages. Every setter skips unchanged values and raises OnPropertyChanged otherwise. A
 * DateTime.MinValue timestamp means that stage has not been reached yet. A span whose end stage is
 * still MinValue is measured up to DateTime.Now, so it reads as a running duration. Each timestamp
 * setter also notifies the derived spans, so bound views pick up the recalculated durations.
 */
using System;
using Valrotia.DataHubWebView;
using DataHubWebView.Core;

namespace DataHubWebView
{
    public class PageInformation : BaseViewModel
    {
        #region Private Fields

        /// <summary>
        /// Backing fields for the descriptive text; their setters are private, so only the
        /// constructor and UpdatePageInfo change them.
        /// </summary>
        private string pageName;
        private string pageOwner;
        private string fileName;
        private string lastEditedInfo;
        private string lastEditedBy;
        private string lastEditedDateTime;
        private string description;
        private string fullname;
        private string folder;
        /// <summary>
        /// Stage timestamps start at default(DateTime), which equals DateTime.MinValue, so a new
        /// instance reports every span as zero.
        /// </summary>
        private DateTime pageRequested;
        private DateTime pageReceived;
        private DateTime pageLayoutApplied;
        private DateTime pageRendered;

        #endregion Private Fields

        #region Public Properties

        public string PageName
        {
            get => pageName;
            private set
            {
                // The ordinal comparison returns early when the text is identical, so no change
                // event is raised; null compared with null also counts as unchanged.
                if (string.Equals(pageName, value, StringComparison.Ordinal))
                {
                    return;
                }
                pageName = value;
                OnPropertyChanged(nameof(PageName));
            }
        }

        public string PageOwner
        {
            get => pageOwner;
            private set
            {
                if (string.Equals(pageOwner, value, StringComparison.Ordinal))
                {
                    return;
                }
                pageOwner = value;
                OnPropertyChanged(nameof(PageOwner));
            }
        }

        public string FileName
        {
            get => fileName;
            private set
            {
                if (string.Equals(fileName, value, StringComparison.Ordinal))
                {
                    return;
                }
                fileName = value;
                OnPropertyChanged(nameof(FileName));
            }
        }

        public string LastEditedInfo
        {
            get => lastEditedInfo;
            private set
            {
                if (string.Equals(lastEditedInfo, value, StringComparison.Ordinal))
                {
                    return;
                }
                lastEditedInfo = value;
                OnPropertyChanged(nameof(LastEditedInfo));
            }
        }

        public string LastEditedBy
        {
            get => lastEditedBy;
            private set
            {
                if (string.Equals(lastEditedBy, value, StringComparison.Ordinal))
                {
                    return;
                }
                lastEditedBy = value;
                OnPropertyChanged(nameof(LastEditedBy));
            }
        }

        public string LastEditedDateTime
        {
            get => lastEditedDateTime;
            private set
            {
                if (string.Equals(lastEditedDateTime, value, StringComparison.Ordinal))
                {
                    return;
                }
                lastEditedDateTime = value;
                OnPropertyChanged(nameof(LastEditedDateTime));
            }
        }

        public string Description
        {
            get => description;
            private set
            {
                if (string.Equals(description, value, StringComparison.Ordinal))
                {
                    return;
                }
                description = value;
                OnPropertyChanged(nameof(Description));
            }
        }

        public string Fullname
        {
            get => fullname;
            private set
            {
                if (string.Equals(fullname, value, StringComparison.Ordinal))
                {
                    return;
                }
                fullname = value;
                OnPropertyChanged(nameof(Fullname));
            }
        }

        public string Folder
        {
            get => folder;
            private set
            {
                if (string.Equals(folder, value, StringComparison.Ordinal))
                {
                    return;
                }
                folder = value;
                OnPropertyChanged(nameof(Folder));
            }
        }

        public DateTime PageRequested
        {
            get => pageRequested;
            // This setter is public, unlike the text setters, so outside code stamps each stage as
            // it happens.
            set
            {
                if (DateTime.Equals(pageRequested, value))
                {
                    return;
                }

                pageRequested = value;
                // The derived spans have no setters of their own, so the stamp they depend on must
                // announce them, or bound views would show stale durations.
                OnPropertyChanged(nameof(TimeSpanRequestedToReceived));
                OnPropertyChanged(nameof(TimeSpanRequestedToRendered));
                OnPropertyChanged(nameof(PageRequested));
            }
        }

        public DateTime PageReceived
        {
            get => pageReceived;
            set
            {
                if (DateTime.Equals(pageReceived, value))
                {
                    return;
                }

                pageReceived = value;
                OnPropertyChanged(nameof(TimeSpanRequestedToReceived));
                OnPropertyChanged(nameof(TimeSpanReceivedToApplied));
                OnPropertyChanged(nameof(TimeSpanAppliedToRendered));
                OnPropertyChanged(nameof(PageReceived));
            }

        }

        public DateTime PageLayoutApplied
        {
            get => pageLayoutApplied;
            set
            {
                if (DateTime.Equals(pageLayoutApplied, value))
                {
                    return;
                }

                // Layout-applied is the end of the received-to-applied span and the start of the
                // applied-to-rendered span, so both are re-announced.
                pageLayoutApplied = value;
                OnPropertyChanged(nameof(TimeSpanReceivedToApplied));
                OnPropertyChanged(nameof(TimeSpanAppliedToRendered));
                OnPropertyChanged(nameof(PageLayoutApplied));
            }
        }

        public DateTime PageRendered
        {
            get => pageRendered;
            set
            {
                if (DateTime.Equals(pageRendered, value))
                {
                    return;
                }

                pageRendered = value;
                OnPropertyChanged(nameof(TimeSpanAppliedToRendered));
                OnPropertyChanged(nameof(TimeSpanRequestedToRendered));
                OnPropertyChanged(nameof(PageRendered));
            }
        }

        /// <summary>
        /// Example: requested at 10:00:00 and received at 10:00:02 gives 2 seconds; if received is
        /// still unset when the clock reads 10:00:05, it gives 5 seconds and keeps growing on each
        /// read.
        /// </summary>
        public TimeSpan TimeSpanRequestedToReceived
        {
            get
            {
                // An unset start stage means nothing has been timed yet, so zero is returned
                // rather than a span measured from DateTime.MinValue.
                if (PageRequested == DateTime.MinValue)
                {
                    return TimeSpan.FromSeconds(0);
                }
                else
                {
                    if (PageReceived == DateTime.MinValue)
                    {
                        // No change event fires as the clock advances, so a bound display only
                        // shows the new running value when some stamp setter raises a notification
                        // or the view re-reads the property.
                        return DateTime.Now.Subtract(PageRequested);
                    }
                    else
                    {
                        return PageReceived.Subtract(PageRequested);
                    }
                }
            }
        }

        public TimeSpan TimeSpanReceivedToApplied
        {
            get
            {
                if (PageReceived == DateTime.MinValue)
                {
                    return TimeSpan.FromSeconds(0);
                }
                else
                {
                    if (PageLayoutApplied == DateTime.MinValue)
                    {
                        return DateTime.Now.Subtract(PageReceived);
                    }
                    else
                    {
                        return PageLayoutApplied.Subtract(PageReceived);
                    }
                }
            }
        }

        public TimeSpan TimeSpanAppliedToRendered
        {
            get
            {
                if (PageLayoutApplied == DateTime.MinValue)
                {
                    return TimeSpan.FromSeconds(0);
                }
                else
                {
                    if (PageRendered == DateTime.MinValue)
                    {
                        return DateTime.Now.Subtract(PageLayoutApplied);
                    }
                    else
                    {
                        return PageRendered.Subtract(PageLayoutApplied);
                    }
                }
            }
        }

        /// <summary>
        /// Total time uses only the first and last stamps, so it ignores whether the intermediate
        /// stages were stamped.
        /// </summary>
        public TimeSpan TimeSpanRequestedToRendered
        {
            get
            {
                if (PageRequested == DateTime.MinValue)
                {
                    return TimeSpan.FromSeconds(0);
                }
                else
                {
                    if (PageRendered == DateTime.MinValue)
                    {
                        return DateTime.Now.Subtract(PageRequested);
                    }
                    else
                    {
                        return PageRendered.Subtract(PageRequested);
                    }
                }
            }
        }

        #endregion Public Properties

        /// <summary>
        /// A placeholder name gives a fresh instance a visible label before any config is applied;
        /// the other text stays null.
        /// </summary>
        public PageInformation()
            : base()
        {
            PageName = "New Page";

        }

        /// <summary>
        /// pc is dereferenced without a check, so it must not be null. Each assignment goes through
        /// a setter that raises an event only for a value that actually changed.
        /// </summary>
        public void UpdatePageInfo(PageConfig pc, bool clearPageLoadTimes)
        {
            PageName = pc.PageName;
            PageOwner = pc.Owner;
            Folder = pc.Folder;
            FileName = pc.FileName;
            Fullname = pc.FullName;
            LastEditedBy = pc.LastEditedBy;
            LastEditedDateTime = pc.LastEditedDateTime;
            // Combines editor and time, e.g. "admin" and "12:30" give "admin (12:30)"; a null part
            // becomes empty text in the interpolation, so both null gives " ()".
            LastEditedInfo = $"{pc.LastEditedBy} ({pc.LastEditedDateTime})";
            Description = pc.Description;

            // Passing true sets all four stamps back to MinValue, so every derived span returns
            // zero until new stamps arrive. Passing false leaves the current timings untouched.
            if (clearPageLoadTimes)
            {
                PageRequested = DateTime.MinValue;
                PageReceived = DateTime.MinValue;
                PageLayoutApplied = DateTime.MinValue;
                PageRendered = DateTime.MinValue;
            }
        }
    }
}
