/*
 * Opens the instance's settings database through Module1 and wraps the raw handle in a
 * CSQLiteDatabase carrying the same instance pointer, which its Close needs.
 */
namespace Valrotia
{
    public class CMainCallback : DHMainCallbackBase
    {
        public unsafe CDotNetPluginInstance *m_Class;
        public override unsafe SQLiteDatabaseBase OpenSettingsDatabase()
        {
            void *db = Module1.openSettingsDatabase(m_Class);
            CSQLiteDatabase dbClass = new CSQLiteDatabase();
            dbClass.DatabaseHandle = db;
            dbClass.m_Class = m_Class;
            return dbClass;
        }
    }
}
