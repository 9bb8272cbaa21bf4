#!/usr/bin/env bash
# Starts stubs/GameServer on a free loopback port, then the game (example/) pointed at it.
# Type show, click NAME, type NAME TEXT or quit; the server prints each texted code.
set -euo pipefail
cd "$(dirname "$0")"
dotnet build Game.sln --nologo -v q -clp:ErrorsOnly
# The server writes its TLS certificate here; the game's WebSocket trusts it.
export GAME_SERVER_CERT=$(mktemp)
port=$(python3 -c 'import socket; s = socket.socket(); s.bind(("127.0.0.1", 0)); print(s.getsockname()[1])')
dotnet run --no-build --project stubs/GameServer -- "$port" "$@" &
server=$!
trap 'kill $server 2>/dev/null || true; rm -f "$GAME_SERVER_CERT"' EXIT
until (exec 3<>"/dev/tcp/127.0.0.1/$port") 2>/dev/null; do sleep 0.2; done
dotnet run --no-build --project example -- "http://127.0.0.1:$port/bwc"
