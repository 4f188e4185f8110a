namespace Plugin_OPCUA {
    #region Using Directives
    using System;
    using Opc.Ua;
    #endregion

    /// <summary>
    /// Stores an entry in the UserIdentityDlg.IdentityTypeCB combo box.
    /// </summary>
    public class UserTokenItem {
        #region Public Fields

        private UserTokenPolicy m_policy;
        #endregion

        #region Public Members

        /// <summary>
        /// Initializes the object with a token type.
        /// </summary>			
        public UserTokenItem(UserTokenPolicy policy) {
            m_policy = policy;
        }

        /// <summary>
        /// Initializes the object with a token type.
        /// </summary>			
        public UserTokenItem(UserTokenType tokenType) {
            m_policy = new UserTokenPolicy(tokenType);
            // The policy id is the numeric token type, for example "1" for UserName.
            m_policy.PolicyId = ((int)tokenType).ToString();
        }

        /// <summary>
        /// The user token policy.
        /// </summary>
        public UserTokenPolicy Policy { get { return m_policy; } }

        /// <summary>
        /// Converts the item to a displayable string.
        /// </summary>
        public override string ToString() {
            // Both branches show only the token type name, so the policy id never appears. An item
            // with no policy shows as Anonymous.
            if (m_policy != null) {
                if (String.IsNullOrEmpty(m_policy.PolicyId)) {
                    return m_policy.TokenType.ToString();
                } else {
                    return Utils.Format("{0}", m_policy.TokenType);
                }
            }

            return UserTokenType.Anonymous.ToString();
        }
        #endregion
    }
}
