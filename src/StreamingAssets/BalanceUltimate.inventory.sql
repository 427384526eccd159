-- Inventory and items: one item of each kind the inventory jobs use, with its typed properties.
-- Armour (12xxxxxx): worn on Head/Body/Legs/Backpack; a backpack adds inventory and quick slots.
INSERT INTO UltimateData (Id, PropertyName, Value) VALUES
(12000100, 'Name', 'LeatherHelmet'), (12000100, 'EquipReference', 'Head'), (12000100, 'Durability', '50'),
(12000100, 'Defense', '20'), (12000100, 'DamageAbsorption', '2'), (12000100, 'BonusInventorySlots', '0'), (12000100, 'BonusQuickSlots', '0'),
(12000101, 'Name', 'TravelBackpack'), (12000101, 'EquipReference', 'Backpack'), (12000101, 'Durability', '100'),
(12000101, 'Defense', '0'), (12000101, 'DamageAbsorption', '0'), (12000101, 'BonusInventorySlots', '4'), (12000101, 'BonusQuickSlots', '2');
-- Weapons (13xxxxxx): the model is the prefab Items/<name without its quality word>.
INSERT INTO UltimateData (Id, PropertyName, Value) VALUES
(13000100, 'Name', 'MakeshiftSpear'), (13000100, 'EquipReference', 'Weapon'), (13000100, 'AttackType', 'Spear'), (13000100, 'Durability', '60'),
(13000100, 'Damage', '15'), (13000100, 'DefensePenetration', '10'), (13000100, 'AttackRange', '2'), (13000100, 'AttackRate', '1'),
(13000101, 'Name', 'MakeshiftBow'), (13000101, 'EquipReference', 'Weapon'), (13000101, 'AttackType', 'Bow'), (13000101, 'Durability', '80'),
(13000101, 'Damage', '10'), (13000101, 'DefensePenetration', '5'), (13000101, 'AttackRange', '20'), (13000101, 'AttackRate', '1');
-- Food (14xxxxxx): what eating restores.
INSERT INTO UltimateData (Id, PropertyName, Value) VALUES
(14000100, 'Name', 'Berries'), (14000100, 'FoodRegen', '10'), (14000100, 'WaterRegen', '5'), (14000100, 'HealthRegen', '2'), (14000100, 'EnergyRegen', '0'),
(14000101, 'Name', 'Coconut'), (14000101, 'FoodRegen', '5'), (14000101, 'WaterRegen', '20'), (14000101, 'HealthRegen', '0'), (14000101, 'EnergyRegen', '1');
-- Constructions (15xxxxxx): chests; Capasity is a chest's slot count.
INSERT INTO UltimateData (Id, PropertyName, Value) VALUES
(15000100, 'Name', 'SmallChest'), (15000100, 'Capasity', '4'),
(15000101, 'Name', 'LargeChest'), (15000101, 'Capasity', '8');
-- Supply (16xxxxxx): ammunition taken into the supply slot, matched to a weapon by AttackType.
INSERT INTO UltimateData (Id, PropertyName, Value) VALUES
(16000100, 'Name', 'FlintArrow'), (16000100, 'EquipReference', 'Supply'), (16000100, 'AttackType', 'Bow'), (16000100, 'Damage', '5'), (16000100, 'Durability', '0'),
(16000101, 'Name', 'BoneBolt'), (16000101, 'EquipReference', 'Supply'), (16000101, 'AttackType', 'Crossbow'), (16000101, 'Damage', '8'), (16000101, 'Durability', '0');
-- Packs (17xxxxxx): opening one picks an item by weight from JsonString.
INSERT INTO UltimateData (Id, PropertyName, Value) VALUES
(17000100, 'Name', 'StarterPack'), (17000100, 'JsonString', '{"pairs":[{"itemId":14000100,"chance":3},{"itemId":14000101,"chance":1}]}'),
(17000101, 'Name', 'HunterPack'), (17000101, 'JsonString', '{"pairs":[{"itemId":13000100,"chance":1},{"itemId":13000101,"chance":1},{"itemId":16000100,"chance":2}]}');
-- Crystals (18xxxxxx): crashing one opens the crystal reward.
INSERT INTO UltimateData (Id, PropertyName, Value) VALUES
(18000100, 'Name', 'BlueCrystal'),
(18000101, 'Name', 'RedCrystal');
-- The makeshift spear is made at the workbench; savages carry the weapons that a recipe of their level makes.
INSERT INTO CraftPivot (RecepieId, PlayerLevel, WorkbenchType, WorkbenchLevel, Time, ResultId, ResultCount, ResultChance) VALUES
(100, 1, 1, 1, 20, 13000100, 1, 1);
INSERT INTO CraftTable (RecepieId, ResourceId, ResourceCount) VALUES
(100, 10000200, 3), (100, 10000201, 2);
INSERT INTO SourceBalance (SourceName, Id, MaxHealth, Defence, DamageAbsorption, DisplayName, DropPeriod, RespawnTime, InteractTime, FoodChain, Experience) VALUES
('Savage', 100, 120, 0, 0, 'Savage', 25, 600, 1, 10, 40);
