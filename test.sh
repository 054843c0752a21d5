#!/usr/bin/env bash
# Builds everything and runs the tests (they start the SQL Server stand-in themselves).
set -euo pipefail
cd "$(dirname "$0")"
export MONO_IOMAP=all
dotnet test tests/Tests.csproj
