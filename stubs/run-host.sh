#!/usr/bin/env bash
# Builds the add-in and the stand-in host, starts the repository database with the sample model
# (db.sh) and opens the host window on the sample model and sample settings.
set -euo pipefail
root=$(cd "$(dirname "$0")/.." && pwd)
dotnet build "$root/stubs/Host/Host.csproj" -nologo -v q
bash "$root/stubs/db.sh"
export ODBCINI="$root/CimToolsUtilities/sql/odbc.ini" MONO_IOMAP=all
exec mono "$root/stubs/Host/bin/Debug/net48/Host.exe" cimvalidator "$root/stubs/sample-settings.txt"
