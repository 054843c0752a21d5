#!/usr/bin/env bash
# Builds, then serves the site on http://127.0.0.1:8080/ : the SQL Server stand-in (stubs/TdsServer),
# fastcgi-mono-server4 and nginx-light. Stops them all on Ctrl-C.
# Tests call it as: NO_BUILD=1 SITE_ROOT=<copy of site> HTTP_PORT=.. TDS_PORT=.. FCGI_PORT=.. start.sh
set -euo pipefail
here=$(cd "$(dirname "$0")" && pwd)
root=$(cd "${SITE_ROOT:-$here/site}" && pwd)
http_port=${HTTP_PORT:-8080}
tds_port=${TDS_PORT:-14330}
fcgi_port=${FCGI_PORT:-9080}
run=${RUN_DIR:-$here/.run}
export MONO_IOMAP=all
if [ -z "${NO_BUILD:-}" ]; then
  dotnet build "$here/Libs.csproj" -nologo -v q
  dotnet build "$here/stubs/TdsServer/TdsServer.csproj" -c Release -nologo -v q
fi
mkdir -p "$run/nginx" "$root/App_Data"
pids=()
trap 'kill "${pids[@]}" 2>/dev/null; wait 2>/dev/null' EXIT INT TERM
dotnet "$here/stubs/TdsServer/bin/Release/net10.0/TdsServer.dll" --port "$tds_port" \
  --db "$root/App_Data/cms.sqlite" --init "$root/App_Data/schema.sql" &
pids+=($!)
fastcgi-mono-server4 /applications=/:"$root" /socket=tcp:127.0.0.1:"$fcgi_port" /loglevels=Error &
pids+=($!)
cat > "$run/nginx.conf" <<CONF
pid $run/nginx.pid;
error_log $run/nginx/error.log;
daemon off;
events {}
http {
  access_log off;
  client_body_temp_path $run/nginx/body;
  fastcgi_temp_path $run/nginx/fastcgi;
  proxy_temp_path $run/nginx/proxy;
  uwsgi_temp_path $run/nginx/uwsgi;
  scgi_temp_path $run/nginx/scgi;
  server {
    listen 127.0.0.1:$http_port;
    root $root;
    location / {
      fastcgi_pass 127.0.0.1:$fcgi_port;
      include /etc/nginx/fastcgi_params;
      fastcgi_param PATH_INFO "";
      fastcgi_param SCRIPT_FILENAME \$document_root\$fastcgi_script_name;
    }
  }
}
CONF
nginx -c "$run/nginx.conf" -p "$run" &
pids+=($!)
echo "site on http://127.0.0.1:$http_port/"
wait -n "${pids[@]}"
