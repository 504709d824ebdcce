#!/usr/bin/env bash
# Builds the module, then serves website/ on http://127.0.0.1:8080/ through fastcgi-mono-server4
# behind nginx, in the foreground until Ctrl-C, which ends both.
set -e
cd "$(dirname "$0")"
dotnet build src/Charting.csproj
site="$PWD/website"
fastcgi-mono-server4 /applications=/:"$site" /socket=tcp:127.0.0.1:9000 &
fastcgi=$!
nginx -p "$site/" -c nginx.conf &
server=$!
trap 'kill $fastcgi $server 2>/dev/null' INT TERM EXIT
wait
