#!/usr/bin/env bash
# Builds the solution and runs every test under Mono and Xvfb.
set -euo pipefail
cd "$(dirname "$0")"
export MONO_IOMAP=all
dotnet build Valrotia.sln
packages=$(dotnet nuget locals global-packages -l | sed 's/^global-packages: //')
out=$(mktemp)
# The runner's totals end its report; Mono then waits at exit for any thread a test left running, so
# the runner and what it started (one process group, under timeout) are stopped 30 s after its
# totals, or after 40 minutes.
# -noreset: libgdiplus opens and closes a display connection of its own before WinForms opens its
# one; without it, Xvfb resets when that first client leaves and WinForms may find no display.
timeout -k 10 2400 xvfb-run -a -n $((100 + RANDOM % 900)) -s "-screen 0 1280x1024x24 -noreset" mono "$packages/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe" tests/Valrotia.Tests/bin/Debug/net48/Valrotia.Tests.dll -noappdomain > "$out" 2>&1 &
runner=$!
until ! kill -0 "$runner" 2>/dev/null || grep -q "Total: [0-9]*, Errors" "$out"; do sleep 2; done
for _ in $(seq 15); do kill -0 "$runner" 2>/dev/null && sleep 2; done
kill "$runner" 2>/dev/null || true
wait "$runner" || true
cat "$out"
