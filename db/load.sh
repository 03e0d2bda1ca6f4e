#!/bin/sh
# Creates the databases quametia (DefaultConnection) and solmedex (SolmedexConnection) afresh and loads db/ into them.
# Functions load with check_function_bodies off; each file loads in a transaction of its own, and a file whose views
# or types need another file's tables is tried again after the others, until every file has loaded.
# Usage: PGHOST=... PGPORT=... PGUSER=... db/load.sh   (the user must be allowed to create databases)
set -e
cd "$(dirname "$0")"
export PGOPTIONS='-c client_min_messages=warning -c check_function_bodies=off'
run() { psql -X -q -v ON_ERROR_STOP=1 "$@" >/dev/null; }
for d in quametia solmedex; do
  run -d postgres -c "drop database if exists $d with (force)" \
    -c "create database $d template template0 encoding 'UTF8' locale 'C.UTF-8'"
  run -d $d -f common.sql
done
run -d quametia -f aspnet.sql
for d in quametia solmedex; do
  run -d $d -c "create table load_done (f text)"
  pending=$(ls $d/*.sql $d/views/*.sql 2>/dev/null || true)
  while [ -n "$pending" ]; do
    for f in $pending; do printf 'begin;\n\\i %s\ninsert into load_done values (%s);\ncommit;\n' "$f" "'$f'"; done |
      psql -X -q -d $d >/dev/null 2>&1 || true
    left=$(for f in $pending; do echo "$f"; done | grep -vxF "$(psql -X -At -d $d -c 'select f from load_done')" || true)
    if [ "$(echo $left)" = "$(echo $pending)" ]; then
      for f in $left; do run -1 -d $d -f "$f"; done
    fi
    pending=$(echo $left)
  done
  run -d $d -c "drop table load_done"
done
