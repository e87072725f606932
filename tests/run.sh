#!/usr/bin/env bash
# Builds everything and runs all tests: starts the repository database with the sample model
# (stubs/db.sh), then runs the xunit tests under Mono in a virtual display.
set -euo pipefail
root=$(cd "$(dirname "$0")/.." && pwd)
bash "$root/stubs/db.sh"
export ODBCINI="$root/CimToolsUtilities/sql/odbc.ini" MONO_IOMAP=all
xvfb-run -a dotnet test "$root/CimContextorValidator.slnx" -nologo
