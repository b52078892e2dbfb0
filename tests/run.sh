#!/bin/bash
# Builds the program and the tests, then runs the tests with xunit's console runner under Mono
# inside Xvfb. Prints the runner's summary.
set -e
cd "$(dirname "$0")/.."
dotnet build app/QUADATIA.App.csproj -c Release -nologo -v q
dotnet build tests/QUADATIA.Tests.csproj -c Release -nologo -v q
packages=$(dotnet nuget locals global-packages -l | sed 's/^global-packages: //')
runner="$packages/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe"
cd tests/bin/Release/net48
MONO_IOMAP=all xvfb-run -a mono "$runner" QUADATIA.Tests.dll -noshadow "$@"
