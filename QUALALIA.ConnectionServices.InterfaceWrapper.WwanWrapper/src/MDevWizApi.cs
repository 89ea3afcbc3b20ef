/*
 * Wraps the native device-wizard library so managed code can install 3G card drivers and diagnose
 * the cards. MDevWiz opens a library session and an optional popup monitor, installs drivers into
 * a device list, and runs diagnostics or completes installation on devices from that list.
 * MDevWizApi holds the P/Invoke declarations and the marshaling around them. It also keeps one
 * static native trace object, counted by references that MDevWiz and MDwDevList take when created
 * and give back when released. MDwInitParams, MDwDeviceInfo and MDwQueryDiagInfo each own one
 * NativeModule block, hand it to the library as a typed pointer and free it on Dispose. A caller
 * builds MDevWiz, calls InstallDrivers, reads the MDwDevList, passes its entries to RunDiagnostics
 * or CompleteInstall, then disposes the list and the wizard.
 */
using System;
using System.Collections;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;
using System.Text;

using Microsoft.Win32;

namespace QUALALIA.ConnectionServices.InterfaceWrapper.WwanWrapper
{
    /// <summary>
    /// Interface between Wwan Management layer and "Device Wizard for 3G Cards" library.
    /// </summary>
    [CLSCompliant(false)]
    public sealed class MDwQueryDiagInfo : IDisposable
    {
        /// <summary>
        /// Diagnostic block filled by the library; null once disposed, and Check turns that into
        /// InvalidOperationException for every property getter.
        /// </summary>
        private unsafe tagDW_QUERY_DIAG_INFO_V1* nqdi;

        /// <summary>
        /// Takes ownership of a block the library filled.
        /// </summary>
        internal unsafe MDwQueryDiagInfo(tagDW_QUERY_DIAG_INFO_V1* diagInfo)
        {
            nqdi = diagInfo;
        }

        internal unsafe tagDW_QUERY_DIAG_INFO_V1* __ToCType() 
        {
            return nqdi;
        }

        private unsafe void ReleaseNative() 
        {
            // Frees the block at most once: the pointer is nulled after Free, so a second
            // Dispose does nothing and Check then reports disposal.
            if (nqdi != null)
            {
                NativeModule.Free(nqdi);
                nqdi = null;
            }
        }

        private void DisposeSelf() 
        {
            ((IDisposable)this).Dispose();
        }

        private unsafe void Check()
        {
            if (nqdi == null)
            {
                throw new InvalidOperationException("MDwQueryDiagInfo object has been disposed");
            }
        }

        /// <summary>
        /// Each string property reads an ANSI string at a fixed byte offset into the block,
        /// stopping at the first zero byte. The identification strings start 256 bytes apart (4,
        /// 260, 516, 772), and the later ones 128 bytes apart (900, 1028).
        /// </summary>
        public unsafe String ManufacturerIdent
        {
           get
           {
               Check();
               return Marshal.PtrToStringAnsi((nint)nqdi + 4);
           }
        }

        public unsafe String ModemIdent
        {
           get
           {
               Check();
               return Marshal.PtrToStringAnsi((nint)nqdi + 260);
           }
        }
            
        public unsafe String Imei
        {
           get
           {
               Check();
               return Marshal.PtrToStringAnsi((nint)nqdi + 516);
           }
        }

        public unsafe String RevisionNumber
        {
           get
           {
               Check();
               return Marshal.PtrToStringAnsi((nint)nqdi + 772);
           }
        }
                
        public unsafe String RevisionBuildDate
        {
           get
           {
               Check();
               return Marshal.PtrToStringAnsi((nint)nqdi + 900);
           }
        }

        public unsafe String SubNumber
        {
           get
           {
               Check();
               return Marshal.PtrToStringAnsi((nint)nqdi + 1028);
           }
        }

        public unsafe bool Opened
        {
           get {
               Check();
               // Reads the 4-byte int at offset 1156, just past the last 128-byte string (1028 +
               // 128 = 1156); any non-zero value reads as true.
               return *(int*)((byte*)nqdi + 1156) != 0;
            }
        }

        protected void Dispose(bool disposing)
        {
            if (disposing)
            {
                ReleaseNative();
            }
            else
            {
                DisposeSelf();
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }

    /// <summary>
    /// Interface between Wwan Management layer and "Device Wizard for 3G Cards" library.
    /// </summary>
    [CLSCompliant(false)]
    public sealed class MDwInitParams : IDisposable
    {
        /// <summary>
        /// Unlike the two info classes, this block is allocated here rather than adopted from the
        /// library; MDevWizApi.Init passes it on through __ToCType.
        /// </summary>
        private unsafe tagDW_INIT_PARAMS_V1* nip;

        /// <summary>
        /// Paths longer than their 260-byte fields are cut to fit.
        /// </summary>
        public unsafe MDwInitParams(string driverDir, string threeGXmlFile, string devInstXmlFile)
        {
            nip = (tagDW_INIT_PARAMS_V1*)NativeModule.Allocate(sizeof(tagDW_INIT_PARAMS_V1));
            // Stamps the block with its struct size and zero flags before the three paths are
            // written into its fixed buffers.
            init();
            CopyPath(driverDir, nip->driverDir);
            CopyPath(threeGXmlFile, nip->threeGXmlFile);
            CopyPath(devInstXmlFile, nip->devInstXmlFile);
        }

        /// <summary>
        /// Encodes with Encoding.Default and copies at most 259 bytes, one byte at a time, so a
        /// multi-byte character can be cut at the limit. A null path is treated as empty and writes
        /// nothing. Example: a 300-byte path keeps bytes 0 to 258.
        /// </summary>
        private static unsafe void CopyPath(string path, sbyte* field)
        {
            byte[] bytes = Encoding.Default.GetBytes(path ?? String.Empty);
            for (int i = 0; i < bytes.Length && i < 259; i++)
            {
                field[i] = (sbyte)bytes[i];
            }
        }

        internal unsafe tagDW_INIT_PARAMS_V1* __ToCType() 
        {
            return nip;
        }

        private unsafe void init() 
        {
           nip->size = sizeof(tagDW_INIT_PARAMS_V1);
           nip->flags = 0;
        }

        private unsafe void ReleaseNative() 
        {
            if (nip != null)
            {
                NativeModule.Free(nip);
                nip = null;
            }
        }

        private void DisposeSelf() 
        {
            ((IDisposable)this).Dispose();
        }

        private unsafe void Check()
        {
            if (nip == null)
            {
                throw new InvalidOperationException("MDwInitParams object has been disposed");
            }
        }

        protected void Dispose(bool disposing)
        {
            if (disposing)
            {
                ReleaseNative();
            }
            else
            {
                DisposeSelf();
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }

    /// <summary>
    /// Interface between Wwan Management layer and "Device Wizard for 3G Cards" library.
    /// </summary>
    [CLSCompliant(false)]
    public sealed class MDwDeviceInfo : IDisposable
    { 
        /// <summary>
        /// Adopted from MDevWizApi.GetDeviceInfo on a successful read and freed once on Dispose.
        /// </summary>
        private unsafe tagDW_DEVICE_INFO_V1* ndi;

        /// <summary>
        /// Takes ownership of a block the library filled.
        /// </summary>
        internal unsafe MDwDeviceInfo(tagDW_DEVICE_INFO_V1* deviceInfo)
        {
            ndi = deviceInfo;
        }

        /// <summary>
        /// Used by RunDiagnostics and CompleteInstall. There is no Check here, so a disposed object
        /// yields a null pointer.
        /// </summary>
        internal unsafe tagDW_DEVICE_INFO_V1* __ToCType() 
        {
            return ndi;
        }

        private unsafe void ReleaseNative() 
        {
            if (ndi != null)
            {
                NativeModule.Free(ndi);
                ndi = null;
            }
        }

        private void DisposeSelf() 
        {
            ((IDisposable)this).Dispose();
        }

        private unsafe void Check()
        {
            if (ndi == null)
            {
                throw new InvalidOperationException("MDwDeviceInfo object has been disposed");
            }
        }

        /// <summary>
        /// Offsets 4, 516 and 1028 give each of the first two strings 512 bytes.
        /// </summary>
        public unsafe String HardwareId
        {
           get
           {
               Check();
               return Marshal.PtrToStringAnsi((nint)ndi + 4);
           }
        }
            
        public unsafe String FriendlyName
        {
           get
           {
               Check();
               return Marshal.PtrToStringAnsi((nint)ndi + 516);
           }
        }

        public unsafe String ComPort
        {
           get
           {
               Check();
               return Marshal.PtrToStringAnsi((nint)ndi + 1028);
           }
        }

        protected void Dispose(bool disposing)
        {
            if (disposing)
            {
                ReleaseNative();
            }
            else
            {
                DisposeSelf();
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }

 
    /// <summary>
    /// Static gateway to the library. The wrappers turn managed objects into pointers and handles,
    /// and the two fields at the end hold the one trace object shared by every wizard and list.
    /// </summary>
    public class MDevWizApi
    {
        /// <summary>
        /// Creates the shared trace on the first call. It counts a reference only when
        /// is_static_initialization is false. SetupRegistry passes true, so its trace exists
        /// uncounted until counted references later fall back to zero.
        /// </summary>
        public static unsafe void InitializeIntfcTrace(bool is_static_initialization) 
        {
            IntfcTrace* trace_object;
            if (trace == null)
            {
               trace_object = (IntfcTrace*)NativeModule.Allocate(sizeof(IntfcTrace));
               IntfcTrace* created;
               bool constructed = false;
               try
               {
                  // If Allocate returns null, no trace is built and trace stays null, so the next
                  // call tries again. What InitIntfcTrace returns, not the allocated block itself,
                  // becomes the trace.
                  created = (trace_object != null) ? NativeModule.InitIntfcTrace(trace_object, IntfcTraceClass.DevWiz) : null;
                  constructed = true;
               }
               finally
               {
                  // Reached only when InitIntfcTrace throws: the block is freed, trace is left as
                  // it was and the exception passes on.
                  if (!constructed)
                  {
                     NativeModule.Free(trace_object);
                  }
               }
               trace = created;
            }
            if (!is_static_initialization)
            {
               refcnt++;
            }
        }

        /// <summary>
        /// Drops one counted reference. At zero the native trace is released, its block freed and
        /// the field cleared, so a later InitializeIntfcTrace builds a new one. Example: one
        /// MDevWiz and two lists bring the count to 3, and only the third release frees the trace.
        /// </summary>
        public static unsafe void FinalizeIntfcTrace() 
        {
            refcnt--;
            if (refcnt == 0)
            {
               if (trace != null)
               {
                  NativeModule.ReleaseIntfcTrace(trace);
                  NativeModule.Free(trace);
               }
               trace = null;
            }
        }

        /// <summary>
        /// Read by MDevWiz.init to give the event provider the native trace; null before the first
        /// InitializeIntfcTrace and after the last release.
        /// </summary>
        internal static unsafe IntfcTrace* TraceObject
        {
           get { return trace; }
        }

        // The calls into the "Device Wizard for 3G Cards" library. Handles are ints, 0 for none.

        private const string DevWizLibrary = "DevWiz";

        /// <summary>
        /// No CharSet is given, so the string parameters below marshal as ANSI and the bool results
        /// as 4-byte Win32 BOOL values.
        /// </summary>
        [DllImport(DevWizLibrary)]
        private static extern unsafe bool DwInit(tagDW_INIT_PARAMS_V1* initParams, out int devWiz);

        [DllImport(DevWizLibrary)]
        private static extern void DwDeInit(int devWiz);

        [DllImport(DevWizLibrary)]
        private static extern bool DwStartPopupMonitor(string monIniFile, out int popMon);

        [DllImport(DevWizLibrary)]
        private static extern void DwStopPopupMonitor(int popMon);

        [DllImport(DevWizLibrary)]
        private static extern bool DwSetupRegistry(string registryKey);

        [DllImport(DevWizLibrary)]
        private static extern bool DwPreInstallDrivers(int devWiz, DwDeviceType devType);

        [DllImport(DevWizLibrary)]
        private static extern bool DwInstallDrivers(int devWiz, DwDeviceType devType, out int devList,
            DeviceEventProvider.DetectionCallbackDelegate callback, IntPtr context);

        [DllImport(DevWizLibrary)]
        private static extern unsafe bool DwGetFirstDeviceInfo(int devList, tagDW_DEVICE_INFO_V1* devInfo);

        [DllImport(DevWizLibrary)]
        private static extern unsafe bool DwGetNextDeviceInfo(int devList, tagDW_DEVICE_INFO_V1* devInfo);

        [DllImport(DevWizLibrary)]
        private static extern void DwCloseDeviceInfoList(int devList);

        [DllImport(DevWizLibrary)]
        private static extern unsafe bool DwRunDiagnostics(int devWiz, tagDW_DEVICE_INFO_V1* devInfo, tagDW_QUERY_DIAG_INFO_V1* diagInfo);

        [DllImport(DevWizLibrary)]
        private static extern unsafe bool DwCompleteInstall(int devWiz, tagDW_DEVICE_INFO_V1* devInfo);

        [DllImport(DevWizLibrary)]
        private static extern unsafe bool DwSetSpecialPassword(int devWiz, WAN_DEV_DETECT_CALLBACK_STRUCT* deviceEventData);

        /// <summary>
        /// Returns the library's result. On false, devWiz holds whatever the library wrote, which
        /// MDevWiz.init then resets to 0.
        /// </summary>
        internal static unsafe bool Init(out int devWiz, MDwInitParams initParams)
        {
            return DwInit(initParams.__ToCType(), out devWiz);
        }

        internal static void DeInit(int devWiz)
        {
            DwDeInit(devWiz);
        }

        internal static bool StartPopupMonitor(string monIniFile, out int popMon)
        {
            return DwStartPopupMonitor(monIniFile, out popMon);
        }

        internal static void StopPopupMonitor(int popMon)
        {
            DwStopPopupMonitor(popMon);
        }

        /// <summary>
        /// Creates the product's key under the root and has the library keep its settings there.
        /// </summary>
        internal static bool SetupRegistry(RegistryKey root, String companyName, String productName)
        {
            // CreateSubKey opens the key if it already exists. The library gets the full key name,
            // e.g. HKEY_LOCAL_MACHINE\SOFTWARE\companyName\productName for the local-machine root.
            // The key is closed when this returns.
            using (RegistryKey key = root.CreateSubKey(@"SOFTWARE\" + companyName + @"\" + productName))
            {
                return DwSetupRegistry(key.Name);
            }
        }

        internal static bool PreInstallDrivers(int devWiz, DwDeviceType devType)
        {
            return DwPreInstallDrivers(devWiz, devType);
        }

        /// <summary>
        /// The library calls the callback for each device it detects before this returns, with the
        /// provider as the context.
        /// </summary>
        internal static bool InstallDrivers(int devWiz, DwDeviceType devType, out int devList,
            DeviceEventProvider.DetectionCallbackDelegate callback, DeviceEventFeedbackProvider provider)
        {
            // The provider travels to the library as the IntPtr of a normal GCHandle. The handle
            // is freed as soon as the library returns, so that pointer is valid only during the
            // call.
            GCHandle context = GCHandle.Alloc(provider);
            try
            {
                return DwInstallDrivers(devWiz, devType, out devList, callback, GCHandle.ToIntPtr(context));
            }
            finally
            {
                context.Free();
                // Keeps the delegate reachable until the native call has returned, so its
                // marshaled function pointer is not collected mid-call.
                GC.KeepAlive(callback);
            }
        }

        internal static bool GetFirstDeviceInfo(int devList, out MDwDeviceInfo devInfo)
        {
            return GetDeviceInfo(devList, true, out devInfo);
        }

        internal static bool GetNextDeviceInfo(int devList, out MDwDeviceInfo devInfo)
        {
            return GetDeviceInfo(devList, false, out devInfo);
        }

        /// <summary>
        /// Allocates a block, stamps its size and asks the library for the first or next entry. On
        /// success the block's ownership moves to the returned MDwDeviceInfo, which frees it on
        /// Dispose. Otherwise the block is freed here and devInfo is null; that false result also
        /// ends the walk in MDwDevList.
        /// </summary>
        private static unsafe bool GetDeviceInfo(int devList, bool first, out MDwDeviceInfo devInfo)
        {
            tagDW_DEVICE_INFO_V1* info = (tagDW_DEVICE_INFO_V1*)NativeModule.Allocate(sizeof(tagDW_DEVICE_INFO_V1));
            info->size = sizeof(tagDW_DEVICE_INFO_V1);
            if (first ? DwGetFirstDeviceInfo(devList, info) : DwGetNextDeviceInfo(devList, info))
            {
                devInfo = new MDwDeviceInfo(info);
                return true;
            }
            NativeModule.Free(info);
            devInfo = null;
            return false;
        }

        internal static void CloseDeviceInfoList(int devList)
        {
            DwCloseDeviceInfoList(devList);
        }

        /// <summary>
        /// Same ownership pattern as GetDeviceInfo: on success the diagnostic block goes to the new
        /// MDwQueryDiagInfo, and on failure it is freed here. devInfo must be non-null, since its
        /// pointer is read before the call.
        /// </summary>
        internal static unsafe bool RunDiagnostics(int devWiz, MDwDeviceInfo devInfo, out MDwQueryDiagInfo diagInfo)
        {
            tagDW_QUERY_DIAG_INFO_V1* diag = (tagDW_QUERY_DIAG_INFO_V1*)NativeModule.Allocate(sizeof(tagDW_QUERY_DIAG_INFO_V1));
            diag->size = sizeof(tagDW_QUERY_DIAG_INFO_V1);
            if (DwRunDiagnostics(devWiz, devInfo.__ToCType(), diag))
            {
                diagInfo = new MDwQueryDiagInfo(diag);
                return true;
            }
            NativeModule.Free(diag);
            diagInfo = null;
            return false;
        }

        internal static unsafe bool CompleteInstall(int devWiz, MDwDeviceInfo devInfo)
        {
            return DwCompleteInstall(devWiz, devInfo.__ToCType());
        }

        /// <summary>
        /// Passes the event pointer straight through, with whatever handle
        /// MDevWiz.SpecialPasswordSetter supplies.
        /// </summary>
        internal static unsafe bool SetSpecialPassword(int devWiz, WAN_DEV_DETECT_CALLBACK_STRUCT* deviceEventData)
        {
            return DwSetSpecialPassword(devWiz, deviceEventData);
        }

        /// <summary>
        /// One native trace object for the whole process.
        /// </summary>
        private static unsafe IntfcTrace* trace = null;
        /// <summary>
        /// Counts the non-static InitializeIntfcTrace calls not yet matched by FinalizeIntfcTrace.
        /// </summary>
        private static int refcnt = 0;
    }

    /// <summary>
    /// Interface between Wwan Management layer and "Device Wizard for 3G Cards" library.
    /// </summary>
    [CLSCompliant(false)]
    public sealed class MDwDevList : IDisposable
    {
        /// <summary>
        /// Library handle of the installed-device list; 0 once closed, which Check reports as a
        /// closed list.
        /// </summary>
        private int devList;
        /// <summary>
        /// Cache of MDwDeviceInfo entries read from the library, filled once on first use.
        /// </summary>
        private ArrayList managedDevList;
        private bool listFilled;

        internal MDwDevList(int devListHandle)
        {
            devList = devListHandle;
            managedDevList = new ArrayList();
            listFilled = false;

            // Each list holds its own trace reference, so the trace outlives a disposed MDevWiz
            // while lists from it are still open.
            MDevWizApi.InitializeIntfcTrace(false);
        }

        private void ReleaseNative() 
        {
            if (devList != 0)
            {
                MDevWizApi.CloseDeviceInfoList(devList);
                devList = 0;

                // Gives the trace reference back with the handle, so disposing a list twice
                // gives it back once.
                MDevWizApi.FinalizeIntfcTrace();
            }
        }

        private void DisposeSelf() 
        {
            ((IDisposable)this).Dispose();
        }

        private void Check()
        {
             if (devList == 0)
             {
                throw new InvalidOperationException("Device list has been closed");
             }
        }

        private bool GetFirstDeviceInfo(out MDwDeviceInfo devInfo)
        {
            Check();
            return MDevWizApi.GetFirstDeviceInfo(devList, out devInfo);
        }

        private bool GetNextDeviceInfo(out MDwDeviceInfo devInfo)
        {
            Check();
            return MDevWizApi.GetNextDeviceInfo(devList, out devInfo);
        }

        /// <summary>
        /// Walks first, then next, until the library returns false, appending each entry.
        /// listFilled is set even when nothing was found, so the library is walked at most once per
        /// object.
        /// </summary>
        private void FillDeviceInfoList()
        {
            MDwDeviceInfo devInfo;
            if (!listFilled)
            {
               if (GetFirstDeviceInfo(out devInfo))
               {
                   do
                   {
                      managedDevList.Add(devInfo);
                   }
                   while (GetNextDeviceInfo(out devInfo));
               }
            }
            listFilled = true;
        }

        /// <summary>
        /// Fills the cache on first use. After Dispose, Count still returns the cached number if
        /// the list was already read; if it was not, Check throws.
        /// </summary>
        public int Count
        {
           get 
           {
               FillDeviceInfoList();
               return managedDevList.Count;
           }
        }
        
        /// <summary>
        /// Returns null for an index at or past the end, while a negative index reaches ArrayList,
        /// which throws ArgumentOutOfRangeException. The same objects come back on every read, so
        /// disposing one affects later reads.
        /// </summary>
        public MDwDeviceInfo this[int index]
        {
           get
           {
               FillDeviceInfoList();
               if (index >= managedDevList.Count)
               {
                   return null;
               }
               return (MDwDeviceInfo)managedDevList[index];
            }
        }
        protected void Dispose(bool disposing)
        {
            if (disposing)
            {
                ReleaseNative();
            }
            else
            {
                DisposeSelf();
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }

    /// <summary>
    /// Interface between Wwan Management layer and "Device Wizard for 3G Cards" library.
    /// </summary>
    [CLSCompliant(false)]
    public sealed class MDevWiz : DeviceEventFeedbackProvider
    {
        /// <summary>
        /// Library session handle: 0 when Init failed or after release, and Check rejects public
        /// calls in that state.
        /// </summary>
        private int devWiz;
        /// <summary>
        /// Popup monitor handle: 0 when no ini file was given, when starting failed, or after
        /// release.
        /// </summary>
        private int popMon;

        /// <summary>
        /// "Device Wizard for 3G Cards" constructor.
        /// </summary>
        /// <param name="driverDir">Full path to the directory where device driver(s) to be pre-installed were extracted.</param>
        /// <param name="threeGXmlFile">Full path to ThreeGCustomization.xml.</param>
        /// <param name="devInstXmlFile">Full path to the device installer function content XML file.</param>
        /// <param name="monIniFile">
        /// Full path to PopupMonFile.ini. If the parameter is set to null string then popup monitor does not run.
        /// </param>
        [CLSCompliant(false)]
        public MDevWiz(string driverDir, string threeGXmlFile, string devInstXmlFile, string monIniFile) 
        {
            devWiz = 0;
            popMon = 0;
            bool complete = false;

            try {
                init(driverDir, threeGXmlFile, devInstXmlFile, monIniFile);
                complete = true;
            } finally {
                // When init throws, what it took and the base provider are released here because a
                // failed constructor leaves no object for the caller to dispose.
                if (!complete) {
                    Dispose(true);
                }
            }
        }

        /// <summary>
        /// Same as the four-argument constructor, but no popup monitor is started.
        /// </summary>
        public MDevWiz(string driverDir, string threeGXmlFile, string devInstXmlFile) 
        {
            devWiz = 0;
            popMon = 0;
            bool complete = false;

            try {
                init(driverDir, threeGXmlFile, devInstXmlFile, null);
                complete = true;
            } finally {
                if (!complete) {
                    Dispose(true);
                }
            }
        }


        /// <summary>
        /// Needs no wizard instance. It creates the trace without counting a reference, so that
        /// trace persists until counted references later drop to zero.
        /// </summary>
        public static bool SetupRegistry(RegistryKey root, String companyName, String productName)
        {
            MDevWizApi.InitializeIntfcTrace(true);
            return MDevWizApi.SetupRegistry(root, companyName, productName);
        }

         private unsafe void init(string driverDir, string threeGXmlFile, string devInstXmlFile, string monIniFile)
        { 
            // Built before the trace reference is taken, and freed when init returns: the library
            // copies what it needs in Init.
            using MDwInitParams dwInitParams = new MDwInitParams(driverDir, threeGXmlFile, devInstXmlFile);

            // Initialize C++ side trace object.
            MDevWizApi.InitializeIntfcTrace(false);

            // Assign provider "trace object" field and "special password" callback field.
            DeviceEventTraceObject = MDevWizApi.TraceObject;
            SpecialPasswordHook = SpecialPasswordSetter;

            // A failed Init still leaves the object constructed with devWiz 0. The failure shows
            // later as InvalidOperationException from Check rather than here.
            if (!MDevWizApi.Init(out devWiz, dwInitParams))
            {
                devWiz = 0;
            }

            // A null file skips the monitor. A failed start leaves popMon 0, so ReleaseNative does
            // not try to stop it.
            if (monIniFile != null && !MDevWizApi.StartPopupMonitor(monIniFile, out popMon))
            {
                popMon = 0;
            }
        }

        /// <summary>
        /// Stops the popup monitor before closing the library session. Each handle is zeroed after
        /// use, so a second release skips it.
        /// </summary>
        private unsafe void ReleaseNative() 
        {
            if (popMon != 0)
            {
                MDevWizApi.StopPopupMonitor(popMon);
                popMon = 0;
            }
            if (devWiz != 0)
            {
                MDevWizApi.DeInit(devWiz);
                 devWiz = 0;
            }

            // DeviceEventTraceObject is set when init takes the trace reference and cleared by the
            // base's Dispose, so the reference is given back once.
            if (DeviceEventTraceObject != null)
            {
                MDevWizApi.FinalizeIntfcTrace();
            }
        }

        private void DisposeSelf() 
        {
            ((IDisposable)this).Dispose();
        }

        private void Check()
        {
             if (devWiz == 0)
             {
                throw new InvalidOperationException("MDevWiz object has been disposed");
             }
        }

        /// <summary>
        /// Installed as the provider's SpecialPasswordHook. Unlike the public methods it has no
        /// Check, and it passes devWiz even when that is 0.
        /// </summary>
        protected unsafe bool SpecialPasswordSetter(WAN_DEV_DETECT_CALLBACK_STRUCT* deviceEventData)
        {
            return MDevWizApi.SetSpecialPassword(devWiz, deviceEventData);
        }

        public bool PreInstallDrivers(DwDeviceType devType)
        {
             Check();
             return MDevWizApi.PreInstallDrivers(devWiz, devType);
        }


        /// <summary>
        /// On success the new MDwDevList owns the handle and its own trace reference, and the
        /// caller must dispose it; on failure devList is null.
        /// </summary>
        public unsafe bool InstallDrivers(DwDeviceType devType, out MDwDevList devList)
        {
            Check();
            
            int devListHandle;
            // A fresh delegate per call; MDevWizApi.InstallDrivers keeps it alive for the length
            // of the native call.
            DeviceEventProvider.DetectionCallbackDelegate callback = new DeviceEventProvider.DetectionCallbackDelegate(DeviceEventProvider.DetectionCallback);
            // This wizard is the context handed to the library for the detection callbacks.
            bool installed = MDevWizApi.InstallDrivers(devWiz, devType, out devListHandle, callback, this);
            if (installed)
            {
               devList = new MDwDevList(devListHandle);
            }
            else
            {
               devList = null;
            }
            return installed;
        }

        public bool RunDiagnostics(MDwDeviceInfo devInfo, out MDwQueryDiagInfo diagInfo)
        {
             Check();
             return MDevWizApi.RunDiagnostics(devWiz, devInfo, out diagInfo);
        }

        public bool CompleteInstall(MDwDeviceInfo devInfo)
        {
             Check();
             return MDevWizApi.CompleteInstall(devWiz, devInfo);
        }


        protected sealed override void Dispose(bool disposing)
        {
            if (disposing)
            {
                try
                {
                    // ReleaseNative must run before base.Dispose, which clears
                    // DeviceEventTraceObject; in the other order the trace reference would never
                    // be given back. The finally still runs the base release if this throws.
                    ReleaseNative();
                }
                finally
                {
                    base.Dispose(true);
                }
            }
            else
            {
                try
                {
                    DisposeSelf();
                }
                finally
                {
                    base.Dispose(false);
                }
            }
        }
    }
}
