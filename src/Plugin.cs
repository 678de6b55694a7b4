/*
 * Holds the farm task type and the BepInEx entry point. Awake stores the logger, applies the
 * Harmony patch classes and adds three English strings to the localization tables for the farmer
 * house item and the helper.
 */
using BepInEx;
using BepInEx.Logging;
using HarmonyLib;
using UnityEngine;
using UnityEngine.Localization;
using UnityEngine.Localization.Settings;
using UnityEngine.Localization.Tables;

namespace Peltelix.HelperFarmer
{
  public class HelperTaskFarm : HelperTaskBase
  {
    public Vector3 farmPos;
    public Vector3 movePos;

    public GardenBed gardenBed;

    /// <summary>
    /// Only movePos and gardenBed are filled; farmPos keeps its default.
    /// </summary>
    public HelperTaskFarm(Vector3 newMovePos, GardenBed newGardenBed)
    {
      movePos = newMovePos;
      gardenBed = newGardenBed;
    }
  }

  [BepInPlugin(MyPluginInfo.PLUGIN_GUID, MyPluginInfo.PLUGIN_NAME, MyPluginInfo.PLUGIN_VERSION)]
  public class Plugin : BaseUnityPlugin
  {
    internal static new ManualLogSource Logger;

    private void Awake()
    {
      Logger = base.Logger;
      Logger.LogInfo($"Plugin {MyPluginInfo.PLUGIN_GUID} is loaded!");


      var harmony = new Harmony(MyPluginInfo.PLUGIN_GUID);
      // Patch GardenManager
      harmony.PatchAll(typeof(PatchGardenManager_Awake));

      // Patch Helper Farmer
      harmony.PatchAll(typeof(HelperFarmerStateMachinePatch));
      harmony.PatchAll(typeof(HelperFarmerPatch));

      InjectLocalizedString("ItemData", "ItemDataNameHelperFarmerHouse", "Helper Farmer House");
      InjectLocalizedString("ItemData", "ItemDataDescrHelperFarmerHouse", "Helps with farming.");
      InjectLocalizedString("Interactive", "InteractiveNameHelperFarmer", "Helper Farmer");
    }

    void InjectLocalizedString(string tableCollectionName, string key, string localizedValue)
    {
      LocalizedStringDatabase stringDatabase = LocalizationSettings.StringDatabase;

      // Blocks until the table has loaded; a missing table or an existing key leaves the table
      // unchanged, so present entries are not overwritten.
      StringTable? stringTable = stringDatabase.GetTableAsync(tableCollectionName).WaitForCompletion();
      if (stringTable == null || stringTable.GetEntry(key) != null)
        return;

      stringTable.AddEntry(key, localizedValue);
    }
  }
}
