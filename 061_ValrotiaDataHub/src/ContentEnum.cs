namespace Valrotia.DataHub {
    /// <summary>
    /// Members after Unknown are numbered implicitly, so inserting one shifts every later value,
    /// e.g. Page is 3 now. Persisted numbers would then change meaning.
    /// </summary>
    public enum WebServerFileContentType {
        Unknown = 0,

        Folder,  // derived type, reserved for internal use ONLY
        Any,     // derived type, reserved for internal use ONLY

        Page,
        PageBackup,

        Control,
        ControlXaml,
        ControlBackup,
        ControlXamlBackup,

        Image,
        Media,

        Symbol,
        SymbolMap,
        ControlAssembly,

        Script,
        LanguageSupport,
        Branding,

        // The names the content manager, its file operations and the security plugin use. A name
        // for a kind of file listed above shares its value, so the cache keeps one index per kind.
        WebPage = Page,
        PageContent = Page,
        XmlLayout = Page,
        XmlLayoutBackUp = PageBackup,
        PageControl = Control,
        XmlControl = Control,
        XmlControlBackUp = ControlBackup,
        PageXaml = ControlXaml,
        WebImage = Image,
        JavaScript = Script,
        WebControlAssembly = ControlAssembly,
        BrandingTheme = Branding,

        None = Branding + 1,
        NotSpecified,
        HTML,
        PageComp1,
        PageComp2,
        PageComp3,
        Content,
        Other,
        String,
        Css,
        GlobalResource,
        ControlSupportFile,
        BrowserOrganizationContent,
        Configuration,
        Command,
        Profile,
        Script2,
        dha,
    }

    /// <summary>
    /// Implicit numbering from Common = 0; keep the order if values are stored.
    /// </summary>
    public enum WebServerContentFolder {
        Common = 0,
        Organization,
        Area,
        Project,
        My,
        // The user's own folder, as My.
        Default = My,
    }
}
