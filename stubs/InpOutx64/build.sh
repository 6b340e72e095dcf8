#!/bin/sh
# Builds the stand-in as <output folder>/InpOutx64.dll (an ELF shared library under the Windows name).
gcc -shared -fPIC -O2 -Wall -o "${1:-.}/InpOutx64.dll" "$(dirname "$0")/InpOutx64.c"
