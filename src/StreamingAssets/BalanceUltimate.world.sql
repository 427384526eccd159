-- World (ids n = 700-799): the islands that LocationManager_v2 streams in and the global map shows (SeamlessWorld:
-- Root in 100-unit segments, Size in units), each island's rows for the map's info panel (one resource each), and
-- the crates that shipwrecks scatter.
INSERT INTO UltimateData (Id, PropertyName, Value) VALUES
(10000700, 'Name', 'Bamboo'), (10000701, 'Name', 'Shell'), (10000702, 'Name', 'Sulfur'),
(10000703, 'Name', 'Rope'), (10000704, 'Name', 'Nails');
INSERT INTO SeamlessWorld (SceneName, Root, Size, IsBundle) VALUES
('Island_Palm', '(1, 0, 0)', '(100, 20, 100)', 0),
('Island_Reef', '(-2, 0, 1)', '(60, 10, 60)', 0),
('Island_Rock', '(5, 0, 3)', '(100, 30, 100)', 0);
-- Danger: 0 Safe, 1 Low, 2 Medium, 3 Hard.
INSERT INTO IslandData (Name, DisplayName, Danger, PvpEnabled, Resources) VALUES
('Island_Palm', 'Palm Island', 0, 0, 10000700), ('Island_Palm', 'Palm Island', 0, 0, 10000701),
('Island_Reef', 'Coral Reef', 1, 0, 10000701),
('Island_Rock', 'Rock Island', 2, 1, 10000702), ('Island_Rock', 'Rock Island', 2, 1, 10000002);
INSERT INTO SourceDrop (SourceName, DropName, Count, DropChance) VALUES
('WreckCrate', 'Rope', 2, '1'), ('WreckCrate', 'Nails', 5, '1');
