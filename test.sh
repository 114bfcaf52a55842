#!/usr/bin/env bash
# Builds the add-in, the host example and the tests, then runs the tests under Mono.
set -euo pipefail
cd "$(dirname "$0")"
dotnet build Calbedex.sln -c Release -nologo -v q -clp:ErrorsOnly
MONO_IOMAP=all mono tests/Calbedex.Tests/bin/Release/net48/Calbedex.Tests.exe -noColor
