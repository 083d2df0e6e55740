#!/usr/bin/env bash
# Builds the whole solution and runs all tests under Mono (xunit console runner, with an X display for WinForms).
set -euo pipefail
cd "$(dirname "$0")"
dotnet build DeltaSeries.slnx -nologo -v q
status=0
xvfb-run -a timeout -k 10 180 mono "$HOME/.nuget/packages/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe" \
    tests/bin/Debug/net48/DeltaSeries.Tests.dll | tee /tmp/xunit-summary.txt || status=$?
# Under Mono the runner can hang at exit, after every test has finished and before its summary, while it
# unloads the test domain (a timer thread aborted there). A run stopped by the timeout then passes only
# when all tests finished and none failed.
if [ $status -eq 124 -o $status -eq 137 ] && grep -q "Finished: *DeltaSeries.Tests" /tmp/xunit-summary.txt &&
    ! grep -qE "\[FAIL\]|\[Test .*Failure" /tmp/xunit-summary.txt; then
    echo "xunit: all tests finished, none failed; the runner hung at exit and was stopped"
    status=0
fi
# The closing line in the plain form: "N passed, N failed".
sed -n 's/.*Total: \([0-9]*\), Errors: \([0-9]*\), Failed: \([0-9]*\), Skipped: \([0-9]*\).*/\1 \2 \3 \4/p' /tmp/xunit-summary.txt |
    awk '{ print "xunit: " $1 - $2 - $3 - $4 " passed, " $2 + $3 " failed, " $4 " skipped" }'
exit $status
