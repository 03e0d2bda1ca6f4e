#!/bin/sh
# Creates the databases quametia (DefaultConnection) and solmedex (SolmedexConnection) afresh and loads db/ into them:
# function bodies unchecked, so the files load in any order; views (<db>/views/) after the tables.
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
  for f in $d/*.sql $d/views/*.sql; do if [ -e "$f" ]; then run -d $d -f "$f"; fi; done
done
