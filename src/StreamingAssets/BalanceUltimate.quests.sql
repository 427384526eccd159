-- Quests: the food that quests give as rewards (ItemReward "id|count").
INSERT INTO UltimateData (Id, PropertyName, Value) VALUES
(14000500, 'Name', 'SmokedFish'), (14000500, 'FoodRegen', '25'), (14000500, 'WaterRegen', '0'), (14000500, 'HealthRegen', '5'), (14000500, 'EnergyRegen', '2'),
(14000501, 'Name', 'HerbalTea'), (14000501, 'FoodRegen', '0'), (14000501, 'WaterRegen', '25'), (14000501, 'HealthRegen', '3'), (14000501, 'EnergyRegen', '5');
