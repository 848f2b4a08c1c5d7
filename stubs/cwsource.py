#!/usr/bin/env python3
"""Stand-in for the USB CW signal source (USB VID 2047, PID 0aad): it is not the device.

It opens a pseudo-terminal, links its slave as /dev/ttyUSB<n> and registers that port in
Mono's registry (the folder given, the MONO_REGISTRY_PATH of the program) as the Windows
USB driver would: key SYSTEM\\CurrentControlSet\\Enum\\USB\\VID_2047&PID_0aad\\<serial>,
value FriendlyName "CW Source (<port>)".
Each command is a line "NAME value": the value is kept and answered back on a line of its
own. "NAME?" answers the value kept, "err?" the error count (0), "FLASH?" (identify) the
source's name. Blank lines are ignored. Each command received is printed.
Usage: cwsource.py REGISTRY_FOLDER
"""
import os
import sys
import tty

master, slave = os.openpty()
tty.setraw(slave)
n = 0
while os.path.lexists("/dev/ttyUSB%d" % n):
    n += 1
port = "/dev/ttyUSB%d" % n
os.symlink(os.ttyname(slave), port)

key = os.path.join(sys.argv[1], "LocalMachine", "system", "currentcontrolset", "enum", "usb",
                   "vid_2047&pid_0aad", "standin0001")
os.makedirs(key, exist_ok=True)
with open(os.path.join(key, "values.tmp"), "w") as values:
    values.write('<values>\n<value name="FriendlyName"\ntype="string">CW Source (%s)</value>\n</values>\n' % port)
os.rename(os.path.join(key, "values.tmp"), os.path.join(key, "values.xml"))
print("CW source stand-in on", port, flush=True)

kept = {"err": "0", "FLASH": "CW source stand-in on " + port}
received = b""
while True:
    received += os.read(master, 1024)
    while b"\n" in received:
        line, received = received.split(b"\n", 1)
        line = line.decode("ascii", "replace").strip()
        if not line:
            continue
        print("received:", line + (" (identify)" if line == "FLASH?" else ""), flush=True)
        name, _, value = line.partition(" ")
        if name.endswith("?"):
            value = kept.get(name[:-1], "")
        else:
            kept[name] = value.strip()
        os.write(master, (value.strip() + "\n").encode("ascii"))
