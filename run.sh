#!/bin/bash
# Starts the shop at http://127.0.0.1:PORT/ (default 8080): builds it, makes src/App_Data/MeltaRo.db from
# src/App_Data/MeltaRo.sql when the database is missing (or anew with "fresh"), then runs
# mono-fastcgi-server4 behind nginx-light, both on 127.0.0.1 only, with the stand-in for the outside servers
# (stubs/Outside: the SMTP sink writing mails to src/App_Data/Mail/, and the outside services, reached through
# http_proxy; https ones with a certificate made here that only this mono trusts), and stops them all on Ctrl-C.
# Usage: ./run.sh [port] [fresh]
set -e
cd "$(dirname "$0")"
PORT=${1:-8080}
ROOT=$PWD/src
DB=$ROOT/App_Data/MeltaRo.db

dotnet build MeltaRo.csproj -nologo -v q
if [ "$2" = fresh ]; then rm -rf "$DB" "$ROOT/App_Data/Mail"; fi
[ -f "$DB" ] || sqlite3 "$DB" < "$ROOT/App_Data/MeltaRo.sql"

TMP=$(mktemp -d)
freeport() { python3 -c 'import socket; s = socket.socket(); s.bind(("127.0.0.1", 0)); print(s.getsockname()[1])'; }
FCGI=$(freeport)
SMTP=$(freeport)
OUTSIDE=$(freeport)
# the seed configuration sends mail to the SMTP sink on this machine
sqlite3 "$DB" "UPDATE Config SET SmtpPort = '$SMTP' WHERE SmtpServer = '127.0.0.1'"
cat > "$TMP/nginx.conf" <<CONF
$([ "$(id -u)" = 0 ] && echo "user root;")
daemon off;
pid $TMP/nginx.pid;
error_log $TMP/error.log;
events { worker_connections 64; }
http {
    access_log off;
    client_max_body_size 20m;
    client_body_temp_path $TMP/body;
    fastcgi_temp_path $TMP/fastcgi;
    proxy_temp_path $TMP/proxy;
    uwsgi_temp_path $TMP/uwsgi;
    scgi_temp_path $TMP/scgi;
    server {
        listen 127.0.0.1:$PORT;
        root $ROOT;
        index Default.aspx;
        # pages the code links in another letter case than their files
        rewrite ^/admin/default\.aspx$ /Admin/Default.aspx last;
        rewrite ^/default\.aspx$ /Default.aspx last;
        rewrite ^/show\.aspx$ /Show.aspx last;
        rewrite ^/list\.aspx$ /List.aspx last;
        rewrite ^/actions\.aspx$ /Actions.aspx last;
        rewrite ^/Admin/Ad\.aspx$ /Admin/AD.aspx last;
        rewrite ^/Admin/main\.aspx$ /Admin/Main.aspx last;
        rewrite ^/Images/(.*)$ /images/\$1 last;
        location / {
            include /etc/nginx/fastcgi_params;
            fastcgi_param PATH_INFO "";
            fastcgi_param SCRIPT_FILENAME \$document_root\$fastcgi_script_name;
            fastcgi_index Default.aspx;
            fastcgi_pass 127.0.0.1:$FCGI;
        }
    }
}
CONF

# the stand-in's certificate for the https outside hosts, trusted by the shop's mono only (a HOME of its own)
openssl req -x509 -newkey rsa:2048 -nodes -days 30 -subj /CN=www.alipay.com -addext subjectAltName=DNS:www.alipay.com \
    -keyout "$TMP/key.pem" -out "$TMP/cert.pem" 2>/dev/null
mkdir "$TMP/home"
HOME=$TMP/home cert-sync --quiet --user "$TMP/cert.pem"
python3 stubs/Outside/outside.py $SMTP $OUTSIDE "$ROOT/App_Data/Mail" "$TMP/cert.pem" "$TMP/key.pem" &
STANDIN=$!
HOME=$TMP/home http_proxy=http://127.0.0.1:$OUTSIDE no_proxy=127.0.0.1,localhost \
    fastcgi-mono-server4 /applications=/:"$ROOT" /socket=tcp:127.0.0.1:$FCGI /printlog=false &
MONO=$!
nginx -p "$TMP" -c "$TMP/nginx.conf" &
NGINX=$!
trap 'kill $MONO $NGINX $STANDIN 2>/dev/null; wait; rm -rf "$TMP"; exit 0' INT TERM
echo "outside servers: http://127.0.0.1:$OUTSIDE/ smtp 127.0.0.1:$SMTP"
echo "MeltaRo: http://127.0.0.1:$PORT/"
wait
