/*
 * Orbits the camera around the object tagged Player and stops it short of walls. Start finds the
 * managers and the player by tag and puts the camera above and behind the player. FixedUpdate adds
 * yaw and pitch input only while the game is in play and clamps the pitch. While the player
 * climbs, yaw is an offset from the player's heading; leaving the climb turns it back into a world
 * yaw. Update only saves an F1 screenshot named from the current time.
 */
using System;
using UnityEngine;

public class MouseCameraControl : MonoBehaviour
{
    private GameObject player;
    private MainCharacterControl playerScript;
    /// <summary>
    /// Player state at the end of the previous FixedUpdate, compared with the current one to detect
    /// entering and leaving Climb.
    /// </summary>
    private MainCharacterControl.State playerLastState;

    private Transform target;

    public float distance = 5f;
    public float wheelSpeed = 10f;

    public float xSpeed = 4f;
    public float ySpeed = 4f;

    /// <summary>
    /// Accumulated yaw (x) and pitch (y) in degrees; while climbing, x is relative to the player's
    /// heading.
    /// </summary>
    private float x;
    private float y;

    private float yOffset = 1.5f;

    public float yMinLimit = -20.0f;
    public float yMaxLimit = 80.0f;

    public float xClimbLimit = 80.0f;

    private Vector3 lookAt;

    private ControlManager controlManager;
    private GameManager gameManager;

    // Use this for initialization
    void Start()
    {
        controlManager = GameObject.FindGameObjectWithTag("ControlManager").GetComponent<ControlManager>();
        gameManager = GameObject.FindGameObjectWithTag("GameManager").GetComponent<GameManager>();

        player = GameObject.FindGameObjectWithTag("Player");

        target = player.transform;
        Debug.Log(target.rotation.eulerAngles);

        x = target.rotation.eulerAngles.y;
        y = 0;

        playerScript = player.GetComponent<MainCharacterControl>();

        // Forward minus half of up, normalized, places the camera at distance back along this
        // direction from lookAt, which is above and behind the player.
        Vector3 position = target.transform.forward - 0.5f*target.transform.up;
        position.Normalize();

        lookAt = target.transform.position + yOffset * target.transform.up;

        transform.position = lookAt - position*distance;
        transform.LookAt(lookAt);
    }

    public float DistanceToTarget()
    {
        return distance;
    }

    public void EnableFirstPersonView()
    {
        yOffset = 1.5f;
    }

    public void DisableFirstPersonView()
    {
        yOffset = 1.5f;
    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.F1))
        {
            var captureTime = DateTime.Now;
            // Zero-padded parts give year, month, day, an underscore, then hour, minute and
            // second.
            var fileName = captureTime.Year.ToString() + captureTime.Month.ToString("D2") + captureTime.Day.ToString("D2")
                + "_" + captureTime.Hour.ToString("D2") + captureTime.Minute.ToString("D2") + captureTime.Second.ToString("D2") + ".png";
            Application.CaptureScreenshot(@"D:\tmp\screenshots\" + fileName);
        }
    }
    
    // Update is called once per frame
    void FixedUpdate()
    {
        //this bad boy solves the camera transition when climbing
        MainCharacterControl.State state = playerScript.GetState();

        if (gameManager.GetGameState() == GameManager.GameState.Play)
        {
            x += controlManager.GetHorizontal2() * xSpeed;
            y -= controlManager.GetVertical2() * ySpeed;
        }

        if (x > 360f)
        {
            x -= 360f;
        }

        if (x < -360f)
        {
            x += 360f;
        }

        if (y > 360f)
        {
            y -= 360f;
        }

        if (y < -360f)
        {
            y += 360f;
        }

        float camx = x;
        float camy = y;

        if (state == MainCharacterControl.State.Climb)
        {
            // On entering Climb, yaw restarts at zero so the camera starts straight along the
            // player's heading.
            if (playerLastState != state)
            {
                x = 0;
            }

            x = ClampAngle(x, -xClimbLimit, xClimbLimit);
            camx = target.eulerAngles.y + x;
        }

        // On leaving Climb, the offset is added to the heading to keep the same view; a heading of
        // 90 with x at 30 gives x 120.
        if (playerLastState != state && playerLastState == MainCharacterControl.State.Climb)
        {
            x = target.eulerAngles.y + x;
            camx = x;
        }

        y = ClampAngle(y, yMinLimit, yMaxLimit);

        camy = y;

        distance = 3f;

        //rotation of the camera with eyler angles
        Quaternion rotation = Quaternion.Euler(camy, camx, 0);

        //distance to the target + camera cast
        Vector3 position = rotation * Vector3.forward;

        lookAt = target.transform.position + yOffset * target.transform.up;

        LayerMask mask = 512; //characterLayer 
        RaycastHit hit;

        // The ray runs from lookAt back toward the camera and skips the layers in mask; a hit
        // moves the camera 0.15 units off the surface along its normal.
        if (Physics.Raycast(lookAt, -position, out hit, distance, ~mask) && hit.collider.gameObject != player)
        {
            position = hit.point + hit.normal * 0.15f;
        }
        else
        {
            position = lookAt - position * distance;
        }

        //set position of the camera
        transform.position = Vector3.Lerp(transform.position, position, 0.2f);

        //set lookAt rotation
        transform.LookAt(lookAt);

        playerLastState = playerScript.GetState();
    }

    //clamp angle function
    private float ClampAngle(float angle, float min, float max)
    {
        // Only one 360 wrap happens before clamping, so 370 within -80..80 gives 10, but 300
        // clamps to 80.
        if (angle < -360)
        {
            angle += 360;
        }

        if (angle > 360)
        {
            angle -= 360;
        }

        return Mathf.Clamp(angle, min, max);
    }
}
