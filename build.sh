#!/usr/bin/env bash
# Builds PrivaNor, ZebraPlatformUtil, the stand-ins and the tests into bin/, and the native
# stand-ins (coredll, the pty ioctl shim) beside them.
set -e
cd "$(dirname "$0")"
dotnet build PrivaNor.sln -nologo -v q
gcc -shared -fPIC -O2 -o bin/libcoredll.so stubs/native/coredll.c
gcc -shared -fPIC -O2 -o bin/libptyioctl.so stubs/native/ptyioctl.c -ldl
