#!/usr/bin/env bash
# Runs the given command with the brokers' gateway stand-in (stubs/gateway) up on 127.0.0.1:443: a
# self-signed certificate, made on the first run and trusted by Mono, the broker host names used by the
# tests and the README mapped to this machine, and the stand-in stopped afterwards. Exits with the
# command's status.
set -eu
here=$(cd "$(dirname "$0")" && pwd)
dir=$(mktemp -d)
pid=
trap 'kill $pid 2>/dev/null; rm -rf "$dir"' EXIT
cert=/usr/local/share/ca-certificates/gateway-stand-in.crt key=/etc/ssl/private/gateway-stand-in.key
if [ ! -f "$cert" ] || [ ! -f "$key" ]; then
  openssl req -x509 -newkey rsa:2048 -nodes -days 3650 -subj /CN=gateway-stand-in \
    -addext "subjectAltName=DNS:*.galremex.com,DNS:*.tradegateway.example" -keyout "$key" -out "$cert" 2>/dev/null
  update-ca-certificates >/dev/null 2>&1
fi
for host in brapi.galremex.com brapi.tradegateway.example; do
  grep -q "[[:space:]]$host\$" /etc/hosts || echo "127.0.0.1 $host" >> /etc/hosts
done
dotnet build "$here/gateway" -o "$dir/gateway" -v q -nologo >/dev/null
ASPNETCORE_Kestrel__Certificates__Default__Path="$cert" \
ASPNETCORE_Kestrel__Certificates__Default__KeyPath="$key" \
  dotnet "$dir/gateway/Gateway.dll" --urls https://127.0.0.1:443 >/dev/null 2>&1 &
pid=$!
for i in $(seq 60); do
  curl -s https://brapi.galremex.com/ >/dev/null && break
  sleep 1
done
"$@"
