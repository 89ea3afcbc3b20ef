/*
 * Declares the value types, trace-filter delegates and internal callback interface through which
 * device, connection, SMS, phonebook, power and monitoring events are reported. Every bool that
 * crosses to native code here is marked to marshal as one byte. The assembly-level
 * CLSCompliant(true) set here is why pointer-using types in the wrapper opt out with
 * CLSCompliant(false).
 */
using System;
using System.Runtime.InteropServices;


[assembly: CLSCompliant(true)]


namespace QUALALIA.ConnectionServices.InterfaceWrapper.WwanWrapper
{
   /// <summary>
   /// Plain fields with no validation; a default instance has Parity '\0', all numbers zero and
   /// retcode false.
   /// </summary>
   public struct PortConfiguration
   {
      public char Parity;
      public int Bits;
      public int Stop;
      public uint Baud;
      public bool retcode;
   }

   /// <summary>
   /// Every counter is a uint, so none can hold more than 4294967295. UpdateConnectionStats
   /// receives the whole set by value.
   /// </summary>
   public struct ConnectStats
   {
      public uint BytesReceived;
      public uint BytesTransmitted;
      public uint ConnectDuration;
      public uint UserRateUplink;
      public uint UserRateDownlink;
      public uint ActualRateUplink;
      public uint ActualRateDownlink;
   }

   /// <summary>
   /// Each trace-filter delegate returns a bool marshaled as a single byte (UnmanagedType.U1),
   /// rather than the default 4-byte Win32 BOOL.
   /// </summary>
   [return: MarshalAs(UnmanagedType.U1)]
   public delegate bool TraceFilterDataRxEventHandler(object sender, TraceFilterDataRxEventArgs e);

   [return: MarshalAs(UnmanagedType.U1)]
   public delegate bool TraceFilterDataTxEventHandler(object sender, TraceFilterDataTxEventArgs e);

   [return: MarshalAs(UnmanagedType.U1)]
   public delegate bool TraceFilterDevMonEventHandler(object sender, TraceFilterDevMonEventArgs e);

   [return: MarshalAs(UnmanagedType.U1)]
   public delegate bool TraceFilterPbEvtEventHandler(object sender, TraceFilterPbEvtEventArgs e);

   [return: MarshalAs(UnmanagedType.U1)]
   public delegate bool TraceFilterSmsEvtEventHandler(object sender, TraceFilterSmsEvtEventArgs e);

   [return: MarshalAs(UnmanagedType.U1)]
   public delegate bool TraceFilterUpdEvtEventHandler(object sender, TraceFilterUpdEvtEventArgs e);

   /// <summary>
   /// One method per notification, with most names mirroring MWanEvent members. The TraceFilter
   /// methods, SpecialPasswordRequired and IsRoamingAllowed return a one-byte bool; the rest are
   /// void.
   /// </summary>
   internal interface IMWanUiInterface
   {
      void Initializing();
      void PortBlocked(String port);
      void Disabled();

      void DeviceDetected(String description);
      void CardDetected(String technology);
      void CardNotDetected();
      void CardLocked();
      void CardUnlocked();
      void SearchingForCarrier([MarshalAs(UnmanagedType.U1)] bool simPinChecked);
      void NetworkAvailable([MarshalAs(UnmanagedType.U1)] bool roaming, ServiceType serviceType);
      void NoService();
      void NoSimDetected();

      void OperatorInfoReady(MOperatorInfo[] OpInfo);

      void SmsEvent(WanSmsEvent @event, object data);
      void PhonebookEvent(WanPbEvents @event, object data);

      [return: MarshalAs(UnmanagedType.U1)]
      bool TraceFilterSmsEvt(WanSmsEvent @event);
      [return: MarshalAs(UnmanagedType.U1)]
      bool TraceFilterPbEvt(WanPbEvents @event);

      void TripletResponse(WanTripletResponse response, String kc, String sres);

      [return: MarshalAs(UnmanagedType.U1)]
      bool SpecialPasswordRequired(int eventHandle);

      void UssdMessage(WanUssdStatus status, byte[] byteArray, int length, byte cbsDcs);
      void DeviceMonitor(byte[] byteArray, DevMonDataType Type, uint timestamp);
      void DeviceMonitorRx(String received, uint timestamp);
      void DeviceMonitorTx(String transmitted, uint timestamp);

      [return: MarshalAs(UnmanagedType.U1)]
      bool TraceFilterDevMon(DevMonDataType dataType);

      [return: MarshalAs(UnmanagedType.U1)]
      bool TraceFilterDataTx(String command);
      /// <summary>
      /// The only member with an out parameter, so an implementer must assign isErrResponse as well
      /// as return the filter result.
      /// </summary>
      [return: MarshalAs(UnmanagedType.U1)]
      bool TraceFilterDataRx(String response, out bool isErrResponse);

      void PowerChange(WanResult result, WanDevPowerLevel newLevel);
      void RequestedPowerChange(WanResult result, WanDevPowerLevel newLevel);
      void DevicePowerChange(WanDevPowerLevel newLevel);

      void Connected(String carrierDescription, ServiceType serviceType);
      void Disconnected();
      void Connecting();
      void Disconnecting();
      void UpdateRssi(int value, int percent);
      void UpdateBattery(int nLevel);
      void SetRoaming([MarshalAs(UnmanagedType.U1)] bool roaming);
      [return: MarshalAs(UnmanagedType.U1)]
      bool IsRoamingAllowed(int p0);

      void PPPStatus(uint dwError, RasConnState tRasStatus);
      void Closed();
      void UpdTxRxBytes(uint dwTxBytes, uint dwRxBytes);
      void UpdateConnectionStats(ConnectStats connectStats);

      [return: MarshalAs(UnmanagedType.U1)]
      bool TraceFilterUpdEvt(UpdateEvents updEvt);

      void IotaStatus(IotaStatus iotaStatus);

      void DeviceInfoReady(MWanDeviceData deviceData);
      void LocationUpdate(uint cellId, uint lac);

      void DeviceDataReady(Int32[] ready, uint count);
   }
}
