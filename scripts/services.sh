#!/usr/bin/env bash
# Starts, on 127.0.0.1, what MV_V1 needs here: PostgreSQL with the database db_site_totem made anew
# from db/schema.sql, the I/O module stand-in (stubs/iomodule, one port per machine of the seed)
# and the storage site stand-in (stubs/storage, over HTTP). Run it again to start over.
set -euo pipefail
cd "$(dirname "$0")/.."
export MV_DB_PASSWORD="${MV_DB_PASSWORD:-mv_v1}"
PORTA_STORAGE="${PORTA_STORAGE:-8765}"
LOGS=/tmp/mv_v1
mkdir -p "$LOGS"

pg_lsclusters -h | while read -r versao nome _ estado _; do
    [ "$estado" = online ] || pg_ctlcluster "$versao" "$nome" start
done
sql() { PGOPTIONS="-c client_min_messages=warning" runuser -u postgres -- psql -X -q -v ON_ERROR_STOP=1 "$@"; }
sql -c "ALTER USER postgres PASSWORD '$MV_DB_PASSWORD'"
sql -tAc "SELECT 1 FROM pg_database WHERE datname = 'db_site_totem'" | grep -q 1 || sql -c "CREATE DATABASE db_site_totem"
sql -d db_site_totem < db/schema.sql

for pid in "$LOGS"/*.pid; do
    [ -e "$pid" ] && { kill "$(cat "$pid")" 2>/dev/null || true; rm -f "$pid"; }
done
mapfile -t configs < <(sql -d db_site_totem -tAc "SELECT configuracoes FROM produtos ORDER BY id")
nohup python3 stubs/iomodule/modulo_io.py "${configs[@]}" > "$LOGS/modulo_io.log" 2>&1 &
echo $! > "$LOGS/modulo_io.pid"
nohup python3 -m http.server "$PORTA_STORAGE" --bind 127.0.0.1 --directory stubs/storage > "$LOGS/storage.log" 2>&1 &
echo $! > "$LOGS/storage.pid"

for porta in 5020 5021 "$PORTA_STORAGE"; do
    for _ in $(seq 50); do
        (exec 3<>"/dev/tcp/127.0.0.1/$porta") 2>/dev/null && break
        sleep 0.2
    done
done
echo "servicos prontos: PostgreSQL, modulo de I/O (5020, 5021), storage (http://127.0.0.1:$PORTA_STORAGE)"
