/*
 * Turns a ConflictingApplications object into an XML document using the XmlSerializationWriter
 * base class. Write11_ConflictingApplications is the public entry point. It writes the document
 * start and passes the root to Write10_ConflictingApplications, which writes the build version,
 * three enum fields and the list of entries; each entry is written by
 * Write9_ConflictingApplication. Enum fields go through small switch methods that return each
 * member's name as the element text and throw for any value without a case. Elements come out in
 * the fixed order of the calls, and the class keeps no fields of its own.
 */
using System.Diagnostics;
using System;
using System.Collections;
using System.Xml.Serialization;
using QUALALIA.BaseServices.Data;
using QUALALIA.ConflictingApplicationsManagement;
using System.Collections.Generic;



namespace QUALALIA.ConflictingApplicationsManagement {
    using System.Xml;
    using System.Diagnostics;
    using System.Globalization;



    public class XmlSerializationWriterConflictingApplications : System.Xml.Serialization.XmlSerializationWriter {
        /// <summary>
        /// Takes object so an untyped value can be passed; anything that is not a
        /// ConflictingApplications fails the cast below with an InvalidCastException.
        /// </summary>
        public void Write11_ConflictingApplications(object o) {
            WriteStartDocument();
            // A null root still produces a document: one ConflictingApplications element marked
            // nil, and nothing else.
            if (o == null) {
                WriteNullTagLiteral(@"ConflictingApplications", @"");
                return;
            }
            TopLevelElement();
            // isNullable is true and needType is false here, so the root's exact type is checked
            // inside Write10_ConflictingApplications.
            Write10_ConflictingApplications("ConflictingApplications", @"", ((QUALALIA.ConflictingApplicationsManagement.ConflictingApplications)o), true, false);
        }

        /// <summary>
        /// Writes one ConflictingApplications element named n in namespace ns. When o is null, it
        /// writes a nil element only if isNullable is set; otherwise it writes nothing at all, so
        /// the element is simply missing.
        /// </summary>
        private void Write10_ConflictingApplications(string n, string ns, QUALALIA.ConflictingApplicationsManagement.ConflictingApplications o, bool isNullable, bool needType) {
            if ((object)o == null) {
                if (isNullable) WriteNullTagLiteral(n, ns);
                return;
            }
            // The exact-type check rejects an instance of a subclass through
            // CreateUnknownTypeException, because no other type has a writer here.
            if (!needType) {
                System.Type t = o.GetType();
                if (t != typeof(QUALALIA.ConflictingApplicationsManagement.ConflictingApplications)) throw CreateUnknownTypeException(o);
            }
            WriteStartElement(n, ns, o, false, null);
            // xsi:type is added only on request, and every call in this class passes needType as
            // false.
            if (needType) WriteXsiType(@"ConflictingApplications", @"");
            // isNullable is false, so a null BuildVersionInfo leaves the element out entirely
            // instead of writing a nil tag.
            Write2_BuildVersion(@"BuildVersionInfo", @"", ((QUALALIA.BaseServices.Data.BuildVersion)o.@BuildVersionInfo), false, false);
            {
                // Enum members are written as their names by the converter methods. For example,
                // SoftwareManagement.AutoManage becomes
                // <ConflictingApplicationSoftwareManagement>AutoManage</ConflictingApplicationSoftwareManagement>.
                // A value without a case throws before any text is written for this element.
                WriteElementString(@"ConflictingApplicationSoftwareManagement", @"", Write3_SoftwareManagement(((QUALALIA.ConflictingApplicationsManagement.SoftwareManagement)o.@ConflictingApplicationSoftwareManagement)));
            }
            {
                WriteElementString(@"ConflictingApplicationTimerTick", @"", Write4_TimerTicks(((QUALALIA.BaseServices.Data.TimerTicks)o.@ConflictingApplicationTimerTick)));
            }
            {
                WriteElementString(@"ConflictingApplicationStatus", @"", Write5_CAStatus(((QUALALIA.ConflictingApplicationsManagement.CAStatus)o.@ConflictingApplicationStatus)));
            }
            {
                // The entries sit inside a ConflictingApplicationList wrapper. A null list leaves
                // out the wrapper; an empty list writes an empty wrapper. Entries are written with
                // isNullable true, so a null entry becomes a nil ConflictingApplication element
                // and keeps its position. For example, the list [app, null] gives two children,
                // and the second is marked nil.
                System.Collections.Generic.List<QUALALIA.ConflictingApplicationsManagement.ConflictingApplication> a = (System.Collections.Generic.List<QUALALIA.ConflictingApplicationsManagement.ConflictingApplication>)o.@ConflictingApplicationList;
                if (a != null) {
                    WriteStartElement(@"ConflictingApplicationList", @"");
                    for (int ia = 0; ia < ((System.Collections.ICollection)a).Count; ia++) {
                        Write9_ConflictingApplication(@"ConflictingApplication", @"", ((QUALALIA.ConflictingApplicationsManagement.ConflictingApplication)a[ia]), true, false);
                    }
                    WriteEndElement();
                }
            }
            WriteEndElement(o);
        }

        /// <summary>
        /// Writes one entry: string fields as text elements and enum fields through the converters,
        /// in the fixed order below. Null and exact-type handling follow the same rules as
        /// Write10_ConflictingApplications.
        /// </summary>
        private void Write9_ConflictingApplication(string n, string ns, QUALALIA.ConflictingApplicationsManagement.ConflictingApplication o, bool isNullable, bool needType) {
            if ((object)o == null) {
                if (isNullable) WriteNullTagLiteral(n, ns);
                return;
            }
            if (!needType) {
                System.Type t = o.GetType();
                if (t != typeof(QUALALIA.ConflictingApplicationsManagement.ConflictingApplication)) throw CreateUnknownTypeException(o);
            }
            WriteStartElement(n, ns, o, false, null);
            if (needType) WriteXsiType(@"ConflictingApplication", @"");
            {
                // WriteElementString skips a null string, so a null property leaves its element
                // absent rather than empty.
                WriteElementString(@"ParentAppId", @"", ((string)o.@ParentAppId));
            }
            {
                WriteElementString(@"ParentAppName", @"", ((string)o.@ParentAppName));
            }
            {
                WriteElementString(@"SubAppId", @"", ((string)o.@SubAppId));
            }
            {
                WriteElementString(@"SubAppName", @"", ((string)o.@SubAppName));
            }
            {
                WriteElementString(@"FileLocation", @"", ((string)o.@FileLocation));
            }
            {
                WriteElementString(@"AppVersion", @"", ((string)o.@AppVersion));
            }
            {
                WriteElementString(@"ApplicationTyp", @"", ((string)o.@ApplicationTyp));
            }
            {
                WriteElementString(@"CanBeSuspended", @"", Write6_CACanBeSuspended(((QUALALIA.ConflictingApplicationsManagement.CACanBeSuspended)o.@CanBeSuspended)));
            }
            {
                WriteElementString(@"ServiceProcessId", @"", ((string)o.@ServiceProcessId));
            }
            {
                // ShutDownBehaviour is typed as ApplicationStatus, so it shares the AppStatus
                // converter and accepts the same sixteen names.
                WriteElementString(@"ShutDownBehaviour", @"", Write7_ApplicationStatus(((QUALALIA.ConflictingApplicationsManagement.ApplicationStatus)o.@ShutDownBehaviour)));
            }
            {
                // RestartBehaviour is a plain string, unlike ShutDownBehaviour, so it is written
                // as-is with no name check.
                WriteElementString(@"RestartBehaviour", @"", ((string)o.@RestartBehaviour));
            }
            {
                WriteElementString(@"OperatingSystem", @"", ((string)o.@OperatingSystem));
            }
            {
                WriteElementString(@"OemId", @"", ((string)o.@OemId));
            }
            {
                WriteElementString(@"AppStatus", @"", Write7_ApplicationStatus(((QUALALIA.ConflictingApplicationsManagement.ApplicationStatus)o.@AppStatus)));
            }
            {
                WriteElementString(@"RuntimeTyp", @"", Write8_RuntimeTyps(((QUALALIA.ConflictingApplicationsManagement.RuntimeTyps)o.@RuntimeTyp)));
            }
            WriteEndElement(o);
        }

        /// <summary>
        /// Each converter maps a named enum member to the same text and has no fallback. For
        /// example, (RuntimeTyps)99 reaches the default case, and CreateInvalidEnumValueException
        /// reports "99" with the enum's full type name.
        /// </summary>
        private string Write8_RuntimeTyps(QUALALIA.ConflictingApplicationsManagement.RuntimeTyps v) {
            string s = null;
            switch (v) {
                case QUALALIA.ConflictingApplicationsManagement.RuntimeTyps.@Undefined: s = @"Undefined"; break;
                case QUALALIA.ConflictingApplicationsManagement.RuntimeTyps.@Process: s = @"Process"; break;
                case QUALALIA.ConflictingApplicationsManagement.RuntimeTyps.@Service: s = @"Service"; break;
                case QUALALIA.ConflictingApplicationsManagement.RuntimeTyps.@Library: s = @"Library"; break;
                case QUALALIA.ConflictingApplicationsManagement.RuntimeTyps.@Other: s = @"Other"; break;
                // The value is widened to Int64 and formatted with the invariant culture, so the
                // number in the message reads the same on every machine.
                default: throw CreateInvalidEnumValueException(((System.Int64)v).ToString(System.Globalization.CultureInfo.InvariantCulture), @"QUALALIA.ConflictingApplicationsManagement.RuntimeTyps");
            }
            return s;
        }

        private string Write7_ApplicationStatus(QUALALIA.ConflictingApplicationsManagement.ApplicationStatus v) {
            string s = null;
            switch (v) {
                case QUALALIA.ConflictingApplicationsManagement.ApplicationStatus.@Undefined: s = @"Undefined"; break;
                case QUALALIA.ConflictingApplicationsManagement.ApplicationStatus.@Alive: s = @"Alive"; break;
                case QUALALIA.ConflictingApplicationsManagement.ApplicationStatus.@Kill: s = @"Kill"; break;
                case QUALALIA.ConflictingApplicationsManagement.ApplicationStatus.@Deactivated: s = @"Deactivated"; break;
                case QUALALIA.ConflictingApplicationsManagement.ApplicationStatus.@Stop: s = @"Stop"; break;
                case QUALALIA.ConflictingApplicationsManagement.ApplicationStatus.@Close: s = @"Close"; break;
                case QUALALIA.ConflictingApplicationsManagement.ApplicationStatus.@Pause: s = @"Pause"; break;
                case QUALALIA.ConflictingApplicationsManagement.ApplicationStatus.@NotHandle: s = @"NotHandle"; break;
                case QUALALIA.ConflictingApplicationsManagement.ApplicationStatus.@Displayed: s = @"Displayed"; break;
                case QUALALIA.ConflictingApplicationsManagement.ApplicationStatus.@AccessDenied: s = @"AccessDenied"; break;
                case QUALALIA.ConflictingApplicationsManagement.ApplicationStatus.@ResolvedOnce: s = @"ResolvedOnce"; break;
                case QUALALIA.ConflictingApplicationsManagement.ApplicationStatus.@InvalidVersion: s = @"InvalidVersion"; break;
                case QUALALIA.ConflictingApplicationsManagement.ApplicationStatus.@Library: s = @"Library"; break;
                case QUALALIA.ConflictingApplicationsManagement.ApplicationStatus.@Error: s = @"Error"; break;
                case QUALALIA.ConflictingApplicationsManagement.ApplicationStatus.@Yes: s = @"Yes"; break;
                case QUALALIA.ConflictingApplicationsManagement.ApplicationStatus.@No: s = @"No"; break;
                default: throw CreateInvalidEnumValueException(((System.Int64)v).ToString(System.Globalization.CultureInfo.InvariantCulture), @"QUALALIA.ConflictingApplicationsManagement.ApplicationStatus");
            }
            return s;
        }

        private string Write6_CACanBeSuspended(QUALALIA.ConflictingApplicationsManagement.CACanBeSuspended v) {
            string s = null;
            switch (v) {
                case QUALALIA.ConflictingApplicationsManagement.CACanBeSuspended.@Undefined: s = @"Undefined"; break;
                case QUALALIA.ConflictingApplicationsManagement.CACanBeSuspended.@NotHandle: s = @"NotHandle"; break;
                case QUALALIA.ConflictingApplicationsManagement.CACanBeSuspended.@Yes: s = @"Yes"; break;
                case QUALALIA.ConflictingApplicationsManagement.CACanBeSuspended.@No: s = @"No"; break;
                case QUALALIA.ConflictingApplicationsManagement.CACanBeSuspended.@Time: s = @"Time"; break;
                case QUALALIA.ConflictingApplicationsManagement.CACanBeSuspended.@Other: s = @"Other"; break;
                default: throw CreateInvalidEnumValueException(((System.Int64)v).ToString(System.Globalization.CultureInfo.InvariantCulture), @"QUALALIA.ConflictingApplicationsManagement.CACanBeSuspended");
            }
            return s;
        }

        private string Write5_CAStatus(QUALALIA.ConflictingApplicationsManagement.CAStatus v) {
            string s = null;
            switch (v) {
                case QUALALIA.ConflictingApplicationsManagement.CAStatus.@Undefined: s = @"Undefined"; break;
                case QUALALIA.ConflictingApplicationsManagement.CAStatus.@FirstTime: s = @"FirstTime"; break;
                case QUALALIA.ConflictingApplicationsManagement.CAStatus.@RunTime: s = @"RunTime"; break;
                case QUALALIA.ConflictingApplicationsManagement.CAStatus.@NotHandle: s = @"NotHandle"; break;
                case QUALALIA.ConflictingApplicationsManagement.CAStatus.@Other: s = @"Other"; break;
                default: throw CreateInvalidEnumValueException(((System.Int64)v).ToString(System.Globalization.CultureInfo.InvariantCulture), @"QUALALIA.ConflictingApplicationsManagement.CAStatus");
            }
            return s;
        }

        /// <summary>
        /// The element text is the member name, such as Second30, not the enum's numeric value.
        /// </summary>
        private string Write4_TimerTicks(QUALALIA.BaseServices.Data.TimerTicks v) {
            string s = null;
            switch (v) {
                case QUALALIA.BaseServices.Data.TimerTicks.@Minute00: s = @"Minute00"; break;
                case QUALALIA.BaseServices.Data.TimerTicks.@Second5: s = @"Second5"; break;
                case QUALALIA.BaseServices.Data.TimerTicks.@Second10: s = @"Second10"; break;
                case QUALALIA.BaseServices.Data.TimerTicks.@Second30: s = @"Second30"; break;
                case QUALALIA.BaseServices.Data.TimerTicks.@Minute1: s = @"Minute1"; break;
                case QUALALIA.BaseServices.Data.TimerTicks.@Minute15: s = @"Minute15"; break;
                case QUALALIA.BaseServices.Data.TimerTicks.@Minute60: s = @"Minute60"; break;
                case QUALALIA.BaseServices.Data.TimerTicks.@Minute120: s = @"Minute120"; break;
                default: throw CreateInvalidEnumValueException(((System.Int64)v).ToString(System.Globalization.CultureInfo.InvariantCulture), @"QUALALIA.BaseServices.Data.TimerTicks");
            }
            return s;
        }

        private string Write3_SoftwareManagement(QUALALIA.ConflictingApplicationsManagement.SoftwareManagement v) {
            string s = null;
            switch (v) {
                case QUALALIA.ConflictingApplicationsManagement.SoftwareManagement.@Undefined: s = @"Undefined"; break;
                case QUALALIA.ConflictingApplicationsManagement.SoftwareManagement.@AutoManage: s = @"AutoManage"; break;
                case QUALALIA.ConflictingApplicationsManagement.SoftwareManagement.@IndividuallyManage: s = @"IndividuallyManage"; break;
                case QUALALIA.ConflictingApplicationsManagement.SoftwareManagement.@Ignore: s = @"Ignore"; break;
                default: throw CreateInvalidEnumValueException(((System.Int64)v).ToString(System.Globalization.CultureInfo.InvariantCulture), @"QUALALIA.ConflictingApplicationsManagement.SoftwareManagement");
            }
            return s;
        }

        /// <summary>
        /// Writes CreationDate first, then VersionInfo, following the same null and exact-type
        /// rules as the other element writers.
        /// </summary>
        private void Write2_BuildVersion(string n, string ns, QUALALIA.BaseServices.Data.BuildVersion o, bool isNullable, bool needType) {
            if ((object)o == null) {
                if (isNullable) WriteNullTagLiteral(n, ns);
                return;
            }
            if (!needType) {
                System.Type t = o.GetType();
                if (t != typeof(QUALALIA.BaseServices.Data.BuildVersion)) throw CreateUnknownTypeException(o);
            }
            WriteStartElement(n, ns, o, false, null);
            if (needType) WriteXsiType(@"BuildVersion", @"");
            {
                // A DateTime can never be null, so CreationDate is always present. FromDateTime
                // formats it as xsd:dateTime text, which needs no escaping, so it goes out through
                // WriteElementStringRaw.
                System.DateTime a = (System.DateTime)o.@CreationDate;
                WriteElementStringRaw(@"CreationDate", @"", FromDateTime(a));
            }
            {
                WriteElementString(@"VersionInfo", @"", ((string)o.@VersionInfo));
            }
            WriteEndElement(o);
        }

        /// <summary>
        /// The base class requires this override. Nothing is registered because every type above is
        /// written by a direct call.
        /// </summary>
        protected override void InitCallbacks() {
        }
    }
}
