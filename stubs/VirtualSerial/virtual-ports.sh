#!/bin/bash
# Stand-in for the host and the device (serial hardware): two virtual null-modem links made with
# socat; what is written into one end of a link comes out of the other.
#   link of the host:    ttyS90 (the program's host port)   <->  ttyHOST   (the host's end)
#   link of the device:  ttyS91 (the program's device port) <->  ttyDEVICE (the device's end)
# The ttyS ends under /dev are listed by SerialPort.GetPortNames() in the settings dialog.
# Also builds libptyioctl.so beside this script: start the program with
#   LD_PRELOAD=<this folder>/libptyioctl.so
# so that Mono's SerialPort can open the links.
# Usage: virtual-ports.sh [folder of the links, default /dev]; runs until stopped (Ctrl+C).
set -e
here="$(cd "$(dirname "$0")" && pwd)"
dir="${1:-/dev}"
[ -f "$here/libptyioctl.so" ] || gcc -shared -fPIC -O2 -o "$here/libptyioctl.so" "$here/ptyioctl.c" -ldl
socat pty,raw,echo=0,link="$dir/ttyS90" pty,raw,echo=0,link="$dir/ttyHOST" &
socat pty,raw,echo=0,link="$dir/ttyS91" pty,raw,echo=0,link="$dir/ttyDEVICE" &
trap 'kill $(jobs -p) 2>/dev/null' EXIT INT TERM
echo "host link: $dir/ttyS90 <-> $dir/ttyHOST; device link: $dir/ttyS91 <-> $dir/ttyDEVICE"
wait
