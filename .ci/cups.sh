#!/usr/bin/env bash
# A printer for the program's prints: CUPS with a CUPS-PDF printer "PDF" as the default; its PDFs land in ~/PDF.
set -eu
lpstat -d 2>/dev/null | grep -q ': PDF$' && exit 0
[ -e /usr/lib/cups/backend/cups-pdf ] || { apt-get update >/dev/null && DEBIAN_FRONTEND=noninteractive apt-get install -y cups printer-driver-cups-pdf >/dev/null; }
service cups start >/dev/null
lpstat -v PDF >/dev/null 2>&1 || lpadmin -p PDF -E -v cups-pdf:/ -m lsb/usr/cups-pdf/CUPS-PDF_opt.ppd 2>/dev/null
lpadmin -d PDF
