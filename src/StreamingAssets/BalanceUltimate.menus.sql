-- Start, content and menus: the daily bonus of each week day (ShopBalance 9000 + day, granted by ShopManager.Activate)
-- and the two items it gives.
INSERT INTO UltimateData (Id, PropertyName, Value) VALUES
(14000800, 'Name', 'DriedMeat'), (14000800, 'FoodRegen', '15'), (14000800, 'WaterRegen', '0'), (14000800, 'HealthRegen', '5'), (14000800, 'EnergyRegen', '0'),
(14000801, 'Name', 'FreshWater'), (14000801, 'FoodRegen', '0'), (14000801, 'WaterRegen', '25'), (14000801, 'HealthRegen', '0'), (14000801, 'EnergyRegen', '1');
INSERT INTO ShopBalance (ShopId, ItemName, ItemCount, Chance, ShopKey) VALUES
(9001, 'SOFT', 50, 1, 'TIME_CRYSTAL'),
(9002, 'DriedMeat', 3, 1, 'ADD_ITEM'),
(9003, 'SOFT', 100, 1, 'TIME_CRYSTAL'),
(9004, 'FreshWater', 3, 1, 'ADD_ITEM'),
(9005, 'GOLD', 5, 1, 'BUY_GOLD'),
(9006, 'DriedMeat', 5, 1, 'ADD_ITEM'),
(9007, 'GOLD', 10, 1, 'BUY_GOLD');
