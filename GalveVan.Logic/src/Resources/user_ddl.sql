-- The user database (Data\Users\<name>) as version 1.0.0.0 creates it; DbMigration brings it
-- to the client's version (db_version, then scid, xb, pid and loc_last_time in t_item).
CREATE TABLE t_item (
  loc_id                INTEGER PRIMARY KEY AUTOINCREMENT,
  iid                   CHAR(24) DEFAULT '0',
  item_name             VARCHAR(60),
  icid                  CHAR(24) DEFAULT '0',
  item_province         VARCHAR(32),
  item_city             VARCHAR(32),
  item_type             INT DEFAULT 0,
  item_price            INT,
  item_count            INT,
  item_buy_count        INT,
  item_sold_count       INT DEFAULT 0,
  item_sold_times       INT DEFAULT 0,
  item_period           INT,
  vt_item_shipping_cost VARCHAR(64) DEFAULT '',
  item_has_invoice      BOOLEAN NOT NULL ON CONFLICT REPLACE DEFAULT 0,
  item_has_warranty     BOOLEAN NOT NULL ON CONFLICT REPLACE DEFAULT 0,
  item_quality          INT,
  item_desc_id          VARCHAR(32) DEFAULT '',
  item_desc             TEXT DEFAULT '',
  vt_item_attr          TEXT DEFAULT '',
  vt_item_custom_attr   TEXT DEFAULT '',
  item_rootid           CHAR(24) DEFAULT '0',
  item_creat_time       INT DEFAULT 0,
  item_modify_time      INT DEFAULT 0,
  item_start_time       INT DEFAULT 0,
  item_end_time         INT DEFAULT 0,
  item_illegal_reason   INT DEFAULT 0,
  item_is_online        INT DEFAULT 0,
  item_vir_type         INT DEFAULT 0,
  item_status           INT NOT NULL DEFAULT -1,
  item_img0_id          CHAR(24) DEFAULT '',
  item_img1_id          CHAR(24) DEFAULT '',
  item_img2_id          CHAR(24) DEFAULT '',
  item_img3_id          CHAR(24) DEFAULT '',
  loc_img0_id           INT NOT NULL DEFAULT -1,
  loc_img1_id           INT NOT NULL DEFAULT -1,
  loc_img2_id           INT NOT NULL DEFAULT -1,
  loc_img3_id           INT NOT NULL DEFAULT -1,
  loc_is_autosend       INT DEFAULT 0,
  loc_is_recommand      BOOLEAN NOT NULL ON CONFLICT REPLACE DEFAULT 0,
  loc_type              INT NOT NULL DEFAULT 0,
  loc_edit              INT NOT NULL DEFAULT 0,
  loc_delete            INT NOT NULL DEFAULT 0,
  loc_on                INT NOT NULL DEFAULT 0,
  loc_status            INT NOT NULL DEFAULT 0
);
CREATE TABLE t_localcat (
  lcid        INTEGER PRIMARY KEY AUTOINCREMENT,
  plcid       INT NOT NULL DEFAULT 0,
  description VARCHAR(64),
  di          VARCHAR(32) DEFAULT '',
  type        INT NOT NULL DEFAULT 0
);
CREATE TABLE r_item_localcat (
  item_loc_id INT NOT NULL,
  lcid        INT NOT NULL,
  deleted     BOOLEAN NOT NULL DEFAULT 0
);
CREATE TABLE u_action_history (
  id          INTEGER PRIMARY KEY AUTOINCREMENT,
  action_type VARCHAR(8) NOT NULL,
  cat_id1     INT NOT NULL,
  cat_id2     INT NOT NULL DEFAULT 0,
  item_loc_id INT NOT NULL
);
CREATE TABLE u_action (
  id     INTEGER PRIMARY KEY AUTOINCREMENT,
  redo   TEXT,
  undo   TEXT,
  type   INT NOT NULL DEFAULT 1,
  action INT NOT NULL DEFAULT 0
);
CREATE TABLE u_history (
  id   INTEGER PRIMARY KEY AUTOINCREMENT,
  type INT NOT NULL,
  txt  VARCHAR(128),
  val  VARCHAR(64)
);
