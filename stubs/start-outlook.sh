#!/usr/bin/env bash
# Starts the Outlook add-in (004) in the Office host stand-in, as Outlook, against the CloudServer
# stand-in:
#   stubs/start-outlook.sh
# The CloudServer listens on 127.0.0.1:$PORT (8090) with the users alice and bob (password "secret")
# and keeps its files in $DATA (/tmp/cloudserver-outlook); it stops when the Inbox window is closed.
# A CloudServer already listening on the port is used as it is (and its sessions stay valid).
# In a new mail, open the add-in's Settings and log in to http://127.0.0.1:8090 as alice.
# Files to attach are in $SAMPLES (/tmp/outlook-samples): a small one and one of 3 MB.
set -euo pipefail
cd "$(dirname "$0")/.."
port=${PORT:-8090}
data=${DATA:-/tmp/cloudserver-outlook}
samples=${SAMPLES:-/tmp/outlook-samples}
out=${ARTIFACTS:-/tmp/outlook-build}
for project in stubs/CloudServer/CloudServer.csproj 004_FCOutlookAddIn/FC_Outlook_AddIn.csproj stubs/OfficeHost/OfficeHost.csproj; do
    dotnet build "$project" --artifacts-path "$out" -v q -nologo
done
export MONO_IOMAP=all

# Something to share from the server, and something to attach from this machine.
mkdir -p "$data/storage/alice/Documents" "$samples"
[ -e "$data/storage/alice/Documents/Report.docx" ] || printf 'Quarterly report\n' > "$data/storage/alice/Documents/Report.docx"
[ -e "$data/storage/alice/Documents/Budget.xlsx" ] || printf 'Item;Amount\nRent;1200\n' > "$data/storage/alice/Documents/Budget.xlsx"
[ -e "$samples/notes.txt" ] || printf 'Meeting notes\n' > "$samples/notes.txt"
[ -e "$samples/video.mp4" ] || head -c 3145728 /dev/urandom > "$samples/video.mp4"

if ! (exec 3<>"/dev/tcp/127.0.0.1/$port") 2>/dev/null; then
    mono "$out/bin/CloudServer/debug/CloudServer.exe" --port "$port" --data "$data" --user alice:secret --user bob:secret &
    server=$!
    trap 'kill $server' EXIT
    sleep 2
fi
display=""
[ -n "${DISPLAY:-}" ] || display="xvfb-run -a"
$display mono "$out/bin/OfficeHost/debug/OfficeHost.exe" outlook "$out/bin/FC_Outlook_AddIn/debug/FC_Outlook_AddIn.dll"
