#!/usr/bin/env bash
# Starts PostgreSQL, the familymanage database (src/FamilyManage.sql) and the SQL Server stand-in, where not yet up.
set -e
cd "$(dirname "$0")/.."
service postgresql start >/dev/null
until pg_isready -q; do sleep 1; done
su postgres -c "createuser -s $(whoami)" 2>/dev/null || true
if ! psql -lqt | cut -d'|' -f1 | grep -qw familymanage; then
    createdb familymanage
    psql -q -v ON_ERROR_STOP=1 -d familymanage -f src/FamilyManage.sql
fi
if ! (exec 3<>/dev/tcp/127.0.0.1/1433) 2>/dev/null; then
    dotnet build -v q stubs/SqlServer -o /tmp/sqlserver-stand-in >/dev/null
    nohup dotnet /tmp/sqlserver-stand-in/SqlServer.dll >/tmp/sqlserver-stand-in.log 2>&1 &
    until (exec 3<>/dev/tcp/127.0.0.1/1433) 2>/dev/null; do sleep 1; done
fi
