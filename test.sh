#!/usr/bin/env bash
# Builds everything and runs the tests (they start the SQL Server stand-in themselves).
set -euo pipefail
cd "$(dirname "$0")"
export MONO_IOMAP=all
dotnet build stubs/TdsServer/TdsServer.csproj -c Release -nologo -v q
dotnet test tests/Tests.csproj
