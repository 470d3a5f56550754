#!/usr/bin/env bash
# The start command: builds, starts the game-server stand-in on 127.0.0.1:18080 (the address in
# src/App.config), then the program with the seeded account's session, as the login launcher would
# hand it, on $DISPLAY (a new Xvfb :99 when none is set).
set -eu
cd "$(dirname "$0")/.."
dotnet build src/Shoper.csproj -v q -nologo
dotnet build stubs/GameServer/GameServer.csproj -v q -nologo
export MONO_IOMAP=all
if [ -z "${DISPLAY:-}" ]; then
    Xvfb :99 -screen 0 1280x800x24 >/dev/null 2>&1 &
    export DISPLAY=:99
    sleep 1
fi
mono stubs/GameServer/bin/Debug/net48/GameServer.exe --port 18080 --configs src/bin/Debug/net48/Configs &
server=$!
trap 'kill $server' EXIT
sleep 2
cd src/bin/Debug/net48
mono Shoper.exe 10001 stub-session-10001
