using System;
using System.Runtime.InteropServices;

namespace QUALALIA.ConnectionServices.InterfaceWrapper.WwanWrapper
{
    /// <summary>
    /// Base of an object that native code reports device events to while one of its calls runs:
    /// DeviceEventProvider traces each event through the trace object and hands it to the hook.
    /// </summary>
    [CLSCompliant(false)]
    public abstract unsafe class DeviceEventFeedbackProvider : IDisposable
    {
        internal delegate bool SpecialPasswordHookDelegate(WAN_DEV_DETECT_CALLBACK_STRUCT* deviceEventData);

        internal IntfcTrace* DeviceEventTraceObject { get; set; }

        /// <summary>
        /// Answers a detection event; its result is returned to the native caller.
        /// </summary>
        internal SpecialPasswordHookDelegate SpecialPasswordHook { get; set; }

        ~DeviceEventFeedbackProvider()
        {
            Dispose(false);
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Drops the trace object and the hook, so no later event reaches a disposed object.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            DeviceEventTraceObject = null;
            SpecialPasswordHook = null;
        }
    }

    /// <summary>
    /// The callback native code calls for each device it detects. The provider travels through the
    /// native call as the context, a GCHandle of it.
    /// </summary>
    internal static unsafe class DeviceEventProvider
    {
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.U1)]
        internal delegate bool DetectionCallbackDelegate(IntPtr context, WAN_DEV_DETECT_CALLBACK_STRUCT* deviceEventData);

        internal static bool DetectionCallback(IntPtr context, WAN_DEV_DETECT_CALLBACK_STRUCT* deviceEventData)
        {
            DeviceEventFeedbackProvider provider = (DeviceEventFeedbackProvider)GCHandle.FromIntPtr(context).Target;
            NativeModule.WriteIntfcTrace(provider.DeviceEventTraceObject, "device detected");
            DeviceEventFeedbackProvider.SpecialPasswordHookDelegate hook = provider.SpecialPasswordHook;
            return hook != null && hook(deviceEventData);
        }
    }
}
