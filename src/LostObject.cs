/*
 * Shows its data's sprite. Once it is marked as delivered and is no longer held, it detaches and
 * moves off to (100, 100). Matching against a target compares object names only.
 */
using UnityEngine;

[RequireComponent(typeof(Collider2D))]
public class LostObject : MonoBehaviour
{
    public LostObjectData data;
    public bool isInFloor = true;
    public bool readyForDestroy = false;

    private void Start()
    {
        GetComponent<SpriteRenderer>().sprite = data.sprite;
    }

    private void Update()
    {
        if(readyForDestroy && isInFloor)
        {
            transform.parent = null;
            transform.position = new Vector3(100, 100);
        }
    }

    public bool CheckObject(LostObjectData target)
    {
        return data.objectName == target.objectName;
    }
}
