#!/usr/bin/env bash
# Part of the stand-in for the ERP back-end service (see README, "Stand-ins").
# Installs PostgreSQL from Debian's packages where it is missing, starts it, creates the role
# sheriff (password sheriff) and, unless --no-data is given, the database sheriff from
# db/schema.sql, db/schema-*.sql and db/data.sql. Run as root.
set -euo pipefail
here=$(cd "$(dirname "$0")" && pwd)
if ! ls /usr/lib/postgresql/*/bin/postgres >/dev/null 2>&1; then
  export DEBIAN_FRONTEND=noninteractive
  apt-get update -qq
  apt-get install -y -qq postgresql >/dev/null
fi
ver=$(ls /usr/lib/postgresql | sort -n | tail -1)
pg_lsclusters -h | grep -q "^$ver *main " || pg_createcluster "$ver" main >/dev/null
pg_ctlcluster "$ver" main start >/dev/null 2>&1 || true
for i in $(seq 60); do pg_isready -q -h 127.0.0.1 -p 5432 && break; sleep 1; done
pg_isready -q -h 127.0.0.1 -p 5432
sql() { PGOPTIONS="-c client_min_messages=warning" runuser -u postgres -- psql -v ON_ERROR_STOP=1 -qAt "$@"; }
[ "$(sql -c "SELECT 1 FROM pg_roles WHERE rolname = 'sheriff'")" = 1 ] || sql -c "CREATE ROLE sheriff LOGIN SUPERUSER PASSWORD 'sheriff'"
if [ "${1:-}" != "--no-data" ]; then
  sql -c "DROP DATABASE IF EXISTS sheriff WITH (FORCE)" -c "CREATE DATABASE sheriff OWNER sheriff"
  PGPASSWORD=sheriff psql -v ON_ERROR_STOP=1 -q -h 127.0.0.1 -U sheriff -d sheriff -f "$here/db/schema.sql" $(for f in "$here"/db/schema-*.sql; do [ -e "$f" ] && echo "-f $f"; done) -f "$here/db/data.sql" >/dev/null
fi
echo "PostgreSQL $ver is running on 127.0.0.1:5432 (role sheriff)."
