namespace QUALALIA.BaseServices.Data
{
    /// <summary>
    /// Timer intervals. The stored names carry their value in their unit, which is what
    /// TimerTickToInt scales; the TICK_ names are the same values under the names the code uses.
    /// </summary>
    public enum TimerTicks
    {
        Minute00 = 0,
        Second5 = 5,
        Second10 = 10,
        Second30 = 30,
        Minute1 = 1,
        Minute15 = 15,
        Minute60 = 60,
        Minute120 = 120,

        TICK_NONE = Minute00,
        TICK_5_SECONDS = Second5,
        TICK_10_SECONDS = Second10,
        TICK_30_SECONDS = Second30,
        TICK_1_SECOND = Minute1,
        TICK_15_SECONDS = Minute15,
        TICK_1_MINUTE = Minute60,
        TICK_2_MINUTES = Minute120,
        TIMER_TICK_500 = 500
    }
}
