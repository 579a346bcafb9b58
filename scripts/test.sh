#!/usr/bin/env bash
# Builds the library and the tests and runs them under Mono against the database alrilio_tests;
# ends with "N passed, N failed".
set -u
cd "$(dirname "$0")/.."
bash scripts/db.sh alrilio_tests || { echo "0 passed, 1 failed"; exit 1; }
log=$(mktemp)
dotnet test tests/AlriLio.Tests 2>&1 | tee "$log"
status=${PIPESTATUS[0]}
summary=$(grep -E '(Passed|Failed)!' "$log" | tail -n 1)
passed=$(echo "$summary" | sed -nE 's/.*Passed: *([0-9]+).*/\1/p')
failed=$(echo "$summary" | sed -nE 's/.*Failed: *([0-9]+),.*/\1/p')
rm -f "$log"
[ -n "$passed" ] || { passed=0; failed=1; status=1; }
echo "${passed} passed, ${failed} failed"
exit "$status"
