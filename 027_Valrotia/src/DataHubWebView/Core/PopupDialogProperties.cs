namespace DataHubWebView.Core
{
	using System;
	using System.Linq;
	using System.Windows;
    using Valrotia.DataHubWebView;
 
	/// <summary>
	/// Describes one popup request. The constructor leaves results, save-page fields, credentials
	/// and the queue timestamps at their defaults until they are set.
	/// </summary>
	public class PopupDialogProperties
	{
		// Dialog result expected.
		public DialogResult Result { get; set; }                   
        // string result expected (i.e. filename form SaveFileDialog)
        public string ResultText { get; set; }
        // Used in creation of SavePageAs dialog.
        public string SavePageAs_Filename { get; set; }
        public string SavePageAs_Folder { get; set; }
        // Let function know this is a wait dialog
        public bool IsWaitDialog { get; set; }


        //
        // Diagnostic and time management properties
        //

        // timestamp when queued to dialog services
        public DateTime enqueueTimestamp { get; set; }
		// timestamp when dequeued from the dialog services
		public DateTime dequeueTimestamp { get; set; }
		// caller's dialog content.  Type depends on DialogContentType.
		public object ContentSource { get; set; }
		// dialog title/caption
		public string Title { get; set; }
		/// <summary>
		/// Stored apart from Title and compared separately in SufficientlyEqualTo.
		/// </summary>
		public string Caption { get; set; }
		// message shown in the dialog
		public string Message { get; set; }
		// show Cancel button on the Wait Message
		public bool ShowWaitCancelButton { get; set; }
		// which icon to display in the dialog
		public DialogIconType Icon { get; set; }
		// what is the content of the dialog (i.e. an TextMessage vs a RichTextMessage)
		public DialogContentType	ContentType { get; set; }
		// if non-null, replaces the default button caption
		public string Custom1ButtonText { get; set;}
		public string Custom2ButtonText { get; set;}
		public string Custom3ButtonText { get; set;}
		/// <summary>
		/// Passed through as given and not compared by SufficientlyEqualTo.
		/// </summary>
		public object DialogArgument { get; set; }
		// which buttons to enable/disable and what they mean (i.e. OK, Cancel, Yes, No)
		public DialogButtons Buttons { get; set; }
		// if modal, dialog is opened and left open until user response (will block DataHub)
		public bool IsModal { get; set; }
		// if Async, user response goes to the CallBack function, else set result property
		public bool IsAsync { get; set; }
		// state object passed in by caller
		public object AsyncState { get; set; }
		// used to override the server's RunSilently filter
		public bool OverrideRunSilently { get; set; }
		// used to queue a message immediately (i.e. wait dialogs, etc.)
		public bool ShowImmediately { get; set; }
		// used in combination with RunSilently to determine actual surfacing
		public bool IsCritical { get; set; }
		// name of the organization (username dialog)
		public string OrganizationName { get; set; }
		// login name (username dialog)
		public string UserName { get; set; }
		// password (username dialog)
		public string Password { get; set; }	
		// new password (username dialog)
		public string NewPassword { get; set; }
		// retyped new password (username dialog)
		public string RetypeNewPassword { get; set; }
		// Callback to async
		public Action<object> Callback { get; set; }
		// Callback for the cancel button (wait dialog)
		public Action<object> CancelCallback { get; set; }
		// Callback for the no button (yes/no dialog)
		public Action<object> NoCallback { get; set; }
		// Callbacks for custom buttons 1, 2 & 3
		public Action<object> Custom1Callback { get; set; }
		public Action<object> Custom2Callback { get; set; }
		public Action<object> Custom3Callback { get; set; }


		/// <summary>
		/// The first fourteen arguments are required; custom button texts and callbacks pair up as
		/// 1, 2 and 3.
		/// </summary>
		public PopupDialogProperties(string title, string caption, string message, DialogIconType icon, DialogContentType contentType, 
			object contentSource, DialogButtons buttons, object dialogArgument, bool isModal, bool isAsync, object asyncState, bool overrideRunSilently, 
			bool showImmediately, bool isCritical,
			Action<object> callback = null, 
			bool showWaitCancelButton = false,
			Action<object> cancelCallback = null,
			Action<object> noCallback = null,
			string custom1ButtonText = null,
			Action<object> custom1Callback = null,
			string custom2ButtonText = null,
			Action<object> custom2Callback = null,
			string custom3ButtonText = null,
			Action<object> custom3Callback = null)
		{
			AsyncState = asyncState;
			ContentType  = contentType;
			// Worked out once from contentType; assigning ContentType later does not update
			// IsWaitDialog.
			IsWaitDialog = (contentType == DialogContentType.WaitMessage || contentType == DialogContentType.WaitProgressMessage);
			Title = title;
			Caption = caption;
			Message = message;
			Icon = icon;
			Buttons = buttons;
			IsModal = isModal;
			IsAsync = isAsync;
			DialogArgument = dialogArgument;
			OverrideRunSilently = overrideRunSilently;
			ShowImmediately = showImmediately;
			IsCritical = isCritical;
			ContentSource = contentSource;
			Callback = callback;
			ShowWaitCancelButton = showWaitCancelButton;
			CancelCallback = cancelCallback;
			NoCallback = noCallback;
			Custom1ButtonText = custom1ButtonText;
			Custom1Callback = custom1Callback;
			Custom2ButtonText = custom2ButtonText;
			Custom2Callback = custom2Callback;
			Custom3ButtonText = custom3ButtonText;
			Custom3Callback = custom3Callback;

		}

		// check if other dialog is enough the same this one that it can replace it
		public bool SufficientlyEqualTo(PopupDialogProperties other)
		{
			// Strings match when both are null or equal by case-sensitive ordinal comparison; one
			// null and one set counts as different. Only title, caption, message, icon, content
			// type, buttons, IsModal and IsAsync are compared. Requests whose callbacks,
			// AsyncState, DialogArgument or custom button texts differ still count as equal. other
			// must be non-null.
			if (((Title == null && other.Title == null) || (Title?.Equals(other.Title) ?? false)) &&
				((Caption == null && other.Caption == null) || (Caption?.Equals(other.Caption) ?? false)) &&
				((Message == null && other.Message == null) || (Message?.Equals(other.Message) ?? false)) &&
				Icon.Equals(other.Icon) &&
				ContentType.Equals(other.ContentType) &&
				Buttons.Equals(other.Buttons) &&
				IsModal.Equals(other.IsModal) &&
				IsAsync.Equals(other.IsAsync))
			{
				return true;
			}
			return false;
		}

	}

}
