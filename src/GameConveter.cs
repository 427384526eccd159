/*
 * Converts between numeric item ids and names through the UltimateData table of the balance
 * database. It also gets the item type and tier from the digits of an id, finds sprites by name,
 * and builds resource paths or plain names using the tier and quality words.
 */
using System.Linq;
using GALMEZA.Servicies.Database;
using GALMEZA.Survival.DataBase;
using GALMEZA.Survival.DataBase.GameClasses;
using UnityEngine;

internal static class GameConveter
{
    public static string ToName(int id)
    {
        var datum = DataBaseManager.BalanceDataBase.GetRecord<UltimateData>(data => data.Id == id && data.PropertyName == "Name");
        if (datum == null)
        {
            Debug.LogError($"[DataBaseManager] {id} Name Not found");
            return null;
        }
        return datum.Value;
    }

    public static int ToId(this string name)
    {
        if(string.IsNullOrEmpty(name))
        {
            return -1;
        }

        // Only the text before the first space is looked up; for example, "Stone Axe" searches for
        // "Stone".
        name = name.Split(' ')[0];
        var datum = DataBaseManager.BalanceDataBase.GetRecord<UltimateData>(data => data.Value == name);
        if (datum == null)
        {
            Debug.LogWarning($"[DataBaseManager] Cant Find Name : \"{name}\"");
            return -1;
        }
        return datum.Id;
    }  
    public static ItemTypes ToItemType(this int id)
    {
       // The type is the millions part of the id minus 10; for example, 12034567 gives 12 - 10 =
       // 2.
       return (ItemTypes)(id / 1000000 - 10);
    }
    public static int ToType(this int id)
    {
        int result = id / 1000000 - 10;
        // Ids below 10,000,000 give a negative type, which is logged but still returned.
        if(result < 0)
        {
            Debug.LogError("WRONG ID "+id);
        }
        return result;
    }

    public static string[] quality = new string[]{"Makeshift", "Skilful"}; 
    public static string[] tirs = new string[]{"Cane", "Wooden", "Stone"}; 

    public static ItemTypes ToItemType(string name)
    {
       return ToItemType(ToId(name));
    }  
    public static int ToItemTypeId(int id)
    {
       return id / 1000000 - 10;
    }

    public static int ToItemTir(int id)
    {
        // The tier is the ten-thousands digit; for example, 12034567 % 100000 = 34567, and 34567 /
        // 10000 = 3.
        int result = Mathf.RoundToInt(id % 100000) / 10000;
        if(result < 0)
        {
            Debug.LogError("WRONG ID "+id);
        }
        return result;
    }
   
    public static Sprite ToSprite(this string name)
    {
        return SpriteManager.Instance.ToSprite(name);
    }
    public static Sprite ToSprite(int id)
    {
        return ToSprite(ToName(id));
    }

    public static string GetResourcesPath(this string objectName)
    {
        string origin = null;
        string folder = null;
        // Tier words are tried in array order and the first one found inside the name wins.
        foreach (var item in tirs)
        {
            if (objectName.Contains(item))
            {
                folder = item + "/";
                origin = objectName.Substring(item.Length);
                break;
            }
        }

        if(string.IsNullOrEmpty(origin))
        {
            origin = objectName;
        }
        // The returned path is the tier folder plus the full name; for example, "WoodenWall" gives
        // "Wooden/WoodenWall". A name with no tier word is returned unchanged, since folder stays
        // null.
        return folder + objectName; 
    }

    public static string ClearName(string objectName)
    {
        if(string.IsNullOrEmpty(objectName))
        {
            return objectName;
        }

        foreach (var item in quality)
        {
            if (objectName.Contains(item))
            {
                // As many leading characters as the quality word has are cut off, so the quality
                // word is expected at the start of the name; for example, "SkilfulBow" gives
                // "Bow". Only the first matching word is removed.
                objectName = objectName.Substring(item.Length);
                break;
            }
        }

        return objectName;
    }
}
