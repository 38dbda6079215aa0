#!/usr/bin/env bash
# Builds if needed, starts the roster service stand-in on 127.0.0.1:PORT with its seed data, runs the app on the
# Android device stand-in in the foreground, and stops the service when the app ends.
set -e
cd "$(dirname "$0")"
PORT=${PORT:-5080}
dotnet build -nologo -v q -clp:ErrorsOnly >&2
mono stubs/RosterServer/bin/Debug/net48/RosterServer.exe "$PORT" stubs/RosterServer/seed.json >/dev/null &
server=$!
trap 'kill $server' EXIT
echo "Roster service on http://127.0.0.1:$PORT (type it as the server at login)" >&2
mono stubs/Android/bin/Debug/net48/Android.exe src/bin/Debug/net48/ValvaNex.dll "${DATA:-data}"
