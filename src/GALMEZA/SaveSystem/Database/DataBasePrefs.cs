/*
 * Stores loose settings as rows of UltimateKeyValue in the game database, with every value held as
 * text. WriteKey turns the value into a string before writing it, and GetKey turns the stored text
 * back into T with Convert.ChangeType, so an int 5 is stored as "5" and read back as 5. Every call
 * goes through DataBaseManager.GameDataBase, which opens and prepares the database on first use.
 */
using System;
using System.Linq;
using GALMEZA.Survival.DataBase;
using GALMEZA.Survival.Database.Clases;
using GALMEZA.SaveSystem;
using GALMEZA.Servicies;
using GALMEZA.Survival.SaveLoadModule;
using UnityEngine;

namespace GALMEZA.SaveSystem.Database
{
    public static class DataBasePrefs
    {
        public static void WriteKey<T>(string key, T value)
        {
            // The value must be convertible to string by Convert.ChangeType; the row keeps only
            // that text.
            var convertedValue = (string)Convert.ChangeType(value, typeof(string));

            var keyValue = new UltimateKeyValue { Key = key, Value = convertedValue };
            DataBaseManager.GameDataBase.WriteSingle(keyValue, true);
        }

        public static T GetKey<T>(string key) where T : IComparable, IConvertible
        {
            var savedKeyValue = DataBaseManager.GameDataBase.Table<UltimateKeyValue>().FirstOrDefault(x => x.Key == key);
            // A missing key and a stored null value both yield default(T) with a warning rather
            // than an exception.
            if (savedKeyValue == null)
            {
                Debug.LogWarning("[SaveController] Data not found " + key);
                return default;
            }

            var value = savedKeyValue.Value;

            if (value != null)
            {
                return (T)Convert.ChangeType(value, typeof(T));
            }
            else
            {
                Debug.LogWarning($"[SaveController] -> Value {key} Not Found");
                return default;
            }
        }

        public static void DeleteKey(string key)
        {
            // Only Key is set, since it is the table's primary key and so identifies the row to
            // remove.
            var obj = new UltimateKeyValue() { Key = key };
            DataBaseManager.GameDataBase.Delete(obj);
        }

        public static bool HasKey(string key) => DataBaseManager.GameDataBase.Table<UltimateKeyValue>().Any(x => x.Key == key);
    }
}
