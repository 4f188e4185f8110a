/*
 * Connects the Valrotia plugin base classes to a native plugin object. Most overrides forward to a
 * static method on Plugin_DotNet_Exports, passing a raw pointer held in a field and cast to the
 * type that method expects. CMainCallback opens the settings database and returns a
 * CSQLiteDatabase, which keeps the native handle and the same class pointer for later Query and
 * Close calls. CCallbackContainer handles point registration and the point queue counters.
 * ModuleUninitializer keeps a stack of handlers that it runs when the domain unloads or the
 * process exits, and the sized structs give native types a fixed byte layout without exposing
 * their fields.
 */
using Valrotia;
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace BrideNor
{
    public class CCallbackContainer : DHCallbackBase
    {
        /// <summary>
        /// Native plugin pointer, cast to CDataHubPlugin* for the termination and queue calls;
        /// nothing in this class assigns it.
        /// </summary>
        public unsafe CDotNetPlugin* m_Plugin;

        /// <summary>
        /// Registers names one at a time through the base RegisterPoint with the same flags and
        /// keeps input order, so pointarray[i] belongs to spointnames[i]. Two names give a
        /// two-element array, an empty array gives an empty result, and a null array throws at
        /// .Length.
        /// </summary>
        public override DataPoint[] RegisterPoints(string[] spointnames, PointRegister flags)
        {
            int tempIndex = 0;
            DataPoint[] pointarray;
            int tempArrayLength = (int)spointnames.Length;
            pointarray = new DataPoint[tempArrayLength];

            for (tempIndex = 0; tempIndex < spointnames.Length; ++tempIndex)
              {
                DataPoint temptemppoint;
                string tempsname;
                tempsname = (string)spointnames[tempIndex];
                temptemppoint = base.RegisterPoint((string)tempsname, flags);
                pointarray[tempIndex] = temptemppoint;
              }
            return pointarray;
        }

        /// <summary>
        /// Reports true whatever the native call does; the result is marshalled as a one-byte bool.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public override unsafe bool SelfTerminate()
        {
            Plugin_DotNet_Exports.SelfTerminate((CDataHubPlugin*)this.m_Plugin);
            return true;
        }

        public override unsafe int GetPointQueueDepth()
        {
            return Plugin_DotNet_Exports.GetPointQueueDepth((CDataHubPlugin*)this.m_Plugin);
        }

        public override unsafe int GetPointQueueCount()
        {
            return Plugin_DotNet_Exports.GetPointQueueCount((CDataHubPlugin*)this.m_Plugin);
        }

        public override unsafe int GetPointPendingCount()
        {
            return Plugin_DotNet_Exports.GetPointPendingCount((CDataHubPlugin*)this.m_Plugin);
        }

        /// <summary>
        /// The depth is passed on unchanged; no range check happens here.
        /// </summary>
        public override unsafe void SetPointQueueDepth(int depth)
        {
            Plugin_DotNet_Exports.SetPointQueueDepth((CDataHubPlugin*)this.m_Plugin, (int)depth);
        }

    }


    public class CSQLiteDatabase : Valrotia.SQLiteDatabaseBase
    {
        /// <summary>
        /// Opaque native handle; null means closed or never opened, and Close relies on that.
        /// </summary>
        public unsafe void* m_db;

        /// <summary>
        /// Class pointer shared with the CMainCallback that opened this database, so Query and
        /// Close reach the same native class.
        /// </summary>
        public unsafe CDotNetPluginInstance* m_Class;

        public override unsafe void Close()
        {
            void * tempdb = this.m_db;
            // Clearing m_db after closing makes a second Close do nothing instead of closing the
            // same handle twice.
            if (tempdb != null)
            {
                Plugin_DotNet_Exports.CloseSettingsDatabase((CDataHubPluginClass *)this.m_Class, tempdb);
                this.m_db = null;
            }
        }

        public override unsafe SQLiteResultSet Query(string sqlquery)
        {
            SQLiteResultSet result = new SQLiteResultSet();
            // The export's return value becomes ErrorCode, and it fills the column names, types,
            // rows, last insert id and error message through out parameters on the result's own
            // fields.
            result.ErrorCode = Plugin_DotNet_Exports.QuerySettingsDatabase((CDataHubPluginClass *)this.m_Class, this.m_db, sqlquery,
                out result.ColumnNames, out result.ColumnTypeNames, out result.Rows, out result.LastInsertRowID, out result.ErrorMessage);
            // Counts are read after the call, for example 3 rows and 2 columns give NRows 3 and
            // NCols 2; if the export leaves Rows or ColumnNames null, these lines throw.
            result.NRows = result.Rows.Count;
            result.NCols = result.ColumnNames.Length;
            return result;
        }
    }


    public class CMainCallback : DHMainCallbackBase
    {
        public unsafe CDotNetPluginInstance* m_Class;

        /// <summary>
        /// Sends each spec's FileName as a DataHub command in array order and returns false
        /// whatever the commands do; the result is marshalled as a one-byte bool.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public override bool SetScriptFiles(ScriptSpecification[] scriptSpecs)
        {
            int tempIndex;
            int tempArrayLength = (int)scriptSpecs.Length;

            for (tempIndex = 0; tempIndex < tempArrayLength; ++tempIndex)
              {
                base.DataHubCommand((string)scriptSpecs[tempIndex].FileName);
              }
            return false;
          }

        public override unsafe SQLiteDatabaseBase OpenSettingsDatabase()
        {
            void* tempvoidPointer;
            // The handle is stored without a null check, so a null handle yields a database object
            // whose Close does nothing.
            tempvoidPointer = Plugin_DotNet_Exports.OpenSettingsDatabase((CDataHubPluginClass *)this.m_Class);
            CSQLiteDatabase tempDB;
            tempDB = new CSQLiteDatabase();
            tempDB.m_db = tempvoidPointer;
            tempDB.m_Class = this.m_Class;
            return tempDB;
        }
    }
}


namespace CrtImplementationDetails
{
    /// <summary>
    /// A Stack of EventHandler delegates, with one instance created by the static constructor.
    /// Handlers are pushed under a shared lock and run together on unload or exit.
    /// </summary>
    internal class ModuleUninitializer : System.Collections.Stack
    {
        private static object @lock;
        internal static ModuleUninitializer _ModuleUninitializer;

        [System.Security.SecuritySafeCritical]
        internal void AddHandler(System.EventHandler handler)
        {
            bool local5 = false;
            System.Runtime.CompilerServices.RuntimeHelpers.PrepareConstrainedRegions();
            try
            {
                System.Runtime.CompilerServices.RuntimeHelpers.PrepareConstrainedRegions();
                // Monitor.Enter with a ref bool sets local5 only once the lock is held, so the
                // finally block releases only a lock that was actually taken.
                System.Threading.Monitor.Enter(ModuleUninitializer.@lock, ref local5);
                // Prepares the delegate ahead of time so it can run inside the constrained unload
                // path.
                System.Runtime.CompilerServices.RuntimeHelpers.PrepareDelegate(handler);
                this.Push((object)handler);
            }
            finally
            {
                if (local5)
                {
                    System.Threading.Monitor.Exit(ModuleUninitializer.@lock);
                }
            }
        }
        [System.Security.SecurityCritical]
        static ModuleUninitializer()
        {
            // The lock is created before the instance, so it already exists when AddHandler is
            // first reached.
            ModuleUninitializer.@lock = new object();
            ModuleUninitializer._ModuleUninitializer = new ModuleUninitializer();
        }
        [System.Security.SecuritySafeCritical]
        private ModuleUninitializer()
        {
            System.EventHandler local0 = new System.EventHandler(this.SingletonDomainUnload);
            // The same handler is attached to both DomainUnload and ProcessExit, so either event
            // runs the stored handlers.
            System.AppDomain.CurrentDomain.DomainUnload += local0;
            System.AppDomain.CurrentDomain.ProcessExit += local0;
        }
        [System.Security.SecurityCritical]
        [System.Runtime.ConstrainedExecution.PrePrepareMethod]
        private void SingletonDomainUnload(object source, System.EventArgs arguments)
        {
            System.Collections.IEnumerator local0;
            bool local2 = false;
            System.Runtime.CompilerServices.RuntimeHelpers.PrepareConstrainedRegions();
            try
            {
                System.Runtime.CompilerServices.RuntimeHelpers.PrepareConstrainedRegions();
                System.Threading.Monitor.Enter(ModuleUninitializer.@lock, ref local2);
                // A Stack enumerates the most recent push first, so handlers run in reverse order
                // of registration: if A is pushed and then B, B runs before A. The lock is held
                // for the whole run, so AddHandler on another thread waits. If a handler throws,
                // the loop stops, and the finally blocks still release the lock.
                local0 = this.GetEnumerator();
                try
                {
                    while (local0.MoveNext())
                    {
                        System.EventHandler local5 = (System.EventHandler)local0.Current;
                        local5(source, arguments);
                    }
                }
                finally
                {
                    // The enumerator is disposed only if it implements IDisposable.
                    System.IDisposable local1 = local0 as System.IDisposable;
                    if (local1 != null)
                    {
                        local1.Dispose();
                    }
                }
            }
            finally
            {
                if (local2)
                {
                    System.Threading.Monitor.Exit(ModuleUninitializer.@lock);
                }
            }
        }
    }
}

/// <summary>
/// Each of these structs reserves exactly the byte count in its StructLayout Size and declares one
/// private field, so managed code can hold or pass it by pointer but cannot read its members.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 200)]
[NativeCppClass]
internal struct CDataHubPluginContainerClass /* Size=200 */
{
    private long _data;
}

[StructLayout(LayoutKind.Sequential, Size = 72)]
[NativeCppClass]
[UnsafeValueType]
internal struct CL_stLICENSEKEY /* Size=72 */
{
    private long _data;
}

[StructLayout(LayoutKind.Sequential, Size = 56)]
[NativeCppClass]
[UnsafeValueType]
internal struct CL_stLICENSES /* Size=56 */
{
    private long _data;
}

[StructLayout(LayoutKind.Sequential, Size = 176)]
[NativeCppClass]
[UnsafeValueType]
internal struct CL_stLICENSETYPE /* Size=176 */
{
    private long _data;
}

[StructLayout(LayoutKind.Sequential, Size = 8)]
[NativeCppClass]
internal struct ICLRRuntimeHost /* Size=8 */
{
    private long _data;
}

[StructLayout(LayoutKind.Sequential, Size = 8)]
[NativeCppClass]
internal struct ICorRuntimeHost /* Size=8 */
{
    private long _data;
}

[StructLayout(LayoutKind.Sequential, Size = 16)]
[NativeCppClass]
internal struct IPluginCommandTarget /* Size=16 */
{
    private long _data;
}

[StructLayout(LayoutKind.Sequential, Size = 64)]
[NativeCppClass]
[UnsafeValueType]
internal struct _IMAGE_DOS_HEADER /* Size=64 */
{
    private short _data;
}

[StructLayout(LayoutKind.Sequential, Size = 16)]
[NativeCppClass]
internal struct __crt_locale_pointers /* Size=16 */
{
    private long _data;
}

[StructLayout(LayoutKind.Sequential, Size = 36)]
[NativeCppClass]
internal struct _s__RTTICompleteObjectLocator2 /* Size=36 */
{
    private int _data;
}

[StructLayout(LayoutKind.Sequential, Size = 48)]
[NativeCppClass]
[UnsafeValueType]
internal struct _stat64i32 /* Size=48 */
{
    private long _data;
}

[StructLayout(LayoutKind.Sequential, Size = 560)]
[NativeCppClass]
[UnsafeValueType]
internal struct _wfinddata64i32_t /* Size=560 */
{
    private long _data;
}

namespace ATL {
    /// <summary>
    /// Same pattern for the ATL types: a fixed size with a single hidden field.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 32)]
    [NativeCppClass]
    [UnsafeValueType]
    internal struct CNilStringData /* Size=32 */
    {
        private long _data;
    }

    [StructLayout(LayoutKind.Sequential, Size = 4)]
    [NativeCppClass]
    internal struct CTraceCategory /* Size=4 */
    {
        private int _data;
    }

    [StructLayout(LayoutKind.Sequential, Size = 24)]
    [NativeCppClass]
    internal struct CWin32Heap /* Size=24 */
    {
        private long _data;
    }

    [StructLayout(LayoutKind.Sequential, Size = 64)]
    [NativeCppClass]
    internal struct _ATL_OBJMAP_ENTRY110 /* Size=64 */
    {
        private long _data;
    }


}
