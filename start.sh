#!/usr/bin/env bash
# Starts the program the way a user starts it on this machine: PostgreSQL on 127.0.0.1 (started if none
# answers), the database "iksoris" made from db/schema.sql and db/seed.sql on first use, the settings file
# written where the program looks for it, then the program under Mono (and Xvfb where there is no display).
set -eu
cd "$(dirname "$0")"
source .ci/pg-start
if ! psql -h "$PGHOST" -p "$PGPORT" -U "$PGUSER" -d postgres -tAc "SELECT 1 FROM pg_database WHERE datname='iksoris'" | grep -q 1; then
  psql -h "$PGHOST" -p "$PGPORT" -U "$PGUSER" -d postgres -qc "CREATE DATABASE iksoris"
  psql -h "$PGHOST" -p "$PGPORT" -U "$PGUSER" -d iksoris -q -v ON_ERROR_STOP=1 -f db/schema.sql -f db/seed.sql
fi
exe=002_AlraReliKSORISRaporty/bin/Release/net48/AlraReliKSORISRaporty.exe
[ -f "$exe" ] || dotnet build iKSORIS_Raporty.sln -c Release -nologo -v q
# Mono's CommonApplicationData is /usr/share; Config looks for AppSettings.xml in AlraRel/iKSORIS-Raporty there.
data=/usr/share/AlraRel/iKSORIS-Raporty
mkdir -p "$data"
[ -f "$data/AppSettings.xml" ] || cp 002_AlraReliKSORISRaporty/config/AppSettings.xml "$data/"
export MONO_IOMAP=all
cd "$(dirname "$exe")"
if [ -n "${DISPLAY:-}" ]; then exec mono AlraReliKSORISRaporty.exe "$@"
else exec xvfb-run -a -s "-screen 0 1280x1024x24" mono AlraReliKSORISRaporty.exe "$@"; fi
