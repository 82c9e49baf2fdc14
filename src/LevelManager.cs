/*
 * Runs one round. InitializeLevel shows a HUD for each player, scatters random lost objects around
 * the spawn points, records how many of each name were placed, and starts a countdown.
 * GiveNewObjective hands those placed objects out as targets and draws down the counts, so no name
 * is asked for more times than it was spawned. AddPlayerScore counts points only while time
 * remains and tracks the leader, whose score text becomes "WIN" once the timer drops below zero.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UIElements;
using TMPro;


public class LevelManager : MonoBehaviour
{
    [SerializeField]
    private GameObject objectPrefab;
    [SerializeField]
    private ListOfObjects inGameObjects;
    /// <summary>
    /// Copies of each object name still available as objectives; keys holds the names that still
    /// have copies left.
    /// </summary>
    private Dictionary<string, int> objectsInScene;
    public int[] playersPoints { get; private set; }
    [SerializeField]
    private GameObject[] playersHUD;
    [SerializeField]
    private TextMeshProUGUI[] playerScores;
    [SerializeField]
    private TextMeshProUGUI timerUI;
    [SerializeField]
    private float initialTimer;
    private List<string> keys = new List<string>();
    private int winnerIndex;
    private float gameTimer;

    public void InitializeLevel(int numberOfPlayers, Transform[] spawns)
    {
        playersPoints = new int[numberOfPlayers];

        for (int i = 0; i < numberOfPlayers; i++)
        {
            playersHUD[i].SetActive(true);
        }
                
        objectsInScene = new Dictionary<string, int>();

        int numObjectsAvailable = inGameObjects.objects.Count;
        
        for (int i = 0; i < inGameObjects.MaxNumberOfClones; i++)
        {
            LostObjectData data = inGameObjects.objects[Random.Range(0, numObjectsAvailable)];

            if (!objectsInScene.ContainsKey(data.objectName))
            {
                objectsInScene.Add(data.objectName, 1);
                keys.Add(data.objectName);
            }
            else
                objectsInScene[data.objectName]++;
                        
            // Each object lands within one unit of a randomly chosen spawn point.
            Vector3 posToSpawn = Random.insideUnitSphere + spawns[Random.Range(0,spawns.Length)].position;
            GameObject newObject = GameObject.Instantiate(objectPrefab, posToSpawn, Quaternion.identity);

            newObject.GetComponent<LostObject>().data = data;
            
        }
        gameTimer = initialTimer;
    }


    private void Update()
    {
        
        if(gameTimer >= 0)
        {
            gameTimer -= Time.deltaTime;
            timerUI.text = string.Format("{0:##0.}", gameTimer);
            if (gameTimer < 15.4f)
            {
                timerUI.color = Color.red;
            }
        }
        else
        {
            playerScores[winnerIndex].text = "WIN";
        }
    }


    public void AddPlayerScore(int index)
    {
        if (gameTimer >= 0)
        {
            playersPoints[index]++;
            playerScores[index].text = string.Format("{0:00}", playersPoints[index]);
            // Ties keep the current leader: with points [2,1], player 1 scoring gives [2,2] and
            // winnerIndex stays 0.
            winnerIndex = playersPoints[winnerIndex] >= playersPoints[index] ? winnerIndex : index;           
        }

    }
    public LostObjectData GiveNewObjective()
    {
        int randIndex = 0; //Arbitrary trash number
        if (keys.Count != 0)
        {
            randIndex = Random.Range(0, keys.Count);
        }
        else return null;
        // Takes one copy off the chosen name's count; at zero the name leaves keys, so it can no
        // longer be drawn.
        objectsInScene[keys[randIndex]] -= 1;
        LostObjectData data = inGameObjects.objects.Find(x => x.objectName == keys[randIndex]);
        if (objectsInScene[keys[randIndex]] == 0) 
        { 
            keys.Remove(keys[randIndex]); 
        }
        return data;
    }
    
}
