#!/usr/bin/env bash
# Builds everything, starts the stand-ins the server needs, then the server's console start
# (http://127.0.0.1:5000/, firms' databases in its Data folder) until its input closes or Ctrl+C.
set -e
root=$(cd "$(dirname "$0")" && pwd)
dotnet build "$root/GstAccounting.slnx" -v q
cd "$root/BusinessLogic/src/Console4WebAPI/bin/Debug/net48"
mkdir -p Temp
trap 'kill $(jobs -p) 2>/dev/null' EXIT
for standIn in "SqlServer --port 14333" "GstApi --port 5081" "WhatsApp --port 5082 --folder WhatsApp" "Smtp --port 5025 --folder Mail --certificate Smtp.crt"; do
  set -- $standIn
  dotnet "$root/stubs/$1/bin/Debug/net10.0/$1.dll" "${@:2}" &
done
sleep 3
# Mono trusts the SMTP stand-in's certificate as a machine trusts its mail server's: in the user's trust store.
cert-sync --quiet --user Smtp.crt
MONO_IOMAP=all mono Console4WebAPI.exe
