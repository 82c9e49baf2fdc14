/*
 * Collects one configuration per joined player in a manager that survives scene loads. It loads
 * "Level1" once at least two players have joined and every one of them is ready.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.InputSystem;
using System.Linq;
using UnityEngine.SceneManagement;

public class PlayerConfigurationManager : MonoBehaviour
{
    private const int MinPlayers = 2;
    public List<PlayerConfig> playerConfigs { get; private set; }
    public static PlayerConfigurationManager PCInstance { get; private set; }
    private void Awake()
    {
        if (PCInstance == null)
        {
            PCInstance = this;
            DontDestroyOnLoad(PCInstance);
            playerConfigs = new List<PlayerConfig>();
            
        }
        
    }
    public void PlayerReady(int index)
    {
        // index is used as a list position, so it must match where that player's config sits in
        // playerConfigs.
        playerConfigs[index].isReady = true;
        if (playerConfigs.Count >= MinPlayers && playerConfigs.All(x => x.isReady == true))
        {
            SceneManager.LoadScene("Level1");
        }
        
    }
    public void OnPlayerJoin(PlayerInput newPlayer)
    {
        // Parenting under this persistent object keeps the player's input alive through the scene
        // load; a repeated playerIndex adds no second config.
        newPlayer.transform.SetParent(transform);
        if (!playerConfigs.Any(x => x.playerIndex == newPlayer.playerIndex))
        {
            playerConfigs.Add(new PlayerConfig(newPlayer));            
        }
        
    }
    
}
public class PlayerConfig
{
    public PlayerInput input;
    public int playerIndex;
    public bool isReady;
    public PlayerConfig(PlayerInput newInput)
    {
        playerIndex = newInput.playerIndex;
        input = newInput;
    }

}
