#!/usr/bin/env bash
# Starts FenroTo on the console platform stand-in (stubs/FenroTo.Host), against the MetObs stand-in server
# (stubs/MetObs) on a loopback port: METOBS_PORT where it is set, else a free one. Commands are read from
# standard input; the server stops when the host ends.
set -euo pipefail
cd "$(dirname "$0")/.."

dotnet build FenroTo.sln -nologo -v q >&2

port=${METOBS_PORT:-$(python3 -c 'import socket; s = socket.socket(); s.bind(("127.0.0.1", 0)); print(s.getsockname()[1])')}
dotnet stubs/MetObs/bin/Debug/net10.0/MetObs.dll --urls "http://127.0.0.1:$port" >&2 &
server=$!
trap 'kill $server 2>/dev/null || true' EXIT
until (exec 3<>"/dev/tcp/127.0.0.1/$port") 2>/dev/null; do sleep 0.1; done
echo "MetObs stand-in: http://127.0.0.1:$port/api" >&2

FENROTO_API_BASE_URL="http://127.0.0.1:$port/api" dotnet stubs/FenroTo.Host/bin/Debug/net10.0/FenroTo.Host.dll
