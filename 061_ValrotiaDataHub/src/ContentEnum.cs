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
    }
}
