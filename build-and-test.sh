#!/usr/bin/env bash
# Builds everything (the program, the stand-ins, the tests) and runs the tests under Mono and Xvfb.
set -eo pipefail
cd "$(dirname "$0")"
dotnet build BranoRex.sln -nologo -v q -clp:NoSummary
# The runner sits beside the tests, so that Application.StartupPath is the output folder (html/, options files).
cp "${NUGET_PACKAGES:-$HOME/.nuget/packages}"/xunit.runner.console/2.9.3/tools/net48/* tests/BranoRex.Tests/bin/Debug/net48/
out=$(mktemp)
set +e
(cd tests/BranoRex.Tests/bin/Debug/net48 && MONO_IOMAP=all xvfb-run -a -s "-screen 0 1280x1024x24" \
    mono xunit.console.exe BranoRex.Tests.dll -parallel none -noshadow) 2>&1 | tee "$out"
rc=${PIPESTATUS[0]}
set -e
total=$(sed -n 's/.*Total: \([0-9]*\), Errors: \([0-9]*\), Failed: \([0-9]*\), Skipped: \([0-9]*\).*/\1 \2 \3 \4/p' "$out" | tail -1)
rm -f "$out"
if [ -n "$total" ]; then
    set -- $total
    echo "Tests: $(( $1 - $2 - $3 - $4 )) passed, $(( $2 + $3 )) failed, $4 skipped"
else
    echo "Tests: 0 passed, 1 failed"
    rc=1
fi
exit $rc
