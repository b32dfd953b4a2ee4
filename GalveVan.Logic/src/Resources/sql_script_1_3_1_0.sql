-- 1.0.0.0 to 1.3: the version table. DbMigration then adds t_item.scid and writes the version.
CREATE TABLE IF NOT EXISTS db_version (version VARCHAR(16) NOT NULL);
