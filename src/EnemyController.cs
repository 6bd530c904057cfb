/*
 * Drives one traffic car. Each frame it moves along its own forward axis at velocityZ and slides
 * sideways toward a lane's x while a lane change runs. It asks the TrafficGenerator to remove it
 * once it is too far behind or too far ahead of the player. Each physics step, a car in NORMAL
 * state casts a ray ahead. On a hit it either changes lane, when overtaking is enabled and the
 * side rays find room, or takes the blocker's speed. changeState sets state, currentLane and
 * switchingTargetX together, and UpdatePosition reads them.
 */
using System.Collections;
using UnityEngine;

public class EnemyController : MonoBehaviour
{
    public PlayerController playerController;
    public TrafficGenerator trafficGenerator;

    public Transform back;
    public Transform front;
    public Transform mid;
    /// <summary>
    /// Child object named "criminal_mark", shown only while the car is tagged as a criminal.
    /// </summary>
    private Transform criminalMark;

    public float lenght;

    /// <summary>
    /// NORMAL means driving straight. Either SWITCHING state moves the car sideways until it
    /// reaches switchingTargetX.
    /// </summary>
    public State state;
    private int currentLane;
    /// <summary>
    /// World x of the lane being moved into, taken from TrafficGenerator.lanePositions in
    /// changeState.
    /// </summary>
    private float switchingTargetX;

    public bool isCloseOvertaken;
    private bool IsInOppositeDirection;

    /// <summary>
    /// Height captured in Awake; setLane puts it back whenever the car is placed in a lane.
    /// </summary>
    private float posY;

    /// <summary>
    /// Set when the car adjusts its speed to something ahead; cleared only when the state returns
    /// to NORMAL.
    /// </summary>
    public bool hitDetected;
    private bool IsLaneSwitched;
    private bool IsSpeedAdjusted;

    /// <summary>
    /// Forward speed in units per second along the car's own z axis. It also sets the sideways
    /// speed during a lane change.
    /// </summary>
    public float velocityZ = 10.0f;
    public bool OvertakingEnabled = true;

    private void Awake()
    {
        // Awake assumes a child with this exact name exists; the marker starts hidden for every
        // car.
        criminalMark = transform.Find("criminal_mark");
        criminalMark.gameObject.SetActive(false);
        posY = transform.position.y;
    }

    private void Start()
    {
        Reset();
    }

    public void InitializeNormalDirection()
    {
        transform.rotation = Quaternion.Euler(new Vector3(0, 0, 0));
        IsInOppositeDirection = false;
    }

    public void InitializeOppositeDirection()
    {
        transform.rotation = Quaternion.Euler(new Vector3(0, 180, 0));
        IsInOppositeDirection = true;
    }

    public void MarkAsCriminal()
    {
        gameObject.tag = "criminal";
        criminalMark.gameObject.SetActive(true);
        transform.GetComponent<EnemyDamageController>().healthBar.gameObject.SetActive(true);
    }

    public void MarkAsRegularCar()
    {
        gameObject.tag = "enemy";
        criminalMark.gameObject.SetActive(false);
        transform.GetComponent<EnemyDamageController>().healthBar.gameObject.SetActive(false);
    }

    /// <summary>
    /// Waits 1.5 scaled seconds, then makes one random lane decision.
    /// </summary>
    IEnumerator DecideAboutChangingLane()
    {
        yield return new WaitForSeconds(1.5f);
        TakeAction();
    }

    /// <summary>
    /// Acts only in NORMAL state. A roll of 0–9 tries the left lane and 10–19 tries the right lane,
    /// about 10% each. Rolls of 20–99 do nothing. A chosen side is entered only if the side rays
    /// find it clear.
    /// </summary>
    void TakeAction()
    {
        if (state != State.NORMAL) return;
        int actionId = Random.Range(0, 100);
        if (actionId >= 0 && actionId < 10)
        {
            if (CheckLeftSide())
                changeState(State.SWITCHING_LEFT);
        }
        else if (actionId >= 10 && actionId < 20)
        {
            if (CheckRightSide())
                changeState(State.SWITCHING_RIGHT);
        }
    }

    /// <summary>
    /// Clears the per-life flags, so a reused car can again change lane once, adjust speed and earn
    /// one close-overtake bonus.
    /// </summary>
    public void Reset()
    {
        isCloseOvertaken = false;
        IsLaneSwitched = false;
        IsSpeedAdjusted = false;
    }

    public enum State
    {
        NORMAL,
        SWITCHING_RIGHT,
        SWITCHING_LEFT
    }

    void Update()
    {
        UpdatePosition();
    }

    void FixedUpdate()
    {
        DetectOtherVehicles();
    }

    /// <summary>
    /// The sideways speed is a fifth of velocityZ. Example: at velocityZ 10 the car drifts 2 units
    /// per second toward the target lane. When x passes the target the state turns NORMAL, but that
    /// frame's step is still applied.
    /// </summary>
    void UpdatePosition()
    {
        float xTransition = 0;
        if (state == State.SWITCHING_RIGHT)
        {
            if (transform.position.x >= switchingTargetX)
            {
                changeState(State.NORMAL);
            }
            xTransition = velocityZ * 0.2f * Time.deltaTime;
        }
        else if (state == State.SWITCHING_LEFT)
        {
            if (transform.position.x <= switchingTargetX)
            {
                changeState(State.NORMAL);
            }
            xTransition = -velocityZ * 0.2f * Time.deltaTime;
        }

        // The lanes lie along world x, and an opposite-direction car's own x axis points the other way.
        if (IsInOppositeDirection) xTransition = -xTransition;
        transform.Translate(xTransition, 0, velocityZ * Time.deltaTime);

        // A car more than backRemovingDistance behind the player along z is handed back to the
        // generator.
        if (playerController.transform.position.z - transform.position.z > trafficGenerator.backRemovingDistance)
        {
            trafficGenerator.onVehicleRemoved(this);
        }

        // The same check toward the front uses aheadRemovingDistance.
        if (transform.position.z > (playerController.transform.position.z + trafficGenerator.aheadRemovingDistance))
            trafficGenerator.onVehicleRemoved(this);
    }

    /// <summary>
    /// Runs in FixedUpdate and only in NORMAL state, so a car mid-change ignores what is in front.
    /// The 4-unit ray points along world z in the car's own driving direction.
    /// </summary>
    void DetectOtherVehicles()
    {
        if (state != State.NORMAL) return;
        int sign = IsInOppositeDirection ? -1 : 1;
        RaycastHit hit;
        if (Physics.Raycast(front.position, new Vector3(0, 0, sign), out hit, 4.0f))
        {
            if (OvertakingEnabled)
            {
                // Only one lane change is tried per Reset. Left is tried before right, and the
                // return stops any speed matching in that step.
                if (!IsLaneSwitched)
                {
                    if (CheckLeftSide())
                    {
                        changeState(State.SWITCHING_LEFT);
                        IsLaneSwitched = true;
                        return;
                    }

                    if (CheckRightSide())
                    {
                        changeState(State.SWITCHING_RIGHT);
                        IsLaneSwitched = true;
                        return;
                    }
                }

                // A blocking car's speed is copied. A blocking player's currentSpeed is copied
                // too, but only when overtaking is enabled.
                if (hit.collider.tag == "enemy" || hit.collider.tag == "criminal")
                {
                    velocityZ = hit.transform.gameObject.GetComponent<EnemyController>().velocityZ;
                }
                else if (hit.collider.tag == "player")
                {
                    velocityZ = hit.transform.gameObject.GetComponent<PlayerController>().currentSpeed;
                }
                IsSpeedAdjusted = true;
                hitDetected = true;
            }
            else
            {
                if (hit.collider.tag == "enemy" || hit.collider.tag == "criminal")
                {
                    velocityZ = hit.transform.gameObject.GetComponent<EnemyController>().velocityZ;
                }
            }
        }
        else
        {
            // Nothing ahead only clears the flag. velocityZ keeps whatever speed was last copied.
            IsSpeedAdjusted = false;
        }
    }

    /// <summary>
    /// Left means world -x, toward lane 0, so lane 0 can't move further left. Five rays fan out
    /// from the back point toward the left and its front and rear diagonals. Any hit blocks the
    /// change.
    /// </summary>
    private bool CheckLeftSide()
    {
        if (currentLane == 0) return false;
        if (Physics.Raycast(back.position, new Vector3(-1, 0, 2), 3.0f)) return false;
        if (Physics.Raycast(back.position, new Vector3(-1, 0, 1), 2.5f)) return false;
        if (Physics.Raycast(back.position, new Vector3(-1, 0, 0), 2.0f)) return false;
        if (Physics.Raycast(back.position, new Vector3(-1, 0, -1), 2.5f)) return false;
        if (Physics.Raycast(back.position, new Vector3(-1, 0, -2), 3.0f)) return false;
        return true;
    }

    private bool CheckRightSide()
    {
        // Lane 3 is treated as the rightmost lane; otherwise this mirrors CheckLeftSide toward +x.
        if (currentLane == 3) return false;
        if (Physics.Raycast(back.position, new Vector3(1, 0, 2), 3.0f)) return false;
        if (Physics.Raycast(back.position, new Vector3(1, 0, 1), 2.5f)) return false;
        if (Physics.Raycast(back.position, new Vector3(1, 0, 0), 2.0f)) return false;
        if (Physics.Raycast(back.position, new Vector3(1, 0, -1), 2.5f)) return false;
        if (Physics.Raycast(back.position, new Vector3(1, 0, -2), 3.0f)) return false;
        return true;
    }

    /// <summary>
    /// Touching another active traffic car removes this car through the generator.
    /// </summary>
    void OnCollisionEnter(Collision collision)
    {
        if (collision.gameObject.tag == "enemy" || collision.gameObject.tag == "criminal")
        {
            if (collision.gameObject.activeSelf)
                trafficGenerator.onVehicleRemoved(this);
        }
    }

    /// <summary>
    /// Moves the car to the lane's x and its original height and records the lane index used by the
    /// side checks.
    /// </summary>
    public void setLane(int lane, float xPosition)
    {
        Vector3 position = transform.position;
        position.x = xPosition;
        position.y = posY;
        transform.position = position;
        currentLane = lane;
    }

    /// <summary>
    /// Moving left lowers currentLane and moving right raises it, clamped to the lanePositions
    /// range. Example: lane 2 switching left becomes lane 1 with target x lanePositions[1].
    /// </summary>
    void changeState(State state)
    {
        this.state = state;
        switch (this.state)
        {
            case State.NORMAL:
                hitDetected = false;
                break;
            case State.SWITCHING_LEFT:
                currentLane = Mathf.Clamp(currentLane - 1, 0, TrafficGenerator.lanePositions.Length - 1);
                switchingTargetX = TrafficGenerator.lanePositions[currentLane];
                break;

            case State.SWITCHING_RIGHT:
                currentLane = Mathf.Clamp(currentLane + 1, 0, TrafficGenerator.lanePositions.Length - 1);
                switchingTargetX = TrafficGenerator.lanePositions[currentLane];
                break;
        }
    }

    public override string ToString()
    {
        return "name=" + this.name + ", tag=" + this.tag + ", state=" + this.state +
        ", IsSpeedAdjusted=" + IsSpeedAdjusted + ", IsLaneSwitched=" + IsLaneSwitched +
        ", position=" + this.transform.position + ", speed=" + this.velocityZ;
    }
}
