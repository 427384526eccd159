-- Shop and services: the items the shop grants, its offers (ShopPivot) and what each offer grants (ShopBalance).
INSERT INTO UltimateData (Id, PropertyName, Value) VALUES
(14000600, 'Name', 'CannedFish'), (14000600, 'FoodRegen', '25'), (14000600, 'WaterRegen', '5'), (14000600, 'HealthRegen', '5'), (14000600, 'EnergyRegen', '0'),
(16000601, 'Name', 'SteelArrow'), (16000601, 'EquipReference', 'Supply'), (16000601, 'AttackType', 'Bow'), (16000601, 'Damage', '9'), (16000601, 'Durability', '0'),
(17000602, 'Name', 'SupplyCrate'), (17000602, 'JsonString', '{"pairs":[{"itemId":14000600,"chance":1},{"itemId":16000601,"chance":1}]}');
-- A ShopId's thousands are its tab: 1 popular, 2 store products (ShopName is the product id), 3 consumables.
-- Cost is in GOLD (0 is free); MultipleBuy is how many times it can be bought (-1: no limit).
-- 1001 is the premium account that a load re-applies; 3004 and 3005 are the offers the code opens when crystals
-- run short; FreeCrystals is also what a rewarded video pays.
INSERT INTO ShopPivot (ShopId, ShopName, Cost, SaleCost, MultipleBuy, Description) VALUES
(1601, 'StarterPack', 0, 0, 1, 'StarterPackInfo'),
(1602, 'NoAds', 200, 140, 1, 'NoAdsInfo'),
(1001, 'PremiumAccount', 150, 100, -1, 'PremiumAccountInfo'),
(1603, 'InventorySlot', 50, 35, 5, 'InventorySlotInfo'),
(2601, 'coins100', 0, 0, -1, 'Coins100Info'),
(2602, 'coins500', 0, 0, -1, 'Coins500Info'),
(3004, 'TimeCrystals', 20, 14, -1, 'TimeCrystalsInfo'),
(3005, 'FreeCrystals', 0, 0, -1, 'FreeCrystalsInfo');
INSERT INTO ShopBalance (ShopId, ItemName, ItemCount, Chance, ShopKey) VALUES
(1601, 'CannedFish', 3, 1, 'ADD_ITEM'),
(1601, 'SupplyCrate', 1, 1, 'ADD_ITEM'),
(1602, 'NoAds', 1, 1, 'NO_ADS'),
(1001, 'PremiumAccount', 1, 1, 'PREM_ACC'),
(1603, 'InventorySlot', 1, 1, 'INVENTORY_SLOT'),
(2601, 'GOLD', 100, 1, 'BUY_GOLD'),
(2602, 'GOLD', 500, 1, 'BUY_GOLD'),
(3004, 'SOFT', 100, 1, 'TIME_CRYSTAL'),
(3005, 'SOFT', 30, 1, 'ADS_CRYSTAL');
