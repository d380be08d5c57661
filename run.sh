#!/usr/bin/env bash
# Builds and starts the program on the SDK stand-in (stubs/Sce.Pss), which plays the input
# script read from standard input. /Application, where the program reads and writes, is pointed
# at the build output.
set -e
cd "$(dirname "$0")"
dotnet build src -nologo -v q > /dev/null
ln -sfn "$PWD/src/bin/Debug/net48" /Application
exec mono src/bin/Debug/net48/ComicGo.exe
