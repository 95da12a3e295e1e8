#!/usr/bin/env bash
# Stand-in database for the Oracle server: starts the local PostgreSQL (run as root) and creates the
# role, database and tables that the Oracle stand-in reaches through PG_CONNECTION.
set -e
cd "$(dirname "$0")"
cluster=$(pg_lsclusters -h | head -n 1 | awk '{print $1, $2}')
pg_ctlcluster $cluster start >/dev/null 2>&1 || pg_ctlcluster $cluster status >/dev/null
runuser -u postgres -- psql -q -v ON_ERROR_STOP=1 <<'SQL'
SELECT 'CREATE ROLE checkfwhash LOGIN PASSWORD ''checkfwhash''' WHERE NOT EXISTS (SELECT FROM pg_roles WHERE rolname = 'checkfwhash')\gexec
SELECT 'CREATE DATABASE checkfwhash OWNER checkfwhash' WHERE NOT EXISTS (SELECT FROM pg_database WHERE datname = 'checkfwhash')\gexec
SQL
PGPASSWORD=checkfwhash psql -q -h 127.0.0.1 -U checkfwhash -d checkfwhash -v ON_ERROR_STOP=1 -f schema.sql
