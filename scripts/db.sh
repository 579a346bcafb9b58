#!/usr/bin/env bash
# Makes sure PostgreSQL runs on this machine with the role "alrilio" and a database with the schema
# loaded: "alrilio" (the site's, as its connection string BGEntities names it) or the one given.
# Run as root or as postgres.
set -eu
database=${1:-alrilio}
cd "$(dirname "$0")/.."
as_postgres() { if [ "$(id -un)" = postgres ]; then "$@"; else su postgres -c "$(printf '%q ' "$@")"; fi; }
version=$(ls /etc/postgresql | sort -n | tail -n 1)
pg_ctlcluster "$version" main status >/dev/null 2>&1 || pg_ctlcluster "$version" main start
as_postgres psql -qtAc "SELECT 1 FROM pg_roles WHERE rolname = 'alrilio'" | grep -q 1 ||
  as_postgres psql -qc "CREATE ROLE alrilio LOGIN PASSWORD 'alrilio'"
as_postgres psql -qtAc "SELECT 1 FROM pg_database WHERE datname = '$database'" | grep -q 1 ||
  as_postgres psql -qc "CREATE DATABASE $database OWNER alrilio"
export PGPASSWORD=alrilio
if [ -z "$(psql -h localhost -U alrilio -d "$database" -qtAc "SELECT to_regclass('public.\"Product\"')")" ]; then
  psql -h localhost -U alrilio -d "$database" -q -v ON_ERROR_STOP=1 -f src/App_Data/schema.sql
fi
