#!/usr/bin/env bash
# Builds MV_V1 and its tests and runs them under Xvfb, with the services of scripts/services.sh.
set -euo pipefail
cd "$(dirname "$0")/.."
export MV_DATABASE_CONN="${MV_DATABASE_CONN:-Host=127.0.0.1;Username=postgres;Password=${MV_DB_PASSWORD:-mv_v1};Database=db_site_totem}"
export MV_URL_STORAGE="${MV_URL_STORAGE:-http://127.0.0.1:8765}"
bash scripts/services.sh
dotnet build tests/MV_V1.Tests/MV_V1.Tests.csproj -c Release -nologo -v q
pacotes=$(dotnet nuget locals global-packages --list | sed 's/^global-packages: //')
cd tests/MV_V1.Tests/bin/Release/net48
set +e
xvfb-run -a -s "-screen 0 1280x1024x24" mono "$pacotes/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe" MV_V1.Tests.dll -parallel none "$@" | tee /tmp/mv_v1/testes.log
status=${PIPESTATUS[0]}
set -e
grep -q "Total: " /tmp/mv_v1/testes.log || { echo "the test runner ended without its summary"; exit 1; }
sed -n 's/.*Total: \([0-9]*\), Errors: \([0-9]*\), Failed: \([0-9]*\), Skipped: \([0-9]*\).*/\1 \2 \3 \4/p' /tmp/mv_v1/testes.log |
    while read -r total erros falhas pulados; do echo "$((total - falhas - erros - pulados)) passed, $((falhas + erros)) failed, $pulados skipped"; done
exit "$status"
