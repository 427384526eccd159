-- Data and saves (ids n = 1-99): raw resources and tools that the balance lookups, the saves and the old-save
-- migration carry. Weapons and tools are Makeshift or Skilful; their sprite is the name without that word.
INSERT INTO UltimateData (Id, PropertyName, Value) VALUES
(10000001, 'Name', 'Wood'),
(10000002, 'Name', 'Stone'),
(13000001, 'Name', 'MakeshiftAxe'), (13000001, 'EquipReference', 'Weapon'), (13000001, 'AttackType', 'Melee'), (13000001, 'Durability', '40'),
(13000001, 'Damage', '12'), (13000001, 'DefensePenetration', '5'), (13000001, 'AttackRange', '1.5'), (13000001, 'AttackRate', '1'),
(13000002, 'Name', 'SkilfulAxe'), (13000002, 'EquipReference', 'Weapon'), (13000002, 'AttackType', 'Melee'), (13000002, 'Durability', '90'),
(13000002, 'Damage', '20'), (13000002, 'DefensePenetration', '10'), (13000002, 'AttackRange', '1.5'), (13000002, 'AttackRate', '1');
