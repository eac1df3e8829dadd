#!/usr/bin/env bash
# Builds TagTool and starts it under Xvfb (Mono), with what Windows would have: the registry's Run key.
# ./start.sh --box [KIND] [device.py options] [--box ...] [-- program arguments]: with stand-in devices plugged in on
#   COM5, COM6, ... (KIND: active (the default), trayscanner, management or barcode).
# ./start.sh --htwr01 COMn / --rd200 (each repeatable) [-- program arguments]: with stand-in passive readers plugged in.
set -euo pipefail
cd "$(dirname "$0")"
if ! command -v mono >/dev/null || ! command -v xvfb-run >/dev/null; then
    apt-get update -qq
    DEBIAN_FRONTEND=noninteractive apt-get install -y -qq mono-devel xvfb xauth libgdiplus gcc >/dev/null
fi
dotnet build src/TagTool.csproj -v q -nologo
# The stand-in printer (README), when CUPS is installed: queue TagToolFile writes each job to a PostScript file.
if command -v lpadmin >/dev/null; then
    grep -qx 'FileDevice Yes' /etc/cups/cups-files.conf || echo 'FileDevice Yes' >> /etc/cups/cups-files.conf
    lpstat -r 2>/dev/null | grep -q 'is running' || /usr/sbin/cupsd
    mkdir -p /var/spool/tagtool
    lpadmin -p TagToolFile -E -v file:///var/spool/tagtool/TagToolFile.ps -m drv:///sample.drv/generic.ppd 2>/dev/null ||
        echo "start.sh: no stand-in printer (a cupsd started before 'FileDevice Yes' must be restarted)" >&2
    if lpstat -d | grep -qi 'no system default'; then lpadmin -d TagToolFile; fi
fi
mkdir -p ~/.mono/registry/CurrentUser/software/microsoft/windows/currentversion/run
export MONO_IOMAP=all
if [ "${1:-}" = "--box" ]; then
    dir=${TMPDIR:-/tmp}/tagtool-box pids= n=5
    export TAGTOOL_COM_DIR=$dir/com TAGTOOL_PNP_FILE=$dir/pnp.txt
    mkdir -p "$TAGTOOL_COM_DIR" && rm -f "$TAGTOOL_PNP_FILE"
    while [ "${1:-}" = "--box" ]; do
        shift; kind=active box=()
        case "${1:-}" in active|trayscanner|management|barcode) kind=$1; shift;; esac
        while [ $# -gt 0 ] && [ "$1" != "--" ] && [ "$1" != "--box" ]; do box+=("$1"); shift; done
        if [ $n = 5 ]; then input=$dir/passings.txt log=$dir/box.log; else input=$dir/COM$n.txt log=$dir/COM$n.log; fi
        : > "$input"
        python3 stubs/devices/device.py $kind --port COM$n --input "$input" --log "$log" ${box[@]+"${box[@]}"} &
        pids="$pids $!"
        echo "Stand-in $kind plugged in on COM$n: its input lines go to $input, its log: $log"
        n=$((n + 1))
    done
    [ "${1:-}" = "--" ] && shift
    trap "kill$pids 2>/dev/null || true" EXIT
    for _ in $(seq 50); do [ "$(cat "$TAGTOOL_PNP_FILE" 2>/dev/null | wc -l)" -ge $((n - 5)) ] && break; sleep 0.1; done
fi
if [ "${1:-}" = "--htwr01" ] || [ "${1:-}" = "--rd200" ]; then
    dir=${TMPDIR:-/tmp}/tagtool-passive ports=
    export TAGTOOL_PNP_FILE=$dir/pnp.txt TAGTOOL_PASSIVE_LOG=$dir/log.txt TAGTOOL_HTWR01_EPCS=$dir/htwr01.txt TAGTOOL_RD200_EPCS=$dir/rd200.txt TAGTOOL_RD200_COUNT=0
    mkdir -p "$dir" && : > "$TAGTOOL_PNP_FILE" && : > "$TAGTOOL_PASSIVE_LOG" && touch "$TAGTOOL_HTWR01_EPCS" "$TAGTOOL_RD200_EPCS"
    while [ $# -gt 0 ] && [ "$1" != "--" ]; do
        if [ "$1" = "--htwr01" ]; then
            ports="$ports ${2#COM}"; printf 'USB\\VID_10C4&PID_EA60\\%s|Silicon Labs CP210x USB to UART Bridge (%s)\n' "$2" "$2" >> "$TAGTOOL_PNP_FILE"; shift
        else
            TAGTOOL_RD200_COUNT=$((TAGTOOL_RD200_COUNT + 1)); printf 'USB\\VID_0E6A&PID_0350&MI_00\\%s|USB Input Device\n' $TAGTOOL_RD200_COUNT >> "$TAGTOOL_PNP_FILE"
        fi
        shift
    done
    [ $# -gt 0 ] && shift
    export TAGTOOL_HTWR01_PORT=$ports
    echo "Stand-in passive readers plugged in: tags in range are the EPCs in $dir/htwr01.txt and rd200.txt; their log: $dir/log.txt"
fi
xvfb-run -a -s "-screen 0 1600x1000x24" mono src/bin/Debug/net48/TagTool.exe "$@"
