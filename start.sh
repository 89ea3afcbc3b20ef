#!/usr/bin/env bash
# Starts the conflicting-applications manager the way the client does, on the current display:
# prepares the common data directory and the registry values (in a registry of its own), makes the
# initial decisions profile from the common list as an installer would, writes the protocol file
# (sender, CALLTIMES_START, enabled), starts the client stand-in MobileConnect and then the manager.
# Usage: ./start.sh [mode]   (a ConflictingAppsMode name; Interactive when none is given)
set -euo pipefail
cd "$(dirname "$0")"
home=${QUALALIA_HOME:-/tmp/qualalia}
data=$home/data/
bin=QUALALIA.ConflictingApplicationsManagement/bin/Debug/net48
export MONO_REGISTRY_PATH=$home/registry

dotnet build QUALALIA.sln -nologo -v quiet
mkdir -p "$data"
csharp -e "var key = Microsoft.Win32.Registry.LocalMachine.CreateSubKey(@\"SOFTWARE\QUALALIA\ConflictingApplicationsManagement\");
    key.SetValue(\"CommonApplicationDataDirectory\", \"$data\"); key.SetValue(\"ConfAppsMode\", \"${1:-Interactive}\"); key.Close();"
[ -f "${data}ConflictingApplicationsDecisions.xml" ] || cp $bin/ConflictingApplications.xml "${data}ConflictingApplicationsDecisions.xml"
cat > "${data}ConflictingApplicationsProtocol.xml" <<END
<?xml version="1.0"?>
<ConflictingApplicationProt>
  <Sender>CASender_Installation</Sender>
  <CallTimes>CALLTIMES_START</CallTimes>
  <Enable>true</Enable>
  <TimerTick>Second5</TimerTick>
</ConflictingApplicationProt>
END

stubs/bin/MobileConnect &
client=$!
trap 'kill $client 2>/dev/null || true' EXIT
echo "Client MobileConnect runs (pid $client); the manager logs to ${data}ConflictingApplications.log"
mono $bin/QUALALIA.ConflictingApplicationsManagement.exe
