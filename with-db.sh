#!/usr/bin/env bash
# Starts the local PostgreSQL cluster (standing in here for SQL Server), creates the role and the
# database with its schema the first time, then runs the given command with the settings that
# point DbHelperSQL at it. Usage: bash with-db.sh dotnet test
set -e
cd "$(dirname "$0")"
read -r ver cluster port status _ < <(pg_lsclusters -h | head -n 1)
[ "$status" = online ] || pg_ctlcluster "$ver" "$cluster" start
as_postgres() { (cd / && runuser -u postgres -- "$@"); }
sql() { as_postgres psql -p "$port" -tAq -v name=obmevan <<< "$1"; }
sql "SELECT 1 FROM pg_roles WHERE rolname = :'name'" | grep -q 1 ||
    sql "CREATE ROLE :\"name\" LOGIN PASSWORD :'name'"
export OBMEVAN_DB_PROVIDER=Npgsql
export OBMEVAN_DB_CONNECTION="Host=127.0.0.1;Port=$port;Username=obmevan;Password=obmevan;Database=obmevan"
if ! sql "SELECT 1 FROM pg_database WHERE datname = :'name'" | grep -q 1; then
    as_postgres createdb -p "$port" -O obmevan obmevan
    PGPASSWORD=obmevan psql -h 127.0.0.1 -p "$port" -U obmevan -d obmevan -q -v ON_ERROR_STOP=1 \
        -f OBMEVAN.Data.SqlDbDAL/src/schema.sql
fi
exec "$@"
