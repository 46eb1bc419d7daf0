/*
 * Drives the car's rigidbody from the Horizontal and Vertical axes and simulates an automatic
 * gearbox. FixedUpdate derives speed and RPM, then runs steering, the reverse switch, acceleration
 * or braking, and gear changes in that order. Every shift goes through GearChange, which uses
 * Invoke to hold neutral and block further shifts for set times. Update only refreshes the texts,
 * the needles and the braking sound. EngineSound reads RPM and accelerating from here.
 */
using UnityEngine;
using TMPro;

public class PlayerMovement : MonoBehaviour
{
    [SerializeField] float[] gearRatios = new float[] { 1f, 2f, 3f, 4f };
    [SerializeField] float reverseGear = 1f;
    [SerializeField] int maxRPM = 7000, minRPM = 1000;
    [SerializeField] float NeutralDuration = 0.5f, ShiftCooldown = 1f;
    [SerializeField] float UpdateSpeedCooldown = 0.5f;
    [SerializeField] TextMeshProUGUI speedText, gearText;
    [SerializeField] float accelerationDrag = 0.5f, normalDrag = 0.2f;
    [SerializeField] AudioSource brakingSound, gearshiftSound;

    public float Power, brakingPower, handling;
    [SerializeField] float handlingAcceleration, handlingDrag;

    [SerializeField] Transform Speedometer;
    Quaternion initialSpeedometer;
    [SerializeField] Transform RPMmeter;
    Quaternion initialRPMmeter;


    float powerBoost = 0; // boost +x power when picked up collectible

    public float speed = 0;
    public bool neutral = false, braking = false, reverse = false, accelerating = false;
    bool canShift = true;
    int gear = 0;
    bool updateSpeedUI = true;
    public float RPM = 0;
    [SerializeField] float collectibleBoostAmount = .2f, collectibleBoostDuration = 10;
    public bool pauseSound;

    Rigidbody rb;

    void Start()
    {
        rb = GetComponent<Rigidbody>();

        rb.freezeRotation = true;

        speedText.text = "0";

        initialSpeedometer = Speedometer.localRotation;
        initialRPMmeter = RPMmeter.localRotation;

        RPM = 0;
    }

    void Update()
    {
        UpdateUI();
        UpdateDashboard();
        BrakingSound();
    }

    void FixedUpdate()
    {
        // Forward velocity in m/s times 3.6 gives km/h, and the absolute value keeps speed
        // positive when reversing.
        speed = Mathf.Abs(rb.velocity.z) * 3.6f;

        // A higher ratio lowers RPM at a given speed: 5 km/h at ratio 1 gives 5 / 1 * 1000 + 1000
        // = 6000.
        if (!reverse) { RPM = (speed) / gearRatios[gear] * 1000 + minRPM; }
        else { RPM = speed / reverseGear * 1000 + minRPM; }

        HorizontalInput();
        ReverseCheck();
        Acceleration();
        UpdateGear();
    }

    void HorizontalInput()
    {
        float horizontalInput = Input.GetAxisRaw("Horizontal");

        if (horizontalInput != 0)
        {
            // The sideways push scales with forward speed capped at 100, so a stationary car does
            // not steer.
            rb.AddForce(new Vector3(horizontalInput * Mathf.Clamp(Mathf.Abs(rb.velocity.z), 0, 100) * 1f * handling * handlingAcceleration * Time.fixedDeltaTime, 0f, 0f), ForceMode.VelocityChange);
        }
        else if(Mathf.Abs(rb.velocity.x) > 0.1f)
        {
            // Without input, a fixed push against sideways motion slows it while it is above 0.1.
            rb.AddForce(new Vector3(handlingDrag * -Mathf.Sign(rb.velocity.x) * 100 * Time.fixedDeltaTime, 0f, 0f), ForceMode.VelocityChange);
        }

        if(Mathf.Abs(rb.velocity.x) > handling)
        {
            rb.velocity = new Vector3(Mathf.Sign(rb.velocity.x) * handling, rb.velocity.y, rb.velocity.z);
        }
    }

    void ReverseCheck()
    {
        float verticalInput = Input.GetAxisRaw("Vertical");
        // Reverse is entered only when nearly stopped or already moving back while pressing back.
        // It is left when pressing forward while not moving back. Both directions need canShift
        // and count as a gear change.
        if (rb.velocity.z < 0.1f && verticalInput < 0 && canShift && !reverse)
        {
            reverse = true;
            GearChange();

            Debug.Log("Reverse");
        }
        else if (rb.velocity.z > -0.1f && verticalInput > 0 && canShift && reverse)
        {
            reverse = false;
            GearChange();

            Debug.Log("No Reverse");
        }
    }

    void Acceleration()
    {
        float verticalInput = Input.GetAxisRaw("Vertical");

        accelerating = false;
        braking = false;

        if (verticalInput != 0)
        {
            if (!neutral) { rb.drag = accelerationDrag; }
            else { rb.drag = normalDrag; }

            // Input against the direction of travel brakes the car; the force takes the input's
            // sign, so it opposes the motion.
            if (rb.velocity.z > 0 && verticalInput < 0 || rb.velocity.z < 0 && verticalInput > 0)
            {
                braking = true;
                float brakeForce = verticalInput * brakingPower * 10 * Time.fixedDeltaTime;
                rb.AddForce(new Vector3(0, 0, brakeForce), ForceMode.VelocityChange);
            }
            else if (!neutral && RPM <= maxRPM && ((verticalInput > 0 && !reverse) || (verticalInput < 0 && reverse && !neutral && RPM <= maxRPM)))
            {
                // Reached only outside neutral and at or below maxRPM, with forward input outside
                // reverse or back input in reverse.
                accelerating = true;
                // powerBoost adds a share of Power: a boost of 0.2 applies 1.2 times Power.
                float accelerationForce = verticalInput * (Power + (Power * powerBoost)) * 10 * Time.fixedDeltaTime;
                rb.AddForce(new Vector3(0, 0, accelerationForce), ForceMode.VelocityChange);
            }
        }
        else
        {
            rb.drag = normalDrag;
        }
    }

    void UpdateGear()
    {
        // Upshift fires at maxRPM-100. Downshift fires only when the lower gear would run at or
        // below maxRPM-500: at 5 km/h, a ratio-2 gear drops to ratio 1 at 6000 RPM. The gap
        // between the two limits stops shifting back and forth.
        if (!canShift || reverse) { return; }

        // Upshift
        if (gear < gearRatios.Length-1 && RPM >= maxRPM-100)
        {
            gear++;
            GearChange();
        }
        // Downshift
        else if (gear > 0 && ((speed / gearRatios[gear - 1] * 1000 + minRPM) <= maxRPM - 500))
        {
            gear--;
            GearChange();
        }
    }

    void GearChange()
    {
        gearshiftSound.Play();
        neutral = true;
        // While neutral, Acceleration adds no drive force and uses normalDrag. Neutral ends after
        // NeutralDuration, and shifting reopens after ShiftCooldown.
        Invoke("ResetNeutral", NeutralDuration);
        canShift = false;
        Invoke("ResetShift", ShiftCooldown);
    }

    void ResetNeutral()
    {
        neutral = false;
    }

    void ResetShift()
    {
        canShift = true;
    }

    void UpdateUI()
    {
        string gearString = "";
        gearString += (gear+1).ToString();

        if (reverse) { gearString = "R"; }
        // Neutral takes precedence over reverse, and reverse over the 1-based gear number.
        if(neutral) { gearString = "N"; }

        gearText.text = gearString;

        if (!updateSpeedUI) return;

        speedText.text = ((int)speed).ToString();

        updateSpeedUI = false;
        // The speed text is refreshed at most once per UpdateSpeedCooldown, while the gear text
        // updates every frame.
        Invoke("ResetUpdateSpeed", UpdateSpeedCooldown);
    }
    
    void UpdateDashboard()
    {
        // With Power 100 the speed needle turns one degree per km/h. The RPM needle turns 200
        // degrees at 6000 RPM.
        float speedoAngle = speed / (Power * 0.01f);
        float RPMAngle = RPM / 30;

        Quaternion rotation = initialSpeedometer * Quaternion.Euler(0, 0, -speedoAngle);
        Speedometer.localRotation = Quaternion.Lerp(Speedometer.localRotation, rotation, Time.deltaTime * 40);

        rotation = initialRPMmeter * Quaternion.Euler(0, 0, -RPMAngle);
        RPMmeter.localRotation = Quaternion.Lerp(RPMmeter.localRotation, rotation, Time.deltaTime * 10);
    }

    void ResetUpdateSpeed()
    {
        updateSpeedUI = true;
    }

    void BrakingSound()
    {
        if (pauseSound)
        {
            if (brakingSound.isPlaying)
            {
                brakingSound.Pause();
            }
            return;
        }
        if (braking && speed > 5)
        {
            if (!brakingSound.isPlaying)
            {
                brakingSound.Play();
            }
        }
        else
        {
            if (brakingSound.isPlaying)
            {
                brakingSound.Stop();
            }
        }
    }

    public void CollectiblePowerBoost()
    {
        powerBoost = collectibleBoostAmount;
        // Cancelling first restarts the timer, so a second pickup gives a full duration from now.
        CancelInvoke("ResetBoost");
        Invoke("ResetBoost", collectibleBoostDuration);

        GetComponent<PickUper>().info.AddInfo(TranslationDictionary.GetTranslation("picked up") + " +" + TranslationDictionary.GetTranslation("speed"));
    }

    void ResetBoost()
    {
        powerBoost = 0;
    }

    public void SetPower(float power)
    {
        Power = power;

        for(int i = 0; i < gearRatios.Length; i++)
        {
            // Power above 100 raises every ratio, which lowers RPM at a given speed: Power 150
            // turns ratio 2 into 3.
            gearRatios[i] *= Power / 100f; // 100f = default koeficient
        }
    }

    void OnDisable()
    {
        // Also runs when PlayerLife's DisablePlayer turns this component off, so the braking sound
        // does not keep playing.
        brakingSound.Pause();
    }
}
