#!/usr/bin/env bash
# Installs what is missing, starts PostgreSQL, creates the database if it is missing, builds, and serves the site
# on http://127.0.0.1:8080/ until stopped. "run.sh test" starts from an empty database, serves in the background,
# runs the tests in tests/ and exits with their code.
set -eu
cd "$(dirname "$0")"
missing=""
for package in mono-devel mono-fastcgi-server4 nginx-light; do
    dpkg -s $package > /dev/null 2>&1 || missing="$missing $package"
done
if [ -n "$missing" ]; then
    apt-get update -qq
    DEBIAN_FRONTEND=noninteractive apt-get install -y -qq $missing > /dev/null
fi
pg_ctlcluster 15 main start 2> /dev/null || pg_lsclusters | grep -q '^15 *main .* online'
sql() { runuser -u postgres -- psql -v ON_ERROR_STOP=1 -qtAc "$1"; }
[ -n "$(sql "SELECT 1 FROM pg_roles WHERE rolname = 'wpt'")" ] || sql "CREATE ROLE wpt LOGIN PASSWORD 'wpt'"
[ "${1:-}" != test ] || sql "DROP DATABASE IF EXISTS wpt"
if [ -z "$(sql "SELECT 1 FROM pg_database WHERE datname = 'wpt'")" ]; then
    sql "CREATE DATABASE wpt OWNER wpt"
    PGPASSWORD=wpt psql -h 127.0.0.1 -U wpt -d wpt -v ON_ERROR_STOP=1 -qf src/schema.sql
fi
dotnet build src/WPT.csproj -nologo -v q
mkdir -p obj
trap 'kill $(jobs -p) 2> /dev/null' EXIT
fastcgi-mono-server4 /applications=/:"$PWD" /socket=tcp:127.0.0.1:9000 > obj/fastcgi.log 2>&1 &
nginx -p "$PWD/" -c nginx.conf &
if [ "${1:-}" != test ]; then
    echo "Serving on http://127.0.0.1:8080/stubs/Login.aspx?UserID=admin&SecurityLevel=9 until stopped"
    wait
else
    for second in $(seq 60); do
        curl -sf -o /dev/null http://127.0.0.1:8080/stubs/Login.aspx && break
        sleep 1
    done
    dotnet test tests
fi
