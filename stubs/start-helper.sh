#!/usr/bin/env bash
# Starts the Office helper add-in (003) in the Office host stand-in, with the desktop Drive client and
# the CloudServer stand-ins it works with:
#   stubs/start-helper.sh word|excel|powerpoint
# The CloudServer listens on 127.0.0.1:$PORT (8092) with the users alice and bob (password "secret"),
# the group Sales (alice, bob), and the team folder user team, whose folder (Plan.docx, .xlsx and .pptx
# in Projects) is shared with alice; it keeps its files in $DATA (/tmp/cloudserver-helper). The Drive
# client is logged in as alice and keeps her files in $MOUNT/My Files (/tmp/drive-helper) and team's in
# $MOUNT/Team Folders; it locks
# a document the add-in opens when LOCK=1 (the default). Documents outside its folder: /tmp/not-in-drive. Type "sync" lines into $MOUNT.in
# (echo sync > /tmp/drive-helper.in) to upload saved documents. Everything stops with the host window.
set -euo pipefail
app=${1:?usage: stubs/start-helper.sh word|excel|powerpoint}
cd "$(dirname "$0")/.."
port=${PORT:-8092}
data=${DATA:-/tmp/cloudserver-helper}
mount=${MOUNT:-/tmp/drive-helper}
out=${ARTIFACTS:-/tmp/helper-build}
for project in stubs/CloudServer/CloudServer.csproj stubs/DriveClient/DriveClient.csproj 003_FCOfficeHelperAddIn/FC_OfficeHelper_AddIn.csproj stubs/OfficeHost/OfficeHost.csproj; do
    dotnet build "$project" --artifacts-path "$out" -v q -nologo
done
export MONO_IOMAP=all

# A first document of each kind in alice's folder, and one outside the client's folder.
outside=$(dirname "$mount")/not-in-drive
mkdir -p "$data/storage/alice/Documents" "$outside"
[ -e "$data/storage/alice/Documents/Report.docx" ] || printf 'Quarterly report\n' > "$data/storage/alice/Documents/Report.docx"
[ -e "$data/storage/alice/Documents/Budget.xlsx" ] || printf 'Item;Amount\nRent;1200\n' > "$data/storage/alice/Documents/Budget.xlsx"
[ -e "$data/storage/alice/Documents/Slides.pptx" ] || printf 'Slide 1: Welcome\n' > "$data/storage/alice/Documents/Slides.pptx"
for f in Notes.docx Notes.xlsx Notes.pptx; do [ -e "$outside/$f" ] || printf 'Not in the Drive folder\n' > "$outside/$f"; done
mkdir -p "$data/storage/team/Projects"
for f in Plan.docx Plan.xlsx Plan.pptx; do [ -e "$data/storage/team/Projects/$f" ] || printf 'Team plan\n' > "$data/storage/team/Projects/$f"; done

mono "$out/bin/CloudServer/debug/CloudServer.exe" --port "$port" --data "$data" --user alice:secret --user bob:secret --user team:secret --group Sales:alice,bob &
pids=$!
trap 'kill $pids 2>/dev/null; rm -f "$mount.in"' EXIT
sleep 2
stubs/share-team-folder.sh "http://127.0.0.1:$port" "$data/team.cookies"
rm -f "$mount.in" && mkfifo "$mount.in"
exec 3<>"$mount.in"
mono "$out/bin/DriveClient/debug/DriveClient.exe" "http://127.0.0.1:$port" alice secret "$mount" --lock "${LOCK:-1}" --teamfolderuser team <&3 &
pids="$pids $!"
sleep 3
display=""
[ -n "${DISPLAY:-}" ] || display="xvfb-run -a"
$display mono "$out/bin/OfficeHost/debug/OfficeHost.exe" "$app" "$out/bin/FC_OfficeHelper_AddIn/debug/FC_OfficeHelper_AddIn.dll"
