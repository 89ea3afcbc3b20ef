/*
 * Turns a ConflictingApplications XML document back into objects: Read11 checks the root and hands
 * off to Read10, which fills the top-level object and calls Read2 for the build version, Read9 for
 * each list entry and the enum readers for simple values. Every object reader follows the same
 * steps: honour xsi:nil where asked, construct, enter with ReadStart, loop with NextElement and a
 * switch on the local name, then ReadEndElement. Names are compared as plain strings, and only
 * elements without a namespace are matched.
 */
namespace QUALALIA.ConflictingApplicationsManagement {
    using System.Xml;

    /// <summary>
    /// Reads what XmlSerializationWriterConflictingApplications writes. Elements may come in any
    /// order; unknown elements are skipped and missing ones keep the defaults of the constructors.
    /// </summary>
    public class XmlSerializationReaderConflictingApplications : System.Xml.Serialization.XmlSerializationReader {

        /// <summary>
        /// Entry point called from ConflictingApplicationsSerializer.Deserialize; the reader must
        /// stand at or before the root element.
        /// </summary>
        public object Read11_ConflictingApplications() {
            // Skips the XML declaration, comments and whitespace, so that the check below sees the
            // root element itself.
            Reader.MoveToContent();
            // Any other root, including one in a namespace, throws before anything is constructed.
            if (Reader.NodeType != XmlNodeType.Element || Reader.LocalName != @"ConflictingApplications" || Reader.NamespaceURI != @"") {
                throw CreateUnknownNodeException();
            }
            // Passing true lets a root marked xsi:nil="true" come back as null.
            return Read10_ConflictingApplications(true);
        }

        private QUALALIA.ConflictingApplicationsManagement.ConflictingApplications Read10_ConflictingApplications(bool isNullable) {
            // ReadNull consumes an element marked xsi:nil="true" and reports it, and the caller
            // then gets null.
            if (isNullable && ReadNull()) return null;
            QUALALIA.ConflictingApplicationsManagement.ConflictingApplications o = new QUALALIA.ConflictingApplicationsManagement.ConflictingApplications();
            // An empty <ConflictingApplications/> returns the freshly constructed object
            // unchanged.
            if (!ReadStart()) return o;
            // A repeated simple element overwrites the earlier value, since each case only
            // assigns.
            while (NextElement()) {
                switch (Reader.LocalName) {
                    // Passing false skips the xsi:nil check, so a BuildVersionInfo marked nil
                    // still yields an object and not null.
                    case @"BuildVersionInfo": o.@BuildVersionInfo = Read2_BuildVersion(false); break;
                    // ReadElementString returns the text of a simple element and moves past its
                    // end tag; the text then goes through the matching enum reader.
                    case @"ConflictingApplicationSoftwareManagement": o.@ConflictingApplicationSoftwareManagement = Read3_SoftwareManagement(Reader.ReadElementString()); break;
                    case @"ConflictingApplicationTimerTick": o.@ConflictingApplicationTimerTick = Read4_TimerTicks(Reader.ReadElementString()); break;
                    case @"ConflictingApplicationStatus": o.@ConflictingApplicationStatus = Read5_CAStatus(Reader.ReadElementString()); break;
                    // Items are appended to the list the object already holds, so that list must
                    // exist after construction, and a second ConflictingApplicationList element
                    // adds to the first instead of replacing it.
                    case @"ConflictingApplicationList":
                        // An empty <ConflictingApplicationList/> is skipped and leaves the list as
                        // constructed.
                        if (!ReadStart()) break;
                        while (NextElement()) {
                            // Read with isNullable true, so an entry marked xsi:nil adds a null
                            // item to the list; any other child element is skipped.
                            if (Reader.LocalName == @"ConflictingApplication") o.@ConflictingApplicationList.Add(Read9_ConflictingApplication(true));
                            else UnknownNode(o);
                        }
                        // Consumes the list's end tag, so that the outer loop resumes at the next
                        // sibling.
                        ReadEndElement();
                        break;
                    // UnknownNode skips the element with all its content, so a document with extra
                    // elements still loads.
                    default: UnknownNode(o); break;
                }
            }
            // Consumes the root's end tag, which ends the read of the document.
            ReadEndElement();
            return o;
        }

        /// <summary>
        /// Fields with no element keep the values the ConflictingApplication constructor gives
        /// them.
        /// </summary>
        private QUALALIA.ConflictingApplicationsManagement.ConflictingApplication Read9_ConflictingApplication(bool isNullable) {
            if (isNullable && ReadNull()) return null;
            QUALALIA.ConflictingApplicationsManagement.ConflictingApplication o = new QUALALIA.ConflictingApplicationsManagement.ConflictingApplication();
            if (!ReadStart()) return o;
            while (NextElement()) {
                switch (Reader.LocalName) {
                    case @"ParentAppId": o.@ParentAppId = Reader.ReadElementString(); break;
                    case @"ParentAppName": o.@ParentAppName = Reader.ReadElementString(); break;
                    case @"SubAppId": o.@SubAppId = Reader.ReadElementString(); break;
                    case @"SubAppName": o.@SubAppName = Reader.ReadElementString(); break;
                    case @"FileLocation": o.@FileLocation = Reader.ReadElementString(); break;
                    case @"AppVersion": o.@AppVersion = Reader.ReadElementString(); break;
                    case @"ApplicationTyp": o.@ApplicationTyp = Reader.ReadElementString(); break;
                    // The enum readers throw on any other text, and matching is case-sensitive, so
                    // <CanBeSuspended>yes</CanBeSuspended> fails.
                    case @"CanBeSuspended": o.@CanBeSuspended = Read6_CACanBeSuspended(Reader.ReadElementString()); break;
                    case @"ServiceProcessId": o.@ServiceProcessId = Reader.ReadElementString(); break;
                    // Shutdown behaviour uses the same ApplicationStatus names as AppStatus below,
                    // Library among them.
                    case @"ShutDownBehaviour": o.@ShutDownBehaviour = Read7_ApplicationStatus(Reader.ReadElementString()); break;
                    case @"RestartBehaviour": o.@RestartBehaviour = Reader.ReadElementString(); break;
                    case @"OperatingSystem": o.@OperatingSystem = Reader.ReadElementString(); break;
                    case @"OemId": o.@OemId = Reader.ReadElementString(); break;
                    case @"AppStatus": o.@AppStatus = Read7_ApplicationStatus(Reader.ReadElementString()); break;
                    case @"RuntimeTyp": o.@RuntimeTyp = Read8_RuntimeTyps(Reader.ReadElementString()); break;
                    default: UnknownNode(o); break;
                }
            }
            ReadEndElement();
            return o;
        }

        /// <summary>
        /// For an empty &lt;BuildVersionInfo/&gt;, the result keeps the BuildVersion defaults:
        /// VersionInfo empty and CreationDate set to the moment of reading, not to a stored date.
        /// </summary>
        private QUALALIA.BaseServices.Data.BuildVersion Read2_BuildVersion(bool isNullable) {
            if (isNullable && ReadNull()) return null;
            QUALALIA.BaseServices.Data.BuildVersion o = new QUALALIA.BaseServices.Data.BuildVersion();
            if (!ReadStart()) return o;
            while (NextElement()) {
                switch (Reader.LocalName) {
                    // The text is parsed as an XML Schema dateTime; text in another format throws.
                    case @"CreationDate": o.@CreationDate = ToDateTime(Reader.ReadElementString()); break;
                    case @"VersionInfo": o.@VersionInfo = Reader.ReadElementString(); break;
                    default: UnknownNode(o); break;
                }
            }
            ReadEndElement();
            return o;
        }

        /// <summary>
        /// Enters the current element; false for an empty element, which is then skipped.
        /// </summary>
        private bool ReadStart() {
            // Returns to the element node in case the reader stands on one of its attributes.
            Reader.MoveToElement();
            // An empty element has no end tag, so Skip moves past it and the caller must not call
            // ReadEndElement.
            if (Reader.IsEmptyElement) {
                Reader.Skip();
                return false;
            }
            // Moves onto the first child node; the caller's loop then finds the child elements,
            // and its ReadEndElement consumes the matching end tag.
            Reader.ReadStartElement();
            return true;
        }

        /// <summary>
        /// Moves to the next child element of no namespace, skipping anything else; false at the
        /// end of the parent.
        /// </summary>
        private bool NextElement() {
            // MoveToContent passes over whitespace, comments and processing instructions.
            Reader.MoveToContent();
            // Stops at the parent's end tag, or at None when the input ends.
            while (Reader.NodeType != XmlNodeType.EndElement && Reader.NodeType != XmlNodeType.None) {
                // A child element in any namespace does not match here and falls through to be
                // skipped.
                if (Reader.NodeType == XmlNodeType.Element && Reader.NamespaceURI == @"") return true;
                // Skips text, CDATA and namespaced elements together with their content.
                UnknownNode(null);
                Reader.MoveToContent();
            }
            return false;
        }

        /// <summary>
        /// Each enum reader maps the exact member names the writer writes; any other text throws.
        /// </summary>
        private QUALALIA.ConflictingApplicationsManagement.RuntimeTyps Read8_RuntimeTyps(string s) {
            // Each case returns one member, matched by its exact name.
            switch (s) {
                case @"Undefined": return QUALALIA.ConflictingApplicationsManagement.RuntimeTyps.@Undefined;
                case @"Process": return QUALALIA.ConflictingApplicationsManagement.RuntimeTyps.@Process;
                case @"Service": return QUALALIA.ConflictingApplicationsManagement.RuntimeTyps.@Service;
                case @"Library": return QUALALIA.ConflictingApplicationsManagement.RuntimeTyps.@Library;
                case @"Other": return QUALALIA.ConflictingApplicationsManagement.RuntimeTyps.@Other;
                default: throw CreateUnknownConstantException(s, typeof(QUALALIA.ConflictingApplicationsManagement.RuntimeTyps));
            }
        }

        private QUALALIA.ConflictingApplicationsManagement.ApplicationStatus Read7_ApplicationStatus(string s) {
            switch (s) {
                case @"Undefined": return QUALALIA.ConflictingApplicationsManagement.ApplicationStatus.@Undefined;
                case @"Alive": return QUALALIA.ConflictingApplicationsManagement.ApplicationStatus.@Alive;
                case @"Kill": return QUALALIA.ConflictingApplicationsManagement.ApplicationStatus.@Kill;
                case @"Deactivated": return QUALALIA.ConflictingApplicationsManagement.ApplicationStatus.@Deactivated;
                case @"Stop": return QUALALIA.ConflictingApplicationsManagement.ApplicationStatus.@Stop;
                case @"Close": return QUALALIA.ConflictingApplicationsManagement.ApplicationStatus.@Close;
                case @"Pause": return QUALALIA.ConflictingApplicationsManagement.ApplicationStatus.@Pause;
                case @"NotHandle": return QUALALIA.ConflictingApplicationsManagement.ApplicationStatus.@NotHandle;
                case @"Displayed": return QUALALIA.ConflictingApplicationsManagement.ApplicationStatus.@Displayed;
                case @"AccessDenied": return QUALALIA.ConflictingApplicationsManagement.ApplicationStatus.@AccessDenied;
                case @"ResolvedOnce": return QUALALIA.ConflictingApplicationsManagement.ApplicationStatus.@ResolvedOnce;
                case @"InvalidVersion": return QUALALIA.ConflictingApplicationsManagement.ApplicationStatus.@InvalidVersion;
                case @"Library": return QUALALIA.ConflictingApplicationsManagement.ApplicationStatus.@Library;
                case @"Error": return QUALALIA.ConflictingApplicationsManagement.ApplicationStatus.@Error;
                case @"Yes": return QUALALIA.ConflictingApplicationsManagement.ApplicationStatus.@Yes;
                case @"No": return QUALALIA.ConflictingApplicationsManagement.ApplicationStatus.@No;
                default: throw CreateUnknownConstantException(s, typeof(QUALALIA.ConflictingApplicationsManagement.ApplicationStatus));
            }
        }

        private QUALALIA.ConflictingApplicationsManagement.CACanBeSuspended Read6_CACanBeSuspended(string s) {
            switch (s) {
                case @"Undefined": return QUALALIA.ConflictingApplicationsManagement.CACanBeSuspended.@Undefined;
                case @"NotHandle": return QUALALIA.ConflictingApplicationsManagement.CACanBeSuspended.@NotHandle;
                case @"Yes": return QUALALIA.ConflictingApplicationsManagement.CACanBeSuspended.@Yes;
                case @"No": return QUALALIA.ConflictingApplicationsManagement.CACanBeSuspended.@No;
                case @"Time": return QUALALIA.ConflictingApplicationsManagement.CACanBeSuspended.@Time;
                case @"Other": return QUALALIA.ConflictingApplicationsManagement.CACanBeSuspended.@Other;
                default: throw CreateUnknownConstantException(s, typeof(QUALALIA.ConflictingApplicationsManagement.CACanBeSuspended));
            }
        }

        private QUALALIA.ConflictingApplicationsManagement.CAStatus Read5_CAStatus(string s) {
            switch (s) {
                case @"Undefined": return QUALALIA.ConflictingApplicationsManagement.CAStatus.@Undefined;
                case @"FirstTime": return QUALALIA.ConflictingApplicationsManagement.CAStatus.@FirstTime;
                case @"RunTime": return QUALALIA.ConflictingApplicationsManagement.CAStatus.@RunTime;
                case @"NotHandle": return QUALALIA.ConflictingApplicationsManagement.CAStatus.@NotHandle;
                case @"Other": return QUALALIA.ConflictingApplicationsManagement.CAStatus.@Other;
                default: throw CreateUnknownConstantException(s, typeof(QUALALIA.ConflictingApplicationsManagement.CAStatus));
            }
        }

        /// <summary>
        /// Only the stored names are read. The TICK_ aliases share their values, but text such as
        /// TICK_5_SECONDS throws, and so do TIMER_TICK_500, which has no stored name, and a bare
        /// number such as 5.
        /// </summary>
        private QUALALIA.BaseServices.Data.TimerTicks Read4_TimerTicks(string s) {
            switch (s) {
                case @"Minute00": return QUALALIA.BaseServices.Data.TimerTicks.@Minute00;
                case @"Second5": return QUALALIA.BaseServices.Data.TimerTicks.@Second5;
                case @"Second10": return QUALALIA.BaseServices.Data.TimerTicks.@Second10;
                case @"Second30": return QUALALIA.BaseServices.Data.TimerTicks.@Second30;
                case @"Minute1": return QUALALIA.BaseServices.Data.TimerTicks.@Minute1;
                case @"Minute15": return QUALALIA.BaseServices.Data.TimerTicks.@Minute15;
                case @"Minute60": return QUALALIA.BaseServices.Data.TimerTicks.@Minute60;
                case @"Minute120": return QUALALIA.BaseServices.Data.TimerTicks.@Minute120;
                default: throw CreateUnknownConstantException(s, typeof(QUALALIA.BaseServices.Data.TimerTicks));
            }
        }

        private QUALALIA.ConflictingApplicationsManagement.SoftwareManagement Read3_SoftwareManagement(string s) {
            switch (s) {
                case @"Undefined": return QUALALIA.ConflictingApplicationsManagement.SoftwareManagement.@Undefined;
                case @"AutoManage": return QUALALIA.ConflictingApplicationsManagement.SoftwareManagement.@AutoManage;
                case @"IndividuallyManage": return QUALALIA.ConflictingApplicationsManagement.SoftwareManagement.@IndividuallyManage;
                case @"Ignore": return QUALALIA.ConflictingApplicationsManagement.SoftwareManagement.@Ignore;
                default: throw CreateUnknownConstantException(s, typeof(QUALALIA.ConflictingApplicationsManagement.SoftwareManagement));
            }
        }

        /// <summary>
        /// Both overrides are required by XmlSerializationReader and are left empty: this reader
        /// compares names as strings instead of through atomized IDs from the name table, and it
        /// has no callbacks to register.
        /// </summary>
        protected override void InitCallbacks() {
        }

        protected override void InitIDs() {
        }
    }
}
