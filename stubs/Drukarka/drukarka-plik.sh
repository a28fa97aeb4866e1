#!/usr/bin/env bash
# Stand-in for the user's printer: a private CUPS server (not the system service) with one queue, "Plik",
# that writes each job (the PostScript that Mono's PrintDocument makes) to a file. Mono lists printers and
# reads their paper sizes only through CUPS, so printing needs such a queue even to a file.
# Needs the Debian package cups-daemon.
# Usage: bash stubs/Drukarka/drukarka-plik.sh [folder]   (default /tmp/drukarka)
# then start the program with CUPS_SERVER=<folder>/cups.sock; a job lands in <folder>/wydruki/wydruk.ps
# (each job replaces it; CUPS also keeps every job's data in <folder>/spool/d*-001); "Print to file" in the
# print dialog writes the file named there instead.
set -eu
D=$(realpath -m "${1:-/tmp/drukarka}")
mkdir -p "$D"/{log,spool,cache,state,tmp,filter,wydruki,ppd}
chown root:lp "$D" "$D/cache" "$D/spool"; chown lp:lp "$D/tmp"; chmod 0710 "$D/spool"; chmod 1777 "$D/wydruki"
cat > "$D/cupsd.conf" <<CONF
Listen $D/cups.sock
WebInterface No
PreserveJobFiles Yes
MaxJobs 0
<Location />
  Order allow,deny
  Allow all
</Location>
<Location /admin>
  Order allow,deny
  Allow all
</Location>
<Policy default>
  <Limit All>
    Order deny,allow
  </Limit>
</Policy>
CONF
cat > "$D/cups-files.conf" <<CONF
FileDevice Yes
ServerRoot $D
RequestRoot $D/spool
CacheDir $D/cache
StateDir $D/state
TempDir $D/tmp
AccessLog $D/log/access_log
ErrorLog $D/log/error_log
PageLog $D/log/page_log
User lp
Group lp
Sandboxing relaxed
CONF
# the queue's filter: the job unchanged (CUPS passes the job file as the 6th argument, or on standard input)
printf '#!/bin/sh\nif [ -n "$6" ]; then exec cat "$6"; else exec cat; fi\n' > "$D/filter/kopiuj"
chmod 755 "$D/filter/kopiuj"
cat > "$D/ppd/Plik.ppd" <<PPD
*PPD-Adobe: "4.3"
*FormatVersion: "4.3"
*FileVersion: "1.0"
*LanguageVersion: English
*LanguageEncoding: ISOLatin1
*PCFileName: "PLIK.PPD"
*Manufacturer: "File"
*Product: "(File)"
*ModelName: "File printer"
*ShortNickName: "File printer"
*NickName: "File printer"
*PSVersion: "(3010.000) 0"
*LanguageLevel: "3"
*ColorDevice: False
*DefaultColorSpace: Gray
*cupsFilter: "application/postscript 0 $D/filter/kopiuj"
*OpenUI *PageSize/Page Size: PickOne
*OrderDependency: 10 AnySetup *PageSize
*DefaultPageSize: A4
*PageSize A4/A4: "<</PageSize[595 842]>>setpagedevice"
*PageSize Letter/Letter: "<</PageSize[612 792]>>setpagedevice"
*CloseUI: *PageSize
*DefaultImageableArea: A4
*ImageableArea A4/A4: "18 36 577 806"
*ImageableArea Letter/Letter: "18 36 594 756"
*DefaultPaperDimension: A4
*PaperDimension A4/A4: "595 842"
*PaperDimension Letter/Letter: "612 792"
PPD
# the queue (its PPD is ppd/Plik.ppd), the default printer
printf '<DefaultPrinter Plik>\nState Idle\nAccepting Yes\nDeviceURI file://%s/wydruki/wydruk.ps\n</DefaultPrinter>\n' "$D" > "$D/printers.conf"
setsid -f cupsd -f -C "$D/cupsd.conf" -s "$D/cups-files.conf" </dev/null >/dev/null 2>&1
for i in $(seq 20); do [ -S "$D/cups.sock" ] && break; sleep 0.5; done
echo "CUPS_SERVER=$D/cups.sock"
