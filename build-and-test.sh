#!/usr/bin/env bash
# Builds the solution and runs every test under Mono and Xvfb.
set -euo pipefail
cd "$(dirname "$0")"
export MONO_IOMAP=all
dotnet build Valrotia.sln
packages=$(dotnet nuget locals global-packages -l | sed 's/^global-packages: //')
xvfb-run -a -n $((100 + RANDOM % 900)) mono "$packages/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe" tests/Valrotia.Tests/bin/Debug/net48/Valrotia.Tests.dll -noappdomain
