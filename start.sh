#!/bin/bash
# Starts the site: the SQL Server stand-in, fastcgi-mono-server4 and nginx; stops them all on exit.
# Settings: DB_FILE (the SQLite file of the SQL Server stand-in), RUN_DIR (logs, pid and temp files),
# WEIXIN_APPID, WEIXIN_SECRET (the account the WeChat API stand-in knows).
set -e
ROOT="$(cd "$(dirname "$0")" && pwd)"
DB_FILE="${DB_FILE:-$ROOT/data/weixin.db}"
RUN_DIR="${RUN_DIR:-$ROOT/run}"
WEIXIN_APPID="${WEIXIN_APPID:-wx_test_appid}"
WEIXIN_SECRET="${WEIXIN_SECRET:-wx_test_secret}"
mkdir -p "$(dirname "$DB_FILE")" "$RUN_DIR"/tmp
export MONO_IOMAP=all
[ "$SKIP_BUILD" = 1 ] || "$ROOT/build.sh"

trap 'kill $(jobs -p) 2>/dev/null; wait' EXIT
trap 'exit 0' INT TERM

wait_port() {
    for _ in $(seq 1 100); do
        (exec 3<>"/dev/tcp/127.0.0.1/$1") 2>/dev/null && return 0
        sleep 0.2
    done
    echo "port $1 did not open" >&2; exit 1
}

dotnet "$ROOT/stubs/SqlServer/bin/Debug/net10.0/SqlServer.dll" 1433 "$DB_FILE" "$ROOT/src/BralaRia/ClassManager/Schema.sql" > "$RUN_DIR/sqlserver.log" 2>&1 &
wait_port 1433
dotnet "$ROOT/stubs/WeixinApi/bin/Debug/net10.0/WeixinApi.dll" "$WEIXIN_APPID" "$WEIXIN_SECRET" "$ROOT/stubs/WeixinApi/followers.tsv" > "$RUN_DIR/weixinapi.log" 2>&1 &
wait_port 8090
fastcgi-mono-server4 /applications=/:"$ROOT/src/BralaRia/WebSite" /socket=tcp:127.0.0.1:9000 > "$RUN_DIR/fastcgi.log" 2>&1 &
wait_port 9000
nginx -p "$RUN_DIR" -c "$ROOT/nginx.conf" -e "$RUN_DIR/nginx-error.log" &
wait_port 8080

echo "Site: http://127.0.0.1:8080/weixin/ContentTree.aspx"
echo "WeChat API stand-in: http://127.0.0.1:8090/ (AppId $WEIXIN_APPID, AppSecret $WEIXIN_SECRET)"
echo "Manager login: http://127.0.0.1:8080/waplogin.aspx  siteid 1, logname admin, logpass admin888"
wait
