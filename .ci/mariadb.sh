#!/usr/bin/env bash
# Starts MariaDB on 127.0.0.1:950 (the port ConfigSistema.xml names by default) when it is not
# running, with lower_case_table_names=1, and creates the program's user as its settings expect.
set -eu
if ! mysqladmin --protocol=tcp -h127.0.0.1 -P950 -uuser_caltenia -p'<DEFAULT_DB_PASSWORD>' ping >/dev/null 2>&1; then
  cat > /etc/mysql/mariadb.conf.d/99-brinonor.cnf <<'CNF'
[mysqld]
port = 950
# The default port 950 is below 1024: only root may bind it.
user = root
bind-address = 127.0.0.1
lower_case_table_names = 1
# MariaDB's defaults less STRICT_TRANS_TABLES: a date as System.Text.Json writes it ("2026-12-14T10:14:51.1+00:00")
# then compares as in MySQL instead of failing the statement ("Truncated incorrect datetime value").
sql_mode = ERROR_FOR_DIVISION_BY_ZERO,NO_AUTO_CREATE_USER,NO_ENGINE_SUBSTITUTION
CNF
  (service mariadb start || service mysql start || (mysqld_safe >/dev/null 2>&1 &)) >/dev/null 2>&1 || true
  for i in $(seq 1 60); do mysqladmin ping >/dev/null 2>&1 && break; sleep 1; done
  mysql -uroot <<'SQL'
CREATE USER IF NOT EXISTS 'user_caltenia'@'%' IDENTIFIED BY '<DEFAULT_DB_PASSWORD>';
CREATE USER IF NOT EXISTS 'user_caltenia'@'localhost' IDENTIFIED BY '<DEFAULT_DB_PASSWORD>';
GRANT ALL PRIVILEGES ON *.* TO 'user_caltenia'@'%' WITH GRANT OPTION;
GRANT ALL PRIVILEGES ON *.* TO 'user_caltenia'@'localhost' WITH GRANT OPTION;
FLUSH PRIVILEGES;
SQL
fi
