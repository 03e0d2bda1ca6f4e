#!/bin/bash
# Builds and runs Solmedex under Mono: PostgreSQL, the SQL Server stand-in (stubs/SqlServer), the bank gateways
# stand-in (stubs/BankGateway, port 8090), the mail server stand-in (stubs/MailServer, port 2525, into /tmp/solmedex-mail),
# fastcgi-mono-server4 and nginx, all on 127.0.0.1. The site answers at http://127.0.0.1:8080/.
#   ./run.sh start   build, start everything, leave it running
#   ./run.sh test    build, start, run the tests, stop what it started (more words go to xunit, e.g. -class X)
#   ./run.sh stop    stop everything
set -e
cd "$(dirname "$0")"
ROOT=$PWD
RUN=${SOLMEDEX_RUN:-/tmp/solmedex-run}
PGBIN=$(ls -d /usr/lib/postgresql/*/bin | sort -V | tail -1)
PGPORT=55432
export MONO_IOMAP=all

build() {
    dotnet build Solmedex.WebForms.csproj -nologo -v q
    dotnet build tests/Solmedex.Tests/Solmedex.Tests.csproj -nologo -v q
    if [ -f stubs/SqlServer/SqlServer.csproj ]; then
        dotnet build stubs/SqlServer/SqlServer.csproj -nologo -v q -o "$RUN/sqlserver"
    fi
    if [ -f stubs/BankGateway/BankGateway.csproj ]; then
        dotnet build stubs/BankGateway/BankGateway.csproj -nologo -v q -o "$RUN/bankgateway"
    fi
    if [ -f stubs/MailServer/MailServer.csproj ]; then
        dotnet build stubs/MailServer/MailServer.csproj -nologo -v q -o "$RUN/mailserver"
    fi
}

wait_port() {
    for _ in $(seq 1 120); do
        (echo > /dev/tcp/127.0.0.1/$1) 2>/dev/null && return 0
        sleep 0.5
    done
    echo "port $1 did not open" >&2
    return 1
}

start() {
    stop >/dev/null 2>&1 || true
    mkdir -p "$RUN" /tmp/solmedex-mail
    chmod 755 "$RUN"
    # PostgreSQL, a fresh cluster each start, owned by the postgres user.
    rm -rf "$RUN/pg"
    install -d -o postgres -g postgres "$RUN/pg"
    runuser -u postgres -- "$PGBIN/initdb" -D "$RUN/pg/data" -U postgres -A trust -E UTF8 >/dev/null
    runuser -u postgres -- "$PGBIN/pg_ctl" -D "$RUN/pg/data" -l "$RUN/pg/log" -w \
        -o "-p $PGPORT -k $RUN/pg -c listen_addresses=127.0.0.1" start >/dev/null
    export PGHOST=$RUN/pg PGPORT PGUSER=postgres
    if [ -x db/load.sh ]; then db/load.sh; fi
    # The SQL Server stand-in on 127.0.0.1:1433.
    if [ -f "$RUN/sqlserver/SqlServer.dll" ]; then
        SQLSTANDIN_PG="Host=$RUN/pg;Port=$PGPORT;Username=postgres" SQLSTANDIN_SQL="$ROOT/db" \
            nohup dotnet "$RUN/sqlserver/SqlServer.dll" > "$RUN/sqlserver.log" 2>&1 &
        echo $! > "$RUN/sqlserver.pid"
        wait_port 1433
    fi
    # The banks' gateways stand-in on 127.0.0.1:8090.
    if [ -f "$RUN/bankgateway/BankGateway.dll" ]; then
        nohup dotnet "$RUN/bankgateway/BankGateway.dll" 8090 > "$RUN/bankgateway.log" 2>&1 &
        echo $! > "$RUN/bankgateway.pid"
        wait_port 8090
    fi
    # The mail server stand-in on 127.0.0.1:2525: each message becomes a file in /tmp/solmedex-mail.
    if [ -f "$RUN/mailserver/MailServer.dll" ]; then
        nohup dotnet "$RUN/mailserver/MailServer.dll" 2525 /tmp/solmedex-mail > "$RUN/mailserver.log" 2>&1 &
        echo $! > "$RUN/mailserver.pid"
        wait_port 2525
    fi
    # The site: fastcgi-mono-server4 behind nginx.
    nohup fastcgi-mono-server4 /applications=/:"$ROOT/web" /socket=tcp:127.0.0.1:9000 \
        /logfile="$RUN/fastcgi.log" /loglevels=Standard > "$RUN/fastcgi.out" 2>&1 &
    echo $! > "$RUN/fastcgi.pid"
    cat > "$RUN/nginx.conf" <<EOF
worker_processes 1;
pid $RUN/nginx.pid;
error_log $RUN/nginx-error.log;
events { worker_connections 256; }
http {
    access_log off;
    client_body_temp_path $RUN/nginx-body;
    fastcgi_temp_path $RUN/nginx-fastcgi;
    proxy_temp_path $RUN/nginx-proxy;
    uwsgi_temp_path $RUN/nginx-uwsgi;
    scgi_temp_path $RUN/nginx-scgi;
    client_max_body_size 20m;
    # As long as the site's own executionTimeout: a loaded machine's slow page is not cut off at nginx's 60 s.
    fastcgi_read_timeout 600s;
    server {
        listen 127.0.0.1:8080;
        root $ROOT/web;
        # "/" is the MVC site's home page (routing takes "~/" before any default document, as on IIS).
        location = / {
            fastcgi_pass 127.0.0.1:9000;
            include /etc/nginx/fastcgi_params;
            fastcgi_param PATH_INFO "";
            fastcgi_param SCRIPT_NAME /Home/Index;
            fastcgi_param SCRIPT_FILENAME \$document_root/Home/Index;
            fastcgi_param REQUEST_URI /Home/Index;
            fastcgi_param DOCUMENT_URI /Home/Index;
        }
        location / {
            fastcgi_pass 127.0.0.1:9000;
            include /etc/nginx/fastcgi_params;
            fastcgi_param PATH_INFO "";
            fastcgi_param SCRIPT_FILENAME \$document_root\$fastcgi_script_name;
        }
    }
}
EOF
    nginx -c "$RUN/nginx.conf"
    wait_port 8080
    wait_port 9000
    # The first request compiles the application; wait for it.
    for _ in $(seq 1 120); do
        code=$(curl -s -o /dev/null -w '%{http_code}' --max-time 60 http://127.0.0.1:8080/Home/Login || true)
        [ "$code" != "000" ] && [ "$code" != "502" ] && break
        sleep 1
    done
    echo "Solmedex is at http://127.0.0.1:8080/"
}

stop() {
    [ -f "$RUN/nginx.pid" ] && nginx -c "$RUN/nginx.conf" -s stop 2>/dev/null || true
    for p in fastcgi sqlserver bankgateway mailserver; do
        [ -f "$RUN/$p.pid" ] && kill "$(cat "$RUN/$p.pid")" 2>/dev/null || true
        rm -f "$RUN/$p.pid"
    done
    pkill -f "fastcgi-mono-server4.exe /applications=/:$ROOT/web" 2>/dev/null || true
    if [ -f "$RUN/pg/data/postmaster.pid" ]; then
        runuser -u postgres -- "$PGBIN/pg_ctl" -D "$RUN/pg/data" -m fast -w stop >/dev/null || true
    fi
}

runtests() {
    local xunit
    xunit=$(ls ~/.nuget/packages/xunit.runner.console/2.9.3/tools/net472/xunit.console.exe)
    local out=$RUN/tests.xml
    set +e
    # The sign-in tests host the site in process (ApplicationHost); its domain finds them through MONO_PATH.
    MONO_PATH="$ROOT/tests/Solmedex.Tests/bin/Debug/net48" mono "$xunit" tests/Solmedex.Tests/bin/Debug/net48/Solmedex.Tests.dll -noshadow -appdomains required -parallel none -xml "$out" "$@"
    local rc=$?
    set -e
    python3 - "$out" <<'EOF'
import sys, xml.etree.ElementTree as ET
try:
    a = ET.parse(sys.argv[1]).getroot().find('assembly')
    passed, failed = int(a.get('passed')), int(a.get('failed')) + int(a.get('errors', 0))
except Exception:
    passed, failed = 0, 1
print(f"{passed} passed, {failed} failed")
EOF
    return $rc
}

case "${1:-}" in
    start) build; start ;;
    stop) stop ;;
    test)
        build
        trap stop EXIT
        start
        shift
        runtests "$@" ;;
    *) echo "usage: $0 start|test|stop" >&2; exit 2 ;;
esac
