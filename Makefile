export DOTNET_CLI_TELEMETRY_OPTOUT = 1
export DOTNET_NOLOGO = 1
# The writer stand-in (stubs/) takes the place of winscard.dll.
export LD_LIBRARY_PATH := $(CURDIR)/stubs$(if $(LD_LIBRARY_PATH),:$(LD_LIBRARY_PATH))

PROJECT = src/VeldeNex.csproj
TESTS = tests/VeldeNex.Tests.csproj
EXE = src/bin/Debug/net48/VeldeNex.exe
STUB = stubs/libwinscard.so

.PHONY: build test run

build:
	dotnet build $(PROJECT)

$(STUB): stubs/winscard.c
	gcc -shared -fPIC -O2 -Wall -o $@ $<

test: $(STUB)
	xvfb-run -a dotnet test $(TESTS)

run: build $(STUB)
	mono $(EXE)
