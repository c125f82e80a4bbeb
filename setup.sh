#!/usr/bin/env bash
# Installs what the build, the content and the tests need on Debian 12 x86-64, and makes the Wine
# prefix in which MonoGame's mgfxc compiles the effects (.setup/wine). Safe to run again.
set -euo pipefail
cd "$(dirname "$0")"

packages="wine wine64 libminizip1 xvfb xauth libgl1-mesa-dri fontconfig fonts-dejavu-core libasound2"
missing=""
for package in $packages; do
    dpkg -s "$package" >/dev/null 2>&1 || missing="$missing $package"
done
if [ -n "$missing" ]; then
    apt-get update
    DEBIAN_FRONTEND=noninteractive apt-get install -y --no-install-recommends $missing
fi

# The model importer (assimp) opens libdl.so, which Debian only ships as libdl.so.2.
ln -sf /lib/x86_64-linux-gnu/libdl.so.2 /usr/lib/x86_64-linux-gnu/libdl.so
# mgfxc starts wine64, which Debian keeps out of PATH.
ln -sf /usr/lib/wine/wine64 /usr/local/bin/wine64

dotnet tool restore

prefix="$PWD/.setup/wine"
if [ ! -f "$prefix/drive_c/mgdotnet/d3dcompiler_47.dll" ]; then
    mkdir -p "$prefix"
    WINEPREFIX="$prefix" WINEARCH=win64 WINEDEBUG=-all wine64 wineboot --init
    dotnet publish tools/WineDotnet/WineDotnet.csproj -c Release -r win-x64 --self-contained \
        -p:DisableTransitiveFrameworkReferenceDownloads=true -o "$prefix/drive_c/mgdotnet"
    cp "$HOME/.nuget/packages/microsoft.windowsdesktop.app.runtime.win-x64/10.0.12/runtimes/win-x64/native/D3DCompiler_47_cor3.dll" \
        "$prefix/drive_c/mgdotnet/d3dcompiler_47.dll"
fi
