// Stand-in for Unity's Localization package: string tables held in memory, by table name, and a
// table load (Addressables' AsyncOperationHandle) that is done only once it has been waited for.
using System;
using System.Collections.Generic;
using UnityEngine.Localization.Tables;
using UnityEngine.ResourceManagement.AsyncOperations;

namespace UnityEngine.Localization.Settings
{
  public static class LocalizationSettings
  {
    public static LocalizedStringDatabase StringDatabase { get; } = new LocalizedStringDatabase();
  }

  public class LocalizedStringDatabase
  {
    public readonly Dictionary<string, StringTable> tables = new Dictionary<string, StringTable>();

    public AsyncOperationHandle<StringTable> GetTableAsync(string tableCollectionName) =>
      new AsyncOperationHandle<StringTable>(() => tables.GetValueOrDefault(tableCollectionName));
  }
}

namespace UnityEngine.ResourceManagement.AsyncOperations
{
  // A load under way: Result is null until it is done.
  public class AsyncOperationHandle<TObject>
  {
    readonly Func<TObject> load;
    bool done;
    public TObject Result { get; private set; }

    public AsyncOperationHandle(Func<TObject> load) => this.load = load;

    public TObject WaitForCompletion()
    {
      if (!done)
        (Result, done) = (load(), true);
      return Result;
    }
  }
}

namespace UnityEngine.Localization.Tables
{
  public class StringTableEntry
  {
    public string Key, Value;
  }

  public class StringTable
  {
    readonly Dictionary<string, StringTableEntry> entries = new Dictionary<string, StringTableEntry>();

    public StringTableEntry GetEntry(string key) => entries.GetValueOrDefault(key);

    public StringTableEntry AddEntry(string key, string localized) =>
      entries[key] = new StringTableEntry { Key = key, Value = localized };
  }
}
