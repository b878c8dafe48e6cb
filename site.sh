#!/usr/bin/env bash
# pagebuilder: build, test, start and stop the site (see README.md).
set -euo pipefail
cd "$(dirname "$0")"

build() {
    dotnet build src/pagebuilder.csproj -nologo -v q
}

case "${1:-}" in
    build) build ;;
    *) echo "usage: $0 build" >&2; exit 2 ;;
esac
