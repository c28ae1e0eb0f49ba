#!/usr/bin/env bash
# Starts the Office add-in (001) in the Office host stand-in against the CloudServer stand-in:
#   stubs/start-office.sh word|excel|powerpoint
# The CloudServer listens on 127.0.0.1:$PORT (8090) with the users alice and bob (password "secret")
# and keeps its files in $DATA (/tmp/cloudserver-office); it stops when the host window is closed.
# In the add-in's Settings, log in to http://127.0.0.1:8090 as alice.
set -euo pipefail
app=${1:?usage: stubs/start-office.sh word|excel|powerpoint}
cd "$(dirname "$0")/.."
port=${PORT:-8090}
data=${DATA:-/tmp/cloudserver-office}
out=${ARTIFACTS:-/tmp/office-build}
for project in stubs/CloudServer/CloudServer.csproj 001_FCOfficeAddIn/FC_Office_AddIn.csproj stubs/OfficeHost/OfficeHost.csproj; do
    dotnet build "$project" --artifacts-path "$out" -v q -nologo
done
export MONO_IOMAP=all

# A first document of each kind, so there is something to open.
mkdir -p "$data/storage/alice/Documents"
[ -e "$data/storage/alice/Documents/Report.docx" ] || printf 'Quarterly report\n' > "$data/storage/alice/Documents/Report.docx"
[ -e "$data/storage/alice/Documents/Budget.xlsx" ] || printf 'Item;Amount\nRent;1200\n' > "$data/storage/alice/Documents/Budget.xlsx"
[ -e "$data/storage/alice/Documents/Slides.pptx" ] || printf 'Slide 1: Welcome\n' > "$data/storage/alice/Documents/Slides.pptx"

mono "$out/bin/CloudServer/debug/CloudServer.exe" --port "$port" --data "$data" --user alice:secret --user bob:secret &
server=$!
trap 'kill $server' EXIT
sleep 2
display=""
[ -n "${DISPLAY:-}" ] || display="xvfb-run -a"
$display mono "$out/bin/OfficeHost/debug/OfficeHost.exe" "$app" "$out/bin/FC_Office_AddIn/debug/FC_Office_AddIn.dll"
