#!/usr/bin/env bash
# Builds the site, makes sure MariaDB runs with database WelbeNia and the sample data, and serves the page
# through fastcgi-mono-server4 behind nginx on 127.0.0.1:8080 until stopped (Ctrl-C).
# "./run.sh test" runs the tests against the served page instead, then stops what it started.
set -eu
cd "$(dirname "$0")"
dotnet build src
pgrep -x mariadbd >/dev/null || service mariadb start
mariadb < db/schema.sql
mariadb < db/sample.sql
fastcgi-mono-server4 /applications=/:"$PWD/src/" /socket=tcp:127.0.0.1:9000 &
nginx -p "$PWD/" -c nginx.conf &
trap 'kill $(jobs -p) 2>/dev/null' EXIT
url=http://127.0.0.1:8080/AttendanceReports.aspx
if [ "${1:-}" = test ]; then
    dotnet build tests
    curl -s --retry 30 --retry-connrefused --retry-delay 1 -o /dev/null "$url"
    dotnet test tests --no-build
else
    echo "Serving $url"
    wait
fi
