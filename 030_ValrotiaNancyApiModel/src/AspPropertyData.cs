namespace Valrotia.NancyApi.Model
{
    /// <summary>
    /// The script documentation and template folder of a settings property (035's AspPropertyData
    /// on the wire).
    /// </summary>
    public class AspPropertyData
    {
        public AspPropertyData(string TemplateFolderName = null, ScriptDocItem DocItems = null, object Data = null)
        {
            this.TemplateFolderName = TemplateFolderName;
            this.DocItems = DocItems;
            this.Data = Data;
        }

        public string TemplateFolderName { get; set; }

        public ScriptDocItem DocItems { get; set; }

        public object Data { get; set; }

        /// <summary>
        /// The copy holds a copy of the documentation; Data is shared.
        /// </summary>
        public AspPropertyData Copy()
        {
            var copy = (AspPropertyData)MemberwiseClone();
            copy.DocItems = DocItems?.Copy();
            return copy;
        }
    }
}
