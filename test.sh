#!/usr/bin/env bash
# Builds the add-in, the host example and the tests, then runs the tests under Mono.
set -uo pipefail
cd "$(dirname "$0")"
dotnet build Calbedex.sln -c Release -nologo -v q -clp:ErrorsOnly || exit 1
out=$(mktemp)
for attempt in 1 2; do
  MONO_IOMAP=all mono tests/Calbedex.Tests/bin/Release/net48/Calbedex.Tests.exe -noColor "$@" 2>&1 | tee "$out"
  status=${PIPESTATUS[0]}
  rm -f mono_crash.*.json
  # Mono sometimes aborts while shutting down after the run has finished; the summary decides,
  # and a run that aborted before its summary is run once more.
  summary=$(grep -a 'Total: [0-9]*, Errors: [0-9]*, Failed: [0-9]*' "$out" | tail -1)
  [ -n "$summary" ] && break
done
if [ -n "$summary" ] && echo "$summary" | grep -q 'Errors: 0, Failed: 0'; then status=0; elif [ $status -eq 0 ]; then status=1; fi
rm -f "$out"
exit $status
