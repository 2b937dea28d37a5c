-- Schema of the program's own database. Run whole by DatabaseService when it creates or updates a database;
-- every statement may run again on an existing database.
CREATE TABLE IF NOT EXISTS key_value (key text PRIMARY KEY, value bigint NOT NULL DEFAULT 0);
INSERT INTO key_value (key, value) VALUES ('hh_count', 0) ON CONFLICT (key) DO NOTHING;

CREATE TABLE IF NOT EXISTS handhistory (
  hh_id serial PRIMARY KEY,
  room_id smallint NOT NULL,
  gamenumber bigint NOT NULL,
  hh text NOT NULL,
  date_played timestamp DEFAULT now(),
  last_import_nmb int);
CREATE INDEX IF NOT EXISTS handhistory_room_gamenumber ON handhistory (room_id, gamenumber);

CREATE TABLE IF NOT EXISTS player_pdi (
  nickname text NOT NULL,
  room_id int NOT NULL,
  psd bytea,
  pdi_map bytea,
  winnings_summary bytea,
  hands_count int NOT NULL DEFAULT 0);
CREATE INDEX IF NOT EXISTS player_pdi_player ON player_pdi (room_id, nickname);

CREATE TABLE IF NOT EXISTS players (
  room_id int NOT NULL,
  nickname text NOT NULL,
  vpip_cases int NOT NULL DEFAULT 0,
  pfr_cases int NOT NULL DEFAULT 0,
  vpip_opps int NOT NULL DEFAULT 0,
  limp_cases int NOT NULL DEFAULT 0,
  limp_opps int NOT NULL DEFAULT 0,
  hands int NOT NULL DEFAULT 0,
  PRIMARY KEY (room_id, nickname));

CREATE TABLE IF NOT EXISTS tournament_info (tournament_id int PRIMARY KEY, data bytea NOT NULL);

CREATE TABLE IF NOT EXISTS imported_files (path text PRIMARY KEY, length bigint NOT NULL);

CREATE TABLE IF NOT EXISTS filters_ids (long_id int PRIMARY KEY, short_id int NOT NULL UNIQUE);
CREATE TABLE IF NOT EXISTS filter_groups_ids (long_id int PRIMARY KEY, short_id int NOT NULL UNIQUE);

CREATE TABLE IF NOT EXISTS marked_hands (hh_id int PRIMARY KEY, marked_at timestamp NOT NULL DEFAULT now());

CREATE TABLE IF NOT EXISTS reports (report_id int PRIMARY KEY, header bytea, data bytea);

INSERT INTO key_value (key, value) VALUES ('is_built', 1) ON CONFLICT (key) DO UPDATE SET value = 1;
