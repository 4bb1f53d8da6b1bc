#!/usr/bin/env bash
# Builds the whole solution and runs the tests under Mono; prints "N passed, N failed".
# ./build.sh --no-test only builds.
set -euo pipefail
cd "$(dirname "$0")"
(cd 004_AutoScaleWeb/web && npm install --no-audit --no-fund --silent)
mkdir -p 004_AutoScaleWeb/web/Scripts
cp 004_AutoScaleWeb/web/node_modules/jquery/dist/jquery.min.js 004_AutoScaleWeb/web/Scripts/
dotnet build AutoScaleWeb.sln -nologo -v q -clp:ErrorsOnly
[ "${1:-}" = "--no-test" ] && exit 0
dotnet build tests/AutoScaleWeb.Tests.csproj -nologo -v q -clp:ErrorsOnly
# the runner sits beside the tests and runs them in its own domain (-noappdomain: Mono can hang unloading one)
cp -n "${NUGET_PACKAGES:-$HOME/.nuget/packages}"/xunit.runner.console/2.9.3/tools/net48/xunit.* tests/bin/
set +e
mono tests/bin/xunit.console.exe tests/bin/AutoScaleWeb.Tests.dll -parallel none -noappdomain "$@" | tee /tmp/autoscaleweb-tests.log
rc=${PIPESTATUS[0]}
set -e
summary=$(grep -E 'Total: [0-9]+' /tmp/autoscaleweb-tests.log | tail -1)
total=$(sed -E 's/.*Total: ([0-9]+).*/\1/' <<<"$summary")
failed=$(sed -E 's/.*Failed: ([0-9]+).*/\1/' <<<"$summary")
errors=$(sed -E 's/.*Errors: ([0-9]+).*/\1/' <<<"$summary")
skipped=$(sed -E 's/.*Skipped: ([0-9]+).*/\1/' <<<"$summary")
echo "$((total - failed - skipped)) passed, $((failed + errors)) failed"
exit $rc
