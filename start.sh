#!/usr/bin/env bash
# Starts everything: the SQL Server stand-in (database/ loaded on first start), the PLC stand-in,
# MBDeviceService, and the web site (fastcgi-mono-server4 behind nginx). Ctrl-C stops them all.
set -euo pipefail
cd "$(dirname "$0")"
root=$(pwd)
port=${PORT:-8080}
fcgi=${FCGI_PORT:-9000}
run="$root/.run"
mkdir -p "$run/tmp" "$root/.data/sql"

./build.sh --no-test

pids=()
stop() { kill "${pids[@]}" 2>/dev/null || true; wait 2>/dev/null || true; }
trap stop EXIT INT TERM

dotnet stubs/SqlServer/bin/Debug/SqlServer.dll --port 1433 --data "$root/.data/sql" --scripts "$root/database" > "$run/sqlserver.log" 2>&1 &
pids+=($!)
for i in $(seq 1 60); do (exec 3<>/dev/tcp/127.0.0.1/1433) 2>/dev/null && break; sleep 1; done

mono stubs/ModbusDevice/bin/ModbusDevice.exe --port 502 --set Y0001=1 --set M0001=1 --set D00000=1234 > "$run/device.log" 2>&1 &
pids+=($!)
(cd 003_MBDeviceService/bin/Debug && MONO_IOMAP=all exec mono MBDeviceService.exe --console) > "$run/mbdeviceservice.log" 2>&1 &
pids+=($!)

(cd 004_AutoScaleWeb/web && MONO_IOMAP=all exec fastcgi-mono-server4 /applications=/:"$root/004_AutoScaleWeb/web" /socket=tcp:127.0.0.1:$fcgi) > "$run/fastcgi.log" 2>&1 &
pids+=($!)
sed -e "s#@RUN@#$run#g" -e "s#@PORT@#$port#g" -e "s#@FCGI@#$fcgi#g" host/nginx.conf > "$run/nginx.conf"
nginx -c "$run/nginx.conf" -p "$run" > "$run/nginx.log" 2>&1 &
pids+=($!)

echo "AutoScaleWeb is running (logs in .run/):"
echo "  desktop: http://127.0.0.1:$port/Login.aspx"
echo "  mobile:  http://127.0.0.1:$port/m/Login.aspx"
echo "  PLC stand-in requests: .run/device.log; MBDeviceService readings: .run/mbdeviceservice.log"
wait
