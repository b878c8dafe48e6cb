#!/usr/bin/env bash
# pagebuilder: build, test, start and stop the site (see README.md).
set -euo pipefail
cd "$(dirname "$0")"
SUDO=$([ "$(id -u)" = 0 ] || echo sudo)
AS_POSTGRES=$([ "$(id -u)" = 0 ] && echo "runuser -u postgres --" || echo "sudo -u postgres")
PACKAGES="mono-complete mono-fastcgi-server4 nginx-light libgdiplus libmono-microsoft-web-infrastructure1.0-cil postgresql curl"

install() {
    local missing=""
    for package in $PACKAGES; do
        dpkg -s "$package" >/dev/null 2>&1 || missing="$missing $package"
    done
    if [ -n "$missing" ]; then
        $SUDO apt-get update -q
        $SUDO env DEBIAN_FRONTEND=noninteractive apt-get install -y -q $missing
    fi
}

build() {
    dotnet build src/pagebuilder.csproj -nologo -v q
}

postgres() {
    # lock files left by a killed server (its processes gone or zombies) name a PID that another process may hold by now
    pg_isready -q -h 127.0.0.1 || pgrep -r D,R,S,T -x postgres >/dev/null ||
        $SUDO rm -f /var/run/postgresql/.s.PGSQL.5432.lock /var/lib/postgresql/15/main/postmaster.pid
    $SUDO pg_ctlcluster 15 main start >/dev/null 2>&1 || true
    for attempt in $(seq 1 60); do
        pg_isready -q -h 127.0.0.1 && return 0
        sleep 1
    done
    echo "PostgreSQL did not start" >&2
    return 1
}

load_db() {
    postgres
    PGOPTIONS="--client-min-messages=warning" $AS_POSTGRES psql -q -v ON_ERROR_STOP=1 <<'SQL'
DO $$ BEGIN IF NOT EXISTS (SELECT 1 FROM pg_roles WHERE rolname = 'pbweb') THEN CREATE ROLE pbweb LOGIN PASSWORD 'pbweb'; END IF; END $$;
DROP DATABASE IF EXISTS pbweb WITH (FORCE);
CREATE DATABASE pbweb OWNER pbweb;
SQL
    PGOPTIONS="--client-min-messages=warning" PGPASSWORD=pbweb psql -q -h 127.0.0.1 -U pbweb -d pbweb -v ON_ERROR_STOP=1 -f db/schema.sql -f db/seed.sql >/dev/null
}

stop() {
    local name pid
    for name in nginx fastcgi; do
        if [ -f ".run/$name.pid" ]; then
            pid=$(cat ".run/$name.pid")
            kill "$pid" 2>/dev/null || true
            for attempt in $(seq 1 50); do
                kill -0 "$pid" 2>/dev/null || break
                sleep 0.2
            done
            kill -9 "$pid" 2>/dev/null || true
            rm -f ".run/$name.pid"
        fi
    done
}

serve() {
    stop
    mkdir -p .run
    fastcgi-mono-server4 /applications=/:"$PWD/src" /socket=tcp:127.0.0.1:9000 > .run/fastcgi.log 2>&1 &
    echo $! > .run/fastcgi.pid
    nginx -p "$PWD/" -c conf/nginx.conf -e .run/nginx-error.log > .run/nginx.log 2>&1 &
    echo $! > .run/nginx.pid
    for attempt in $(seq 1 120); do
        if curl -sf -o /dev/null http://127.0.0.1:8080/Account/Login; then
            echo "pagebuilder is running at http://127.0.0.1:8080/"
            return 0
        fi
        sleep 1
    done
    echo "pagebuilder did not answer; see .run/fastcgi.log" >&2
    return 1
}

start() {
    install
    postgres
    PGPASSWORD=pbweb psql -q -h 127.0.0.1 -U pbweb -d pbweb -c 'SELECT 1 FROM dbo."Users" LIMIT 1' >/dev/null 2>&1 || load_db
    build
    serve
}

run_tests() {
    install
    load_db
    dotnet build src/Tests/Tests.csproj -nologo -v q
    trap stop EXIT
    serve
    dotnet test src/Tests/Tests.csproj -nologo --no-build
}

case "${1:-}" in
    build) build ;;
    test) run_tests ;;
    start) start ;;
    stop) stop ;;
    *) echo "usage: $0 build|test|start|stop" >&2; exit 2 ;;
esac
