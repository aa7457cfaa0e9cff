#!/usr/bin/env bash
# Builds every project of Mirilix.sln; "./build.sh test" also runs all tests (under Mono, in Xvfb).
set -euo pipefail
cd "$(dirname "$0")"
dotnet build Mirilix.sln -nologo -v:q
if [ "${1:-}" = test ]; then
  MONO_IOMAP=all xvfb-run -a dotnet test Mirilix.sln --no-build -nologo -m:1 --blame-hang-timeout 5m
fi
