// The strategy scenes' meta layer (issue 9): on the main menu the mod list (with the example mod
// installed in the Mods folder), the language, the music and its ambience, analytics, the update
// check and the links; on the map the pause screen, the hints, tooltips, dialogs and edge scrolling.
using UnityEngine;
using UnityEngine.UI;
using static StrategyKit;

public static class StrategyMeta
{
    public static void Menu(MainMenuManager menu, Transform canvas)
    {
        StrategyExampleMod.Install(ModManager.ModsFolderPath);

        ModPreviewItem row;
        using (UnityStub.Engine.Prefabs())
        {
            row = Wire(Add<ModPreviewItem>("Mod"));
            Get<Toggle>(row, "activateModToggle").onValueChanged.AddListener(row.ToggleChanged);
        }
        GameObject mods = Go("Mods", canvas, false);
        Set(menu, "modList", Go("List", mods.transform).transform);
        Set(menu, "modPreviewItemPrefab", row);
        Button("Open mods", canvas, () => { mods.SetActive(true); menu.ShowMods(); });
        Button("Close mods", mods.transform, () => mods.SetActive(false));
    }
}
