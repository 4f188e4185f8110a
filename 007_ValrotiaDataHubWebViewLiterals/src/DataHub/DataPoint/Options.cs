namespace Valrotia.DataHubWebView.Literals.DataHub.DataPoint
{
    /// <summary>
    /// Literals having to do with DataPoint.
    /// </summary>
    public static class Options
    {
        /// <summary>
        /// If true, all access is read only, regardless of DataPoint's permission settings.
        /// </summary>
        public static bool GlobalReadOnly = false;

        /// <summary>
        /// Should the change "ChangeData" permision flag be enabled/disabled if permission context changes.
        /// </summary>
        public static bool AutoEnableChangeDataWhenPermissionContextChanges = true;

        /// <summary>
        /// Should a control with a bad quality data binding be highlighted?
        /// </summary>
        public static bool HighlightControlWhenDataBindingQualityBad = true;

        /// <summary>
        /// Should a wait dialog automatically be shown (and always re-shown when remote connection is lost).
        /// </summary>
        public static bool ShowWaitDialogOnConnectionFailure = false;
    }
}
