/*
 * Holds a user's name, password and realm list, where AddRealm keeps each realm name to one entry.
 * The three-argument constructor first adds every realm as unselected, then marks the selected
 * ones, so a selection always wins.
 */
using System;
using System.Collections.Generic;

namespace Plugin_Security
{
    public class PasswordInfo
    {
        // Methods
        public PasswordInfo(string username)
        {
            this.Realms = new List<HttpRealmSelection>();
            this.Username = username;
        }

        /// <summary>
        /// A name in selectedRealms that is missing from allRealms is still added, as selected.
        /// </summary>
        public PasswordInfo(string username, List<string> allRealms, List<string> selectedRealms)
            : this(username)
        {
            foreach (string realm in allRealms)
            {
                this.AddRealm(realm, false);
            }
            foreach (string realm in selectedRealms)
            {
                this.AddRealm(realm, true);
            }
        }

        public HttpRealmSelection FindRealm(string name)
        {
            foreach (HttpRealmSelection realm in this.Realms)
            {
                // Uses the culture-sensitive string.CompareTo, so equal means equal under the
                // current culture; the first match is returned.
                if (realm.Realm.CompareTo(name) == 0)
                {
                    return realm;
                }
            }
            return null;
        }

        public void AddRealm(string name, bool isSelected)
        {
            // A duplicate name only updates IsSelected on the existing entry, so the last call
            // wins.
            HttpRealmSelection realm = this.FindRealm(name);
            if (realm == null)
            {
                realm = new HttpRealmSelection(name, isSelected);
                this.Realms.Add(realm);
            }
            else
            {
                realm.IsSelected = isSelected;
            }
        }

        // Properties
        public string Username { get; set; }
        public string Password { get; set; }
        public List<HttpRealmSelection> Realms { get; private set; }
    }
}
