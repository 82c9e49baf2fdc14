using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(menuName = "ListOfPlayableObjects")]
public class ListOfObjects : ScriptableObject
{
    [SerializeField]
    private int maxNumberOfClones;
    /// <summary>
    /// The spawn count adds one per listed object to the serialized extra: 5 extra and 3 objects
    /// give 8.
    /// </summary>
    public int MaxNumberOfClones { get { return maxNumberOfClones + objects.Count; } }
    public List<LostObjectData> objects;
}
