#!/usr/bin/env bash
# Sets EvreTix up on this machine and serves it at http://127.0.0.1:8080/ until stopped.
# `bash run.sh test` does the same set-up, then runs the tests against the served site and stops.
set -euo pipefail
root=$(cd "$(dirname "$0")" && pwd)
run=$root/.run
need=""
for p in mono-fastcgi-server4 mono-mcs nginx-light mariadb-server curl; do
    dpkg -s "$p" >/dev/null 2>&1 || need="$need $p"
done
if [ -n "$need" ]; then
    apt-get update
    DEBIAN_FRONTEND=noninteractive apt-get install -y $need
fi
service mariadb start
mariadb < "$root/db/schema.sql"
dotnet build "$root/EvreTix/EvreTix.csproj" -c Release

mkdir -p "$run"
cat > "$run/nginx.conf" <<CONF
daemon off;
pid $run/nginx.pid;
error_log $run/nginx.log;
events {}
http {
    access_log off;
    client_body_temp_path $run/body;
    fastcgi_temp_path $run/fastcgi;
    server {
        listen 127.0.0.1:8080;
        root $root/src;
        location / {
            fastcgi_pass 127.0.0.1:9000;
            include /etc/nginx/fastcgi_params;
            fastcgi_param SCRIPT_FILENAME \$document_root\$fastcgi_script_name;
            fastcgi_param PATH_INFO "";
        }
    }
}
CONF
trap 'kill $(jobs -p) 2>/dev/null || true' EXIT
fastcgi-mono-server4 /applications=/:"$root/src" /socket=tcp:127.0.0.1:9000 > "$run/mono.log" 2>&1 &
nginx -e stderr -c "$run/nginx.conf" &
for i in $(seq 60); do
    curl -sf -o /dev/null http://127.0.0.1:8080/FeightCarInfo.aspx && break
    sleep 2
done
echo "EvreTix is served at http://127.0.0.1:8080/"
if [ "${1:-}" = test ]; then
    set +e
    dotnet test "$root/tests/EvreTix.Tests/EvreTix.Tests.csproj" 2>&1 | tee "$run/test.log"
    status=${PIPESTATUS[0]}
    sed -n 's/.*Failed: *\([0-9]*\), Passed: *\([0-9]*\).*/tests: \2 passed, \1 failed/p' "$run/test.log"
    exit $status
else
    wait
fi
