#!/usr/bin/env bash
# Builds everything (the native stand-ins in stubs/ included) and runs all tests under Mono,
# with Xvfb for the dialogs. The runner's summary line closes the output.
set -eo pipefail
cd "$(dirname "$0")"
dotnet build QUALALIA.sln -nologo -v quiet
runner="${NUGET_PACKAGES:-$HOME/.nuget/packages}/xunit.runner.console/2.9.3/tools/net472/xunit.console.exe"
xvfb-run -a mono "$runner" Tests/bin/Debug/net48/QUALALIA.Tests.dll -parallel none -noshadow
