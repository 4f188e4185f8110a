namespace Valrotia.DataHubWebView.Literals.Configuration.Audit {
    /// <summary>
    /// Holds the global audit switch; the field is public and static, so every reader shares one
    /// value.
    /// </summary>
    public static class Activity {
        // Global setting. If true, then all devices will receive Audit notifications and be
        // able to present them to the user. It is the responsibility of the DataHub to only
        // send "useful" alerts to clients.
        public static bool SendNotifications = false;
    }
}
