/*
 * Keeps a Hashtable of records in memory and persists it to one file with BinaryFormatter. The
 * table is read from disk on first access to CurrentRecords. SetKey, GetKey, DeleteKey and HasKey
 * only touch memory, so changes reach the file only when WriteAll is called. Load limits the types
 * the formatter may build through a nested binder, and both Load and WriteAll log a serialization
 * failure before rethrowing it.
 */
using System;
using System.Collections;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;

public class BinSaveToFile
{
    public readonly string FilePath;
    
    public BinSaveToFile(string filePath)
    {
        FilePath = filePath;
    }
    
    public static void DeleteFile(string filePath)
    {
        try
        {
            File.Delete(filePath);
        }
        catch (SerializationException e)
        {
            Debug.Log("Exeption: " + e.Message);
            throw;
        }
    }
    
    public void WriteAll(Hashtable obj = null)
    {
        if (obj == null)
        {
            // With no argument the in-memory table is written, which first reads from disk if
            // nothing was loaded yet.
            obj = CurrentRecords;
        }
        
        // FileMode.Create truncates an existing file, so the whole table replaces the previous
        // contents.
        FileStream fileStream = new FileStream(FilePath, FileMode.Create);
        
        BinaryFormatter bf = new BinaryFormatter();
        try
        {
            bf.Serialize(fileStream, obj);
        }
        catch (SerializationException e)
        {
            Debug.Log("Exeption: " + e.Message);
            throw;
        }
        finally
        {
            fileStream.Close();
        }
    }
    
    /// <summary>
    /// Loads at most once. A missing file, or a deserialized object that is not a Hashtable, gives
    /// null from the cast, and an empty table is created and cached instead.
    /// </summary>
    public Hashtable CurrentRecords => _currentRecords ?? 
                                            (_currentRecords = Load() as Hashtable) ?? 
                                            (_currentRecords = new Hashtable());

    public Hashtable _currentRecords;
    
    public void SetKey(string key, object value)
    {
        // Removing first and then adding makes SetKey replace an existing value, where
        // Hashtable.Add alone would throw on a duplicate key.
        if ( CurrentRecords != null && CurrentRecords.ContainsKey(key) )
        {
            CurrentRecords.Remove(key);
        }
        CurrentRecords.Add(key, value);
    }
    
    public object GetKey(string key)
    {
        if (CurrentRecords != null)
        {
            foreach ( DictionaryEntry record in CurrentRecords )
            {
                if ( (string)record.Key == key )
                {
                    return record.Value;
                }
            }
        }
        // Null is returned both for a missing key and for a key stored with a null value; HasKey
        // tells them apart.
        return null;
    }
    
    public void DeleteKey(string key)
    {
        if ( CurrentRecords != null )
        {
            CurrentRecords.Remove(key);
        }
    }
    
    public bool HasKey(string key)
    {
        return CurrentRecords.ContainsKey(key);
    }
    
    public object Load()
    {
        if ( !File.Exists(FilePath) )
        {
            return null;
        }
        
        FileStream fileStream = new FileStream(FilePath, FileMode.Open);
        
        object obj = new Hashtable();
        
        try
        {
            // Files of zero or one byte are treated as empty and yield a new Hashtable without
            // being deserialized.
            if ( fileStream.Length > 1 )
            {
                BinaryFormatter bf = new BinaryFormatter { Binder = new SaveTypesBinder() };
                obj = bf.Deserialize(fileStream);
            }
        }
        catch ( SerializationException e )
        {
            Debug.LogError("Exeption: " + e.Message);
            throw;
        }
        finally
        {
            fileStream.Close();
        }
        return obj;
    }

    /// <summary>
    /// Lets the formatter build only what save files hold: the game's own types, primitives,
    /// strings, dates, Hashtable and arrays of these. Any other type stops the load.
    /// </summary>
    private sealed class SaveTypesBinder : SerializationBinder
    {
        public override Type BindToType(string assemblyName, string typeName)
        {
            var type = Type.GetType(typeName + ", " + assemblyName);
            // Array types are unwrapped down to their element type, so string[][] is judged as
            // string.
            var element = type;
            while (element != null && element.IsArray)
            {
                element = element.GetElementType();
            }
            // Type.GetType returns null for a name it cannot resolve, and that case also ends the
            // load here.
            if (element == null || !(element.Assembly == typeof(BinSaveToFile).Assembly || element.IsPrimitive || element == typeof(string)
                || element == typeof(object) || element == typeof(decimal) || element == typeof(DateTime) || element == typeof(Hashtable)))
            {
                throw new SerializationException("Type not allowed in a save file: " + typeName);
            }
            return type;
        }
    }
}
