#!/usr/bin/env bash
# Starts DeviceUpdater.exe under mono with the stand-ins from stubs/ (in a virtual X display when
# none is set); arguments go to the program ("package.dup", "/dump out.csv"). Its exit code is
# the program's.
here=$(cd "$(dirname "$0")" && pwd)
export LD_LIBRARY_PATH="$here/stubs/lib${LD_LIBRARY_PATH:+:$LD_LIBRARY_PATH}" MONO_IOMAP=all temp="${temp:-${TMPDIR:-/tmp}}"
xvfb=(); [ -n "${DISPLAY:-}" ] || xvfb=(xvfb-run -a -s "-screen 0 1280x1024x24")
exec "${xvfb[@]}" mono "$here/DeviceUpdater/bin/Debug/net48/DeviceUpdater.exe" "$@"
