/*
 * Holds up to three objectives drawn from LevelManager for one player and shows their sprites. A
 * lost object that enters the trigger is checked against each objective. The first match scores
 * for the player, marks the object as delivered and draws a replacement objective; an object that
 * matches none blocks the goal.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Collider2D))]
public class PlayerGoal : MonoBehaviour
{
    /// <summary>
    /// A slot is null once the manager has no objectives left; such slots are skipped when matching
    /// and shown with no sprite.
    /// </summary>
    LostObjectData[] currentObjective = new LostObjectData[3]; //No se me ocurrió forma de que tenga un tamaño variable
    private LevelManager levelManager;
    [SerializeField]
    private SpriteRenderer[] uiObjects;
    private LostObject objectReceived;
    private bool isGoalBlocked = false;
    
    public int playerIndex;

    public void InitializeGoal(int index, LevelManager manager)
    {
        playerIndex = index;
        levelManager = manager;
        for (int i = 0; i < currentObjective.Length; i++)
        {
            currentObjective[i] = levelManager.GiveNewObjective();
        }
        RefreshUI();
    }
    private void OnTriggerEnter2D(Collider2D collision)
    {
        // A blocked goal takes nothing until a lost object leaves it; players entering change nothing.
        if (!isGoalBlocked && collision.gameObject.tag == "LostObject")
        {
            objectReceived = collision.GetComponent<LostObject>();
            for (int i = 0; i < currentObjective.Length; i++)
            {
                // An object already marked as delivered is not matched again.
                if (currentObjective[i] != null && !objectReceived.readyForDestroy && objectReceived.CheckObject(currentObjective[i]))
                {
                    objectReceived.readyForDestroy = true;
                    ObjectiveCompleted(i);
                    return;
                }
            }
            WrongObject();
        }
    }
    private void OnTriggerExit2D(Collider2D collision)
    {
        if(isGoalBlocked && collision.gameObject.tag == "LostObject")
        {
            // Any lost object leaving unblocks the goal, not only the one that was rejected.
            isGoalBlocked = false;
        }   
    }

    private void ObjectiveCompleted(int index)
    {
        levelManager.AddPlayerScore(playerIndex);
        currentObjective[index] = levelManager.GiveNewObjective();
        RefreshUI();
    }
    
    private void WrongObject()
    {
        Debug.Log("This is not what we are looking for");
        isGoalBlocked = true;
    }

    private void RefreshUI()
    {
        // uiObjects must have no more entries than currentObjective.
        for (int i = 0; i < uiObjects.Length; i++)
        {
            uiObjects[i].sprite = currentObjective[i] != null ? currentObjective[i].sprite : null;
        }
    }
}
