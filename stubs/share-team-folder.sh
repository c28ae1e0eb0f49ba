#!/usr/bin/env bash
# The team folder user `team` (password "secret") shares its folder /team with alice on the CloudServer
# at $1, keeping team's session cookies in $2; again on a later start, the server keeps the one share.
# Used by start-explorer.sh and start-helper.sh.
set -e
curl -s -c "$2" -d "userid=team&password=secret" "$1/core/loginguest" > /dev/null
share=$(curl -s -b "$2" -d "sharelocation=/team" "$1/app/websharepro/quickshare" | sed -n 's:.*<shareid>\([^<]*\)</shareid>.*:\1:p')
curl -s -b "$2" -d "shareid=$share&userid=alice" "$1/core/addusertoshare" > /dev/null
