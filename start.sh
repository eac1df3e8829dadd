#!/usr/bin/env bash
# Builds TagTool and starts it under Xvfb (Mono), with what Windows would have: the registry's Run key.
set -euo pipefail
cd "$(dirname "$0")"
if ! command -v mono >/dev/null || ! command -v xvfb-run >/dev/null; then
    apt-get update -qq
    DEBIAN_FRONTEND=noninteractive apt-get install -y -qq mono-devel xvfb xauth libgdiplus gcc socat >/dev/null
fi
dotnet build src/TagTool.csproj -v q -nologo
mkdir -p ~/.mono/registry/CurrentUser/software/microsoft/windows/currentversion/run
export MONO_IOMAP=all
exec xvfb-run -a -s "-screen 0 1600x1000x24" mono src/bin/Debug/net48/TagTool.exe "$@"
