#!/usr/bin/env bash
# Part of the phone stand-in (see README, "Using the app"): starts PostgreSQL with the data file
# (as root; KEEP_DATA=1 keeps the data of the last run), the back-end stand-in on 127.0.0.1:5080
# and the phone, which reads its commands from standard input. Arguments go to the phone.
set -euo pipefail
root=$(cd "$(dirname "$0")/../.." && pwd)
bash "$root/stubs/ErpService/setup-postgres.sh" ${KEEP_DATA:+--no-data} >&2
dotnet build -v q "$root/stubs/ErpService" >&2
dotnet build -v q "$root/stubs/PhoneHost" >&2
dotnet run --no-build --project "$root/stubs/ErpService" > "${TMPDIR:-/tmp}/erp-service.log" 2>&1 &
erp=$!
trap 'kill $erp 2>/dev/null' EXIT
for i in $(seq 60); do (exec 3<>/dev/tcp/127.0.0.1/5080) 2>/dev/null && break; sleep 1; done
dotnet run --no-build --project "$root/stubs/PhoneHost" -- "$@"
