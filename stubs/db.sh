#!/usr/bin/env bash
# Starts the repository database on this machine: a PostgreSQL server of its own on the port
# that CimToolsUtilities/sql/odbc.ini names, with the database "cimvalidator" holding the
# schema and the sample model, and "cimvalidator_rules" holding the schema alone. Run again, it
# keeps the server and loads both databases anew.
set -euo pipefail
root=$(cd "$(dirname "$0")/.." && pwd)
port=$(sed -n 's/^Port *= *//p' "$root/CimToolsUtilities/sql/odbc.ini")
bin=/usr/lib/postgresql/15/bin
data=${CIMVALIDATOR_PGDATA:-/tmp/cimvalidator-pg}

# The server refuses to run as root.
as_owner() { if [ "$(id -u)" = 0 ]; then runuser -u postgres -- "$@"; else "$@"; fi; }

if ! as_owner "$bin/pg_ctl" -D "$data" status >/dev/null 2>&1; then
    if [ ! -f "$data/PG_VERSION" ]; then
        mkdir -p "$data"
        [ "$(id -u)" = 0 ] && chown postgres "$data"
        as_owner "$bin/initdb" -D "$data" -U postgres -A trust >/dev/null
    fi
    as_owner "$bin/pg_ctl" -D "$data" -l "$data/server.log" -w \
        -o "-p $port -k /tmp -c listen_addresses=localhost" start >/dev/null
fi

export PGOPTIONS='-c client_min_messages=warning'
psql=(psql -h localhost -p "$port" -U postgres -q -v ON_ERROR_STOP=1)
for db in cimvalidator cimvalidator_rules; do
    "${psql[@]}" -d postgres -c "DROP DATABASE IF EXISTS $db" -c "CREATE DATABASE $db"
    "${psql[@]}" -d "$db" -f "$root/CimToolsUtilities/sql/repository.sql"
done
"${psql[@]}" -d cimvalidator -f "$root/stubs/sample-model.sql"
