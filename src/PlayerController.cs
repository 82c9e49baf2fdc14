/*
 * Drives one player from input events. InitializePlayer subscribes to the player's PlayerInput,
 * the handler stores the move direction or runs grab and push, and physics steps move the player
 * and place the hands toward the input direction. Pushing stuns other players within reach, who
 * then drop what they hold and cannot move, grab or push for a short time.
 */
using UnityEngine;
using UnityEngine.InputSystem;

public class PlayerController : MonoBehaviour
{
    private PlayerInputActions inputActions;
    private PlayerConfig playerConfig;

    [SerializeField]
    private GameObject hands;
    public float speed;
    public float pushForce;

    public LayerMask grabableObjects;
    public LayerMask punchablePlayers;

    private GameObject objectHeld;
    private Rigidbody2D body;

    private bool isHolding = false;
    private bool isStunned = false;
    private float stunDuration;

    private Vector2 point;
    private void Awake()
    {
        inputActions = new PlayerInputActions();
        body = GetComponent<Rigidbody2D>();
    }
    private void OnEnable()
    {
        inputActions.Enable();
    }

    private void OnDisable()
    {
        inputActions.Disable();
    }
    public void InitializePlayer(PlayerConfig config)
    {
        playerConfig = config;
        // Detaches the player from whatever parent it had, such as the configuration manager that
        // OnPlayerJoin puts it under.
        transform.SetParent(null);

        playerConfig.input.onActionTriggered += Input_onActionTriggered;
        isHolding = false;
    }

    private void Input_onActionTriggered(InputAction.CallbackContext obj)
    {
        if(obj.performed)
        {
            switch(obj.action.name)
            {
                case "Move":
                    // point keeps its last value until the next performed Move, and FixedUpdate
                    // keeps applying it every step.
                    point = obj.action.ReadValue<Vector2>();
                    break;

                case "PushAction":

                    OnPushAction();
                    break;
                case "TakeAction":
                    OnTakeAction();
                    // OnTakeAction runs first, so it sees isHolding from the previous TakeAction
                    // event.
                    isHolding = obj.ReadValueAsButton();
                    break;
                default:
                    Debug.LogError(obj.action.name + " is not an action or is not defined");
                    break;
            }
         
        }
        
    }

    private void Update()
    {
        if (isStunned)
        {
            stunDuration -= Time.deltaTime;
            isStunned = stunDuration < 0 ? false : true;
        }
    }

    private void FixedUpdate()
    {
        if (!isStunned)
        {
            Move(point);
        }
        if (point.magnitude != 0)
        {
            // Hands sit 0.07 units out in the last input direction; this offset also sets the push
            // direction.
            hands.transform.localPosition = point.normalized * 0.07f;
            if (objectHeld != null) objectHeld.transform.localPosition = Vector2.zero;
        }
    }
        
    private void Move(Vector2 direction)
    {
        // Position is set directly instead of through the rigidbody's velocity: speed 5 with
        // direction (1,0) and a 0.02 s step moves 0.1 units per step.
        body.transform.position = (Vector2)transform.position + (direction * speed * Time.deltaTime);
    }

    public void OnTakeAction()
    {
        // Grabs only with empty hands and while not stunned; any other call drops the held object.
        if (objectHeld == null && !isHolding && !isStunned)
        {
            Collider2D grabbedObject = Physics2D.OverlapCircle(hands.transform.position, .5f, grabableObjects);
            if (grabbedObject != null)
            {
                objectHeld = grabbedObject.gameObject;
                objectHeld.transform.SetParent(hands.gameObject.transform);
                // Clearing isInFloor stops LostObject from sending a delivered object away while
                // it is carried.
                objectHeld.GetComponent<LostObject>().isInFloor = false;
            }
        }
        else
        {
            DropObject();

        }
    }
    public void OnPushAction()
    {
        if (!isHolding && !isStunned)
        {
            Collider2D[] hitPlayer = Physics2D.OverlapCircleAll(hands.transform.position, 1f, punchablePlayers);

            if (hitPlayer != null)
            {

                foreach (Collider2D player in hitPlayer)
                {
                    if (player.gameObject != gameObject) //No le hace daño asi mismo
                    {
                        // The push goes the way the hands point, not from this player toward the
                        // target.
                        Vector2 forceDir = hands.transform.localPosition.normalized;
                        player.GetComponent<PlayerController>().OnStunPlayer(forceDir * pushForce);
                    }
                }
            }
        }
    }
    public void DropObject()
    {
        if (objectHeld != null)
        {
            objectHeld.GetComponent<LostObject>().isInFloor = true;
            objectHeld.transform.SetParent(null);
            objectHeld = null;
        }
    }
    
    public void OnStunPlayer(Vector2 hitDirection)
    {
        DropObject();
        isStunned = true;
        stunDuration = 0.75f;
        body.AddForce(hitDirection, ForceMode2D.Impulse);
    }
}
