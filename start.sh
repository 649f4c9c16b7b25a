#!/usr/bin/env bash
# The start: builds the game, starts the database stand-in on a loopback port with DATABASE_URL
# pointing at it, plays the scene named (0, the menu, by default) with the player's actions read
# from standard input, then stops the server.
set -euo pipefail
cd "$(dirname "$0")"
scene="${1:-0}"
port="${DATABASE_PORT:-5123}"
for project in host stubs/DatabaseServer; do
    log=$(dotnet build "$project" --nologo -v q 2>&1) || { echo "$log" >&2; exit 1; }
done
dotnet stubs/DatabaseServer/bin/Debug/net10.0/DatabaseServer.dll "$port" "${DATABASE_FILE:-database.json}" >&2 &
server=$!
trap 'kill $server' EXIT
until (exec 3<>"/dev/tcp/127.0.0.1/$port") 2>/dev/null; do sleep 0.1; done
DATABASE_URL="http://127.0.0.1:$port" dotnet host/bin/Debug/net10.0/Host.dll "$scene"
