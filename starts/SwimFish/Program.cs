// The game's start: the Unity host's part for SwimFish's main scene (its objects, the asset table, the frame loop).
using UnityEngine;

public static class Program
{
    public static void Main()
    {
        // Each UI prefab path is registered together with a component type; the Fish and Item
        // prefabs below are registered by path alone.
        Host.AddPrefab("PrefabUI/UIProcess", typeof(UIProcess));
        Host.AddPrefab("PrefabUI/UI_Message", typeof(UIProcess_Message));
        Host.AddPrefab("PrefabUI/UI_Gaming", typeof(UIProcess_Gaming));
        Host.AddPrefab("PrefabUI/UI_MainMenu", typeof(UIProcess_MainMenu));
        Host.AddPrefab("PrefabUI/UI_Shop", typeof(UIProcess_Shop));
        Host.AddPrefab("PrefabUI/UI_Ranking", typeof(UIProcess_Ranking));
        Host.AddPrefab("PrefabUI/UI_Result", typeof(UIProcess_Result));
        Host.AddPrefab("PrefabUI/UI_Setting", typeof(UIProcess_Setting));
        Host.AddPrefab("PrefabUI/UI_Help", typeof(UIProcess_Help));
        Host.AddPrefab("PrefabUI/UI_GameStart", typeof(UIProcess_GameStart));
        Host.AddPrefab("PrefabUI/UI_Nickname", typeof(UIProcess_Nickname));
        Host.AddPrefab("PrefabUI/UI_Device", typeof(UIProcess_Device));
        Host.AddPrefab("PrefabUI/GameProcess", typeof(GameProcess));
        Host.AddPrefab("PrefabUI/LoadingProcess", typeof(LoadingProcess));
        Host.AddPrefab("PrefabUI/LogoProcess", typeof(LogoProcess));
        Host.AddPrefab("Prefab/Fish");
        Host.AddPrefab("Prefab/Item");

        // CameraProcess sits on the game camera's object, so its fade overlay is drawn from there.
        GameObject cam = new GameObject("GameCamera");
        cam.AddComponent<Camera>();
        cam.AddComponent<CameraProcess>();
        new GameObject("ServerProcess").AddComponent<ServerProcess>();

        // GlobalSetting.Init runs after the scene objects are created and before Host.Run, the
        // last call.
        GlobalSetting.Init();
        Host.Run();
    }
}
