#!/usr/bin/env bash
# Starts CheckFWHash against the stand-ins in stubs/: the FundeWeb installation, site and workspace,
# the PostgreSQL behind the Oracle stand-in, the chat webhook on 127.0.0.1:8765 and the registry data
# (Mono's registry, run as root). Under Xvfb when there is no display.
set -e
cd "$(dirname "$0")/.."
bash stubs/Oracle.ManagedDataAccess/setup-postgres.sh
cp -r stubs/registry/. /etc/mono/registry/
dotnet build -nologo -v q
config=bin/Debug/net48/CheckFWHash.exe.config
setting() { sed -i "s#key=\"$1\" value=\"[^\"]*\"#key=\"$1\" value=\"$2\"#" "$config"; }
setting InstallationFolder "$PWD/stubs/fundeweb/"
setting Workspace "$PWD/stubs/workspace/"
setting UrlFundeWeb "file://$PWD/stubs/fundeweb-site/"
setting UrlChat "http://127.0.0.1:8765/hooks/checkfwhash"
python3 stubs/chat/chat.py 8765 &
chat=$!
trap 'kill $chat' EXIT
export MONO_IOMAP=all PG_CONNECTION="${PG_CONNECTION:-Host=127.0.0.1;Username=checkfwhash;Password=checkfwhash;Database=checkfwhash}"
if [ -n "$DISPLAY" ]; then mono bin/Debug/net48/CheckFWHash.exe; else xvfb-run -a mono bin/Debug/net48/CheckFWHash.exe; fi
