#!/usr/bin/env bash
# Makes sure PostgreSQL runs on this machine with the role and the database "alrilio" (as the
# connection string BGEntities names them) and the schema loaded. Run as root or as postgres.
set -eu
cd "$(dirname "$0")/.."
as_postgres() { if [ "$(id -un)" = postgres ]; then "$@"; else su postgres -c "$(printf '%q ' "$@")"; fi; }
version=$(ls /etc/postgresql | sort -n | tail -n 1)
pg_ctlcluster "$version" main status >/dev/null 2>&1 || pg_ctlcluster "$version" main start
as_postgres psql -qtAc "SELECT 1 FROM pg_roles WHERE rolname = 'alrilio'" | grep -q 1 ||
  as_postgres psql -qc "CREATE ROLE alrilio LOGIN PASSWORD 'alrilio'"
as_postgres psql -qtAc "SELECT 1 FROM pg_database WHERE datname = 'alrilio'" | grep -q 1 ||
  as_postgres psql -qc "CREATE DATABASE alrilio OWNER alrilio"
export PGPASSWORD=alrilio
if [ -z "$(psql -h 127.0.0.1 -U alrilio -d alrilio -qtAc "SELECT to_regclass('public.\"Product\"')")" ]; then
  psql -h 127.0.0.1 -U alrilio -d alrilio -q -v ON_ERROR_STOP=1 -f src/App_Data/schema.sql
fi
