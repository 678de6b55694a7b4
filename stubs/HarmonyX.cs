// Stand-in for the two HarmonyX calls that Lib.Harmony lacks (BepInEx ships HarmonyX); both hand on to Lib.Harmony.
namespace HarmonyLib
{
  public static class HarmonyXExtensions
  {
    public static void PatchAll(this Harmony harmony, System.Type type) => harmony.CreateClassProcessor(type).Patch();

    public static CodeMatcher MatchForward(this CodeMatcher matcher, bool useEnd, params CodeMatch[] matches) =>
      useEnd ? matcher.MatchEndForward(matches) : matcher.MatchStartForward(matches);
  }
}
