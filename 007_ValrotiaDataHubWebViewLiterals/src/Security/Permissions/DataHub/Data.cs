namespace Valrotia.DataHubWebView.Literals.Security.Permissions.DataHub
{
    // Literals that correspond to permissions on Data in Valrotia DataHub's security system.
    public static class Data
    {
        // No data context needed
        public const string CreateDomain = "CreateDomain";

        // Allows the static model to be changed
        public const string ChangeModel = "ChangeModel";

        // Allows reading of data, for a certain point
        public const string ReadPoint = "ReadPoint";

        // Allows data writes, for a certain point
        public const string WritePoint = "WritePoint";

        // Allows writing on read-only points, for a certain point
        public const string ForceWritePoint = "ForceWritePoint";

        // Allows addition of new points, which has nothing to do with any particular point
        public const string CreatePoint = "CreatePoint";
    }
}
