namespace QUALALIA.BaseServices.Data
{
    /// <summary>
    /// How the manager handles conflicts. The installer's CAMODE_ names are other names of the same
    /// modes, so both read the same setting.
    /// </summary>
    public enum ConflictingAppsMode
    {
        Interactive = 0,
        Manual = 1,
        ManualOnce = 2,
        SilentAndAutomatic = 3,
        SilentAndAutomaticOnce = 4,
        Auto = 5,
        AutoOnce = 6,
        Prompted = 7,
        ExternalGUI = 8,
        DisabledCannotBeEnabled = 9,
        DisabledCanBeEnabled = 10,
        Cancelled = 11,

        CAMODE_OBSERVE_ALL = Interactive,
        CAMODE_RESOLVE_ALL = AutoOnce,
        CAMODE_RESOLVE_ALL_INTERVAL_5SEC = SilentAndAutomatic,
        CAMODE_RESOLVE_ALL_INTERVAL_10SEC = SilentAndAutomaticOnce,
        CAMODE_RESOLVE_ALL_INTERVAL_30SEC = Auto,
        CAMODE_RESOLVE_ALL_INTERVAL_1MIN = 12,
        CAMODE_OBSERVE_ALL_INTERVAL_5SEC = Manual,
        CAMODE_OBSERVE_ALL_INTERVAL_10SEC = ManualOnce,
        CAMODE_OBSERVE_ALL_INTERVAL_30SEC = Prompted,
        CAMODE_OBSERVE_ALL_INTERVAL_1MIN = ExternalGUI,
        CAMODE_OBSERVE_ONLY_WLAN = 13,
        CAMODE_OBSERVE_ONLY_GSM = 14,
        CAMODE_OBSERVE_NOT = DisabledCannotBeEnabled
    }
}
