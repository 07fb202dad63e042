using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Hero moves over time. Accelerate wheelspin until it hits max at CONSTS.MAX_ANGULAR_VELOCITY.
/// </summary>
public class Wheelspin : MonoBehaviour
{
    private float _omega; // equivalent to d/(r*deltaTime), but written in angular velocity form.
    private float _instantaneousVelocity; // linear velocity = omega * r
    private bool _maxReached;
    
    private float _distanceTraveled; // need to store distance traveled to decouple distance from linear velocity since the ground won't accelerate with the wheels
    
    // Start is called before the first frame update
    void Start()
    {
        _omega = 0;
        _instantaneousVelocity = 0;
        _maxReached = false;
        _distanceTraveled = 0;
    }

    // Called once per physics step
    void FixedUpdate()
    {
        if (!_maxReached)
        {
            // Grows with time since start, e.g. at 2 s: 2 * ln(5) is about 3.2; the cap of 5 is
            // reached near 3.3 s.
            _omega = CONSTS.ACCELERATION_COEFFICIENT * Mathf.Log(Mathf.Pow(Time.fixedTime,2)+1);

            if (_omega >= CONSTS.MAX_ANGULAR_VELOCITY)
            {
                _omega = CONSTS.MAX_ANGULAR_VELOCITY;
                // Once capped, speed is frozen and this branch never runs again.
                _maxReached = true;
            }

            // linear velocity = omega * r, using the wheel's rendered width as r
            float wheelRadius = transform.GetChild(1).GetComponent<Renderer>().bounds.size.x;
            // This is a per-step displacement, which is what GroundManager subtracts per step.
            _instantaneousVelocity = _omega * wheelRadius * Time.fixedDeltaTime;
        }

        // fix rotation direction
        transform.GetChild(1).transform.Rotate(new Vector3(0,0,-_omega));
        transform.GetChild(2).transform.Rotate(new Vector3(0,0,-_omega));

        // Need _instantaneousVelocity over distance b/c terrain doesn't accelerate proportionally to the wheels on the x axis
        _distanceTraveled += _instantaneousVelocity;
    }

    public float GetAngularVelocity()
    {
        return _omega;
    }

    public float GetInstantaneousLinearVelocity()
    {
        return _instantaneousVelocity;
    }
    
    public int GetDistanceTraveled()
    {
        // E.g. 1.25 units times 30 shows 37.
        return Mathf.FloorToInt(_distanceTraveled * CONSTS.DISTANCE_COEFFICIENT);
    }
}
