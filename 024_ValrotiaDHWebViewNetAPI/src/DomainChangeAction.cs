namespace Valrotia.DHWebViewNetAPI
{
    // action that represents a kind of domain change
    public enum DomainChangeAction
    {
        // add action;
        ADD,
        // remove action;
        REMOVE,
        // change action;
        CHANGE
    }
}
