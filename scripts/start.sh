#!/usr/bin/env bash
# Starts MV_V1 here: the services of scripts/services.sh, then the program from its output folder
# (it reads Resources/ and Data/ from there) on $DISPLAY, or on an Xvfb display when there is none.
set -euo pipefail
cd "$(dirname "$0")/.."
export MV_DATABASE_CONN="${MV_DATABASE_CONN:-Host=127.0.0.1;Username=postgres;Password=${MV_DB_PASSWORD:-mv_v1};Database=db_site_totem}"
export MV_URL_STORAGE="${MV_URL_STORAGE:-http://127.0.0.1:8765}"
bash scripts/services.sh
dotnet build MV_V1.csproj -c Release -nologo -v q
cd bin/Release/net48
if [ -n "${DISPLAY:-}" ]; then
    exec mono MV_V1.exe
fi
exec xvfb-run -n 99 -s "-screen 0 1280x1024x24 -ac" mono MV_V1.exe
