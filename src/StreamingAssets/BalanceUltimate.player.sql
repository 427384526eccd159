-- Player (ids n = 300-399): the world sources the player gathers and fights, their drops, and the items of the
-- player's jobs (tools and weapons of each attack type, their supply, food, the farm and Christmas loot).
INSERT INTO SourceBalance (SourceName, Id, MaxHealth, Defence, DamageAbsorption, DisplayName, DropPeriod, RespawnTime, InteractTime, FoodChain, Experience) VALUES
('Tree', 300, 60, 10, 0, 'Tree', 20, 600, 1, 0, 10),
('Bush', 301, 0, 0, 0, 'Bush', 0, 120, 1, 0, 4);
-- DropChance is text and may use a decimal comma.
INSERT INTO SourceDrop (SourceName, DropName, Count, DropChance) VALUES
('Tree', 'Log', 2, '1'), ('Tree', 'Seeds', 1, '0,5'),
('Bush', 'Apple', 2, '1'), ('Bush', 'Seeds', 1, '0.25'),
('Crate', 'FlintAxe', 1, '1'), ('Crate', 'Worm', 5, '1'), ('Crate', 'FishingRod', 1, '1'), ('Crate', 'HuntingBow', 1, '1'), ('Crate', 'FlintArrow', 5, '1'),
('Water', 'CleanWater', 1, '1'),
('FarmPlot', 'Wheat', 3, '1'), ('FarmPlot', 'Seeds', 1, '1'),
('XMassGifts', 'Gift', 1, '1'), ('XMassGifts', 'Candy', 3, '1');
-- Raw resources (10xxxxxx).
INSERT INTO UltimateData (Id, PropertyName, Value) VALUES
(10000300, 'Name', 'Log'), (10000301, 'Name', 'Seeds'), (10000302, 'Name', 'Wheat'), (10000303, 'Name', 'Gift');
-- Armour (12xxxxxx).
INSERT INTO UltimateData (Id, PropertyName, Value) VALUES
(12000300, 'Name', 'PalmArmour'), (12000300, 'EquipReference', 'Body'), (12000300, 'Durability', '100'),
(12000300, 'Defense', '40'), (12000300, 'DamageAbsorption', '5'), (12000300, 'BonusInventorySlots', '0'), (12000300, 'BonusQuickSlots', '0');
-- Weapons (13xxxxxx), one for each attack type.
INSERT INTO UltimateData (Id, PropertyName, Value) VALUES
(13000300, 'Name', 'FlintAxe'), (13000300, 'EquipReference', 'Weapon'), (13000300, 'AttackType', 'Melee'), (13000300, 'Durability', '50'),
(13000300, 'Damage', '15'), (13000300, 'DefensePenetration', '10'), (13000300, 'AttackRange', '2.5'), (13000300, 'AttackRate', '0'),
(13000301, 'Name', 'BoneSpear'), (13000301, 'EquipReference', 'Weapon'), (13000301, 'AttackType', 'Spear'), (13000301, 'Durability', '40'),
(13000301, 'Damage', '20'), (13000301, 'DefensePenetration', '10'), (13000301, 'AttackRange', '3'), (13000301, 'AttackRate', '0'),
(13000302, 'Name', 'HuntingBow'), (13000302, 'EquipReference', 'Weapon'), (13000302, 'AttackType', 'Bow'), (13000302, 'Durability', '60'),
(13000302, 'Damage', '10'), (13000302, 'DefensePenetration', '5'), (13000302, 'AttackRange', '8'), (13000302, 'AttackRate', '0'),
(13000303, 'Name', 'HeavyCrossbow'), (13000303, 'EquipReference', 'Weapon'), (13000303, 'AttackType', 'Crossbow'), (13000303, 'Durability', '60'),
(13000303, 'Damage', '20'), (13000303, 'DefensePenetration', '10'), (13000303, 'AttackRange', '8'), (13000303, 'AttackRate', '0'),
(13000304, 'Name', 'FlintPistol'), (13000304, 'EquipReference', 'Weapon'), (13000304, 'AttackType', 'ShootOneHand'), (13000304, 'Durability', '30'),
(13000304, 'Damage', '30'), (13000304, 'DefensePenetration', '10'), (13000304, 'AttackRange', '8'), (13000304, 'AttackRate', '0'),
(13000305, 'Name', 'WoodBucket'), (13000305, 'EquipReference', 'Weapon'), (13000305, 'AttackType', 'Bucket'), (13000305, 'Durability', '20'),
(13000305, 'Damage', '0'), (13000305, 'DefensePenetration', '0'), (13000305, 'AttackRange', '2.5'), (13000305, 'AttackRate', '0'),
(13000306, 'Name', 'FishingRod'), (13000306, 'EquipReference', 'Weapon'), (13000306, 'AttackType', 'Fishing'), (13000306, 'Durability', '20'),
(13000306, 'Damage', '0'), (13000306, 'DefensePenetration', '0'), (13000306, 'AttackRange', '2'), (13000306, 'AttackRate', '0');
-- Food (14xxxxxx): what eating restores.
INSERT INTO UltimateData (Id, PropertyName, Value) VALUES
(14000300, 'Name', 'Fish'), (14000300, 'FoodRegen', '150'), (14000300, 'WaterRegen', '10'), (14000300, 'HealthRegen', '20'), (14000300, 'EnergyRegen', '1'),
(14000301, 'Name', 'Apple'), (14000301, 'FoodRegen', '40'), (14000301, 'WaterRegen', '30'), (14000301, 'HealthRegen', '5'), (14000301, 'EnergyRegen', '0'),
(14000302, 'Name', 'CleanWater'), (14000302, 'FoodRegen', '0'), (14000302, 'WaterRegen', '300'), (14000302, 'HealthRegen', '0'), (14000302, 'EnergyRegen', '0'),
(14000303, 'Name', 'Candy'), (14000303, 'FoodRegen', '20'), (14000303, 'WaterRegen', '0'), (14000303, 'HealthRegen', '0'), (14000303, 'EnergyRegen', '5');
-- Supply (16xxxxxx), matched to a weapon by AttackType.
INSERT INTO UltimateData (Id, PropertyName, Value) VALUES
(16000300, 'Name', 'ReedArrow'), (16000300, 'EquipReference', 'Supply'), (16000300, 'AttackType', 'Bow'), (16000300, 'Damage', '5'), (16000300, 'Durability', '0'),
(16000301, 'Name', 'IronBolt'), (16000301, 'EquipReference', 'Supply'), (16000301, 'AttackType', 'Crossbow'), (16000301, 'Damage', '10'), (16000301, 'Durability', '0'),
(16000302, 'Name', 'LeadBullet'), (16000302, 'EquipReference', 'Supply'), (16000302, 'AttackType', 'ShootOneHand'), (16000302, 'Damage', '0'), (16000302, 'Durability', '0'),
(16000303, 'Name', 'Worm'), (16000303, 'EquipReference', 'Supply'), (16000303, 'AttackType', 'Fishing'), (16000303, 'Damage', '0'), (16000303, 'Durability', '0');
-- Recipes of what nothing else gives: by hand the bucket, the crossbow's bolts and the pistol's bullets, at the
-- workbench from level 2 the crossbow and the pistol (savages carry a weapon of a recipe at the player's level).
INSERT INTO CraftPivot (RecepieId, PlayerLevel, WorkbenchType, WorkbenchLevel, Time, ResultId, ResultCount, ResultChance) VALUES
(300, 1, 0, 0, 5, 13000305, 1, 1),
(302, 1, 0, 0, 5, 16000301, 5, 1),
(304, 1, 0, 0, 5, 16000302, 5, 1),
(305, 2, 1, 1, 30, 13000303, 1, 1),
(306, 2, 1, 1, 30, 13000304, 1, 1);
INSERT INTO CraftTable (RecepieId, ResourceId, ResourceCount) VALUES
(300, 10000300, 2),
(302, 10000200, 1), (302, 10000201, 1),
(304, 10000201, 1),
(305, 10000200, 4), (305, 10000203, 2),
(306, 10000201, 4), (306, 10000200, 2);
