/*
 * Message recipients: broadcast to all, organization or page users, or one user.
 */
namespace Valrotia.DataHubWebView
{
    public enum SendMessageTarget
    {
        BroadcastAllUsers,
        BroadcastOrganizationUsers,
        BroadcastPageUsers,
        User
    }
}
