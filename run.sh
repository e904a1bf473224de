#!/usr/bin/env bash
# nest.admin: build, start and test.
#   ./run.sh start   build, then start PostgreSQL (db/schema.sql loaded into a new database),
#                    fastcgi-mono-server4 and nginx: the site is at http://127.0.0.1:8080/
#   ./run.sh test    start what is not running (with a fresh database), run the tests, then stop the site
#   ./run.sh stop    stop the site (fastcgi server and nginx)
set -euo pipefail
top=$(cd "$(dirname "$0")" && pwd)
run="$top/run"
export MONO_IOMAP=all
mkdir -p "$run"

build() {
    dotnet build "$top/src/nest.admin.csproj" -nologo -v q
    dotnet build "$top/stubs/vendor/vendor.csproj" -nologo -v q
}

database() {
    local ver
    ver=$(ls /usr/lib/postgresql | sort -n | tail -1)
    pg_lsclusters -h | grep -q "^$ver main" || pg_createcluster "$ver" main >/dev/null
    pg_lsclusters -h | grep "^$ver main" | grep -q online || pg_ctlcluster "$ver" main start
    for i in $(seq 30); do su postgres -c "psql -qtAc 'select 1'" >/dev/null 2>&1 && break; sleep 1; done
    su postgres -c "psql -qtAc \"select 1 from pg_roles where rolname='nest'\"" | grep -q 1 ||
        su postgres -c "psql -qc \"create role nest login password 'nest'\""
    if [ "${1:-}" = fresh ]; then
        su postgres -c "psql -qc 'drop database if exists nestcms with (force)'"
    fi
    if ! su postgres -c "psql -qtAc \"select 1 from pg_database where datname='nestcms'\"" | grep -q 1; then
        su postgres -c "psql -qc 'create database nestcms owner nest'"
        PGPASSWORD=nest psql -q -h 127.0.0.1 -U nest -d nestcms -v ON_ERROR_STOP=1 -f "$top/db/schema.sql" >/dev/null
        for f in "$top"/stubs/vendor/*.sql; do
            PGPASSWORD=nest psql -q -h 127.0.0.1 -U nest -d nestcms -v ON_ERROR_STOP=1 -f "$f" >/dev/null
        done
    fi
}

site() {
    if ! curl -s -o /dev/null http://127.0.0.1:8080/ 2>/dev/null; then
        stop
        cat > "$run/nginx.conf" <<CONF
pid $run/nginx.pid;
error_log $run/nginx-error.log;
events { worker_connections 64; }
http {
    include /etc/nginx/mime.types;
    access_log $run/nginx-access.log;
    client_body_temp_path $run/client_body;
    fastcgi_temp_path $run/fastcgi;
    proxy_temp_path $run/proxy;
    client_max_body_size 20m;
    server {
        listen 127.0.0.1:8080;
        root $top/src;
        index Default.aspx;
        location / {
            fastcgi_pass 127.0.0.1:9000;
            include /etc/nginx/fastcgi_params;
            fastcgi_param PATH_INFO "";
            fastcgi_param SCRIPT_FILENAME \$document_root\$fastcgi_script_name;
        }
        location /vendor/ {
            root $top/stubs;
            fastcgi_pass 127.0.0.1:9000;
            include /etc/nginx/fastcgi_params;
            fastcgi_param PATH_INFO "";
            fastcgi_param SCRIPT_FILENAME \$document_root\$fastcgi_script_name;
        }
        location /vendor/updateservice/ {
            root $top/stubs;
            charset utf-8;
        }
    }
}
CONF
        nohup fastcgi-mono-server4 /applications=/:"$top/src",/vendor:"$top/stubs/vendor" /socket=tcp:127.0.0.1:9000 \
            > "$run/fastcgi.log" 2>&1 &
        echo $! > "$run/fastcgi.pid"
        nginx -c "$run/nginx.conf" -p "$run"
        for i in $(seq 120); do
            case "$(curl -s -o /dev/null -w '%{http_code}' http://127.0.0.1:8080/Web.config 2>/dev/null)" in 000|502) ;; *) break ;; esac
            sleep 1
        done
        # the first request compiles the site: wait until the home page answers
        curl -s -o /dev/null -m 300 http://127.0.0.1:8080/Default.aspx || true
    fi
}

stop() {
    [ -f "$run/nginx.pid" ] && kill "$(cat "$run/nginx.pid")" 2>/dev/null || true
    [ -f "$run/fastcgi.pid" ] && kill "$(cat "$run/fastcgi.pid")" 2>/dev/null || true
    pkill -f "fastcgi-mono-server4.exe /applications=/:$top/src" 2>/dev/null || true
    sleep 1
}

case "${1:-start}" in
    start) build; database; site; echo "nest.admin: http://127.0.0.1:8080/" ;;
    test) build; stop; database fresh; site
          status=0
          dotnet test "$top/tests/nest.admin.Tests.csproj" -nologo || status=$?
          stop; exit $status ;;
    stop) stop ;;
    *) echo "usage: $0 start|test|stop"; exit 2 ;;
esac
