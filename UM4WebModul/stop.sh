#!/bin/bash
# Stops what start.sh started: nginx, the Mono FastCGI server and the local PostgreSQL.
HERE=$(cd "$(dirname "$0")" && pwd)
RUN=$(dirname "$HERE")/.run/um4web

stop_pid() {
  local f=$1 pid
  [ -f "$f" ] || return 0
  pid=$(head -1 "$f")
  if kill -0 "$pid" 2>/dev/null; then
    kill "$pid"
    for _ in $(seq 50); do kill -0 "$pid" 2>/dev/null || break; sleep 0.1; done
    kill -0 "$pid" 2>/dev/null && kill -9 "$pid"
  fi
  rm -f "$f"
}

stop_pid "$RUN/nginx.pid"
stop_pid "$RUN/fastcgi.pid"
if [ -f "$RUN/pg/data/PG_VERSION" ]; then
  PGBIN=$(dirname "$(ls /usr/lib/postgresql/*/bin/pg_ctl | sort -V | tail -1)")
  if [ "$(id -u)" = 0 ]; then
    runuser -u postgres -- "$PGBIN/pg_ctl" -D "$RUN/pg/data" -m fast -w stop >/dev/null 2>&1
  else
    "$PGBIN/pg_ctl" -D "$RUN/pg/data" -m fast -w stop >/dev/null 2>&1
  fi
fi
echo "UM4 web module stopped."
