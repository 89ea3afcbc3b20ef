using System;
using System.Diagnostics;
using System.Runtime.InteropServices;

namespace QUALALIA.ConnectionServices.InterfaceWrapper.WwanWrapper
{
    /// <summary>
    /// Unmanaged memory, ANSI strings and trace objects for the wrapper's native structs. Every block
    /// comes from Allocate and goes back through Free, whichever owner frees it.
    /// </summary>
    internal static unsafe class NativeModule
    {
        /// <summary>
        /// Allocates a zero-filled block of unmanaged memory.
        /// </summary>
        internal static void* Allocate(long size)
        {
            byte* block = (byte*)Marshal.AllocHGlobal((IntPtr)size);
            for (long i = 0; i < size; i++)
            {
                block[i] = 0;
            }
            return block;
        }

        internal static void Free(void* block)
        {
            Free((nint)block);
        }

        internal static void Free(nint block)
        {
            if (block != 0)
            {
                Marshal.FreeHGlobal(block);
            }
        }

        /// <summary>
        /// Reads the ANSI string at the address, up to its terminating null or maxLength bytes;
        /// null for a null address.
        /// </summary>
        internal static string PtrToStringAnsi(this nint address, uint maxLength)
        {
            if (address == 0)
            {
                return null;
            }
            byte* text = (byte*)address;
            uint length = 0;
            while (length < maxLength && text[length] != 0)
            {
                length++;
            }
            return Marshal.PtrToStringAnsi(address, (int)length);
        }

        /// <summary>
        /// Stores a null-terminated ANSI copy of the string, exactly as long as it needs, in the
        /// pointer field, freeing the copy it held before. Returns the length without the null.
        /// </summary>
        internal static int StringToFixedLengthStringAnsi(this string value, nint* field)
        {
            Free(*field);
            *field = Marshal.StringToHGlobalAnsi(value);
            int length = 0;
            while (*field != 0 && ((byte*)*field)[length] != 0)
            {
                length++;
            }
            return length;
        }

        /// <summary>
        /// Constructs a trace object of the given class in the storage given.
        /// </summary>
        internal static IntfcTrace* InitIntfcTrace(IntfcTrace* trace, IntfcTraceClass traceClass)
        {
            trace->traceClass = traceClass;
            WriteIntfcTrace(trace, "trace object created");
            return trace;
        }

        internal static void ReleaseIntfcTrace(IntfcTrace* trace)
        {
            WriteIntfcTrace(trace, "trace object released");
            trace->traceClass = IntfcTraceClass.None;
        }

        internal static void WriteIntfcTrace(IntfcTrace* trace, string text)
        {
            if (trace != null)
            {
                Trace.WriteLine(text, trace->traceClass.ToString());
            }
        }
    }
}
