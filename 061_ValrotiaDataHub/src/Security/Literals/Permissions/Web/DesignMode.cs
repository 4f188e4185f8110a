namespace Valrotia.DataHub.Security.Literals.Permissions.Web {
    /// <summary>
    /// Every value starts with "WebDesignMode_". The "OtherOwner" variants are separate tasks, so
    /// holding the plain task grants nothing over content owned by another principal.
    /// </summary>
    public static class DesignMode {
        public const string
            /// <summary>
            /// Creating a new control.
            /// 
            /// Note that this doesn't imply being able to save it the location where new permissions are initially saved
            /// for the principal.
            /// 
            /// The task of creating a control allows clicking on the New Control icon to create the control and opening
            /// it in the editor, and allows clicking on "Save Control As ..." to save it at any location other than where
            /// permissions may need to be updated.
            /// </summary>
            CreateControl = "WebDesignMode_CreateControl",

            /// <summary>
            /// Creating a new web page for "full" browsers.
            /// </summary>
            CreatePage = "WebDesignMode_CreatePage",

            /// <summary>
            /// Creating a new web page for mobile browsers which render optimally on small screens.
            /// </summary>
            CreateMobilePage = "WebDesignMode_CreateMobilePage",

            /// <summary>
            /// Saving a control.
            /// 
            /// Note that this doesn't imply being able save it at another location.
            /// 
            /// The task of saving a control allows clicking on the Save Control icon to save the control and updating
            /// its version, and allows clicking on "Save Control As ..." to save it at the same location it was loaded
            /// from. If the control is saved at a different location, the constituent separately make separate calls
            /// to obtain authorization
            /// </summary>
            SaveControl = "WebDesignMode_SaveControl",

            /// <summary>
            /// Saving a web page.
            /// </summary>
            SavePage = "WebDesignMode_SavePage",

            /// <summary>
            /// Saving a control owned by another principal.
            /// </summary>
            SaveOtherOwnerControl = "WebDesignMode_SaveOtherOwnerControl",

            /// <summary>
            /// Saving a web page owned by another principal.
            /// </summary>
            SaveOtherOwnerPage = "WebDesignMode_SaveOtherOwnerPage",

            /// <summary>
            /// Deleting a control.
            /// 
            /// The task of deleting a control allows clicking on the Delete Control icon to delete the actively loaded control.
            /// The Open Control and Recent Controls lists will still contain the deleted control, which can then be opened (again)
            /// to delete it (again). A control can be saved after an attempt is made to delete it.
            /// </summary>
            DeleteControl = "WebDesignMode_DeleteControl",

            /// <summary>
            /// Deleting a web page.
            /// </summary>
            DeletePage = "WebDesignMode_DeletePage",

            /// <summary>
            /// Deleting a control owned by another principal.
            /// </summary>
            DeleteOtherOwnerControl = "WebDesignMode_DeleteOtherOwnerControl",

            /// <summary>
            /// Deleting a web page owned by another principal.
            /// </summary>
            DeleteOtherOwnerPage = "WebDesignMode_DeleteOtherOwnerPage",

            /// <summary>
            /// Editing a web page.
            /// 
            /// This is what allows previewing the dashboard layout outside Design Mode. It also allows common
            /// interactive operations such as panning and zooming.
            /// </summary>
            EditPage = "WebDesignMode_EditPage",

            /// <summary>
            /// Editing a web page owned by another principal.
            /// </summary>
            EditOtherOwnerPage = "WebDesignMode_EditOtherOwnerPage",

            /// <summary>
            /// Editing a control owned by another principal.
            /// </summary>
            EditOtherOwnerControl = "WebDesignMode_EditOtherOwnerControl",

            /// <summary>
            /// The task of modifying the state of the custom control on this page to have it show a different background
            /// image.
            /// </summary>
            ChangeTheme = "WebDesignMode_ChangeTheme",

            /// <summary>
            /// The task of modifying the values of any information provided through the Options listview.
            /// </summary>
            ChangeOptions = "WebDesignMode_ChangeOptions",

            /// <summary>
            /// The task of configuring the tracing setting of the client.
            /// </summary>
            Troubleshoot = "WebDesignMode_Troubleshoot";
    }
}
