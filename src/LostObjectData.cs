/*
 * Asset describing one lost object; objects match by objectName.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "LostObject")]
public class LostObjectData : ScriptableObject
{
    public string objectName;
    public string description;
    public Sprite sprite;
}
