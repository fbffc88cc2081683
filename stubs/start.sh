#!/usr/bin/env bash
# Starts PrivaNor on the current display with the stand-ins it needs: two printer stand-ins
# (ZPL on 127.0.0.2:9100, CPCL on 127.0.0.3:9100), socat device links to them (RS-232
# /dev/ttyUSB9 and Bluetooth /dev/rfcomm9 to the ZPL one, USB /dev/usb/lp9 to the CPCL one), and
# the settings of the other stand-ins. Captures go to $PRIVANOR_RUN (default /tmp/privanor).
# Build first (see README). Stops the stand-ins when the program ends.
set -u
top=$(cd "$(dirname "$0")/.." && pwd)
run=${PRIVANOR_RUN:-/tmp/privanor}
mkdir -p "$run" /dev/usb
pids=()
trap 'kill "${pids[@]}" 2>/dev/null' EXIT

mono "$top/bin/PrinterStandIn.exe" --address 127.0.0.2 --language ZPL --name "Northwind ZPL" \
  --capture "$run/capture-zpl.bin" --formats "$top/stubs/PrinterStandIn/formats/zpl" --status "${PRINTER_STATUS:-ready}" &
pids+=($!)
mono "$top/bin/PrinterStandIn.exe" --address 127.0.0.3 --language CPCL --name "Northwind CPCL" \
  --capture "$run/capture-cpcl.bin" --formats "$top/stubs/PrinterStandIn/formats/cpcl" --status "${PRINTER_STATUS:-ready}" &
pids+=($!)
sleep 1
link() { # device path, printer address: a pty bridged to the printer, kept across reopenings
  socat pty,raw,echo=0,link="$1",wait-slave,ignoreeof tcp:"$2":9100 &
  pids+=($!)
}
link /dev/ttyUSB9 127.0.0.2
link /dev/rfcomm9 127.0.0.2
link /dev/usb/lp9 127.0.0.3
sleep 1

export MONO_IOMAP=all
export PRIVANOR_DISCOVERY_MULTICAST_GROUP=127.255.255.255
export PRIVANOR_DISCOVERY_BROADCAST=127.255.255.255
export PRIVANOR_BT_DEVICES="AC:3F:A4:00:00:01=Northwind ZPL"
export PRIVANOR_BT_COM_PORT="COM9=/dev/rfcomm9"
export PRIVANOR_SCAN_FILE="$run/scans.txt"
export PRIVANOR_CAMERA_PICTURE=${PRIVANOR_CAMERA_PICTURE:-$top/stubs/camera.png}
LD_PRELOAD="$top/bin/libptyioctl.so" mono "$top/bin/PrivaNor.exe"
