#!/bin/bash
# Starts GiveMeFive on the console head (the phone's stand-in) against the stand-in server on this
# machine. The settings file (.phone/settings.json, or GMF_SETTINGS_FILE) is made when missing and
# kept, so a stored token lasts; the server's log goes to .phone/server.log.
set -e
cd "$(dirname "$0")/../.."
PORT=${GMF_PORT:-5080}
export GMF_SETTINGS_FILE=${GMF_SETTINGS_FILE:-$PWD/.phone/settings.json}
mkdir -p .phone "$(dirname "$GMF_SETTINGS_FILE")"
dotnet build stubs/Server/Server.csproj -v q -nologo > .phone/build.log
dotnet build stubs/Phone/Phone.csproj -v q -nologo >> .phone/build.log
if [ ! -f "$GMF_SETTINGS_FILE" ]; then
  cat > "$GMF_SETTINGS_FILE" <<JSON
{
  "client_id_key": "givemefive-console",
  "server_url_key": "http://127.0.0.1:$PORT",
  "platform_url_key": "http://127.0.0.1:$PORT",
  "data_api_url_key": "http://127.0.0.1:$PORT"
}
JSON
fi
dotnet stubs/Server/bin/Debug/net10.0/Server.dll "127.0.0.1:$PORT" "$PWD/.phone/server.log" > /dev/null &
SERVER=$!
trap 'kill $SERVER 2> /dev/null' EXIT
until (exec 3<> "/dev/tcp/127.0.0.1/$PORT") 2> /dev/null; do sleep 0.2; done
dotnet stubs/Phone/bin/Debug/net10.0/Phone.dll
