#!/usr/bin/env bash
# Builds every project of TorreVex.sln and runs the xunit tests under Mono (Xvfb for the Windows Forms parts).
set -euo pipefail
cd "$(dirname "$0")"
dotnet build TorreVex.sln
packages=$(dotnet nuget locals global-packages -l | sed 's/^global-packages: //')
export MONO_IOMAP=all
xvfb-run -a -e /dev/stderr -s "-ac -screen 0 1280x1024x24" mono "${packages%/}/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe" tests/bin/Debug/net48/TorreVex.Tests.dll
