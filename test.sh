#!/usr/bin/env bash
# Builds EvroLor.slnx and runs all its tests on this machine.
# Installs the Debian packages it needs when they are missing (apt-get, as root or through sudo),
# starts a throwaway PostgreSQL on 127.0.0.1 for the run, exports its connection string as
# EVROLOR_TEST_DB and stops it afterwards. Exits with the exit code of `dotnet test`.
set -euo pipefail
cd "$(dirname "$0")"

PORT=${EVROLOR_PG_PORT:-55432}

need=()
command -v mono >/dev/null || need+=(mono-complete)
command -v fastcgi-mono-server4 >/dev/null || need+=(mono-fastcgi-server4)
command -v nginx >/dev/null || [ -x /usr/sbin/nginx ] || need+=(nginx-light)
ls /usr/lib/postgresql/*/bin/initdb >/dev/null 2>&1 || need+=(postgresql)
if [ ${#need[@]} -gt 0 ]; then
  SUDO=; [ "$(id -u)" -eq 0 ] || SUDO=sudo
  $SUDO apt-get update
  $SUDO env DEBIAN_FRONTEND=noninteractive apt-get install -y "${need[@]}"
fi
command -v dotnet >/dev/null || { echo "test.sh: the .NET SDK (dotnet) is required" >&2; exit 1; }

# Throwaway PostgreSQL: own data folder, own port, gone after the run.
PGBIN=$(dirname "$(ls /usr/lib/postgresql/*/bin/initdb | sort -V | tail -1)")
R=$(mktemp -d /tmp/evrolor-pg.XXXXXX)
as_pg() { if [ "$(id -u)" -eq 0 ]; then runuser -u postgres -- "$@"; else "$@"; fi; }
[ "$(id -u)" -eq 0 ] && chown postgres:postgres "$R"
stop_pg() {
  as_pg "$PGBIN/pg_ctl" -D "$R/data" -m fast -w stop >/dev/null 2>&1 || true
  rm -rf "$R"
}
trap stop_pg EXIT
as_pg "$PGBIN/initdb" -D "$R/data" -U postgres --auth-local=trust --auth-host=scram-sha-256 \
  -E UTF8 --locale=C.UTF-8 --no-sync >/dev/null
as_pg "$PGBIN/pg_ctl" -D "$R/data" -l "$R/server.log" -w -t 60 \
  -o "-c listen_addresses=127.0.0.1 -p $PORT -k $R -c fsync=off" start >/dev/null ||
  { cat "$R/server.log" >&2; echo "test.sh: PostgreSQL did not start (port $PORT in use? set EVROLOR_PG_PORT)" >&2; exit 1; }
"$PGBIN/psql" -q -v ON_ERROR_STOP=1 -h "$R" -p "$PORT" -U postgres \
  -c "CREATE ROLE evrolor LOGIN PASSWORD 'evrolor'" -c "CREATE DATABASE evrolor_test OWNER evrolor"
export EVROLOR_TEST_DB="Host=127.0.0.1;Port=$PORT;Username=evrolor;Password=evrolor;Database=evrolor_test"

export MONO_ENV_OPTIONS=${MONO_ENV_OPTIONS:---debug}   # line numbers in stack traces
rc=0
dotnet test EvroLor.slnx "$@" || rc=$?
exit $rc
