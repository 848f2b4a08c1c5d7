#!/usr/bin/env bash
# Stand-in runner, not part of ixteVo: plays the USB CW source (stubs/cwsource.py) on a
# pseudo-terminal for the one command it is given, with stubs/ptyioctl.so preloaded so that
# Mono's SerialPort opens that terminal, then removes the source's port and registry key and
# exits with the command's code.  Example: stubs/run.sh mono ixteVo.exe 100000000 -10 false true
here=$(cd "$(dirname "$0")" && pwd)
lib="$here/ptyioctl.so"
[ "$lib" -nt "$here/ptyioctl.c" ] || gcc -shared -fPIC -O2 -o "$lib" "$here/ptyioctl.c" -ldl || exit 1
export MONO_REGISTRY_PATH=$(mktemp -d)
values="$MONO_REGISTRY_PATH/LocalMachine/system/currentcontrolset/enum/usb/vid_2047&pid_0aad/standin0001/values.xml"
python3 "$here/cwsource.py" "$MONO_REGISTRY_PATH" &
source_pid=$!
cleanup() {
	kill "$source_pid" 2>/dev/null
	[ -f "$values" ] && rm -f "$(sed -n 's/.*(\(.*\)).*/\1/p' "$values")"
	rm -rf "$MONO_REGISTRY_PATH"
}
trap cleanup EXIT
for _ in $(seq 100); do [ -f "$values" ] && break; sleep 0.1; done
[ -f "$values" ] || { echo "the CW source stand-in did not start" >&2; exit 1; }
LD_PRELOAD="$lib" "$@"
