/*
 * Keeps a GCHandle packed into a 4-byte integer slot; copying gives the destination its own new
 * handle to the same object, and freeing releases the handle and zeroes the slot.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;

[StructLayout( LayoutKind.Sequential, Size = 4 )]
unsafe struct GcHandleCell
{
    public static unsafe void CopyHandle( GcHandleCell* destination, GcHandleCell* source )
    {
        IntPtr rawValue   = new IntPtr( *((Int32*)source) );
        GCHandle handle1   = (GCHandle)rawValue;
        object target = handle1.Target;
        // A separate handle, so freeing either cell leaves the other one usable.
        GCHandle handle2 = GCHandle.Alloc( target );
        IntPtr ptr = (IntPtr)handle2;
        *((Int32*)destination) = ptr.ToInt32();
    }

    public static unsafe void FreeHandle( GcHandleCell* cell )
    {
        IntPtr rawValue     = new IntPtr( *((Int32*)cell) );
        GCHandle handle    = (GCHandle)rawValue;
        handle.Free();
        *((Int32*)cell) = 0;
    }
}
