#!/usr/bin/env bash
# Builds the launcher with the setup stand-in embedded and runs it under mono in new empty folders.
cd "$(dirname "$0")/.." || exit 1
dotnet build src -nologo -v q >/dev/null || { echo "build failed"; exit 1; }
exe=$PWD/src/bin/Debug/net48/Launcher.exe
pass=0 fail=0
check() { if eval "$2"; then pass=$((pass+1)); else fail=$((fail+1)); echo "FAILED: $1"; fi; }
run() { out=$(cd "$1" && TMPDIR=$tmp mono "$exe" "${@:2}"); code=$?; }
dir=$(mktemp -d) tmp=$(mktemp -d) bad=$(mktemp -d)

run "$dir" /S "/D=My Apps"
check "fresh install exits 0" '[ $code = 0 ]'
check "setup gets the arguments, then the app starts" '[[ $out == *"with: /S|/D=My Apps"*"App started in $dir"* ]]'
check "app is at the path the launcher checks" '[ -f "$dir/Next Shadow VPN\\Next Shadow VPN.exe" ]'
check "temp copy is deleted" '[ -z "$(ls -A "$tmp")" ]'

run "$dir" /S
check "repair runs the setup but not the app" '[[ $out == *"with: /S"* && $out != *"App started"* ]]'

touch "$bad/Next Shadow VPN"
run "$bad" /S
check "failed setup returns its own code and starts no app" '[ $code = 2 ] && [[ $out != *"App started"* ]]'

echo "$pass passed, $fail failed"
[ $fail = 0 ]
