/*
 * Harmony patches that add a green-tinted farmer variant of the helper house. A prefix on
 * ItemManager.Awake clones the cleaner house entry into a new shop item, and one on
 * GardenManager.Awake writes 1 to each garden bed's hoe hit target. Three transpilers reroute an
 * Instantiate call to local wrappers that also receive an item id or the owning furniture. For a
 * farmer house, the furniture wrapper loads the farmer item data, which the helper wrapper later
 * checks.
 */
using BepInEx;
using BepInEx.Logging;
using DG.Tweening;
using HarmonyLib;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Reflection.Emit;
using UnityEngine;
using static ItemData;

namespace Peltelix.HelperFarmer
{
    public class PatchGardenManager_Awake
    {
        static ItemData savedItem;

        [HarmonyDebug]
        [HarmonyPatch(typeof(GardenManager), nameof(GardenManager.Awake))]
        [HarmonyPrefix]
        static void Prefix(GardenManager __instance)
        {
            // The beds are edited only while Instance is still null, so a later Awake call changes
            // nothing.
            if (GardenManager.Instance != null) return;

            foreach (var item in __instance.gardenBeds)
            {
                // targetHoeHitCount is non-public, so it is written through reflection, before the
                // original Awake runs.
                typeof(GardenBed).GetField("targetHoeHitCount", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(item, 1);
            }
        }

        [HarmonyPatch(typeof(ItemManager), nameof(ItemManager.Awake))]
        [HarmonyPrefix]
        [HarmonyDebug]
        static void AddCustomItems(ItemManager __instance)
        {
            // First throws if no entry has the cleaner house id. That entry supplies the icon and
            // all four prefabs, so the new item shares its models.
            ItemData cleanerHouse = __instance.itemDataHub.itemData.Where(item => item.id == Utils.CLEANER_HOUSE_ID).First();

            var helperFarmerHouse = new ItemData
            {
                id = Utils.FARMER_HOUSE_ID,
                name = "ItemDataNameHelperFarmerHouse",
                icon = cleanerHouse.icon,
                type = ItemData.Type.Wares,
                maxStack = 1,
                maxCharge = 0,
                durability = 0,
                durabilityPerHit = 0,
                durabilityDecreasePerRepair = 0,
                price = 1800,
                playerCantSell = false,
                playerCantDrop = false,
                buyByOne = false,
                quest = false,
                shopItem = true,
                alchemicalIngredient = false,
                commonLootItem = false,
                levelDependant = 3,
                questDependant = 0,
                doNotSave = false,
                collectiblePrefab = cleanerHouse.collectiblePrefab,
                fpPrefab = cleanerHouse.fpPrefab,
                tpPrefab = cleanerHouse.tpPrefab,
                netPrefab = cleanerHouse.netPrefab,
                containerClean = null,
                containerDirty = null,
                itemDescription = "ItemDataDescrHelperFarmerHouse",
            };

            // The array is rebuilt with the new entry at the end; because this is a prefix, the
            // original Awake already sees the extended array.
            __instance.itemDataHub.itemData = __instance.itemDataHub.itemData.AddItem(helperFarmerHouse).ToArray();

            savedItem = helperFarmerHouse;

            Debug.Log("[AddCustomItems] Added custom wares");
        }

        [HarmonyPatch(typeof(FurnitureManager), nameof(FurnitureManager.OnNetworkSpawn))]
        [HarmonyTranspiler]
        [HarmonyDebug]
        static IEnumerable<CodeInstruction> Furniture_OnNetworkSpawn(IEnumerable<CodeInstruction> instructions)
        {
            // The original Instantiate arguments stay on the stack; the inserted code adds
            // itemDataId from the SavedDevice in local slot 2 and calls the wrapper, so the
            // wrapper's parameters must be the overload's (original, position, rotation, parent)
            // plus a uint. RemoveInstruction then drops the original call.
            return new CodeMatcher(instructions)
                .MatchForward(false,
                    new CodeMatch(instruction => instruction.opcode == OpCodes.Call && ((MethodInfo)instruction.operand).Name == "Instantiate" && ((MethodInfo)instruction.operand).ReturnType == typeof(GameObject))
                )
                .InsertAndAdvance(
                    new CodeInstruction(OpCodes.Ldloc_2),
                    new CodeInstruction(OpCodes.Ldfld, AccessTools.Field(typeof(SavedDevice), "itemDataId")),
                    new CodeInstruction(OpCodes.Call, AccessTools.Method(typeof(PatchGardenManager_Awake), "InstantiateFurniture_OnLoad"))
                )
                .RemoveInstruction()
                .Instructions();
        }

        [HarmonyPatch(typeof(FurnitureManager), "PlaceFurnitureServerRpc", new System.Type[] { typeof(uint), typeof(Vector3), typeof(Quaternion), typeof(Unity.Netcode.ServerRpcParams) })]
        [HarmonyTranspiler]
        [HarmonyDebug]
        static IEnumerable<CodeInstruction> PlaceFurnitureServerRpc(IEnumerable<CodeInstruction> instructions)
        {
            // Same rewrite for placement: dataId comes from the Item in local slot 2, and the
            // matched overload must take (original, position, rotation) to fit
            // InstantiateFurniture.
            return new CodeMatcher(instructions)
                .MatchForward(false,
                    new CodeMatch(instruction => instruction.opcode == OpCodes.Call && ((MethodInfo)instruction.operand).Name == "Instantiate" && ((MethodInfo)instruction.operand).ReturnType == typeof(GameObject))
                )
                .InsertAndAdvance(
                    new CodeInstruction(OpCodes.Ldloc_2),
                    new CodeInstruction(OpCodes.Ldfld, AccessTools.Field(typeof(Item), "dataId")),
                    new CodeInstruction(OpCodes.Call, AccessTools.Method(typeof(PatchGardenManager_Awake), "InstantiateFurniture"))
                )
                .RemoveInstruction()
                .Instructions();
        }

        [HarmonyPatch(typeof(HelperHouse), nameof(HelperHouse.OnNetworkSpawn))]
        [HarmonyTranspiler]
        [HarmonyDebug]
        static IEnumerable<CodeInstruction> OnNetworkSpawn(IEnumerable<CodeInstruction> instructions)
        {
            // Matches the Instantiate that returns HelperBase and passes this HelperHouse's
            // furniture field, loaded through ldarg.0.
            return new CodeMatcher(instructions)
                .MatchForward(false,
                    new CodeMatch(instruction => instruction.opcode == OpCodes.Call && ((MethodInfo)instruction.operand).Name == "Instantiate" && ((MethodInfo)instruction.operand).ReturnType == typeof(HelperBase))
                )
                .InsertAndAdvance(
                    new CodeInstruction(OpCodes.Ldarg_0),
                    new CodeInstruction(OpCodes.Ldfld, AccessTools.Field(typeof(HelperHouse), "furniture")),
                    new CodeInstruction(OpCodes.Call, AccessTools.Method(typeof(PatchGardenManager_Awake), "InstantiateHelper"))
                )
                .RemoveInstruction()
                .Instructions();
        }

        /// <summary>
        /// Clones exactly as the replaced call would, and adds the farmer setup only when the id
        /// matches, so other furniture is unchanged.
        /// </summary>
        public static GameObject InstantiateFurniture_OnLoad(GameObject original, Vector3 position, Quaternion rotation, Transform parent, uint itemId)
        {
            GameObject go = UnityEngine.Object.Instantiate(original, position, rotation, parent);

            if (itemId == Utils.FARMER_HOUSE_ID)
            {
                InitFarmerHouse(go);
            }

            return go;
        }

        public static GameObject InstantiateFurniture(GameObject original, Vector3 position, Quaternion rotation, uint itemId)
        {
            GameObject go = UnityEngine.Object.Instantiate(original, position, rotation);

            if (itemId == Utils.FARMER_HOUSE_ID)
            {
                InitFarmerHouse(go);
            }

            return go;
        }

        private static void InitFarmerHouse(GameObject owlHouse)
        {

            // Reading material gives this renderer its own material instance, so only this house
            // is tinted.
            owlHouse.transform.Find("Container/Owls_Nest/Owls_Nest/Owls_Nest").gameObject.GetComponent<MeshRenderer>().material.color = new Color(0.192f, 1f, 0.086f);

            // Passed by ref so GetItemData can put the farmer entry into the furniture's itemData,
            // which InstantiateHelper later reads.
            ItemManager.Instance.GetItemData(Utils.FARMER_HOUSE_ID, ref owlHouse.GetComponent<Furniture>().itemData);
        }

        public static UnityEngine.Object InstantiateHelper(UnityEngine.Object original, Vector3 position, Quaternion rotation, Furniture furniture)
        {
            HelperBase helper = UnityEngine.Object.Instantiate(original, position, rotation) as HelperBase;

            // The id only matches when InitFarmerHouse ran for this furniture. This is how a
            // farmer house is told apart from a cleaner house that uses the same prefab.
            if (furniture.itemData.id == Utils.FARMER_HOUSE_ID)
            {
                helper.transform.Find("HalloweenOwl_Gr/coat_low").gameObject.GetComponent<SkinnedMeshRenderer>().material.color = new Color(0.192f, 1f, 0.086f);
                helper.transform.Find("HalloweenOwl_Gr/hood_low").gameObject.GetComponent<SkinnedMeshRenderer>().material.color = new Color(0.192f, 1f, 0.086f);
                helper.name = "Helper Farmer";
                helper.GetComponent<Interactive>().ObjectTitle = "InteractiveNameHelperFarmer";
            }

            return helper;
        }
    }
}
