#!/usr/bin/env bash
# Builds the whole solution and runs all tests under Mono (xunit console runner, with an X display for WinForms).
set -euo pipefail
cd "$(dirname "$0")"
dotnet build DeltaSeries.slnx -nologo -v q
status=0
xvfb-run -a mono "$HOME/.nuget/packages/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe" \
    tests/bin/Debug/net48/DeltaSeries.Tests.dll | tee /tmp/xunit-summary.txt || status=$?
# The closing line in the plain form: "N passed, N failed".
sed -n 's/.*Total: \([0-9]*\), Errors: \([0-9]*\), Failed: \([0-9]*\), Skipped: \([0-9]*\).*/\1 \2 \3 \4/p' /tmp/xunit-summary.txt |
    awk '{ print "xunit: " $1 - $2 - $3 - $4 " passed, " $2 + $3 " failed, " $4 " skipped" }'
exit $status
