#!/usr/bin/env bash
# Builds the solution and runs every test under Mono and Xvfb.
set -euo pipefail
cd "$(dirname "$0")"
export MONO_IOMAP=all
dotnet build Valrotia.sln
packages=$(dotnet nuget locals global-packages -l | sed 's/^global-packages: //')
# -noreset: libgdiplus opens and closes a display connection of its own before WinForms opens its
# one; without it, Xvfb resets when that first client leaves and WinForms may find no display.
xvfb-run -a -n $((100 + RANDOM % 900)) -s "-screen 0 1280x1024x24 -noreset" mono "$packages/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe" tests/Valrotia.Tests/bin/Debug/net48/Valrotia.Tests.dll -noappdomain
