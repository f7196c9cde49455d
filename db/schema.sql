-- Schema of the save database (Resources/main.bytes). Every column the code reads is NOT NULL
-- with a default, because the reader cannot take NULL.

CREATE TABLE teams (
	id INTEGER PRIMARY KEY,
	name TEXT NOT NULL DEFAULT '',
	icon TEXT NOT NULL DEFAULT '0',
	ia INTEGER NOT NULL DEFAULT 70,
	tactic TEXT NOT NULL DEFAULT '433',
	open TEXT NOT NULL DEFAULT '1',
	shirt_type INTEGER NOT NULL DEFAULT 3,
	color_base TEXT NOT NULL DEFAULT 'FFFFFF',
	color_overlay TEXT NOT NULL DEFAULT 'FFFFFF',
	color_pants TEXT NOT NULL DEFAULT 'FFFFFF',
	color_dorsal TEXT NOT NULL DEFAULT '000000',
	shirt_type2 INTEGER NOT NULL DEFAULT 3,
	color_base2 TEXT NOT NULL DEFAULT '000000',
	color_overlay2 TEXT NOT NULL DEFAULT '000000',
	color_pants2 TEXT NOT NULL DEFAULT '000000',
	color_dorsal2 TEXT NOT NULL DEFAULT 'FFFFFF'
);

CREATE TABLE players (
	id INTEGER PRIMARY KEY,
	name TEXT NOT NULL DEFAULT '',
	id_team INTEGER NOT NULL DEFAULT 0,
	captain INTEGER NOT NULL DEFAULT 0,
	rol TEXT NOT NULL DEFAULT 'M',
	speed INTEGER NOT NULL DEFAULT 70,
	shoot INTEGER NOT NULL DEFAULT 70,
	technique INTEGER NOT NULL DEFAULT 70,
	defense INTEGER NOT NULL DEFAULT 70,
	strength INTEGER NOT NULL DEFAULT 99,
	hair_style INTEGER NOT NULL DEFAULT 1,
	hair_color INTEGER NOT NULL DEFAULT 0,
	skin INTEGER NOT NULL DEFAULT 1,
	eyes INTEGER NOT NULL DEFAULT 1,
	eyebrows INTEGER NOT NULL DEFAULT 1,
	mouth INTEGER NOT NULL DEFAULT 1,
	bear INTEGER NOT NULL DEFAULT 0,
	dorsal INTEGER NOT NULL DEFAULT 1,
	height INTEGER NOT NULL DEFAULT 180
);
CREATE INDEX players_team ON players (id_team);

-- One row per player and saved game; INSERT OR REPLACE / OR IGNORE rely on the key.
CREATE TABLE players_stats (
	id INTEGER NOT NULL,
	id_saved_game INTEGER NOT NULL,
	id_team INTEGER NOT NULL DEFAULT 0,
	stamina REAL NOT NULL DEFAULT 99,
	injured INTEGER NOT NULL DEFAULT 0,
	red_cards INTEGER NOT NULL DEFAULT 0,
	yellow_cards INTEGER NOT NULL DEFAULT 0,
	sanction INTEGER NOT NULL DEFAULT 0,
	lineup INTEGER NOT NULL DEFAULT 0,
	goals INTEGER NOT NULL DEFAULT 0,
	assists INTEGER NOT NULL DEFAULT 0,
	games_played INTEGER NOT NULL DEFAULT 0,
	average_plus INTEGER NOT NULL DEFAULT 0,
	powerup INTEGER NOT NULL DEFAULT 0,
	PRIMARY KEY (id, id_saved_game)
);
CREATE INDEX players_stats_team ON players_stats (id_saved_game, id_team);

CREATE TABLE competitions (
	id INTEGER PRIMARY KEY,
	name TEXT NOT NULL DEFAULT '',
	parent_competition INTEGER NOT NULL DEFAULT 0,
	league_groups INTEGER NOT NULL DEFAULT 1,
	number_classified_teams INTEGER NOT NULL DEFAULT 0,
	away_home_league INTEGER NOT NULL DEFAULT 0,
	away_home_cup INTEGER NOT NULL DEFAULT 0
);

CREATE TABLE competition_teams (
	id_competition INTEGER NOT NULL,
	id_team INTEGER NOT NULL,
	PRIMARY KEY (id_competition, id_team)
);

-- The GUI gives a new saved game the id max+1.
CREATE TABLE saved_games (
	id INTEGER PRIMARY KEY,
	id_competition INTEGER NOT NULL DEFAULT 0,
	name TEXT NOT NULL DEFAULT '',
	user_team INTEGER NOT NULL DEFAULT 0,
	data INTEGER NOT NULL DEFAULT 1,
	dificulty INTEGER NOT NULL DEFAULT 0,
	match_time INTEGER NOT NULL DEFAULT 1,
	control INTEGER NOT NULL DEFAULT 0,
	points INTEGER NOT NULL DEFAULT 0,
	season INTEGER NOT NULL DEFAULT 0,
	record_id TEXT NOT NULL DEFAULT ''
);

-- fase: 1 league/groups, 2..49 knockout rounds, 50 final, 100 finished.
CREATE TABLE saved_games_competitions (
	id_saved_game INTEGER NOT NULL,
	id_competition INTEGER NOT NULL,
	fase INTEGER NOT NULL DEFAULT 1,
	round INTEGER NOT NULL DEFAULT 1,
	PRIMARY KEY (id_saved_game, id_competition)
);

-- data: the saved game's matchday; round: the competition's matchday or knockout leg;
-- eliminatoria: the tie's index within its knockout round; id_team 0 is a bye.
CREATE TABLE matches (
	id INTEGER PRIMARY KEY AUTOINCREMENT,
	id_saved_game INTEGER NOT NULL,
	id_competition INTEGER NOT NULL,
	group_number INTEGER NOT NULL DEFAULT 0,
	round INTEGER NOT NULL DEFAULT 1,
	data INTEGER NOT NULL DEFAULT 1,
	eliminatoria INTEGER NOT NULL DEFAULT 0,
	id_team_1 INTEGER NOT NULL DEFAULT 0,
	id_team_2 INTEGER NOT NULL DEFAULT 0,
	goals_1 INTEGER NOT NULL DEFAULT 0,
	goals_2 INTEGER NOT NULL DEFAULT 0,
	penalty_winner INTEGER NOT NULL DEFAULT 0,
	played INTEGER NOT NULL DEFAULT 0
);
CREATE INDEX matches_data ON matches (id_saved_game, data);
CREATE INDEX matches_competition ON matches (id_saved_game, id_competition, round);

CREATE TABLE league_groups (
	id_saved_game INTEGER NOT NULL,
	id_competition INTEGER NOT NULL,
	group_number INTEGER NOT NULL DEFAULT 0,
	id_team INTEGER NOT NULL,
	points INTEGER NOT NULL DEFAULT 0,
	goals_favour INTEGER NOT NULL DEFAULT 0,
	goals_against INTEGER NOT NULL DEFAULT 0,
	played_games INTEGER NOT NULL DEFAULT 0,
	won_games INTEGER NOT NULL DEFAULT 0,
	draw_games INTEGER NOT NULL DEFAULT 0,
	losed_games INTEGER NOT NULL DEFAULT 0
);
CREATE INDEX league_groups_competition ON league_groups (id_saved_game, id_competition, group_number);

CREATE TABLE powercards (
	type INTEGER PRIMARY KEY,
	num INTEGER NOT NULL DEFAULT 0
);

-- A NULL id is inserted for a new item.
CREATE TABLE saved_competition_items (
	id INTEGER PRIMARY KEY AUTOINCREMENT,
	type INTEGER NOT NULL DEFAULT 0,
	subtype INTEGER NOT NULL DEFAULT 0,
	item_id INTEGER NOT NULL DEFAULT 0,
	id_saved_competition INTEGER NOT NULL DEFAULT 0,
	id_player INTEGER NOT NULL DEFAULT 0
);
