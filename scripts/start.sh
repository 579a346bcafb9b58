#!/usr/bin/env bash
# Builds the site, makes sure PostgreSQL runs with the schema (and, in an empty database, the example
# data), then serves src/ on http://127.0.0.1:8080/ (PORT overrides the port). The host is the
# stand-in for xsp4 in stubs/SiteHost (xsp4 4.2 does not start on Debian 12's Mono 6.8).
set -eu
cd "$(dirname "$0")/.."
dotnet build src/AlriLio.csproj
dotnet build stubs/SiteHost/SiteHost.csproj -o src/bin
bash scripts/db.sh
export PGPASSWORD=alrilio
if [ "$(psql -h localhost -U alrilio -d alrilio -qtAc 'SELECT count(*) FROM "Product"')" = 0 ]; then
  psql -h localhost -U alrilio -d alrilio -q -v ON_ERROR_STOP=1 -f src/App_Data/example-data.sql
fi
exec mono src/bin/AlriLio.SiteHost.exe src "${PORT:-8080}"
