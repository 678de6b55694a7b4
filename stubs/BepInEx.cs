// Stand-in for BepInEx: the plug-in attribute, the plug-in base class with its logger, and
// Harmony's log sent to a file, as BepInEx sends it to its own log.
using System;
using System.IO;
using System.Reflection;
using HarmonyLib;

namespace BepInEx
{
  [AttributeUsage(AttributeTargets.Class)]
  public class BepInPlugin : Attribute
  {
    public readonly string GUID, Name, Version;
    public BepInPlugin(string GUID, string Name, string Version) => (this.GUID, this.Name, this.Version) = (GUID, Name, Version);
  }

  public class BaseUnityPlugin : UnityEngine.MonoBehaviour
  {
    protected Logging.ManualLogSource Logger { get; }

    protected BaseUnityPlugin()
    {
      Logger = new Logging.ManualLogSource(GetType().GetCustomAttribute<BepInPlugin>().Name);
      // [HarmonyDebug] would write to the desktop folder, which is empty here.
      FileLog.LogWriter ??= new StreamWriter(Environment.GetEnvironmentVariable("HARMONY_LOG_FILE")
        ?? Path.Combine(Path.GetTempPath(), "harmony.log.txt")) { AutoFlush = true };
    }
  }
}

namespace BepInEx.Logging
{
  public class ManualLogSource
  {
    public string SourceName { get; }
    public ManualLogSource(string sourceName) => SourceName = sourceName;
    public void LogInfo(object data) => Console.WriteLine($"[Info   :{SourceName}] {data}");
  }
}
