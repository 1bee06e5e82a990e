#!/bin/bash
# Builds the whole solution and runs every xunit test assembly under Mono, inside Xvfb.
set -e
cd "$(dirname "$0")"
export MONO_IOMAP=all
dotnet build SolroFen.sln -nologo -v q
packages=$(dotnet nuget locals global-packages -l | sed 's/^global-packages: *//')
runner="$packages/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe"
status=0
xvfb-run -a mono "$runner" tests/*/bin/Debug/net48/*Tests.dll -noshadow -parallel none -xml tests/results.xml || status=$?
python3 - <<'PY'
import xml.etree.ElementTree as E
a = E.parse('tests/results.xml').getroot().findall('assembly')
print('tests: %d passed, %d failed' % (sum(int(x.get('passed')) for x in a), sum(int(x.get('failed')) + int(x.get('errors', 0)) for x in a)))
PY
exit $status
