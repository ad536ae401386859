#!/usr/bin/env python3
# Stands in for the public STUN servers of CUDPorTCPsocket's list (RFC 3489), which are on the
# internet. It answers every binding request on 127.0.0.1 with a binding response holding
# MAPPED-ADDRESS: the address and port the request came from. It has one address, so it answers
# from it whatever CHANGE-REQUEST asks: a client on this machine finds itself on the open internet.
# Usage: stun_server.py [port]   (default 3478)
import socket
import struct
import sys

port = int(sys.argv[1]) if len(sys.argv) > 1 else 3478
sock = socket.socket(socket.AF_INET, socket.SOCK_DGRAM)
sock.bind(("127.0.0.1", port))
while True:
    data, (ip, src_port) = sock.recvfrom(2048)
    if len(data) < 20 or struct.unpack("!H", data[:2])[0] != 0x0001:
        continue
    mapped = struct.pack("!HHBBH4s", 0x0001, 8, 0, 1, src_port, socket.inet_aton(ip))
    sock.sendto(struct.pack("!HH", 0x0101, len(mapped)) + data[4:20] + mapped, (ip, src_port))
