/*
 * An empty class; an instance is exposed to scripts as the "app" variable.
 */
namespace RemoteConfig.GeneralHistorian {
    public class ScriptHolder {
    }
}
