#!/usr/bin/env bash
# Starts BrinoNor: MariaDB when it is not running, then the program on this screen (under Xvfb
# where no screen is set).
set -eu
cd "$(dirname "$0")"
bash .ci/mariadb.sh
bash .ci/fonts.sh
bash .ci/cups.sh
[ -f bin/Debug/net48/BrinoNor.exe ] || dotnet build BrinoNor.csproj -nologo -v:q
export LANG=pt_BR.UTF-8
cd bin/Debug/net48
if [ -n "${DISPLAY:-}" ]; then exec mono BrinoNor.exe "$@"; else exec xvfb-run -a mono BrinoNor.exe "$@"; fi
