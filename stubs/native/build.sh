#!/usr/bin/env bash
# Builds the stand-ins of the two vendor libraries next to this script (libnmc100api.so, libpoeapi.so);
# Mono finds DllImport("nmc100api") / DllImport("poeapi") through LD_LIBRARY_PATH or the assembly's folder.
set -euo pipefail
cd "$(dirname "$0")"
gcc -shared -fPIC -O2 -o libnmc100api.so nmc100api.c
gcc -shared -fPIC -O2 -pthread -o libpoeapi.so poeapi.c
