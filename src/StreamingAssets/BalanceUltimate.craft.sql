-- Craft and build: the items they use and the driftwood that gives the resources, the recipes (by hand, at the workbench, the build menu's type 6; the
-- inventory's chests by hand and at the workbench), the workbench, and the building upgrade. Ids n = 200-299.
INSERT INTO UltimateData (Id, PropertyName, Value) VALUES
 (10000200, 'Name', 'Branch'),
 (10000201, 'Name', 'Flint'),
 (10000202, 'Name', 'Fiber'),
 (10000203, 'Name', 'Cordage'),
 (12000200, 'Name', 'BarkVest'),
 (13000200, 'Name', 'FlintSpear'),
 (15000210, 'Name', 'WoodenFoundation'),
 (15000211, 'Name', 'WoodenWall'),
 (15000212, 'Name', 'StoneFoundation');

INSERT INTO CraftPivot (RecepieId, PlayerLevel, WorkbenchType, WorkbenchLevel, Time, ResultId, ResultCount, ResultChance) VALUES
 (200, 1, 0, 0, 5, 10000203, 2, 1),
 (201, 1, 1, 1, 20, 12000200, 1, 1),
 (202, 5, 1, 1, 30, 13000200, 1, 1),
 (203, 1, 0, 0, 10, 15000211, 2, 1),
 (210, 1, 6, 0, 0, 15000210, 1, 1),
 (211, 1, 6, 0, 0, 15000211, 1, 1),
 (204, 1, 0, 0, 10, 15000100, 1, 1),
 (205, 1, 1, 1, 30, 15000101, 1, 1);

-- Recipe 220 has no pivot: it is the price of the upgrade below.
INSERT INTO CraftTable (RecepieId, ResourceId, ResourceCount) VALUES
 (200, 10000202, 3),
 (201, 10000203, 2),
 (201, 10000200, 4),
 (202, 10000200, 2),
 (202, 10000201, 3),
 (203, 10000200, 4),
 (210, 10000200, 4),
 (211, 10000200, 2),
 (204, 10000200, 6), (204, 10000202, 2),
 (205, 10000200, 8), (205, 10000203, 2),
 (220, 10000201, 3);

INSERT INTO CraftWorkbenchBalance (Name, Level, TimeDiscard, WorkbenchType) VALUES
 ('Workbench', 1, 0, 1);

INSERT INTO UpgradeBalance (SourceObjectId, TargetObjectId, RecepieId) VALUES
 (15000210, 15000212, 220);

-- The driftwood beside the spawn gives the resources.
INSERT INTO SourceDrop (SourceName, DropName, Count, DropChance) VALUES
 ('Driftwood', 'Branch', 12, '1'), ('Driftwood', 'Fiber', 6, '1'), ('Driftwood', 'Flint', 6, '1');

-- The building pieces break under attacks: EnvironmentObject reads their health by name; they drop nothing and never respawn.
INSERT INTO SourceBalance (SourceName, Id, MaxHealth, Defence, DamageAbsorption, DisplayName, DropPeriod, RespawnTime, InteractTime, FoodChain, Experience) VALUES
 ('WoodenFoundation', 210, 40, 10, 0, 'Wooden foundation', 40, 0, 1, 0, 0),
 ('WoodenWall', 211, 30, 10, 0, 'Wooden wall', 30, 0, 1, 0, 0),
 ('StoneFoundation', 212, 120, 40, 0, 'Stone foundation', 120, 0, 1, 0, 0);
