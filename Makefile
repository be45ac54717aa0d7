export DOTNET_CLI_TELEMETRY_OPTOUT = 1
export DOTNET_NOLOGO = 1

PROJECT = src/VeldeNex.csproj
TESTS = tests/VeldeNex.Tests.csproj
EXE = src/bin/Debug/net48/VeldeNex.exe

.PHONY: build test run

build:
	dotnet build $(PROJECT)

test:
	xvfb-run -a dotnet test $(TESTS)

run: build
	mono $(EXE)
