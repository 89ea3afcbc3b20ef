/*
 * Defines the message that ConflictingApplicationCom writes to and reads from the protocol file
 * through XmlSerializer: who sent it, at which call time, and the flags and settings it carries.
 * Every member is a public read-write property, and the serializer needs the parameterless
 * constructor.
 */
using System.Windows.Forms;
using QUALALIA.BaseServices.Data;

namespace QUALALIA.ConflictingApplicationsManagement
{
    /// <summary>
    /// Who wrote the protocol.
    /// </summary>
    public enum CASender
    {
        /// <summary>
        /// XmlSerializer stores these by member name, so renaming one makes existing protocol files
        /// unreadable.
        /// </summary>
        CASender_Installation,
        CASender_CAManager
    }

    /// <summary>
    /// When the manager is called.
    /// </summary>
    public enum CallTimes
    {
        CALLTIMES_START,
        CALLTIMES_STARTNOTFIRSTTIME,
        CALLTIMES_ONMESG,
        CALLTIMES_STOP
    }

    /// <summary>
    /// The protocol the client and the manager exchange through the protocol file.
    /// </summary>
    public class ConflictingApplicationProt
    {
        public ConflictingApplicationProt()
        {
        }

        /// <summary>
        /// Leaves Restart and Debug false, TimerTick at Minute00, ThreadSleep at 0 and DialResult
        /// at None.
        /// </summary>
        public ConflictingApplicationProt(CASender sender, CallTimes callTimes, bool reset, bool enable, bool stop)
        {
            Sender = sender;
            CallTimes = callTimes;
            Reset = reset;
            Enable = enable;
            Stop = stop;
        }

        public CASender Sender { get; set; }

        public CallTimes CallTimes { get; set; }

        public bool Reset { get; set; }

        public bool Enable { get; set; }

        public bool Stop { get; set; }

        public bool Restart { get; set; }

        public bool Debug { get; set; }

        public TimerTicks TimerTick { get; set; }

        public int ThreadSleep { get; set; }

        public DialogResult DialResult { get; set; }

        /// <summary>
        /// Lists every property on one line, for log output.
        /// </summary>
        public override string ToString()
        {
            return string.Format("Sender={0}, CallTimes={1}, Reset={2}, Enable={3}, Stop={4}, Restart={5}, Debug={6}, TimerTick={7}, ThreadSleep={8}, DialResult={9}",
                Sender, CallTimes, Reset, Enable, Stop, Restart, Debug, TimerTick, ThreadSleep, DialResult);
        }
    }
}
