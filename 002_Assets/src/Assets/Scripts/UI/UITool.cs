/*
 * Static helpers that map path coordinates to world positions and that toggle, fade and set the
 * depth of scene objects.
 */
using UnityEngine;

public class UITool
{
    public static Rect PathBound = new Rect(0, 0, 3000, 2000);
    public static Rect ViewBound = new Rect(500, 250, 2000, 1250);
    public static Rect WorldBound = new Rect(-1.425f, 0.75f, 2.87f, -1.725f);
    
    public static Vector3 GetWorldPostion(PathPostion pos)
    {
        // Each overload scales the point linearly from PathBound (3000 by 2000) onto WorldBound,
        // whose negative height flips the y axis. For example, (0, 0) maps to (-1.425, 0.75) and
        // (1500, 1000) maps to (0.01, -0.1125); z is always 0.
        float x_offset = (pos.x - PathBound.x) / PathBound.width;
        float y_offset = (pos.y - PathBound.y) / PathBound.height;
        Vector3 ret = new Vector3(WorldBound.x + x_offset * WorldBound.width, WorldBound.y + y_offset * WorldBound.height, 0);
        return ret;
    }

    public static Vector3 GetWorldPostion(PathPoint pos)
    {
        float x_offset = (pos.x - PathBound.x) / PathBound.width;
        float y_offset = (pos.y - PathBound.y) / PathBound.height;
        Vector3 ret = new Vector3(WorldBound.x + x_offset * WorldBound.width, WorldBound.y + y_offset * WorldBound.height, 0);
        return ret;
    }

    public static Vector3 GetWorldPostion(Vector2 pos)
    {
        float x_offset = (pos.x - PathBound.x) / PathBound.width;
        float y_offset = (pos.y - PathBound.y) / PathBound.height;
        Vector3 ret = new Vector3(WorldBound.x + x_offset * WorldBound.width, WorldBound.y + y_offset * WorldBound.height, 0);
        return ret;
    }

    public static void SetObjectActive(GameObject obj, bool isActive)
    {
        obj.SetActive(isActive);
        // Applies the state to the object and to each Transform that GetComponentsInChildren
        // returns.
        Transform[] childs = obj.GetComponentsInChildren<Transform>();
        for (int i = 0; i < childs.Length; i++)
        {
            childs[i].gameObject.SetActive(isActive);
        }
    }

    public static void SetObjectColorAlpha(GameObject obj, float a)
    {
        // Color is a struct, so the changed copy must be written back to the material for the
        // alpha to take effect.
        Color newColor = obj.renderer.material.color;
        newColor.a = a;
        obj.renderer.material.color = newColor;
    }

    public static void SetObjectLayer(GameObject obj, float layer)
    {
        Vector3 pos = obj.transform.position;
        // Only z changes; x and y are kept.
        pos.z = layer;
        obj.transform.position = pos;
    }
}
