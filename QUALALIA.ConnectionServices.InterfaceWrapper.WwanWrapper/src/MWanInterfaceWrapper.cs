/*
 * Declares the enumerations shared by the WWAN wrapper: RAS entry options and connection states,
 * device classes, types and interfaces, SIM and service state, feature and error codes, event
 * kinds and operator details. The [Flags] types combine bits with |, while the rest hold one value
 * at a time. Where members lack explicit values (MWanEvent, QueryInfoStatus) they number from 0 in
 * listed order, so inserting one renumbers every later member.
 */
using System;
using System.Runtime.InteropServices;
using System.Threading;


namespace QUALALIA.ConnectionServices.InterfaceWrapper.WwanWrapper {

   /// <summary>
   /// Only three values are named, but any other int can still be cast to this type and is kept as
   /// is.
   /// </summary>
   public enum RasEntryIDS {
      YOU_CAN_ALSO_CAST_ANY_NUMBER_OF_SECONDS_TO_THIS_TYPE = -2,
      UseGlobalValue = 0,
      Disabled = -1
   }

   /// <summary>
   /// Bits combine, e.g. SpecificIpAddr | SpecificNameServers = 0x6. CustomScript is bit 31,
   /// written through unchecked because 0x80000000 exceeds int.MaxValue, so it equals int.MinValue.
   /// </summary>
   [Flags]
   public enum RasEntryOptions {
      SpecificIpAddr = 0x2,
      SpecificNameServers = 0x4,
      IpHeaderCompression = 0x8,
      RemoteDefaultGateway = 0x10,
      DisableLcpExtensions = 0x20,
      SwCompression = 0x200,
      RequireEncryptedPw = 0x400,
      RequireMsEncryptedPw = 0x800,
      RequireDataEncryption = 0x1000,
      NetworkLogon = 0x2000,
      UseLogonCredentials = 0x4000,
      SecureLocalFiles = 0x10000,
      RequireEAP = 0x20000,
      RequirePAP = 0x40000,
      RequireSPAP = 0x80000,
      Custom = 0x100000,
      RequireCHAP = 0x8000000,
      RequireMsCHAP = 0x10000000,
      RequireMsCHAP2 = 0x20000000,
      RequireW95MSCHAP = 0x40000000,
      CustomScript = unchecked((int)0x80000000)
   }

   /// <summary>
   /// Bits 0x80 and 0x100 have no member, so SharePhoneNumbers jumps to 0x200.
   /// </summary>
   [Flags]
   public enum RasEntryOptions2 {
      SecureFileAndPrint = 0x1,
      SecureClientForMSNet = 0x2,
      DontNegotiateMultilink = 0x4,
      DontUseRasCredentials = 0x8,
      UsePreSharedKey = 0x10,
      Internet = 0x20,
      DisableNbtOverIP = 0x40,
      SharePhoneNumbers = 0x200
   }

   public enum RasEntryEncryptionType : int {
      None = 0,
      Require = 1,
      RequireMax = 2,
      Optional = 3
   }
   
   /// <summary>
   /// ClassNone and NumClasses share the value 2, so a value of 2 equals both and Enum.ToString may
   /// show either name.
   /// </summary>
   public enum WanDevClass {
      ClassModem = 0,
      ClassPort = 1,
      ClassNone = 2,
      NumClasses = 2
   }

   /// <summary>
   /// MaxValue is 6, one past Bluetooth. These values go unchanged to the library through
   /// PreInstallDrivers and InstallDrivers.
   /// </summary>
   public enum DwDeviceType {
      Unknown = 0,
      Pccard = 1,
      Infrared = 2,
      Serial = 3,
      Usb = 4,
      Bluetooth = 5,
      MaxValue = 6
   }

   /// <summary>
   /// Locked is -1, so default(OperatorSelection) is Automatic.
   /// </summary>
   public enum OperatorSelection {
      Locked = -1,
      Automatic = 0,
      Manual = 1,
   }

   /// <summary>
   /// MaxFeatures, 18, is one past the last feature and equals the number of features.
   /// </summary>
   public enum WanDevFeatures {
      PhonebookMems = 0,
      SmsMems = 1,
      CommType = 2,
      SupportsCscs = 3,
      FullUcsEncoding = 4,
      SePbExtensionSupported = 5,
      HoldServiceWhenUnknown = 6,
      SplitSmsRequest = 7,
      SupportedServiceType = 8,
      CardType = 9,
      PinLock = 10,
      PolledIo = 11,
      RimProbe = 12,
      DisablePlmnLockQuery = 13,
      SupportF1 = 14,
      LimitedStandard = 15,
      ResponseFormat = 16,
      NoAteIfPinLocked = 17,
      MaxFeatures = 18
   }


   public enum DevMonDataType {
      Rx = 0,
      Tx = 1
   }


   /// <summary>
   /// Illegal is 0, so it cannot be tested as a bit. A ready SIM with PIN1 lock enabled is Ready |
   /// Pin1LockEnabled = 0x3, while Unknown (0x4000) and NotEquip (0x8000) sit far above the PIN
   /// bits.
   /// </summary>
   [Flags]
   public enum SimStatus {
      Illegal = 0,
      Ready = 0x1,
      Pin1LockEnabled = 0x2,
      Pin1Required = 0x4,
      Puk1Required = 0x8,
      Pin2LockEnabled = 0x10,
      Pin2Required = 0x20,
      Puk2Required = 0x40,
      Other = 0x100,
      NotEquip = 0x8000,
      Unknown = 0x4000
   }

   /// <summary>
   /// Single states numbered 0 to 8, unlike the bit flags of SimStatus.
   /// </summary>
   public enum ESimStatus {
      NotEquip = 0,
      ReadyUnknown = 1,
      ReadyLock = 2,
      ReadyUnlock = 3,
      Pin = 4,
      Puk = 5,
      Other = 6,
      Pin2 = 7,
      Puk2 = 8
   }

   /// <summary>
   /// None is a bit (0x1), not zero, so a value of 0 has no named member. Example: Umts | Hsdpa =
   /// 0x30000.
   /// </summary>
   [Flags]
   public enum ServiceType {
      None = 0x1,
      Packet = 0x2,
      Circuit = 0x4,
      BestEffort = 0x8,
      Gsm = 0x10,
      Gprs = 0x20,
      Edge = 0x40,
      Cdma = 0x100,
      Qnc = 0x200,
      _1xRtt = 0x400,
      EvDo = 0x800,
      EvDv = 0x1000,
      Iota = 0x2000,
      EvdoReva = 0x4000,
      Umts = 0x10000,
      Hsdpa = 0x20000,
      Hsupa = 0x40000,
      Phs = 0x100000,
      Foma = 0x200000
   }

   /// <summary>
   /// NotSupported is 0, so HasFlag(NotSupported) is true for every value.
   /// </summary>
   [Flags]
   public enum ServiceFeatures {
      NotSupported = 0,
      Default = 1,
      GsmOnly = 2,
      UmtsOnly = 4,
      GsmUmts = 8,
      UmtsGsm = 16,
      CdmaOnly = 32,
      Cdma1xOnly = 64,
      EvdoOnly = 128
   }

   public enum MslOp {
      Verify = 0,
      Unlock = 1,
      Lock = 2
   }

   /// <summary>
   /// NoError is 0, which is also the default of an unset ErrorCode.
   /// </summary>
   public enum ErrorCode {
      NoError = 0,
      FeatureNa = 1,
      MultipleInstances = 2,
      MfcInitFailed = 3,
      ThreadError = 4,
      MemFailed = 5,
      NoDevice = 6,
      OpenFailed = 7,
      ProfileNa = 8,
      UnsupportedDevice = 9,
      InitFailed = 10,
      UnspecifiedError = 11
   }

   /// <summary>
   /// Names match the interface's UpdateRssi, UpdateBattery, UpdTxRxBytes and UpdateConnectionStats
   /// callbacks, and TraceFilterUpdEvt takes one of these values.
   /// </summary>
   public enum UpdateEvents {
      UpdateRssi = 0,
      UpdateBattery = 1,
      UpdTxRxBytes = 2,
      UpdateConnectionStats = 3
   }

   /// <summary>
   /// Implicit values start at None = 0, so SmsEvent is 16 and DeviceDataReady is 42. Adding a
   /// member anywhere but the end shifts every later value.
   /// </summary>
   public enum MWanEvent {
      None,
      Initializing,
      PortBlocked,
      Disabled,
      DeviceDetected,
      CardDetected,
      CardNotDetected,
      CardLocked,
      CardUnlocked,
      SearchingForCarrier,
      NetworkAvailable,
      NoService,
      NoSimDetected,
      OperatorInfoReady,
      SmsErrorEvent,
      SmsStatusEvent,
      SmsEvent,
      PhonebookErrorEvent,
      PhonebookEvent,
      TripletResponse,
      UssdMessage,

      DeviceMonitor,
      DeviceMonitorRx,
      DeviceMonitorTx,

      PowerChange,
      RequestedPowerChange,
      DevicePowerChange,
      Connected,
      Disconnected,
      Connecting,
      Disconnecting,
      UpdateRssi,
      UpdateBattery,
      SetRoaming,
      IsRoamingAllowed,
      PPPStatus,
      Closed,
      UpdTxRxBytes,
      UpdateConnectionStats,
      IotaStatus,
      DeviceInfoReady,
      LocationUpdate,
      DeviceDataReady
   }


   /// <summary>
   /// Every value from 0 to 89 has a member, grouped by tens from 40 onward; Max is 90, one past
   /// the last.
   /// </summary>
   [CLSCompliant(false)]
     public enum WanDevInterface {
     None = 0,
     GsmGeneric = 1,
     GsmNovatel = 2,
     GsmSierra = 3,
     GsmCompaq = 4,
     GsmGlobetrotter = 5,
     GsmBenq = 6,
     GsmSonyericsson = 7,
     GsmSeiko = 8,
     GsmOption = 9,
     GsmRim = 10,

     CdmaGeneric = 11,
     CdmaNovatel = 12,
     CdmaSierra = 13,
     CdmaSierraSms = 14,
     CdmaGtran = 15,
     CdmaAirprime = 16,
     CdmaGrowell = 17,
     CdmaPpc = 18,
     CdmaNovatelEvdo = 19,
     CdmaKyocera = 20,

     PhsGeneric = 21,
     PhsPin = 22,
     PhsAirh = 23,
     PhsFoma = 24,
     PhsAstel = 25,

     FomaGeneric = 26,
     FomaMotorola = 27,
     Foma28 = 28,
     Foma29 = 29,
     Foma30 = 30,

     UmtsNovatel = 31,
     UmtsHuawei = 32,
     Umts33 = 33,
     Umts34 = 34,
     Umts35 = 35,
     Umts36 = 36,
     Umts37 = 37,
     Umts38 = 38,
     Umts39 = 39,

     TapiGsm = 40,
     TapiCdma = 41,

     Tapi42 = 42,
     Tapi43 = 43,
     Tapi44 = 44,
     Tapi45 = 45,
     Tapi46 = 46,
     Tapi47 = 47,
     Tapi48 = 48,
     Tapi49 = 49,

     GsmHuawei = 50,
     GsmPhoenixNovatel = 51,
     GsmNokia = 52,
     GsmHtc = 53,
     GsmOptionNdis = 54,
     Gsm3gSierra = 55,
     GsmZte = 56,
     GsmEricsson2 = 57,
     Gsm58 = 58,
     Gsm59 = 59,

     CdmaRim = 60,
     CdmaQualcomm = 61,
     CdmaUtstarcom = 62,
     CdmaNovatelS720 = 63,
     EvdoSierra = 64,
     CdmaSamsungPam = 65,
     CdmaPantech = 66,
     CdmaPantech5740 = 67,
     CmdaFranklin = 68,
     Cdma69 = 69,

     DynamicBase = 70,
     Dynamic71 = 71,
     Dynamic72 = 72,
     Dynamic73 = 73,
     Dynamic74 = 74,
     Dynamic75 = 75,
     Dynamic76 = 76,
     Dynamic77 = 77,
     Dynamic78 = 78,
     Dynamic79 = 79,

     MultiQualcomm = 80,
     Multi81 = 81,
     Multi82 = 82,
     Multi83 = 83,
     Multi84 = 84,
     Multi85 = 85,
     Multi86 = 86,
     Multi87 = 87,
     Multi88 = 88,
     Multi89 = 89,
     Max = 90
   }

   /// <summary>
   /// Declared without [Flags], though AlwaysRoam skips from 2 to 8.
   /// </summary>
   public enum RoamPref {
      NotSupported = 0,
      Default = 1,
      AlwaysHome = 2,
      AlwaysRoam = 8
   }

   public enum IotaStatus {
      NotAvailable = 0,
      Inactive = 1,
      Active = 2,
      Failed = 3,
      Completed = 4
   }

   /// <summary>
   /// Unknown is -1, so default(OpInfoAct) is Gsm, not Unknown.
   /// </summary>
   public enum OpInfoAct {
      Unknown = -1,
      Gsm = 0,
      GsmCompact = 1,
      Utran = 2,
      Edge = 3,
      Hsdpa = 4,
      Hsupa = 5,
      HsdpaHsupa = 6
   }

   public enum OpInfoStat {
      Unknown = 0,
      Available = 1,
      Current = 2,
      Forbidden = 3
   }

   /// <summary>
   /// A device supporting both reports Ndis | Ras = 3.
   /// </summary>
   [Flags]
   public enum DeviceConnectionType {
      NotSupported = 0,
      Ndis = 1,
      Ras = 2
   }

   /// <summary>
   /// Unknown is int.MinValue, far from the 0 to 2 of the other members, and the default 0 is
   /// Ignore.
   /// </summary>
   public enum CDMA_DATA_STATUS_ENUM {
      Ignore = 0,
      Set = 1,
      Store = 2,
      Unknown = int.MinValue
   }

   /// <summary>
   /// Implicit values 0 to 8 in listed order, so MaxValue is 8.
   /// </summary>
   public enum QueryInfoStatus {
      Unknown,
      OpenDevice,
      QueryManIdent,
      ModemIdent,
      QueryImei,
      QueryRevNumber,
      QuerySubNumber,
      CloseDevice,
      MaxValue
   }

   /// <summary>
   /// Members are listed out of numeric order, with 6 to 13 at the end, but each has an explicit
   /// value. New ranges begin at 4096 (0x1000) and 8192 (0x2000), so Connected is 0x2000 and
   /// Disconnected 0x2001.
   /// </summary>
   public enum RasConnState {
      OpenPort = 0,
      PortOpened = 1,
      ConnectDevice = 2,
      DeviceConnected = 3,
      AllDevicesConnected = 4,
      Authenticate = 5,
      Authenticated = 14,
      PrepareForCallback = 15,
      WaitForModemReset = 16,
      WaitForCallback = 17,
      Projected = 18,
      StartAuthentication = 19,
      CallbackComplete = 20,
      LogonNetwork = 21,
      SubEntryConnected = 22,
      SubEntryDisconnected = 23,
      Interactive = 4096,
      RetryAuthentication = 4097,
      CallbackSetByCaller = 4098,
      PasswordExpired = 4099,
      InvokeEapUI = 4100,
      Connected = 8192,
      Disconnected = 8193,
      ReAuthenticate = 13,
      AuthAck = 12,
      AuthLinkSpeed = 11,
      AuthProject = 10,
      AuthChangePassword = 9,
      AuthCallback = 8,
      AuthRetry = 7,
      AuthNotify = 6
   }
}
