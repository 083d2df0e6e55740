#!/usr/bin/env bash
# Builds the whole solution and runs all tests under Mono (xunit console runner, with an X display for WinForms).
set -euo pipefail
cd "$(dirname "$0")"
dotnet build DeltaSeries.slnx -nologo -v q
xvfb-run -a mono "$HOME/.nuget/packages/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe" tests/bin/Debug/net48/DeltaSeries.Tests.dll
