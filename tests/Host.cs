// Plays the host's part as the example does: the plug-in is loaded once for the whole run, since
// Harmony's patches are process-wide.
using System;
using System.Linq;
using System.Reflection;
using Peltelix.HelperFarmer;
using UnityEngine;
using UnityEngine.Localization.Settings;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// The static constructor runs once per process. The string tables are loaded before the plug-in
/// component is added, and the rest of the game content is loaded only afterwards, so the saved
/// farmer house is restored with the plug-in already in place.
/// </summary>
static class Host
{
  /// <summary>
  /// This is the colour the tests expect on a farmer house's nest and on its helper's coat and
  /// hood.
  /// </summary>
  public static readonly Color Green = new Color(0.192f, 1f, 0.086f);
  public static Plugin LoadedPlugin { get; }

  static Host()
  {
    GameContent.LoadTables();
    LoadedPlugin = new GameObject("BepInEx_Manager").AddComponent<Plugin>();
    GameContent.Load();
  }

  /// <summary>
  /// WaitForCompletion blocks until the table has loaded. A missing key gives null rather than
  /// throwing.
  /// </summary>
  public static string Text(string table, string key) =>
    LocalizationSettings.StringDatabase.GetTableAsync(table).WaitForCompletion().GetEntry(key)?.Value;

  /// <summary>
  /// Returns the same array it reset, so tests index the beds in the GardenManager's own order.
  /// </summary>
  public static GardenBed[] ResetBeds()
  {
    foreach (var bed in GardenManager.Instance.gardenBeds)
      (bed.state.Value, bed.isWatered.Value, bed.isFertilized.Value) = (GardenBed.State.Plowed, false, false);
    return GardenManager.Instance.gardenBeds;
  }

  public static HelperHouse Place(uint itemId)
  {
    FurnitureManager.Instance.PlaceFurnitureServerRpc(itemId, new Vector3(-6, 0, -6), Quaternion.identity, default);
    // Every placement uses the same spot, and the last HelperHouse found is taken as the one just
    // placed.
    return UnityEngine.Object.FindObjectsOfType<HelperHouse>().Last();
  }

  // The nest colour, the furniture's item, and the helper's coat, hood, name and title.
  public static (Color, int, Color, Color, string, string) Look(HelperHouse house) =>
    (house.transform.Find("Container/Owls_Nest/Owls_Nest/Owls_Nest").GetComponent<MeshRenderer>().material.color,
      house.GetComponent<Furniture>().itemData.id,
      house.helper.transform.Find("HalloweenOwl_Gr/coat_low").GetComponent<SkinnedMeshRenderer>().material.color,
      house.helper.transform.Find("HalloweenOwl_Gr/hood_low").GetComponent<SkinnedMeshRenderer>().material.color,
      house.helper.name, house.helper.GetComponent<Interactive>().ObjectTitle);

  public static HelperCleaner Farmer(params Item[] items)
  {
    // The farmer's helper is a HelperCleaner. Items go into its container in the order given.
    var farmer = (HelperCleaner)Place(8765).helper;
    foreach (var item in items)
      farmer.containerRef.containerNet.AddItem(item);
    return farmer;
  }

  public static Item Hoe(int durability) => new Item { dataId = 302, durability = durability };
  public static Item Can(int charge) => new Item { dataId = 303, durability = 100, charge = charge };
  public static Item Fertilizer(int amount) => new Item { dataId = 280, amount = amount };

  /// <summary>
  /// Reads the private stateMachine field by reflection to expose the current state object.
  /// </summary>
  public static StateBase<HelperCleanerStateMachine> State(HelperCleaner helper) =>
    ((HelperCleanerStateMachine)typeof(HelperCleaner).GetField("stateMachine", BindingFlags.Instance | BindingFlags.NonPublic)
      .GetValue(helper)).CurrentState;

  public static string StateName(HelperCleaner helper) => State(helper).GetType().Name;

  /// <summary>
  /// Advances simulated time by one frame step at a time, giving up after 60 seconds by default.
  /// The final check counts a condition that is met on the last step.
  /// </summary>
  public static bool Until(Func<bool> done, float seconds = 60)
  {
    for (var end = Time.time + seconds; !done() && Time.time < end;)
      Time.Pass(Time.deltaTime);
    return done();
  }

  // Farmers that might still work are taken out of play after each test.
  public static void DespawnFarmers()
  {
    // Only activated helpers are despawned. Inactive houses and their helpers stay in the scene.
    foreach (var house in UnityEngine.Object.FindObjectsOfType<HelperHouse>().Where(house => house.helper.isActivated))
      house.helper.GetComponent<Unity.Netcode.NetworkObject>().Despawn();
  }
}
