-- Balance data, schema. Rows live in BalanceUltimate.<area>.sql, which the host runs after this file.
-- UltimateData: key-value rows per item; an item's type is Id / 1,000,000 - 10.
CREATE TABLE UltimateData (Id INTEGER, PropertyName TEXT, Value TEXT);
CREATE TABLE CraftPivot (RecepieId INTEGER, PlayerLevel INTEGER, WorkbenchType INTEGER, WorkbenchLevel INTEGER, Time REAL, ResultId INTEGER, ResultCount INTEGER, ResultChance REAL);
CREATE TABLE CraftTable (RecepieId INTEGER, ResourceId INTEGER, ResourceCount INTEGER);
CREATE TABLE CraftWorkbenchBalance (Name TEXT, Level INTEGER, TimeDiscard REAL, WorkbenchType INTEGER);
CREATE TABLE ShopPivot (ShopId INTEGER, ShopName TEXT, Cost INTEGER, SaleCost INTEGER, MultipleBuy INTEGER, Description TEXT);
CREATE TABLE ShopBalance (ShopId INTEGER, ItemName TEXT, ItemCount INTEGER, Chance REAL, ShopKey TEXT);
CREATE TABLE UpgradeBalance (SourceObjectId INTEGER, TargetObjectId INTEGER, RecepieId INTEGER);
CREATE TABLE SourceDrop (SourceName TEXT, DropName TEXT, Count INTEGER, DropChance TEXT);
CREATE TABLE SourceBalance (SourceName TEXT, Id INTEGER, MaxHealth INTEGER, Defence REAL, DamageAbsorption REAL, DisplayName TEXT, DropPeriod REAL, RespawnTime REAL, InteractTime REAL, FoodChain REAL, Experience REAL);
CREATE TABLE IslandData (Name TEXT, DisplayName TEXT, Danger INTEGER, PvpEnabled INTEGER, Resources INTEGER);
CREATE TABLE SeamlessWorld (SceneName TEXT, Root TEXT, Size TEXT, IsBundle INTEGER);
