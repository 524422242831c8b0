#!/usr/bin/env bash
# Builds and runs all tests, with the xref service's stand-in (stubs/XrefService) on
# 127.0.0.1:5099, where the tests point WIKILINKS_XREF_URL.
set -eu
cd "$(dirname "$0")/.."
dotnet build stubs/XrefService -v q --nologo
Logging__LogLevel__Default=Warning dotnet stubs/XrefService/bin/Debug/net10.0/XrefService.dll --urls http://127.0.0.1:5099 &
stub=$!
trap 'kill $stub' EXIT
for attempt in $(seq 60); do
  curl -s -o /dev/null http://127.0.0.1:5099/api/xref/query?uid=System.String && break
  sleep 0.5
done
dotnet test tests/WikiLinks.Tests
