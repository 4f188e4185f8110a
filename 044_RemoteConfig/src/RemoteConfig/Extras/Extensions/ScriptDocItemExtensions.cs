namespace RemoteConfig.Extras.Extensions
{
    public static class ScriptDocItemExtensions
    {
    }
}
