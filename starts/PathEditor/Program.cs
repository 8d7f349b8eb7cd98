// The path editor's start: the Unity host's part for the PathAreaEditor scene (its cameras and editor object, the
// asset table, the frame loop), with console lines "click <caption>" and "type <index> <text>" for its GUI.
using UnityEngine;

public static class Program
{
    public static void Main()
    {
        Host.AddPrefab("Prefab/Fish");

        new GameObject("CameraEdit").AddComponent<Camera>();
        new GameObject("CameraGame").AddComponent<Camera>();
        GameObject editor = new GameObject("PathAreaEditor");
        new GameObject("Poll").transform.parent = editor.transform;
        editor.AddComponent<PathAreaEditor>();

        System.Threading.Thread input = new System.Threading.Thread(() =>
        {
            string line;
            while ((line = System.Console.ReadLine()) != null) Host.Post(line);
        });
        input.IsBackground = true;
        input.Start();
        Host.Run();
    }
}
