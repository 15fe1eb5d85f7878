/*
 * Captures the tools placed in the current scene in a serializable form. ReadDataFromLevel finds
 * every PlaceableTool and records each one's position, rotation and tool type as a ToolEntry.
 * Vector3 and Quaternion values are copied into plain float structs, so the whole object graph is
 * made of [Serializable] types.
 */
using System;
using UnityEngine;

[Serializable]
public class LevelData
{
    public ToolEntry[] tools;

    public void ReadDataFromLevel()
    {
        var placeableTools = UnityEngine.Object.FindObjectsOfType<PlaceableTool>();
        // The array is replaced on each call, so earlier entries are discarded. Its length matches
        // the number of tools found, which is zero when the scene has none.
        tools = new ToolEntry[placeableTools.Length];
        for (int i = 0; i < placeableTools.Length; i++)
        {
            var entry = new ToolEntry();
            entry.position = (Vector3Serializable)placeableTools[i].transform.position;
            entry.rotation = (QuaternionSerializable)placeableTools[i].transform.rotation;
            entry.toolType = placeableTools[i].GetToolType();
            Debug.Log("Saving entry of type: " + placeableTools[i].GetToolType());
            tools[i] = entry;
        }
    }
}

[Serializable]
public class ToolEntry
{
    public Vector3Serializable position;
    public QuaternionSerializable rotation;
    public Type toolType;
}


[Serializable]
public struct Vector3Serializable
{
    public float x;
    public float y;
    public float z;

    public Vector3Serializable(Vector3 v)
    {
        this.x = v.x;
        this.y = v.y;
        this.z = v.z;
    }

    public Vector3 ToVector3()
    {
        return new Vector3(x, y, z);
    }

    /// <summary>
    /// The explicit conversion lets callers cast a Vector3 directly, as ReadDataFromLevel does.
    /// </summary>
    public static explicit operator Vector3Serializable(Vector3 vector)
    {
        return new Vector3Serializable(vector);
    }
}

[Serializable]
public struct QuaternionSerializable
{
    public float x;
    public float y;
    public float z;
    public float w;

    public QuaternionSerializable(Quaternion q)
    {
        this.x = q.x;
        this.y = q.y;
        this.z = q.z;
        this.w = q.w;
    }

    /// <summary>
    /// The stored components are returned as they are, without normalization.
    /// </summary>
    public Quaternion ToQuaternion()
    {
        return new Quaternion(x, y, z, w);
    }

    public static explicit operator QuaternionSerializable(Quaternion quaternion)
    {
        return new QuaternionSerializable(quaternion);
    }
}
