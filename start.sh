#!/usr/bin/env bash
# Builds TagTool and starts it under Xvfb (Mono), with what Windows would have: the registry's Run key.
# ./start.sh --box [device.py active options] [-- program arguments]: with a stand-in active box plugged in on COM5.
set -euo pipefail
cd "$(dirname "$0")"
if ! command -v mono >/dev/null || ! command -v xvfb-run >/dev/null; then
    apt-get update -qq
    DEBIAN_FRONTEND=noninteractive apt-get install -y -qq mono-devel xvfb xauth libgdiplus gcc socat >/dev/null
fi
dotnet build src/TagTool.csproj -v q -nologo
mkdir -p ~/.mono/registry/CurrentUser/software/microsoft/windows/currentversion/run
export MONO_IOMAP=all
if [ "${1:-}" = "--box" ]; then
    shift; box=()
    while [ $# -gt 0 ] && [ "$1" != "--" ]; do box+=("$1"); shift; done
    [ $# -gt 0 ] && shift
    dir=${TMPDIR:-/tmp}/tagtool-box
    export TAGTOOL_COM_DIR=$dir/com TAGTOOL_PNP_FILE=$dir/pnp.txt
    mkdir -p "$TAGTOOL_COM_DIR" && : > "$dir/passings.txt" && rm -f "$TAGTOOL_PNP_FILE"
    python3 stubs/devices/device.py active --input "$dir/passings.txt" --log "$dir/box.log" ${box[@]+"${box[@]}"} &
    trap "kill $! 2>/dev/null || true" EXIT
    for _ in $(seq 50); do [ -s "$TAGTOOL_PNP_FILE" ] && break; sleep 0.1; done
    echo "Stand-in box plugged in: add passings (a transponder id a line) to $dir/passings.txt; its log: $dir/box.log"
fi
xvfb-run -a -s "-screen 0 1600x1000x24" mono src/bin/Debug/net48/TagTool.exe "$@"
