#!/usr/bin/env bash
# Installs the SQL Server stand-in's default instance on this machine, as installing SQL Server
# does: it registers MSSQLSERVER in Mono's registry, where the setup wizard looks for instances,
# and creates the instance's folder. Idempotent; run as root for the registry.
set -euo pipefail

key="/etc/mono/registry/LocalMachine/software/microsoft/microsoft sql server/instance names/sql"
mkdir -p "$key"
cat > "$key/values.xml" <<'XML'
<values>
<value name="MSSQLSERVER"
type="string">MSSQL16.MSSQLSERVER</value>
</values>
XML

root=${GALROZO_SQLSERVER_DATA:-${XDG_DATA_HOME:-$HOME/.local/share}/GalroZo.SqlServer}
mkdir -p "$root/MSSQLSERVER"
