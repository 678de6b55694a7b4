// Stand-in for the farming game's content, as its scene and assets would hold it: the localization
// tables, the item data, the helper-house and helper prefabs, the managers, and the garden beds.
// The example and the tests load it alike: the tables first, then the plug-in, then the scene.
using Unity.Netcode;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.Localization.Settings;
using UnityEngine.Localization.Tables;

public static class GameContent
{
  public static readonly Color NestColor = new Color(0.55f, 0.4f, 0.25f), CoatColor = new Color(0.4f, 0.3f, 0.6f);

  public static void LoadTables()
  {
    var tables = LocalizationSettings.StringDatabase.tables;
    (tables["ItemData"] = new StringTable()).AddEntry("ItemDataNameHelperCleanerHouse", "Helper Cleaner House");
    (tables["Interactive"] = new StringTable()).AddEntry("InteractiveNameHelperCleaner", "Helper Cleaner");
  }

  public static void Load()
  {
    // Prefabs lie under an inactive object, out of play, as assets do.
    var assets = new GameObject("Assets");
    assets.SetActive(false);

    var helper = Child(assets.transform, "Helper Cleaner");
    helper.AddComponent<NetworkObject>();
    var cleaner = helper.AddComponent<HelperCleaner>();
    cleaner.agent = helper.AddComponent<NavMeshAgent>();
    cleaner.agent.speed = 2;
    cleaner.animator = helper.AddComponent<Animator>();
    cleaner.networkAnimator = helper.AddComponent<NetworkAnimator>();
    helper.AddComponent<Interactive>().ObjectTitle = "InteractiveNameHelperCleaner";
    var owl = Child(helper.transform, "HalloweenOwl_Gr").transform;
    foreach (var part in new[] { "coat_low", "hood_low" })
      Child(owl, part).AddComponent<SkinnedMeshRenderer>().material = new Material { color = CoatColor };

    var house = Child(assets.transform, "Helper House");
    house.AddComponent<NetworkObject>();
    house.AddComponent<Furniture>();
    var helperHouse = house.AddComponent<HelperHouse>();
    helperHouse.helperPrefab = cleaner;
    var nest = Child(house.transform, "Container/Owls_Nest/Owls_Nest/Owls_Nest");
    nest.transform.localPosition = new Vector3(0, 1.5f, 0);
    nest.AddComponent<MeshRenderer>().material = new Material { color = NestColor };
    helperHouse.nest = nest.transform;
    helperHouse.landingPoint = Child(house.transform, "LandingPoint").transform;
    helperHouse.landingPoint.localPosition = new Vector3(0, 0, 1.5f);

    var cleanerHouse = new ItemData
    {
      id = 1156, name = "ItemDataNameHelperCleanerHouse", itemDescription = "ItemDataDescrHelperCleanerHouse",
      icon = new Sprite(), type = ItemData.Type.Wares, maxStack = 1, price = 1200, shopItem = true, levelDependant = 2,
      collectiblePrefab = Child(assets.transform, "Helper House Collectible"), fpPrefab = Child(assets.transform, "Helper House FP"),
      tpPrefab = Child(assets.transform, "Helper House TP"), netPrefab = house,
    };
    house.GetComponent<Furniture>().itemData = cleanerHouse;

    var managers = new GameObject("Managers");
    managers.SetActive(false);
    managers.AddComponent<ItemManager>().itemDataHub = new ItemDataHub
    {
      itemData = new[]
      {
        cleanerHouse,
        new ItemData { id = 302, name = "ItemDataNameHoe", type = ItemData.Type.Tool, maxStack = 1, durability = 50, durabilityPerHit = 1 },
        new ItemData { id = 307, name = "ItemDataNameHoePro", type = ItemData.Type.Tool, maxStack = 1, durability = 150, durabilityPerHit = 1 },
        new ItemData { id = 303, name = "ItemDataNameWateringCan", type = ItemData.Type.Tool, maxStack = 1, maxCharge = 10, durability = 100, durabilityPerHit = 1 },
        new ItemData { id = 280, name = "ItemDataNameFertilizer", type = ItemData.Type.Consumable, maxStack = 20 },
      },
    };
    var beds = new GardenBed[3];
    for (var i = 0; i < beds.Length; i++)
    {
      beds[i] = Child(managers.transform, "GardenBed").AddComponent<GardenBed>();
      beds[i].transform.localPosition = new Vector3(6, 0.3f, 3 * i);
    }
    managers.AddComponent<GardenManager>().gardenBeds = beds;
    managers.AddComponent<HelpersManager>();
    managers.AddComponent<PlayerManager>().isLocalPlayerSpawned = true;
    managers.AddComponent<SoundManager>();
    var furnitureManager = managers.AddComponent<FurnitureManager>();
    furnitureManager.furnitureParent = new GameObject("Furniture").transform;
    // The save holds one Helper Farmer House.
    furnitureManager.savedDevices.Add(new SavedDevice { itemDataId = 8765, position = new Vector3(-6, 0, 0) });
    managers.AddComponent<NetworkObject>();

    managers.SetActive(true);
    managers.GetComponent<NetworkObject>().Spawn();
  }

  // Makes the objects of a path such as "a/b/c" under the parent and returns the last.
  static GameObject Child(Transform parent, string path)
  {
    foreach (var name in path.Split('/'))
    {
      var child = new GameObject(name);
      child.transform.SetParent(parent);
      parent = child.transform;
    }
    return parent.gameObject;
  }
}
