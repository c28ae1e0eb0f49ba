#!/bin/bash
# Starts the shell extension example: CloudServer and ExplorerHost (with 006) in the background, the
# Drive client stand-in in this terminal (type "sync" there to upload local changes, "quit" to stop all).
# Usage: stubs/start-explorer.sh [DriveClient options, e.g. --language german --lock 1]
# Data: $EXPLORER_DEMO (default ~/explorer-demo): server/ (the server's storage, user alice, password
# secret, and the team folder user team, whose folder is shared with alice) and Drive/ (the mount).
# Without $DISPLAY, ExplorerHost runs on a virtual screen of Xvfb.
set -e
cd "$(dirname "$0")/.."
export MONO_IOMAP=all
ARTIFACTS=${ARTIFACTS:-/tmp/art-explorer}
DEMO=${EXPLORER_DEMO:-$HOME/explorer-demo}
SERVER_PORT=${SERVER_PORT:-8090}
CLIENT_PORT=${CLIENT_PORT:-34570}
for project in CloudServer DriveClient ExplorerHost; do
    dotnet build "stubs/$project/$project.csproj" --artifacts-path "$ARTIFACTS" -nologo -v q > "/tmp/build-$project.log" || { cat "/tmp/build-$project.log"; exit 1; }
done
BIN=$ARTIFACTS/bin
if [ ! -d "$DEMO/server/storage/alice" ]; then
    mkdir -p "$DEMO/server/storage/alice/Reports"
    echo "Welcome to the example drive." > "$DEMO/server/storage/alice/Welcome.txt"
    echo "Q1: 42" > "$DEMO/server/storage/alice/Reports/Q1 figures.txt"
fi
if [ ! -d "$DEMO/server/storage/team" ]; then
    mkdir -p "$DEMO/server/storage/team/Projects"
    echo "Plan: ship in May." > "$DEMO/server/storage/team/Projects/Plan.txt"
    echo "Budget: 12000" > "$DEMO/server/storage/team/Projects/Budget.txt"
fi
mkdir -p "$DEMO/Drive"
trap 'kill $(jobs -p) 2>/dev/null' EXIT
mono "$BIN/CloudServer/debug/CloudServer.exe" --port "$SERVER_PORT" --data "$DEMO/server" --user alice:secret --user team:secret > "$DEMO/cloudserver.log" 2>&1 &
until (exec 3<>"/dev/tcp/127.0.0.1/$SERVER_PORT") 2>/dev/null; do sleep 0.5; done
SERVER=http://127.0.0.1:$SERVER_PORT
stubs/share-team-folder.sh "$SERVER" "$DEMO/team.cookies"
if [ -z "$DISPLAY" ]; then
    screen=77
    while [ -e "/tmp/.X11-unix/X$screen" ]; do screen=$((screen + 1)); done
    Xvfb ":$screen" -screen 0 1024x768x24 > "$DEMO/xvfb.log" 2>&1 &
    export DISPLAY=":$screen"
    echo "ExplorerHost shows on display :$screen (screenshot: DISPLAY=:$screen import -window root shot.png)"
fi
( until (exec 3<>"/dev/tcp/127.0.0.1/$CLIENT_PORT") 2>/dev/null; do sleep 0.5; done
  exec mono "$BIN/ExplorerHost/debug/ExplorerHost.exe" "$DEMO/Drive" > "$DEMO/explorerhost.log" 2>&1 ) &
mono "$BIN/DriveClient/debug/DriveClient.exe" "$SERVER" alice secret "$DEMO/Drive" --port "$CLIENT_PORT" --teamfolderuser team "$@"
