#!/usr/bin/env bash
# Starts the program on http://127.0.0.1:5000 after making sure its database is there.
set -e
here=$(cd "$(dirname "$0")" && pwd)
bash "$here/db.sh"
cd "$here/004_SyriBexRequest"
exec dotnet run -- --urls http://127.0.0.1:5000 "$@"
