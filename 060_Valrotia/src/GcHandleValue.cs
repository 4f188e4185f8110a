/*
 * Stores a GCHandle as a 4-byte integer; a copy allocates a fresh handle to the source's target
 * rather than sharing the source's handle, and freeing writes 0 back.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;

[StructLayout( LayoutKind.Sequential, Size = 4 )]
unsafe struct GcHandleValue
{
    public static unsafe void CopyHandle( GcHandleValue* destination, GcHandleValue* source )
    {
        IntPtr rawValue   = new IntPtr( *((Int32*)source) );
        GCHandle handle1   = (GCHandle)rawValue;
        object target = handle1.Target;
        GCHandle handle2 = GCHandle.Alloc( target );
        IntPtr ptr = (IntPtr)handle2;
        *((Int32*)destination) = ptr.ToInt32();
    }

    public static unsafe void FreeHandle( GcHandleValue* value )
    {
        IntPtr rawValue     = new IntPtr( *((Int32*)value) );
        GCHandle handle    = (GCHandle)rawValue;
        // The handle is unusable after Free, so the slot is then cleared to 0.
        handle.Free();
        *((Int32*)value) = 0;
    }
}
