/*
 * Holds a native settings-database handle and closes it through Module1; Close clears the handle,
 * so a second call does nothing.
 */
namespace Valrotia
{
    public class CSQLiteDatabase : SQLiteDatabaseBase
    {
        public unsafe void *DatabaseHandle;
        public unsafe CDotNetPluginInstance *m_Class;
        
        public override unsafe void Close()
        {
            void *p = DatabaseHandle;
            if( p!=null )
            {
                Module1.closeSettingsDatabase( m_Class, p );
				DatabaseHandle = null;
            }
        }
    }
}
