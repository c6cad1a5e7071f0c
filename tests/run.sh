#!/bin/bash
# Builds MireTra and runs it under Mono as a user does, against a ports file of its own.
cd "$(dirname "$0")/.."
dotnet build src -nologo -v quiet || exit 1
export WMI_STUB_DIR=$(mktemp -d)
trap 'rm -rf "$WMI_STUB_DIR"' EXIT
printf 'DeviceID\tDescription\nCOM1\tCommunications Port\nCOM5\tUSB Serial Device\nCOM7\tUSB Serial Port\n' > "$WMI_STUB_DIR/Win32_SerialPort.tsv"
passed=0
failed=0

# check EXPECTED ARGUMENTS...
check()
{
    expected=$1
    shift
    actual=$(mono src/bin/Debug/net48/MireTra.exe "$@")
    if [ "$actual" = "$expected" ]
    then
        passed=$((passed + 1))
    else
        failed=$((failed + 1))
        echo "FAIL: MireTra $* printed '$actual', expected '$expected'"
    fi
}

# The first port whose description starts with the argument, ignoring case
check COM5 usb
check NOT_CONNECTED Bluetooth
check "ERROR - Wrong number of arguments"
check "ERROR - Wrong number of arguments" USB Serial
echo "$passed passed, $failed failed"
[ "$failed" -eq 0 ]
