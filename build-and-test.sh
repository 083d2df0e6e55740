#!/usr/bin/env bash
# Builds the whole solution and runs all tests under Mono (xunit console runner, with an X display for WinForms).
set -euo pipefail
cd "$(dirname "$0")"
dotnet build DeltaSeries.slnx -nologo -v q
status=0
xvfb-run -a timeout -k 10 180 mono "$HOME/.nuget/packages/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe" \
    tests/bin/Debug/net48/DeltaSeries.Tests.dll | tee /tmp/xunit-summary.txt || status=$?
# Under Mono the runner can hang at exit, after its summary, while it unloads the test domain (a timer
# thread aborted there). A run stopped by the timeout then counts as its summary says.
if [ $status -eq 124 -o $status -eq 137 ] && grep -q "Errors: 0, Failed: 0" /tmp/xunit-summary.txt; then
    status=0
fi
# The closing line in the plain form: "N passed, N failed".
sed -n 's/.*Total: \([0-9]*\), Errors: \([0-9]*\), Failed: \([0-9]*\), Skipped: \([0-9]*\).*/\1 \2 \3 \4/p' /tmp/xunit-summary.txt |
    awk '{ print "xunit: " $1 - $2 - $3 - $4 " passed, " $2 + $3 " failed, " $4 " skipped" }'
exit $status
