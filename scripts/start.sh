#!/usr/bin/env bash
# Builds the site, makes sure PostgreSQL runs with the schema (and, in an empty database, the example
# data), then serves src/ with xsp4 on http://127.0.0.1:8080/ (PORT overrides the port).
set -eu
cd "$(dirname "$0")/.."
dotnet build src/AlriLio.csproj
bash scripts/db.sh
export PGPASSWORD=alrilio
if [ "$(psql -h 127.0.0.1 -U alrilio -d alrilio -qtAc 'SELECT count(*) FROM "Product"')" = 0 ]; then
  psql -h 127.0.0.1 -U alrilio -d alrilio -q -v ON_ERROR_STOP=1 -f src/App_Data/example-data.sql
fi
cd src
exec xsp4 --address 127.0.0.1 --port "${PORT:-8080}" --nonstop
