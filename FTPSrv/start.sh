#!/usr/bin/env bash
# Starts the service with the sample document: pyftpdlib (FTP) and aiosmtpd (mail) on 127.0.0.1,
# the registry values under run/registry, then mono-service in the foreground. Ctrl-C or SIGTERM to
# this script stops the service through OnStop, then the two servers.
set -eu
here=$(cd "$(dirname "$0")" && pwd)
run=$here/run
ftp_port=${FTP_PORT:-2121}
smtp_port=${SMTP_PORT:-8025}
dotnet build "$here/FTPSrv.csproj" -nologo -v q
[ -d "$run" ] || { mkdir -p "$run"; cp -r "$here/sample/local" "$here/sample/ftp" "$run/"; }
mkdir -p "$run/local" "$run/ftp" "$run/registry/LocalMachine/software/belderen/ftpsync"
sed -e "s/\"2121\"/\"$ftp_port\"/; s/:8025\"/:$smtp_port\"/" "$here/sample/ftpsync.xml" > "$run/ftpsync.xml"
cat > "$run/registry/LocalMachine/software/belderen/ftpsync/values.xml" <<VALUES
<values><value name="Install_Dir" type="string">$run</value><value name="DocPath" type="string">$run/ftpsync.xml</value></values>
VALUES
/usr/bin/python3 -m pyftpdlib -i 127.0.0.1 -p "$ftp_port" -w -d "$run/ftp" -u user -P pass > "$run/ftp.out" 2>&1 &
ftp=$!
/usr/bin/python3 -m aiosmtpd -n -l "127.0.0.1:$smtp_port" -c aiosmtpd.handlers.Mailbox "$run/mail" > "$run/smtp.out" 2>&1 &
smtp=$!
trap 'kill $ftp $smtp 2>/dev/null' EXIT
sleep 1
kill -0 $ftp && kill -0 $smtp || { echo "A server did not start: see $run/ftp.out and $run/smtp.out"; exit 1; }
MONO_REGISTRY_PATH="$run/registry" mono-service --debug -l:"$run/ftpsync.lock" -d:"$run" "$here/bin/Debug/net48/FTPSrv.exe" &
service=$!
trap 'kill -TERM "$(cat "$run/ftpsync.lock")"' INT TERM
echo "FTPSrv runs (pid $service): local folder $run/local, FTP root $run/ftp, log $run/ftpsync.log, mails $run/mail/new"
while kill -0 $service 2>/dev/null; do wait $service || true; done
