#!/usr/bin/env bash
# Builds the native stand-ins (stubs/) and the solution; "./build.sh test" also runs the tests
# under mono (under xvfb-run when no display is set) and ends with "N passed, N failed".
set -euo pipefail
cd "$(dirname "$0")"
make -s -C stubs
dotnet build DeviceUpdater.slnx -nologo -v q -clp:ErrorsOnly
if [ "${1:-}" = test ]; then
  packages=$(dotnet nuget locals global-packages -l | sed 's/^global-packages: //')
  # The runner is started from the tests' folder, where the program's files (Model/RfidConfig.xsd)
  # lie beside it as beside DeviceUpdater.exe.
  runner="$packages/xunit.runner.console/2.9.3/tools/net48"
  tests=DeviceUpdater.Tests/bin/Debug/net48
  cp "$runner"/xunit.console.exe "$runner"/xunit.console.exe.config "$runner"/xunit.runner.*.dll "$tests"/
  export LD_LIBRARY_PATH="$PWD/stubs/lib${LD_LIBRARY_PATH:+:$LD_LIBRARY_PATH}" MONO_IOMAP=all temp="${temp:-${TMPDIR:-/tmp}}"
  xvfb=(); [ -n "${DISPLAY:-}" ] || xvfb=(xvfb-run -a -s "-screen 0 1280x1024x24")
  status=0
  rm -f TestResults.xml
  "${xvfb[@]}" mono "$tests/xunit.console.exe" "$tests/DeviceUpdater.Tests.dll" -noshadow -xml TestResults.xml | tee TestResults.log || status=$?
  python3 - <<'PY'
import xml.etree.ElementTree as ET
a = ET.parse("TestResults.xml").getroot().find("assembly")
for t in a.iter("test"):
    if t.get("result") == "Fail":
        print("Failed:", t.get("name"), "-", t.findtext("failure/message", "").strip())
print(f"{a.get('passed')} passed, {int(a.get('failed')) + int(a.get('errors') or 0)} failed")
PY
  exit $status
fi
