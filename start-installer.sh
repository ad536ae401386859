#!/usr/bin/env bash
# Builds the installer, lays out a setup folder holding it and the files it installs (with the
# stand-in TypeAccent.exe), and starts it there under Mono, on $DISPLAY or else under Xvfb.
set -eu
here=$(cd "$(dirname "$0")" && pwd)
dotnet build "$here/003_Installer/Installer.csproj" -c Release -v q -nologo
dotnet build "$here/stubs/TypeAccentApp/TypeAccentApp.csproj" -c Release -v q -nologo
setup=${SETUP_FOLDER:-/tmp/TypeAccent_setup}
mkdir -p "$setup" ~/Desktop
cp -r "$here"/003_Installer/bin/Release/net48/. "$here"/stubs/TypeAccentApp/bin/Release/net48/. "$setup"/
export MONO_IOMAP=all MONO_REGISTRY_PATH=${MONO_REGISTRY_PATH:-$HOME/.mono/registry-store}
mkdir -p "$MONO_REGISTRY_PATH/LocalMachine/software/microsoft/windows/currentversion/uninstall"
cd "$setup"
if [ -n "${DISPLAY:-}" ]; then exec mono Installer.exe; else exec xvfb-run -a mono Installer.exe; fi
