#!/bin/bash
# Starts the web module on 127.0.0.1: a local PostgreSQL (its data under .run/um4web/pg, created
# with the schema EvroLor/sql/schema.sql on first start), the Mono FastCGI server and nginx.
# Settings (environment): UM4_PORT (web port, default 8080), UM4_FCGI_PORT (default UM4_PORT+1),
# UM4_PG_PORT (default 5433), UM4_DB / UM4_DB_USER / UM4_DB_PASSWORD (default evrolor).
# Stop everything with stop.sh.
set -euo pipefail

HERE=$(cd "$(dirname "$0")" && pwd)
ROOT=$(dirname "$HERE")
SITE=$HERE/src/UM4WebModul
RUN=$ROOT/.run/um4web
PORT=${UM4_PORT:-8080}
FCGI_PORT=${UM4_FCGI_PORT:-$((PORT + 1))}
PG_PORT=${UM4_PG_PORT:-5433}
DB=${UM4_DB:-evrolor}
DB_USER=${UM4_DB_USER:-evrolor}
DB_PASSWORD=${UM4_DB_PASSWORD:-evrolor}
SCHEMA=$ROOT/EvroLor/sql/schema.sql

alive() { [ -f "$1" ] && kill -0 "$(head -1 "$1")" 2>/dev/null; }
as_pg() { if [ "$(id -u)" = 0 ]; then runuser -u postgres -- "$@"; else "$@"; fi; }

# 1. Debian packages, when missing
missing=()
[ -f /usr/lib/mono/gac/System.Web.Mvc/3.0.0.0__31bf3856ad364e35/System.Web.Mvc.dll ] || missing+=(mono-complete)
command -v fastcgi-mono-server4 >/dev/null || missing+=(mono-fastcgi-server4)
command -v nginx >/dev/null || [ -x /usr/sbin/nginx ] || missing+=(nginx-light)
ls /usr/lib/postgresql/*/bin/initdb >/dev/null 2>&1 || missing+=(postgresql)
if [ ${#missing[@]} -gt 0 ]; then
  echo "Installing ${missing[*]} ..."
  apt-get update -qq
  DEBIAN_FRONTEND=noninteractive apt-get install -y -qq "${missing[@]}" >/dev/null
fi
command -v dotnet >/dev/null || { echo "The .NET SDK (dotnet) is needed to build the site." >&2; exit 1; }
NGINX=$(command -v nginx || echo /usr/sbin/nginx)
PGBIN=$(dirname "$(ls /usr/lib/postgresql/*/bin/initdb | sort -V | tail -1)")

mkdir -p "$RUN/tmp" "$RUN/nginx" "$RUN/pg"

# 2. PostgreSQL
PGDIR=$RUN/pg
if [ "$(id -u)" = 0 ]; then chown postgres:postgres "$PGDIR"; fi
if [ ! -f "$PGDIR/data/PG_VERSION" ]; then
  echo "Creating the database cluster in $PGDIR/data ..."
  as_pg "$PGBIN/initdb" -D "$PGDIR/data" -U postgres --auth-local=trust --auth-host=scram-sha-256 -E UTF8 --locale=C.UTF-8 --no-sync >"$PGDIR/initdb.log"
fi
if ! as_pg "$PGBIN/pg_ctl" -D "$PGDIR/data" status >/dev/null 2>&1; then
  as_pg "$PGBIN/pg_ctl" -D "$PGDIR/data" -l "$PGDIR/server.log" -w -t 60 \
    -o "-c listen_addresses=127.0.0.1 -p $PG_PORT -k $PGDIR" start >/dev/null
fi
PSQL=(psql -X -q -v ON_ERROR_STOP=1 -h "$PGDIR" -p "$PG_PORT")
if [ -z "$("${PSQL[@]}" -U postgres -d postgres -tAc "SELECT 1 FROM pg_database WHERE datname = '$DB'")" ]; then
  echo "Creating database $DB ..."
  "${PSQL[@]}" -U postgres -d postgres -v u="$DB_USER" -v p="$DB_PASSWORD" <<'SQL'
SELECT format('CREATE ROLE %I LOGIN PASSWORD %L', :'u', :'p')
WHERE NOT EXISTS (SELECT 1 FROM pg_roles WHERE rolname = :'u') \gexec
SQL
  "${PSQL[@]}" -U postgres -d postgres -c "CREATE DATABASE \"$DB\" OWNER \"$DB_USER\""
  rm -f "$PGDIR/schema.loaded"
fi
if [ ! -f "$PGDIR/schema.loaded" ]; then
  if [ -f "$SCHEMA" ]; then
    echo "Loading $SCHEMA ..."
    "${PSQL[@]}" -U "$DB_USER" -d "$DB" -1 -f "$SCHEMA" >/dev/null
    touch "$PGDIR/schema.loaded"
  else
    echo "Warning: $SCHEMA not found; the database stays empty." >&2
  fi
fi

# 3. Build and connection string
echo "Building the site ..."
dotnet build "$HERE/UM4WebModul.csproj" -nologo -v q -clp:ErrorsOnly >"$RUN/build.log" 2>&1 || { cat "$RUN/build.log" >&2; exit 1; }
CONN="Host=127.0.0.1;Port=$PG_PORT;Database=$DB;Username=$DB_USER;Password=$DB_PASSWORD"
sed -i "s|\(<add name=\"EvroLor\" connectionString=\"\)[^\"]*\"|\1$CONN\"|" "$SITE/Web.config"

# 4. Mono FastCGI server and nginx
if ! alive "$RUN/fastcgi.pid"; then
  TMPDIR=$RUN/tmp MONO_IOMAP=all setsid fastcgi-mono-server4 /applications=/:"$SITE"/ \
    /socket=tcp:127.0.0.1:"$FCGI_PORT" >"$RUN/fastcgi.log" 2>&1 </dev/null &
  echo $! >"$RUN/fastcgi.pid"
fi
if ! alive "$RUN/nginx.pid"; then
  sed -e "s|@RUN@|$RUN|g" -e "s|@SITE@|$SITE|g" -e "s|@PORT@|$PORT|g" -e "s|@FCGI_PORT@|$FCGI_PORT|g" \
    "$HERE/nginx.conf.in" >"$RUN/nginx.conf"
  "$NGINX" -p "$RUN/" -e "$RUN/nginx-error.log" -c "$RUN/nginx.conf"
fi

for _ in $(seq 60); do
  (exec 3<>"/dev/tcp/127.0.0.1/$FCGI_PORT") 2>/dev/null && break
  alive "$RUN/fastcgi.pid" || { cat "$RUN/fastcgi.log" >&2; exit 1; }
  sleep 0.5
done
echo "UM4 web module: http://127.0.0.1:$PORT/  (server log: $RUN/fastcgi.log)"
