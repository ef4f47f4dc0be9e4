#!/bin/sh
# The start: builds, runs the sign-in stand-in (stubs/SignInServer) in the background on the port GameConfig 1000 names,
# then the host (example/Host), which reads the player's commands on standard input. Data: DATA_DIR (default
# ./host-data) for the player's saves and PlayerPrefs, DATA_DIR/server for the stand-in's accounts and cloud saves.
set -e
cd "$(dirname "$0")/.."
DATA="${1:-host-data}"
PORT=$(grep -o '127\.0\.0\.1:[0-9]*' "${GAME_ASSETS:-assets}/config/GameConfigCategory.json" | head -n 1 | cut -d: -f2)
dotnet build stubs/SignInServer/SignInServer.csproj -nologo -v q
dotnet build example/Host/Host.csproj -nologo -v q
dotnet stubs/SignInServer/bin/Debug/net10.0/SignInServer.dll --port "$PORT" --data "$DATA/server" </dev/null &
SERVER=$!
trap 'kill $SERVER' EXIT
dotnet example/Host/bin/Debug/net10.0/Host.dll "$DATA"
