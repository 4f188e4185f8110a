/*
 * Lists relative request paths under the Security, Session and WebView folders, together with
 * query-string templates for their arguments. Every path ends in the .dhreq extension that
 * MethodUriExt also holds. Each Parameters entry is a composite format string, and .NET formatting
 * fills its numbered placeholders {0}, {1} and so on by position.
 */
namespace Valrotia.DataHubWebView.Literals.Deployment {
  /// <summary>
  /// All relative URLs for auth/security/web requests.
  /// </summary>
  public static class ServerRequestUrls {
      /// <summary>
      /// Unlike FileExtensions, these extensions keep their leading dot, and the Dhreq value
      /// matches the ending of every request path in this class.
      /// </summary>
      public static class MethodUriExt {
         public const string Asp = ".asp";
         public const string Dhreq = ".dhreq";
      }

    /* Security */
    public const string IsServerAvailable = @"Security/IsServerAvailable.dhreq";
    public const string GetServerPublicKey = @"Security/GetServerPublicKey.dhreq";
    public const string IsWebContentReady = @"Security/IsWebContentReady.dhreq";
    public const string CreateSession = @"Security/CreateSession.dhreq";
    public const string CheckSessionIntegrity = @"Security/CheckSessionIntegrity.dhreq";
    public const string TerminateSession = @"Security/TerminateSession.dhreq";
    public const string TransitionSession = @"Security/TransitionSession.dhreq";
    public const string ValidateCredentials = @"Security/ValidateCredentials.dhreq";
    public const string GetAllPermissions = @"Security/GetAllPermissions.dhreq";
    public const string GetDataHubPermissions = @"Security/GetDataHubPermissions.dhreq";
    public const string GetDataPermissions = @"Security/GetDataPermissions.dhreq";
    public const string GetWebPermissions = @"Security/GetWebPermissions.dhreq";
    public const string ChangeUserPassword = @"Security/ChangeUserPassword.dhreq";

    /* Session */
    public const string SetSessionProperties = @"Session/SetSessionProperties.dhreq";

    /* WebView */
    public const string GetContentItemList = @"WebView/GetContentItemList.dhreq";
    public const string GetContentItem = @"WebView/GetContentItem.dhreq";
    public const string UploadContentItem = @"WebView/UploadContentItem.dhreq";
    public const string GetBrandingData = @"WebView/GetBrandingData.dhreq";
    public const string GetBrandedLoginPage = @"WebView/GetBrandedLoginPage.dhreq";
    public const string GetUserSettings = @"WebView/GetUserSettings.dhreq";
    public const string SavePage = @"WebView/SavePage.dhreq";
    public const string DeletePage = @"WebView/DeletePage.dhreq";
    public const string RenamePage = @"WebView/RenamePage.dhreq";
    public const string SetPageReadOnlyFlag = @"WebView/SetPageReadOnlyFlag.dhreq";
    public const string ClearPageReadOnlyFlag = @"WebView/ClearPageReadOnlyFlag.dhreq";
    public const string LogClientActivity = @"WebView/LogClientActivity.dhreq";

	  /// <summary>
	  /// Although it is declared after the WebView group, this path sits under the Security/ folder
	  /// prefix, so its grouping comes from the path, not from where it is declared.
	  /// </summary>
	  public const string CheckSessionAndSecurityHttpHeaders = @"Security/CheckSessionAndSecurityHttpHeaders.dhreq";

    /// <summary>
    /// These templates produce only the query string. string.Format inserts arguments exactly as
    /// given, so an unencoded &amp; or = inside a value would split or add fields. For example,
    /// SavePage with "Shared", "a.xml" and "x" gives "folder=Shared&amp;file=a.xml&amp;data=x".
    /// </summary>
    public static class Parameters {
      /// <summary>
      /// Takes four arguments in order: wvpk, the original session id, the client and the version.
      /// Passing fewer than four makes string.Format throw a FormatException.
      /// </summary>
      public const string InitializeDataHubSession = "wvpk={0}&originalsid={1}&client={2}&version={3}";
      /// <summary>
      /// Sends organization, user and evidence in that order. ServerAspUrls.Parameters.Permissions
      /// uses the same organization and user order but carries a password instead of evidence.
      /// </summary>
      public const string Credentials = "organization={0}&user={1}&evidence={2}";
      public const string GetDataPermissions = "context={0}";
      public const string GetWebPermissions = "context={0}";
      /// <summary>
      /// Takes two evidence values: the current one first and the new one second.
      /// </summary>
      public const string ChangeUserPassword = "evidence={0}&newevidence={1}";
      public const string SetSessionProperties = "timeout={0}";
      public const string GetContentItemList = "contentItemType={0}&filter={1}&platform={2}";
      public const string GetContentItem = "contentItemType={0}&file={1}";
      /// <summary>
      /// Takes five positional fields in which contentfolder and folder are separate arguments, so
      /// the arguments must follow the order from {0} to {4}.
      /// </summary>
      public const string UploadContentItem = "contentItemType={0}&contentfolder={1}&folder={2}&file={3}&data={4}";
      public const string GetBrandingFile = "organization={0}&area={1}&project={2}&folder={3}";
      public const string GetUserSettings =  @""; // no parameters
      public const string SavePage = "folder={0}&file={1}&data={2}";
      public const string DeletePage = "folder={0}&file={1}";
      /// <summary>
      /// The template has one folder field, so both file names refer to the same folder.
      /// </summary>
      public const string RenamePage = "folder={0}&file={1}&file2={2}";
      /// <summary>
      /// Set and Clear share identical folder and file templates, so only the request path tells
      /// the two actions apart.
      /// </summary>
      public const string SetPageReadOnlyFlag = "folder={0}&file={1}";
      public const string ClearPageReadOnlyFlag = "folder={0}&file={1}";
      /// <summary>
      /// Example: "Open", "a.xml", "true" and "x" give
      /// "event=Open&amp;file=a.xml&amp;editormode=true&amp;note=x".
      /// </summary>
      public const string LogClientActivity = @"event={0}&file={1}&editormode={2}&note={3}";
    }
  }
}
