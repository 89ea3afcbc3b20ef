/*
 * Declares classes with no members for device and operator data and for event arguments; each
 * event-argument class derives from EventArgs, so it can be passed wherever EventArgs is expected.
 */
using System;

namespace QUALALIA.ConnectionServices.InterfaceWrapper.WwanWrapper
{
    // Types named by IMWanUiInterface and the event delegates; nothing reads their members yet.

    public class MOperatorInfo
    {
    }

    public class MWanDeviceData
    {
    }

    public class WanEventArgs : EventArgs
    {
    }

    /// <summary>
    /// This and the five TraceFilter classes below derive directly from EventArgs, not from
    /// WanEventArgs, and differ only by type.
    /// </summary>
    public class TraceFilterDataRxEventArgs : EventArgs
    {
    }

    public class TraceFilterDataTxEventArgs : EventArgs
    {
    }

    public class TraceFilterDevMonEventArgs : EventArgs
    {
    }

    public class TraceFilterPbEvtEventArgs : EventArgs
    {
    }

    public class TraceFilterSmsEvtEventArgs : EventArgs
    {
    }

    public class TraceFilterUpdEvtEventArgs : EventArgs
    {
    }
}
