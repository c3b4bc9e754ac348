#!/usr/bin/env bash
# Stand-in for the SQL Server ("Brims", "vDispatch") and AS400 hosts: starts the local PostgreSQL cluster
# when it is down, then (re)creates the login role and the three databases from schema.sql.
set -e
cd "$(dirname "$0")"
pg_lsclusters --no-header | while read -r ver name port status rest; do
    case "$status" in online*) ;; *) pg_ctlcluster "$ver" "$name" start ;; esac
done
runuser -u postgres -- psql -q -v ON_ERROR_STOP=1 -d postgres < schema.sql
