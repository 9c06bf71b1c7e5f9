# Builds the stand-ins (stubs/), the wrapper, the demo and the tests; runs the tests or the demo.
STUBS := build/stubs
LIBS := $(STUBS)/libCuChameleon.so $(STUBS)/libgdi32.so
DEMO := PrjChameleonCSharpDemo/bin/Debug/net48/PrjChameleonCSharpDemo.exe
export LD_LIBRARY_PATH := $(CURDIR)/$(STUBS):$(LD_LIBRARY_PATH)

.PHONY: all stubs build test run clean

all: build

stubs: $(LIBS)

$(STUBS)/libCuChameleon.so: stubs/CuChameleon/CuChameleon.c
	mkdir -p $(STUBS)
	gcc -shared -fPIC -O2 -Wall -o $@ $< -lpng -ljpeg -ltiff -lpthread

$(STUBS)/libgdi32.so: stubs/gdi32/gdi32.c
	mkdir -p $(STUBS)
	gcc -shared -fPIC -O2 -Wall -o $@ $< -lgdiplus

build: stubs
	dotnet build tests/ChameleonTests.csproj

# HOME points at a fresh folder, where the demo's ImageLogger writes
test: build
	rm -rf build/home && mkdir -p build/home
	HOME=$(CURDIR)/build/home DOTNET_CLI_HOME=$(HOME) xvfb-run -a dotnet test tests/ChameleonTests.csproj --no-build

run: stubs
	dotnet build PrjChameleonCSharpDemo/PrjChameleonCSharpDemo.csproj
	mono $(DEMO)

clean:
	rm -rf build */bin */obj
