namespace Plugin_Security
{
    /// <summary>
    /// An HTTP realm and whether the user being edited belongs to it.
    /// </summary>
    public class HttpRealmSelection
    {
        public HttpRealmSelection(string name, bool selected)
        {
            this.Realm = name;
            this.IsSelected = selected;
        }

        public string Realm { get; set; }
        public bool IsSelected { get; set; }
    }
}
