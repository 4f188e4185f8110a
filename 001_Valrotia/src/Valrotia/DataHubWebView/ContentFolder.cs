/*
 * Five content folder scopes, from Common through Organization, Area, Project to My.
 */
namespace Valrotia.DataHubWebView
{
    public enum ContentFolder
    {
        Common = 0,
        Organization = 1,
        Area = 2,
        Project = 3,
        My = 4
    }
}
