#!/usr/bin/env bash
# Restores and builds every part in the solution, then runs the tests under Mono.
set -euo pipefail
cd "$(dirname "$0")"
export MONO_IOMAP=all
# Mono finds the native stand-ins of stubs/ (ole32, ThesyconCom, KalAccess) only on the library path.
export LD_LIBRARY_PATH="$PWD/tests/bin/Release${LD_LIBRARY_PATH:+:$LD_LIBRARY_PATH}"
dotnet build QACT.sln -c Release -m -nologo -clp:ErrorsOnly
runner=$(ls "${NUGET_PACKAGES:-$HOME/.nuget/packages}"/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe)
out=$(mktemp)
status=0
xvfb-run -a mono "$runner" tests/bin/Release/QACT.Tests.dll -parallel none -appdomains denied | tee "$out" || status=$?
# The runner's summary as the plain closing line: passed, failed, skipped (Errors are failures
# outside the tests, not counted in Total).
sed -n 's/.*Total: \([0-9]*\), Errors: \([0-9]*\), Failed: \([0-9]*\), Skipped: \([0-9]*\).*/\1 \2 \3 \4/p' "$out" |
  awk '{ print "Tests: " ($1 - $3 - $4) " passed, " $3 " failed, " $4 " skipped" ($2 ? ", " $2 " errors" : "") }'
exit $status
