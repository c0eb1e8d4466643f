#!/usr/bin/env bash
# Restores and builds every part in the solution, then runs the tests under Mono.
set -euo pipefail
cd "$(dirname "$0")"
export MONO_IOMAP=all
# Mono finds the native stand-ins of stubs/ (ole32, ThesyconCom, KalAccess) only on the library path.
export LD_LIBRARY_PATH="$PWD/tests/bin/Release${LD_LIBRARY_PATH:+:$LD_LIBRARY_PATH}"
dotnet build QACT.sln -c Release -m -nologo -clp:ErrorsOnly
runner=$(ls "${NUGET_PACKAGES:-$HOME/.nuget/packages}"/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe)
xvfb-run -a mono "$runner" tests/bin/Release/QACT.Tests.dll -parallel none -appdomains denied
