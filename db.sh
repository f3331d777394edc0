#!/usr/bin/env bash
# Installs and starts MariaDB where missing, then loads the BFPLAT schema and its user.
set -e
here=$(cd "$(dirname "$0")" && pwd)
if ! command -v mariadbd >/dev/null 2>&1 && [ ! -x /usr/sbin/mariadbd ]; then
    apt-get update -qq
    DEBIAN_FRONTEND=noninteractive apt-get install -y -qq mariadb-server >/dev/null
fi
if ! mariadb-admin ping --silent >/dev/null 2>&1; then
    mkdir -p /run/mysqld && chown mysql:mysql /run/mysqld
    (mysqld_safe >/dev/null 2>&1 &)
    for i in $(seq 1 60); do mariadb-admin ping --silent >/dev/null 2>&1 && break; sleep 1; done
fi
mariadb -uroot < "$here/001_BravaliaPlatformDao/src/BFPLAT.sql"
mariadb -uroot -e "CREATE USER IF NOT EXISTS 'bfplat'@'localhost' IDENTIFIED BY 'bfplat'; CREATE USER IF NOT EXISTS 'bfplat'@'127.0.0.1' IDENTIFIED BY 'bfplat'; GRANT ALL ON BFPLAT.* TO 'bfplat'@'localhost'; GRANT ALL ON BFPLAT.* TO 'bfplat'@'127.0.0.1';"
