#!/usr/bin/env bash
# Starts a local PostgreSQL 15 for CAP's storage on 127.0.0.1:55432 (the port that the settings
# files name), unless it already answers there. Its data folder is /tmp/velratro-pg; authentication
# is trust.
set -euo pipefail
port=55432
data=/tmp/velratro-pg
bin=/usr/lib/postgresql/15/bin

if [ ! -x "$bin/pg_ctl" ]; then
  apt-get update -qq && DEBIAN_FRONTEND=noninteractive apt-get install -y -qq postgresql-15 >/dev/null
fi
if "$bin/pg_isready" -q -h 127.0.0.1 -p "$port"; then exit 0; fi

# The server refuses to run as root, so root hands it to the postgres user.
as_owner() { if [ "$(id -u)" = 0 ]; then runuser -u postgres -- "$@"; else "$@"; fi; }
if [ ! -s "$data/PG_VERSION" ]; then
  mkdir -p "$data"
  [ "$(id -u)" = 0 ] && chown postgres: "$data"
  as_owner "$bin/initdb" -D "$data" -U postgres -A trust >/dev/null
fi
# Nothing answers, so a lock file left by a server that was killed is stale; its PID may now be
# another process's, and the server would then refuse to start.
rm -f "$data/postmaster.pid" "$data/.s.PGSQL.$port.lock"
as_owner "$bin/pg_ctl" -D "$data" -l "$data/server.log" -w \
  -o "-p $port -c listen_addresses=127.0.0.1 -k $data" start >/dev/null
echo "PostgreSQL is running on 127.0.0.1:$port"
