// Stand-in for Unity's Localization package: string tables held in memory, by table name.
using System.Collections.Generic;
using System.Threading.Tasks;
using UnityEngine.Localization.Tables;

namespace UnityEngine.Localization.Settings
{
  public static class LocalizationSettings
  {
    public static LocalizedStringDatabase StringDatabase { get; } = new LocalizedStringDatabase();
  }

  public class LocalizedStringDatabase
  {
    public readonly Dictionary<string, StringTable> tables = new Dictionary<string, StringTable>();

    public Task<StringTable> GetTableAsync(string tableCollectionName) =>
      Task.FromResult(tables.GetValueOrDefault(tableCollectionName));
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
