#!/usr/bin/env bash
# Builds every project (the native stand-ins included) and runs the tests under Mono.
set -euo pipefail
cd "$(dirname "$0")"
dotnet build BradaTo.sln -c Release
mono "${NUGET_PACKAGES:-$HOME/.nuget/packages}/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe" \
    tests/bin/Release/net48/Tests.dll -noshadow -xml tests/bin/results.xml
