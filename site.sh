#!/usr/bin/env bash
# pagebuilder: build, test, start and stop the site (see README.md).
set -euo pipefail
cd "$(dirname "$0")"
SUDO=$([ "$(id -u)" = 0 ] || echo sudo)
AS_POSTGRES=$([ "$(id -u)" = 0 ] && echo "runuser -u postgres --" || echo "sudo -u postgres")
PACKAGES="mono-complete mono-fastcgi-server4 nginx-light libgdiplus libmono-microsoft-web-infrastructure1.0-cil postgresql"

install() {
    local missing=""
    for package in $PACKAGES; do
        dpkg -s "$package" >/dev/null 2>&1 || missing="$missing $package"
    done
    if [ -n "$missing" ]; then
        $SUDO apt-get update -q
        DEBIAN_FRONTEND=noninteractive $SUDO -E apt-get install -y -q $missing
    fi
}

build() {
    dotnet build src/pagebuilder.csproj -nologo -v q
}

postgres() {
    $SUDO pg_ctlcluster 15 main start 2>/dev/null || true
    until pg_isready -q -h 127.0.0.1; do sleep 1; done
}

load_db() {
    postgres
    $AS_POSTGRES psql -q -v ON_ERROR_STOP=1 <<'SQL'
DO $$ BEGIN IF NOT EXISTS (SELECT 1 FROM pg_roles WHERE rolname = 'pbweb') THEN CREATE ROLE pbweb LOGIN PASSWORD 'pbweb'; END IF; END $$;
DROP DATABASE IF EXISTS pbweb WITH (FORCE);
CREATE DATABASE pbweb OWNER pbweb;
SQL
    PGPASSWORD=pbweb psql -q -h 127.0.0.1 -U pbweb -d pbweb -v ON_ERROR_STOP=1 -f db/schema.sql -f db/seed.sql >/dev/null
}

run_tests() {
    install
    load_db
    build
    dotnet test src/Tests/Tests.csproj -nologo
}

case "${1:-}" in
    build) build ;;
    test) run_tests ;;
    *) echo "usage: $0 build|test" >&2; exit 2 ;;
esac
