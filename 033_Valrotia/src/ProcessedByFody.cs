/// <summary>
/// Holds two internal version-string constants and has no behavior.
/// </summary>
internal class ProcessedByFody
{
    internal const string FodyVersion = "2.2.1.0";
    internal const string PropertyChanged = "2.2.4.0";
}
