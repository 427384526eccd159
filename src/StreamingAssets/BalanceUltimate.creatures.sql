-- Creatures (ids n = 400-499): the wolf, the deer and the shark as environment sources, the feed that tames them, in a sack and by hand.
INSERT INTO SourceBalance (SourceName, Id, MaxHealth, Defence, DamageAbsorption, DisplayName, DropPeriod, RespawnTime, InteractTime, FoodChain, Experience) VALUES
('Wolf', 400, 100, 0, 0.5, 'Wolf', 25, 600, 1, 20, 30),
('Deer', 401, 60, 0, 0, 'Deer', 20, 600, 1, 40, 15),
('Shark', 402, 150, 0, 0, 'Shark', 30, 900, 1, 10, 50);
INSERT INTO UltimateData (Id, PropertyName, Value) VALUES
(10000400, 'Name', 'AnimalFeed'),
(10000401, 'Name', 'RawMeat');
INSERT INTO SourceDrop (SourceName, DropName, Count, DropChance) VALUES
('FeedSack', 'AnimalFeed', 3, '1'), ('FeedSack', 'RawMeat', 2, '1');
-- By hand: animal feed from wheat, raw meat from a fish.
INSERT INTO CraftPivot (RecepieId, PlayerLevel, WorkbenchType, WorkbenchLevel, Time, ResultId, ResultCount, ResultChance) VALUES
(400, 1, 0, 0, 3, 10000400, 1, 1),
(401, 1, 0, 0, 3, 10000401, 2, 1);
INSERT INTO CraftTable (RecepieId, ResourceId, ResourceCount) VALUES
(400, 10000302, 2),
(401, 14000300, 1);
