#!/usr/bin/env bash
# Builds the control and serves the example page on 127.0.0.1: the SQL Server stand-in
# (stubs/), Mono's FastCGI host and nginx in front of it. "./start.sh stop" stops them.
set -e
cd "$(dirname "$0")"
run=$PWD/.run port=${PORT:-8080}
mkdir -p "$run"
[ -f "$run/pids" ] && kill $(cat "$run/pids") 2>/dev/null || true
rm -f "$run/pids"
[ "$1" = stop ] && exit 0
dotnet build -c Release -o example/bin src >"$run/build.log" || { cat "$run/build.log"; exit 1; }
cp src/ComboWithAdjustableDropDownWidth.js src/ComboWithAdjustableDropDownWidth.gif example/
python3 stubs/tds_server.py example/data.sql 1433 >"$run/tds.log" 2>&1 & echo $! >>"$run/pids"
fastcgi-mono-server4 /applications=/:"$PWD/example" /socket=tcp:127.0.0.1:9000 >"$run/fastcgi.log" 2>&1 & echo $! >>"$run/pids"
cat >"$run/nginx.conf" <<EOF
daemon off;
pid $run/nginx.pid;
error_log $run/nginx.log;
events {}
http {
	access_log off;
	server {
		listen 127.0.0.1:$port;
		location / {
			include /etc/nginx/fastcgi_params;
			fastcgi_param SCRIPT_FILENAME $PWD/example\$fastcgi_script_name;
			fastcgi_param PATH_INFO "";
			fastcgi_pass 127.0.0.1:9000;
		}
	}
}
EOF
nginx -p "$run" -c "$run/nginx.conf" & echo $! >>"$run/pids"
for i in $(seq 60); do curl -sf -o /dev/null "http://127.0.0.1:$port/Default.aspx" && break; sleep 1; done
echo "http://127.0.0.1:$port/Default.aspx"
