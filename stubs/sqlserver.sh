#!/bin/sh
# Stand-in for SQL Server and its agent, which don't run here: starts a process under the given
# name (sqlservr, sqlagent or sqlagent90) by running a copy of the system's sleep under that name,
# so that KIMTools.IsSqlServerRunning and IsSqlAgentRunning find it, and prints its pid.
# Usage: stubs/sqlserver.sh NAME   (stop it with: kill PID)
dir=$(mktemp -d)
cp "$(command -v sleep)" "$dir/$1"
"$dir/$1" 3600 >/dev/null 2>&1 &
pid=$!
#--- wait until the copy runs under its name
until grep -qx "$1" /proc/$pid/comm 2>/dev/null; do sleep 0.01; done
echo $pid
