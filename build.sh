#!/usr/bin/env bash
# Builds the whole solution and runs the tests under Mono; prints "N passed, N failed".
set -euo pipefail
cd "$(dirname "$0")"
dotnet build AutoScaleWeb.sln -nologo -v q -clp:ErrorsOnly
dotnet build tests/AutoScaleWeb.Tests.csproj -nologo -v q -clp:ErrorsOnly
runner=$(ls -d "${NUGET_PACKAGES:-$HOME/.nuget/packages}"/xunit.runner.console/2.9.3/tools/net48)/xunit.console.exe
set +e
mono "$runner" tests/bin/AutoScaleWeb.Tests.dll -parallel none "$@" | tee /tmp/autoscaleweb-tests.log
rc=${PIPESTATUS[0]}
set -e
summary=$(grep -E 'Total: [0-9]+' /tmp/autoscaleweb-tests.log | tail -1)
total=$(sed -E 's/.*Total: ([0-9]+).*/\1/' <<<"$summary")
failed=$(sed -E 's/.*Failed: ([0-9]+).*/\1/' <<<"$summary")
errors=$(sed -E 's/.*Errors: ([0-9]+).*/\1/' <<<"$summary")
skipped=$(sed -E 's/.*Skipped: ([0-9]+).*/\1/' <<<"$summary")
echo "$((total - failed - skipped)) passed, $((failed + errors)) failed"
exit $rc
