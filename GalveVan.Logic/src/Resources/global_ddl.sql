-- The global database (Data\Global\global), created when its file is missing. The class tree
-- starts at the root row icid '0' (picid '00'), whose name holds the xb label version ('root'
-- until the first sync).
CREATE TABLE classes (
  icid       CHAR(24) NOT NULL PRIMARY KEY,
  picid      CHAR(24) NOT NULL,
  name       VARCHAR  NOT NULL DEFAULT '',
  version    INTEGER  NOT NULL DEFAULT 0,
  leaf       BOOLEAN  NOT NULL DEFAULT 0,
  virtual    INT      NOT NULL DEFAULT 0,
  xb         INT      NOT NULL DEFAULT 0,
  is_std_att INT      NOT NULL DEFAULT 0
);
INSERT INTO classes (icid, picid, name, version, leaf, virtual, xb, is_std_att) VALUES ('0', '00', 'root', 0, 0, 0, 0, 0);
CREATE TABLE key_attributes (
  icid      CHAR(24) NOT NULL PRIMARY KEY,
  key_att   BLOB,
  last_time VARCHAR
);
CREATE TABLE std_attributes (
  sub_att_id CHAR(24) NOT NULL PRIMARY KEY,
  sub_att    BLOB,
  icid       CHAR(24)
);
CREATE TABLE attributes (
  icid      CHAR(24) NOT NULL PRIMARY KEY,
  att       BLOB,
  last_time VARCHAR
);
