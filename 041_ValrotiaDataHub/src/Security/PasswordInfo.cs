using System;
using System.Collections.Generic;

namespace Valrotia.DataHub.Security
{
    public class PasswordInfo
    {

        public String Username { get; set; }
        public String Password { get; set; }
        public List<HttpRealmSelection> Realms { get; private set; }

        // Just create the password info
        public PasswordInfo(string username)
        {
            // Realms is never null, even before any realm is added.
            Realms = new List<HttpRealmSelection>();
            Username = username;
        }

        // Create the password info complete with known realms
        // for this user
        public PasswordInfo(string username, 
                            List<String> allRealms, 
                            List<String> selectedRealms)
            :this(username)
        {
            foreach (String realmName in allRealms)
                AddRealm(realmName, false);
            // Runs after the unselected pass, so a name in both lists ends up selected rather than
            // added twice; a selected name missing from allRealms is still added.
            foreach (String realmName in selectedRealms)
                AddRealm(realmName, true);
        }

        // Find a particular realm - we allow realms to be
        // set without knowing if they are selected.
        public HttpRealmSelection FindRealm(String name)
        {
            // Linear, case-sensitive ordinal-culture match via CompareTo; a null name throws if
            // any realm exists, and an empty list returns null.
            foreach (var realm in Realms)
                if (realm.Realm.CompareTo(name) == 0)
                    return realm;
            return null;
        }

        // If realm already exists, update. Otherwise add
        public void AddRealm(String name, bool isSelected)
        {
            // Reusing the existing entry keeps each name at most once in Realms.
            var realm = FindRealm(name);
            if (realm == null) {
                realm = new HttpRealmSelection(name, isSelected);
                Realms.Add(realm);
            } else
                realm.IsSelected = isSelected;
        }
    }
}
