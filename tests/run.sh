#!/usr/bin/env bash
# Builds everything, then runs the tests under Mono on a 240x320 Xvfb screen, with the pty ioctl
# shim preloaded for the serial and Bluetooth device links. Extra arguments go to the runner.
set -e
top=$(cd "$(dirname "$0")/.." && pwd)
bash "$top/build.sh"
runner=$(ls "${NUGET_PACKAGES:-$HOME/.nuget/packages}"/xunit.runner.console/2.9.3/tools/net472/xunit.console.exe)
cd "$top/bin"
status=0
MONO_IOMAP=all LD_PRELOAD="$top/bin/libptyioctl.so" xvfb-run -a -s "-screen 0 240x320x24" \
  mono "$runner" PrivaNor.Tests.dll -noshadow -parallel none "$@" || status=$?
pkill -f "privanor-tests-" || true   # stand-ins and links that the tests started
exit $status
