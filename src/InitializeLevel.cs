/*
 * At level start, reads the list of player configurations from the PlayerConfigurationManager
 * singleton and creates a level manager as a child of this object. It then creates one player and
 * one goal for each configuration, giving each goal its index and the level manager. Finally it
 * moves players and goals onto spawn points chosen by the player count.
 */
using UnityEngine;
using UnityEngine.InputSystem;

public class InitializeLevel : MonoBehaviour 
{
    [SerializeField] private Transform[] spawnPoints;
    [SerializeField] private Transform[] lostObjectsSpawns;
    [SerializeField] private GameObject playerPrefab;
    [SerializeField] private GameObject goalPrefab;
    [SerializeField] private GameObject levelManagerPrefab;
    
    private GameObject[] goals;
    void Start()
    {
        //Get configurations and set amount of players
        PlayerConfig[] playerConfigs = PlayerConfigurationManager.PCInstance.playerConfigs.ToArray();
        int players = playerConfigs.Length;
        GameObject[] playerObjs = new GameObject[players];
        // Index i in playerObjs, goals and playerConfigs refers to the same player, and i is also
        // the index each goal receives.
        goals = new GameObject[players];

        //Set the level manager
        LevelManager levelManager = Instantiate(levelManagerPrefab, transform).GetComponent<LevelManager>();
        // The level manager is initialized before any goal is handed to it.
        levelManager.InitializeLevel(players, lostObjectsSpawns);

        //Create the players
        for (int i = 0; i < players; i++) {
            playerObjs[i] = Instantiate(playerPrefab);
            goals[i] = Instantiate(goalPrefab);
            goals[i].GetComponent<PlayerGoal>().InitializeGoal(i, levelManager);
            playerObjs[i].GetComponent<PlayerController>().InitializePlayer(playerConfigs[i]);
        }

        //Choose the spawn points based on the amount of players
        switch(players) {
            case 4:
                playerObjs[2].transform.position = spawnPoints[1].position; 
                playerObjs[3].transform.position = spawnPoints[2].position;
                goals[2].transform.position = spawnPoints[1].position;
                goals[3].transform.position = spawnPoints[2].position;
                break;
            case 3:
                playerObjs[2].transform.position = spawnPoints[4].position;
                goals[2].transform.position = spawnPoints[4].position;
                break;
            case 2:
                break;
            // Any other count, such as 1 or 5, logs an error and returns, so the players and goals
            // already created keep their instantiated positions.
            default:
                Debug.LogError("Error trying to spawn players");
                return;

        }
        playerObjs[0].transform.position = spawnPoints[0].position;
        playerObjs[1].transform.position = spawnPoints[3].position;
        // Each goal starts on the same spawn point as its player.
        goals[0].transform.position = spawnPoints[0].position;
        goals[1].transform.position = spawnPoints[3].position;

    }

}
