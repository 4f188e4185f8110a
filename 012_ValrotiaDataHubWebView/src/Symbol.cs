/*
 * Holds the descriptive data for one symbol and derives its image location from the map that
 * contains it. FullPath joins the parent map's Folder and this symbol's FileName, so it stays null
 * until SymbolMap.Validate sets ParentSymbolMap. AllowAutoVersionUpgrade is also read through that
 * parent link.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;

namespace Valrotia.DataHubWebView
{
    /// <summary>
    /// Represents an industrial equipment symbol
    /// </summary>
    public class Symbol
    {
        #region Symbol data members
        /// <summary>
        /// Assigned by SymbolMap.Validate; FullPath and AllowAutoVersionUpgrade both read through
        /// this reference.
        /// </summary>
        private SymbolMap m_ParentSymbolMap;

        private string m_Name;
        private string m_Category;
        private string m_SymbolID;
        private string m_FileName;
        private string m_Description;
        private string m_Style;
        #endregion

        #region Symbol properties
        /// <summary>
        /// The SymbolMap that contains this Symbol.
        /// Needed because FullPath may depend on the parent's Folder.
        /// </summary>
        public SymbolMap ParentSymbolMap
        {
            get { return m_ParentSymbolMap; }
            set { m_ParentSymbolMap = value; }
        }

        public string Name
        {
            get { return m_Name; }
            set { m_Name = value; }
        }

        public string Category
        {
            get { return m_Category; }
            set { m_Category = value; }
        }

        public string SymbolID
        {
            get { return m_SymbolID; }
            set { m_SymbolID = value; }
        }
        /// <summary>
        /// For XmlSerializer only.  Client code should use the FullPath member.
        /// </summary>
        public string FileName
        {
            get { return m_FileName; }
            set { m_FileName = value; }
        }
        /// <summary>
        /// The complete URI to the symbol image
        /// </summary>
        public string FullPath
        {
            // No separator is inserted: Folder "lib/pumps/" plus FileName "valve.png" gives
            // "lib/pumps/valve.png". This relies on Folder ending in '/' or being empty, which the
            // SymbolMap.FileName setter produces.
            get { return (ParentSymbolMap != null) ? 
                ParentSymbolMap.Folder + FileName : null; }
        }
        public string Description
        {
            get { return m_Description; }
            set
            {
                m_Description = value;
            }
        }
        public string Style
        {
            get { return m_Style; }
            set
            {
                m_Style = value;
            }
        }
        #endregion

        #region Overrides
        public override string ToString()
        {
            // Returns Name unchanged, so the text is null when Name is unset.
            return Name;
        }
        #endregion


        public bool AllowAutoVersionUpgrade
        {
            get
            {
                // Requires ParentSymbolMap to be set, because the parent is dereferenced here with
                // no null check.
                return ParentSymbolMap.AllowAutoVersionUpgrade;
            }
        }

    }
}
