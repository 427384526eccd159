-- Balance data: key-value rows per item (UltimateData) and the typed tables the code reads.
CREATE TABLE UltimateData (Id INTEGER, PropertyName TEXT, Value TEXT);
