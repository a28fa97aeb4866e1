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
[ -f "$exe" ] && [ -f stubs/UpdateServer/bin/Release/net48/UpdateServer.exe ] || dotnet build iKSORIS_Raporty.sln -c Release -nologo -v q
# Stand-ins (stubs/): the remote-help program that the menu item Pomoc starts as pomoc.exe from the program's
# folder, and the update server (aktualizacja.php on 127.0.0.1:18016, the seed's adresy_serwera) serving the
# folder $UPDATES (default stubs/UpdateServer/aktualizacje) while the program runs.
cp stubs/Pomoc/bin/Release/net48/pomoc.exe "$(dirname "$exe")/"
mono stubs/UpdateServer/bin/Release/net48/UpdateServer.exe 18016 "${UPDATES:-stubs/UpdateServer/aktualizacje}" &
srv=$!; trap 'kill $srv 2>/dev/null' EXIT
# The printer (stubs/Drukarka): a private CUPS server whose queue Plik writes each job to
# /tmp/iksoris-drukarka/wydruki/wydruk.ps, unless CUPS_SERVER names another server.
if [ -z "${CUPS_SERVER:-}" ] && [ -x /usr/sbin/cupsd ]; then
  pgrep -f "cupsd -f -C /tmp/iksoris-drukarka/cupsd.conf" >/dev/null || bash stubs/Drukarka/drukarka-plik.sh /tmp/iksoris-drukarka >/dev/null
  export CUPS_SERVER=/tmp/iksoris-drukarka/cups.sock
fi
# Mono's CommonApplicationData is /usr/share; Config looks for AppSettings.xml in AlraRel/iKSORIS-Raporty there.
data=/usr/share/AlraRel/iKSORIS-Raporty
mkdir -p "$data"
[ -f "$data/AppSettings.xml" ] || cp 002_AlraReliKSORISRaporty/config/AppSettings.xml "$data/"
export MONO_IOMAP=all
cd "$(dirname "$exe")"
if [ -n "${DISPLAY:-}" ]; then mono AlraReliKSORISRaporty.exe "$@"
else xvfb-run -a -s "-screen 0 1280x1024x24" mono AlraReliKSORISRaporty.exe "$@"; fi
