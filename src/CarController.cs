/*
 * Drives a single Rigidbody vehicle from FixedUpdate. A raycast from each wheel point acts as a
 * damped spring, and a braking force against the car's own velocity provides grip. Forward thrust
 * and steering come from one of two sources: auto-acceleration with the mobile button flags, or
 * mouse drag accumulated into Direction. The button, hit and speed methods and the timer callbacks
 * only set shared fields such as b_btn_*, isHitPower, hitOtherSpeed and isSpeedPower, which the
 * next FixedUpdate reads to change force, skip driving or cap speed. skinName picks the drive rate
 * and which child smoke and burst objects are toggled. Pause, DeactivateCar and ActivateCar switch
 * the body between kinematic and simulated, and ActivateCar waits until no other car overlaps
 * before restoring parts.
 */
using System.Collections;
using System.Collections.Generic;
using Game.CrazyBus.Scripts;
using Game.CrazyBus.Scripts.UI;
using UnityEngine;

  public class CarController : MonoBehaviour
  {
    /// <summary>
    /// InitPlayerButton overwrites these axis names.
    /// </summary>
    public string Input_Left = "Left";
    public string Input_Right = "Right";
    public string Input_Accelerator = "Vertical";
    public string Input_Break = string.Empty;
    public string Respawn = string.Empty;
    public KeyCode key_Left = KeyCode.LeftArrow;
    public KeyCode key_Right = KeyCode.RightArrow;
    public KeyCode key_Up = KeyCode.UpArrow;
    public KeyCode key_Down = KeyCode.DownArrow;
    public KeyCode key_Respawn = KeyCode.H;
    public bool SeeInspector;
    public LayerMask myLayerMask;
    public bool b_Pause = false;
    public AnimationCurve curveRotation;
    public AnimationCurve curveAcceleration;
    /// <summary>
    /// Only player 1 gets the on-screen buttons wired in UpdateCarInputs.
    /// </summary>
    public int playerNumber = 2;
    public float MaxSpeed = 1f;
    public float offsetSpeedDifficultyManager = 1f;
    public float offsetSpeedForMobile = 1f;
    public float CarRotationSpeed = 1.5f;
    public float offsetRotationForMobile = 10f;
    float Speed = 0f;
    public Rigidbody rb;
    /// <summary>
    /// Per wheel, suspension force is springConstant * (restLength - hit distance) + damperConstant
    /// * compression rate. Rays reach dis, so a hit between restLength and dis gives negative
    /// compression and pulls the body down. Example: a hit at 0.15 gives 20 * -0.05 = -1.
    /// </summary>
    public float springConstant = 20f;
    public float damperConstant = 0.4f;
    public float restLength = 0.1f;
    public float SpringHeight = 0.11f;
    public float dis = 0.2f;
    public float offsetWheelFront = 1f;
    public float offsetWheelRear = 1f;
    public Vector3 eulerAngleVelocity;
    public Transform t_ApplyForce;
    public float Force = 120f;
    public float BrakeForce = 35f;
    /// <summary>
    /// Coeff scales the forward part and CoeffZ the sideways part of the grip force in FixedUpdate.
    /// With 0.15 and 1.5, sideways slip is resisted ten times as hard as rolling.
    /// </summary>
    public float Coeff = 0.15f;
    public float refCoeffZ_Min = 0.5f;
    public float refCoeffZ_Max = 1.5f;
    public float CoeffZWhenCarIsSlow = 10f;
    /// <summary>
    /// +1 when driving forward; eases to -1 when reversing or rolling backward, which flips the
    /// sign of the steering rotation.
    /// </summary>
    float DirBackward_ = 1f;
    public float CoeffZ = 1.5f;
    public int NumberOfWheelThatTouchGround;
    public float LenghtWheelsDistance = 0.127f;
    public float RearWheelsDistance = 0.07f;
    public float FrontWheelsDistance = 0.07f;
    public GameObject[] RayCastWheels;
    public GameObject rearCapsuleCollider;
    public GameObject frontCapsuleCollider;
    public float WheelSizeRear;
    public float WheelSizeFront;
    /// <summary>
    /// Per-wheel suspension state indexed like RayCastWheels. These arrays hold four entries, so
    /// RayCastWheels may have at most four.
    /// </summary>
    float[] springforce2 = new float[4];
    float[] damperForce2 = new float[4];
    float[] previous_Length2 = new float[4];
    float[] current_Length2 = new float[4];
    float[] springVelocity2 = new float[4];
    public AudioSource audio_;
    public AudioSource objSkid_Sound;
    public AudioSource obj_CarImpact_Sound;
    bool Once;
    public bool b_Grounded_Audio = false;
    public float tmpmulti = 0;
    public float tmprotate = 0;
    public float Input_Acceleration = 0;
    public float PicWheelSize = 0.19f;
    public GameObject[] Wheel_X_Rotate = new GameObject[4];
    /// <summary>
    /// Filled in Awake with each Wheel_X_Rotate starting local y; airborne wheels ease back to it.
    /// </summary>
    public List<float> Wheel_X_RefLocalPosition = new List<float>();
    public GameObject[] Wheel_Z_Rotate = new GameObject[4];
    public float[] tmpAngle = new float[4];
    public float MaxAudioPitch = 0.9f;
    public float impactVolumeMax = 0.3f;
    /// <summary>
    /// Mobile button state, set by the Btn_* methods and read in FixedUpdate. btn_Rotation runs
    /// from -1 (full left) to 1 (full right).
    /// </summary>
    [Header("**********MOBILE**********")]
    public bool b_btn_Acce = false;
    public bool b_btn_Break = false;
    public float btn_Rotation = 0;
    public bool b_btn_Left = false;
    public bool b_btn_Right = false;
    public bool b_RespawnMobile;
    [Header("")]
    public float DurationBeforeCarRespawn = 1f;
    public GameObject CarBodyCollider;
    private float timerBeforeRespawn;
    public GameObject RespawnCloud;
    public bool b_CarIsRespawning;
    public Transform objRespawn;
    public GameObject Capsule_Rear;
    public GameObject Capsule_Front;
    public GameObject BodyCollider;
    public Collider ColliderCarOnBack;
    public GameObject Grp_BodyPlusBlobShadow;
    public Transform pivotCarSelection;
    public float pivotOffsetZ;
    public bool b_AutoAcceleration = true;
    public bool b_allowRandomCarValue = true;
    public bool b_random = false;
    public CarAI carAI;
    /// <summary>
    /// One of the four terms summed into the speed cap in FixedUpdate.
    /// </summary>
    public float randomSpeedOffset = 0;
    public float BodyRotationValue = 5f;
    public bool b_CarAccelerate = false;
    public float tmpFakeBodyRotation = 0;
    public bool StopAcceleration = false;
    /// <summary>
    /// Slide_01 weights the wheel's own up axis and Slide_02 weights world up in the suspension
    /// force direction. Slide_03 ramps from 0 to 1 and, through curve_01, sets how fast the other
    /// two change.
    /// </summary>
    float Slide_01 = 1;
    public bool b_CarMoveForward = true;
    float Slide_02;
    float Slide_03;
    public AnimationCurve curve_01;
    /// <summary>
    /// ReachMaxRotation ramps 0..1 while a turn is held and is fed to curveRotation for the
    /// steering rate. ReachMaxRotationAcc ramps 0..1 while driving and is fed to curveAcceleration
    /// for the thrust factor.
    /// </summary>
    public float ReachMaxRotation;
    public float ReachMaxRotationAcc;
    /// <summary>
    /// Cleared on the first drive step, which jumps straight to full acceleration instead of
    /// ramping.
    /// </summary>
    public bool b_MaxAccelerationAfterCountdown = true;
    public int turnDirection;
    public float t = 0;
    public bool raceIsFinished;
    public bool b_InitInputWhenGameStart = true;
    /// <summary>
    /// Center of mass used while moving; its z is zeroed when the car is nearly stopped.
    /// </summary>
    public Vector3 com;
    public bool b_CountdownActivate = false;
    public float CarSpeedRate = 0.3f;
    /// <summary>
    /// Velocity saved by Pause and restored on unpause.
    /// </summary>
    Vector3 tmpVelocity;
    public GameObject camTarget;
    /// <summary>
    /// Reads every Wheel_X_Rotate entry, so all must be assigned. Setting CarSpeedRate to 0.3 keeps
    /// it nonzero, which the per-skin rate in FixedUpdate needs before it will take over.
    /// </summary>
    void Awake()
    {
      for (int i = 0; i < Wheel_X_Rotate.Length; i++)
      {
        Wheel_X_RefLocalPosition.Add(Wheel_X_Rotate[i].transform.localPosition.y);
      }
      CarSpeedRate = 0.3f;
    }
    private float count;
    public bool isCd;

    // Use this for initialization
    void Start()
    {
      if (b_InitInputWhenGameStart)
      {
        UpdateCarInputs();
      }
      rb = GetComponent<Rigidbody>();
      if (GetComponent<CarAI>())
      {
        carAI = GetComponent<CarAI>();
      }
      // An enabled CarAI forces auto-acceleration, so AI cars use the button-flag driving path.
      if (carAI && carAI.enabled)
      {
        b_AutoAcceleration = true;
      }
      // The six smoke objects are looked up only when the Big path exists, and all six paths are
      // then required. Otherwise these fields stay null for the skin code in FixedUpdate,
      // AddHitForce, AddSpeed and resetRate.
      if (gameObject.transform.Find("Big/weiqi/shengjiyan")!=null)
      {
          BigYan2 = gameObject.transform.Find("Big/weiqi/shengjiyan").gameObject;
          BigYan = gameObject.transform.Find("Big/weiqi/yan").gameObject;
          MidYan2 = gameObject.transform.Find("Mid/weiqi/shengjiyan").gameObject;
          MidYan = gameObject.transform.Find("Mid/weiqi/yan").gameObject;
          SmallYan2 = gameObject.transform.Find("Small/weiqi/shengjiyan").gameObject;
          SmallYan = gameObject.transform.Find("Small/weiqi/yan").gameObject;
      }
    }

    /// <summary>
    /// For each skin, the *Yan2 object is shown for rank 0 or during AddSpeed, and the *Yan object
    /// otherwise.
    /// </summary>
    private GameObject BigYan;
    private GameObject BigYan2;
    private GameObject MidYan;
    private GameObject MidYan2;
    private GameObject SmallYan;
    private GameObject SmallYan2;

    /// <summary>
    /// Updates the car strat to game play
    /// </summary>
    public void UpdateCarInputs()
    {
      // The canvas is found by name and skipped if absent; it receives this car's GameObject to
      // bind its buttons to.
      if (playerNumber == 1)
      {
        GameObject tmp_objMobileManager = GameObject.Find("Canvas_MobileButtons");
        if (tmp_objMobileManager)
        {
          tmp_objMobileManager.GetComponent<InitMobileInputs>().F_InitMobileButtons(this.gameObject);
        }
      }
    }

    /// <summary>
    /// Accelerate and brake flags interact as follows. Pressing accelerate clears brake, pressing
    /// brake leaves accelerate set, and releasing brake clears both. In the auto path either flag
    /// enables thrust.
    /// </summary>
    public void Btn_AccelerationActivate()
    {
      b_btn_Acce = true;
      b_btn_Break = false;
    }
    public void Btn_AccelerationDeactivate()
    {
      b_btn_Acce = false;
      b_btn_Break = false;
    }
    public void Btn_BreakActivate()
    {
      b_btn_Break = true;
    }
    public void Btn_BreakDeactivate()
    {
      b_btn_Acce = false;
      b_btn_Break = false;
    }
    /// <summary>
    /// Left and right are exclusive: activating one clears the other, while releasing clears only
    /// itself.
    /// </summary>
    public void Btn_LeftActivate()
    {
      b_btn_Left = true;
      b_btn_Right = false;
    }
    public void Btn_LeftDeactivate()
    {
      b_btn_Left = false;
    }
    public void Btn_RightActivate()
    {
      b_btn_Right = true;
      b_btn_Left = false;
    }
    public void Btn_RightDeactivate()
    {
      b_btn_Right = false;
    }
    /// <summary>
    /// Counts consecutive physics steps with the car tilted more than 60 degrees.
    /// </summary>
    int resetCount = 0;
    /// <summary>
    /// Drift state for mouse steering: driftPower is a countdown, and drift holds the cross product
    /// that chooses the push side.
    /// </summary>
    float driftPower;
    Vector3 drift;
    bool isSmall;

    void FixedUpdate()
    {
      // Before the race starts, the body is frozen and nothing else runs.
      if (!InitGame.isBeginGame)
      {
        rb.isKinematic = true;
        return;
      }
      // The flip check runs before the pause test, so it also counts while paused. The event fires
      // once, on exactly the 120th tilted step. Staying tilted keeps counting without firing again
      // until the car is upright and the count resets.
      if (Vector3.Angle(transform.up, Vector3.up) > 60)
      {
        resetCount++;
        if (resetCount == 120)
        {
          EventManager.GetInstance.DispatchEvent("RebornCar",this.gameObject);
        }
      }
      else
      {
        resetCount = 0;
      }
      
      // The driving block runs whenever b_Pause is false.
      if (!b_Pause || !b_CarIsRespawning && !b_Pause)
      {
        // Climbs to 1 at 8 per second, so from 0 it is full after 0.125 s.
        Input_Acceleration = Mathf.MoveTowards(Input_Acceleration, 1f, Time.deltaTime * 8);
        b_CarAccelerate = true;
        if (b_AutoAcceleration)
        {
          // Left wins if both flags are set. ReachMaxRotation rises at CarRotationSpeed +
          // offsetRotationForMobile per second, 11.5 by default, reaching 1 in under 0.1 s.
          // btn_Rotation moves at 6 times the curve value.
          if (b_btn_Left)
          {
            ReachMaxRotation = Mathf.MoveTowards(ReachMaxRotation, 1, Time.deltaTime * (CarRotationSpeed + offsetRotationForMobile));
            btn_Rotation = Mathf.MoveTowards(btn_Rotation, -1, Time.deltaTime * 6f * curveRotation.Evaluate(ReachMaxRotation));
            turnDirection = -1;
          }
          else if (b_btn_Right)
          {
            ReachMaxRotation = Mathf.MoveTowards(ReachMaxRotation, 1, Time.deltaTime * (CarRotationSpeed + offsetRotationForMobile));
            btn_Rotation = Mathf.MoveTowards(btn_Rotation, 1, Time.deltaTime * 6f * curveRotation.Evaluate(ReachMaxRotation));
            turnDirection = 1;
          }
          else if (!b_btn_Left && !b_btn_Right)
          {
            // With no turn held, steering and its ramp both return to 0 at 5 per second.
            btn_Rotation = Mathf.MoveTowards(btn_Rotation, 0, Time.deltaTime * 5f);
            ReachMaxRotation = Mathf.MoveTowards(ReachMaxRotation, 0, Time.deltaTime * 5f);
            turnDirection = 0;
          }
        }
        // The grounded count and StopAcceleration are rebuilt each step from the wheel rays.
        NumberOfWheelThatTouchGround = 0;
        Vector3 _local_rbVelocity = rb.transform.InverseTransformDirection(rb.velocity);
        StopAcceleration = false;

        // The Slide values are shared across wheels and stepped once per grounded wheel, so they
        // change faster the more wheels touch.
        for (int i = 0; i < RayCastWheels.Length; i++)
        {
          Vector3 down = RayCastWheels[i].transform.TransformDirection(-Vector3.up);

          RaycastHit ray;
          if (Physics.Raycast(RayCastWheels[i].transform.position, down, out ray, dis, myLayerMask))
          {
            //Calcul angles
            previous_Length2[i] = current_Length2[i];
            // Compression is positive when the hit is closer than restLength. previous is read
            // before it is overwritten, so springVelocity is the change per step divided by
            // fixedDeltaTime. A wheel returning from the air still holds the length from its last
            // contact.
            current_Length2[i] = restLength - ray.distance;
            springVelocity2[i] = (current_Length2[i] - previous_Length2[i]) / Time.fixedDeltaTime;

            // Example: a hit at 0.05 gives compression 0.05 and spring force 20 * 0.05 = 1.
            springforce2[i] = springConstant * current_Length2[i];


            damperForce2[i] = damperConstant * springVelocity2[i];

            float angle = 0;
            Vector3 New_Up = new Vector3();
            RaycastHit hit;
            // A second ray from the body finds the surface normal. New_Up is world up with its
            // normal component removed, pointing uphill along the surface, and angle is its angle
            // to world down. On a 30 degree slope that is 120 degrees; with no hit, angle stays 0.
            if (Physics.Raycast(rb.transform.position, -rb.transform.up, out hit, dis, myLayerMask))
            {
              hit.normal.Normalize();
              var d = -Vector3.Dot(hit.normal, Vector3.up);
              New_Up = (Vector3.up + (hit.normal * d)).normalized;
              angle = Vector3.Angle(New_Up, -Vector3.up);
            }

            // Below 0.5 speed with no input, the force tilts fully to world up. Between 0.5 and 2,
            // it aims for a slope-based mix: angle 120 sends Slide_01 toward 0.667 and Slide_02
            // toward 0.333. Otherwise the force returns to the wheel's up axis at five times the
            // rate.
            if (rb.velocity.magnitude < 2f && Input_Acceleration == 0f)
            {
              if (rb.velocity.magnitude < 0.5f)
              {
                Slide_03 = Mathf.MoveTowards(Slide_03, 1f, Time.deltaTime);
                Slide_01 = Mathf.MoveTowards(Slide_01, 0, Time.deltaTime * 0.1f * curve_01.Evaluate(Slide_03));
                Slide_02 = Mathf.MoveTowards(Slide_02, 1, Time.deltaTime * 0.1f * curve_01.Evaluate(Slide_03));
              }
              else
              {
                Slide_01 = Mathf.MoveTowards(Slide_01, 1 - (angle - 90) / 90, Time.deltaTime * 0.1f);
                Slide_02 = Mathf.MoveTowards(Slide_02, (angle - 90) / 90, Time.deltaTime * 0.1f);
                Slide_03 = 0;
              }
            }
            else
            {
              Slide_03 = Mathf.MoveTowards(Slide_03, 1f, Time.deltaTime);
              Slide_01 = Mathf.MoveTowards(Slide_01, 1, Time.deltaTime * 0.5f * curve_01.Evaluate(Slide_03));
              Slide_02 = Mathf.MoveTowards(Slide_02, 0, Time.deltaTime * 0.5f * curve_01.Evaluate(Slide_03));
            }

            // The direction is the Slide mix of the two up vectors, scaled by spring plus damper,
            // and is applied at the wheel so pitch and roll follow the terrain.
            rb.AddForceAtPosition((RayCastWheels[i].transform.up * Slide_01 + Vector3.up * Slide_02) * (springforce2[i] + damperForce2[i]), RayCastWheels[i].transform.position, ForceMode.Force);

            // Debug rays are cyan while world up contributes and yellow otherwise.
            if (Slide_02 > 0)
            {
              Debug.DrawRay(RayCastWheels[i].transform.position, (RayCastWheels[i].transform.up * Slide_01 + Vector3.up * Slide_02) * 0.25f, Color.cyan);
            }
            else
            {
              Debug.DrawRay(RayCastWheels[i].transform.position, (RayCastWheels[i].transform.up * Slide_01 + Vector3.up * Slide_02) * 0.25f, Color.yellow);
            }


            // A Wall hit sets StopAcceleration and ends the wheel loop for this step. The
            // remaining wheels are not processed, and this wheel is not counted as grounded.
            if (ray.transform.tag == "Wall")
            {
              StopAcceleration = true;
              break;
            }
            NumberOfWheelThatTouchGround++;
          }
          else
          {
            // wheel animation
            float temp_Y = Wheel_X_Rotate[i].transform.localPosition.y;
            // For an airborne wheel, the visual eases back to its stored local y at 1 unit per
            // second, with x and z reset to 0. Wheel_X_Rotate needs at least as many entries as
            // RayCastWheels.
            temp_Y = Mathf.MoveTowards(temp_Y, Wheel_X_RefLocalPosition[i], Time.fixedDeltaTime);
            Wheel_X_Rotate[i].transform.localPosition = new Vector3(0, temp_Y, 0);
          }
        }

        // The skin sets the drive rate each step (Big 0.45, Mid 0.425, Small 0.4) unless it is 0.
        // Because this runs every step, the 0.8 speed-power rate below lasts only while
        // isSpeedPower is positive for these skins.
        if (skinName == "Big" && CarSpeedRate != 0)
        {
          CarSpeedRate = 0.45f;
        }
        else if (skinName == "Small"&& CarSpeedRate != 0)
        {
          CarSpeedRate = 0.4f;
        }
        else if (skinName == "Mid" && CarSpeedRate != 0)
        {
            CarSpeedRate = 0.425f;
        }

        if (isSpeedPower > 0)
        {
          CarSpeedRate = 0.8f;
        }

        // While stunned, isHitPower counts down at 10 per second and the rest of the step is
        // skipped, including thrust, steering and the speed cap. 7.5 from AddHitForce lasts 0.75
        // s, and 2.5 from AddHitForce2 lasts 0.25 s.
        if (isHitPower > 0)
        {
          isHitPower -= Time.fixedDeltaTime * 10;
          return;
        }
        else
        {
          // With no AddSpeed boost active, the smoke is kept matching rank: rank 0 shows the *Yan2
          // object. This reads the fields found in Start.
          if (hitOtherSpeed == 1)
          {
            if (skinName == "Big")
            {
              if (rank == 0)
              {
                BigYan2.SetActive(true);
                BigYan.SetActive(false);
              }
              else
              {
                BigYan2.SetActive(false);
                BigYan.SetActive(true);
              }
            }
            
            else if (skinName == "Mid")
            {
                if (rank == 0)
                {
                    MidYan2.SetActive(true);
                    MidYan.SetActive(false);
                }
                else
                {
                    MidYan2.SetActive(false);
                    MidYan.SetActive(true);
                }
            }
            else if (skinName == "Small")
            {
              if (rank == 0)
              {
                SmallYan2.SetActive(true);
                SmallYan.SetActive(false);
              }
              else
              {
                SmallYan2.SetActive(false);
                SmallYan.SetActive(true);
              }
            }
          }
        }
        // Ground handling needs at least two grounded wheels; otherwise the air branch below runs.
        if (NumberOfWheelThatTouchGround >= 2)
        {
          // The grip force opposes local velocity, with the forward part times Coeff and the
          // sideways part times CoeffZ, all times BrakeForce. Sliding 1 m/s sideways pushes back 1
          // * 1.5 * 35 = 52.5; rolling 1 m/s forward, only 0.15 * 35 = 5.25.
          Vector3 _LocalVelocityTarget = rb.transform.InverseTransformDirection(-rb.velocity);
          _LocalVelocityTarget.z = _LocalVelocityTarget.z * Coeff;
          _LocalVelocityTarget.x = _LocalVelocityTarget.x * CoeffZ;
          rb.AddRelativeForce(_LocalVelocityTarget * BrakeForce, ForceMode.Force);
          Vector3 ApplyForce = t_ApplyForce.position;

          // tmpmulti eases toward 0.25 when reversing and toward 1 going forward. At an input of
          // exactly 0 it keeps its value.
          if (Input_Acceleration < 0)
          {
            tmpmulti = Mathf.Lerp(tmpmulti, 0.25f, Time.fixedDeltaTime * 4);
          }
          else if (Input_Acceleration > 0)
          {
            tmpmulti = Mathf.Lerp(tmpmulti, 1f, Time.fixedDeltaTime * 4);
          }

          if (b_AutoAcceleration)
          {
            // Inside this branch, only b_btn_Acce or b_btn_Break can make this true, since every
            // other term requires b_AutoAcceleration to be false.
            if (b_btn_Acce || b_btn_Break
              || (!b_AutoAcceleration && Mathf.Abs(Input.GetAxisRaw(Input_Accelerator)) > 0.5f)
              || (!b_AutoAcceleration && Mathf.Abs(Input.GetAxisRaw(Input_Break)) > 0.5f)
              || (!b_AutoAcceleration && Input.GetKey(key_Up))
              || (!b_AutoAcceleration && Input.GetKey(key_Down))
            )
            {
              if (!StopAcceleration)
              {
                ReachMaxRotationAcc = Mathf.MoveTowards(ReachMaxRotationAcc, 1, Time.deltaTime * 2f);
                if (!raceIsFinished)
                {
                  // The first drive step after this flag is set skips all ramps and starts at full
                  // acceleration.
                  if (b_AutoAcceleration && b_MaxAccelerationAfterCountdown)
                  {
                    b_MaxAccelerationAfterCountdown = false;
                    Input_Acceleration = 1;
                    tmpmulti = 1f;
                    CoeffZ = refCoeffZ_Max;
                    ReachMaxRotationAcc = 1f;
                  }
                  // Thrust is Force * tmpmulti * CarSpeedRate * hitOtherSpeed * curve value *
                  // Input_Acceleration, along forward at t_ApplyForce. At full input on a Big skin
                  // that is 120 * 0.45 = 54 times the curve value, or 270 during AddSpeed.
                  rb.AddForceAtPosition(Force * tmpmulti *
                  transform.forward * CarSpeedRate * hitOtherSpeed * curveAcceleration.Evaluate(ReachMaxRotationAcc) * Input_Acceleration, ApplyForce,
                  ForceMode.Force);
                }
              }
            }
            else
            {
              // Releasing the buttons restarts the acceleration ramp from 0.
              ReachMaxRotationAcc = 0;
            }
          }
          else
          {
            // Without auto-acceleration, holding the primary mouse button drives, but not while
            // the countdown flag is set.
            if (Input.GetMouseButton(0))
            {
              if (!StopAcceleration)
              {
                ReachMaxRotationAcc = Mathf.MoveTowards(ReachMaxRotationAcc, 1, Time.deltaTime * 2f);
                if (!raceIsFinished && !b_CountdownActivate)
                {
                  if (b_AutoAcceleration && b_MaxAccelerationAfterCountdown)
                  {

                    b_MaxAccelerationAfterCountdown = false;
                    Input_Acceleration = 1;
                    tmpmulti = 1f;
                    CoeffZ = refCoeffZ_Max;
                    ReachMaxRotationAcc = 1f;
                  }
                  // Drag is 0 while driving and 2 once the button is released, so the car coasts
                  // down.
                  rb.drag = 0;
                  rb.AddForceAtPosition(Force * tmpmulti *
                  transform.forward * CarSpeedRate * hitOtherSpeed * curveAcceleration.Evaluate(ReachMaxRotationAcc) * Input_Acceleration, ApplyForce, ForceMode.Force);
                }
              }
            }
            else
            {
              rb.drag = 2;
              ReachMaxRotationAcc = 0;
            }
          }

          // Angular damping opposes spin with 0.35 times angular velocity at the default
          // BrakeForce.
          Vector3 lossAngularVelocity = -rb.angularVelocity;
          rb.AddTorque(lossAngularVelocity * BrakeForce * 0.01f);

          // The front visual steer angle follows the sign of btn_Rotation to plus or minus 20
          // degrees at 100 degrees per second. Only entries 0 and 1 get it, and it replaces their
          // whole local rotation.
          if (btn_Rotation > 0)
          {
            tmpAngle[1] = Mathf.MoveTowards(tmpAngle[1], 20, Time.fixedDeltaTime * 100f);
          }
          else if (btn_Rotation < 0)
          {
            tmpAngle[1] = Mathf.MoveTowards(tmpAngle[1], -20, Time.fixedDeltaTime * 100f);
          }
          else
          {
            tmpAngle[1] = Mathf.MoveTowards(tmpAngle[1], 0, Time.fixedDeltaTime * 100f);
          }
          for (int i = 0; i < 2; i++)
          {
            Wheel_X_Rotate[i].transform.localEulerAngles = new Vector3(0, tmpAngle[1], 0);
          }
          Speed = rb.velocity.magnitude;
          float Pitch = 0;
          if (!b_CountdownActivate)
          {
            Pitch = 0.5f + MaxAudioPitch * (Speed / (MaxSpeed + randomSpeedOffset + offsetSpeedDifficultyManager + offsetSpeedForMobile));
          }
          else if (b_CountdownActivate && Input_Acceleration >= 0)
          {
            Pitch = 0.5f + MaxAudioPitch * (MaxSpeed * Input_Acceleration / (MaxSpeed + randomSpeedOffset + offsetSpeedDifficultyManager + offsetSpeedForMobile));
          }
          else if (b_CountdownActivate && Input_Acceleration < 0)
          {
            Pitch = 0.5f;
          }
        }
        else //not in ground
        {
          // With fewer than two grounded wheels, the same input logic applies, but thrust is 10
          // percent and ignores hitOtherSpeed. No grip or angular damping is applied.
          Vector3 ApplyForce = t_ApplyForce.position;
          if (b_AutoAcceleration)
          {
            if (b_btn_Acce || b_btn_Break
              || (!b_AutoAcceleration && Mathf.Abs(Input.GetAxisRaw(Input_Accelerator)) > 0.5f)
              || (!b_AutoAcceleration && Mathf.Abs(Input.GetAxisRaw(Input_Break)) > 0.5f)
              || (!b_AutoAcceleration && Input.GetKey(key_Up))
              || (!b_AutoAcceleration && Input.GetKey(key_Down))
            )
            {
              if (!StopAcceleration)
              {
                ReachMaxRotationAcc = Mathf.MoveTowards(ReachMaxRotationAcc, 1, Time.deltaTime * 2f);
                if (!raceIsFinished)
                {
                  if (b_AutoAcceleration && b_MaxAccelerationAfterCountdown)
                  {
                    b_MaxAccelerationAfterCountdown = false;
                    Input_Acceleration = 1;
                    tmpmulti = 1f;
                    CoeffZ = refCoeffZ_Max;
                    ReachMaxRotationAcc = 1f;
                  }
                  rb.AddForceAtPosition(Force * 0.1f * tmpmulti *
                                        transform.forward * CarSpeedRate * curveAcceleration.Evaluate(ReachMaxRotationAcc) * Input_Acceleration, ApplyForce,
                    ForceMode.Force);
                }
              }
            }
            else
            {
              ReachMaxRotationAcc = 0;
            }
          }
          else
          {
            // The mouse path in the air mirrors the ground path but leaves drag unchanged.
            if (Input.GetMouseButton(0))
            {
              if (!StopAcceleration)
              {
                ReachMaxRotationAcc = Mathf.MoveTowards(ReachMaxRotationAcc, 1, Time.deltaTime * 2f);
                if (!raceIsFinished && !b_CountdownActivate)
                {
                  if (b_AutoAcceleration && b_MaxAccelerationAfterCountdown)
                  {
                    b_MaxAccelerationAfterCountdown = false;
                    Input_Acceleration = 1;
                    tmpmulti = 1f;
                    CoeffZ = refCoeffZ_Max;
                    ReachMaxRotationAcc = 1f;
                  }
                  rb.AddForceAtPosition(Force * 0.1f * tmpmulti *
                                        transform.forward * CarSpeedRate * curveAcceleration.Evaluate(ReachMaxRotationAcc) * Input_Acceleration, ApplyForce, ForceMode.Force);
                }
              }
            }
            else
            {
              ReachMaxRotationAcc = 0;
            }
          }
        }

        // tmpCoeffZ restarts at 1 every step, so each Lerp is a single blend. Toward 7 with a 0.02
        // s step it gives 1 + 6 * 0.08 = 1.48, which speeds steering when reversing.
        float tmpCoeffZ = 1f;
        float AngleVelo = Vector3.Angle(rb.velocity, transform.forward);

        // With no input, an AngleVelo of 90 degrees or more means the car is rolling backward,
        // which also flips steering.
        if (Input_Acceleration > 0)
        {
          DirBackward_ = Mathf.MoveTowards(DirBackward_, 1, 7 * Time.fixedDeltaTime);
          tmpCoeffZ = Mathf.Lerp(tmpCoeffZ, 1f, Time.fixedDeltaTime * 4);
        }
        else if (Input_Acceleration < 0)
        {
          DirBackward_ = Mathf.MoveTowards(DirBackward_, -1, 3 * Time.fixedDeltaTime);
          tmpCoeffZ = Mathf.Lerp(tmpCoeffZ, 7f, Time.fixedDeltaTime * 4);
        }
        else
        {
          if (AngleVelo >= 90)
          {
            DirBackward_ = Mathf.MoveTowards(DirBackward_, -1, 3 * Time.fixedDeltaTime);
            tmpCoeffZ = Mathf.Lerp(tmpCoeffZ, 7f, Time.fixedDeltaTime * 4);
          }
          else if (AngleVelo >= 0)
          {
            DirBackward_ = Mathf.MoveTowards(DirBackward_, 1, 7 * Time.fixedDeltaTime);
            tmpCoeffZ = Mathf.Lerp(tmpCoeffZ, 1f, Time.fixedDeltaTime * 4);
          }
        }

        // Below 0.4 forward speed, the center of mass is centered on z and tmprotate fades to 0,
        // so steering stops. Above it, steering fades back in over 0.25 s and the wheel visuals
        // spin with speed, entries 1 and 3 in the opposite sense.
        if (Mathf.Abs(_local_rbVelocity.z) < 0.4f)
        {
          rb.centerOfMass = new Vector3(com.x, com.y, 0);
          tmprotate = Mathf.MoveTowards(tmprotate, 0, Time.fixedDeltaTime * 4);
        }
        else
        {
          rb.centerOfMass = com;
          tmprotate = Mathf.MoveTowards(tmprotate, 1, Time.fixedDeltaTime * 4);
          Wheel_Z_Rotate[0].transform.Rotate(Vector3.right * Time.deltaTime * 1000f * _local_rbVelocity.z);
          Wheel_Z_Rotate[1].transform.Rotate(Vector3.right * Time.deltaTime * (-1000f) * _local_rbVelocity.z);
          Wheel_Z_Rotate[2].transform.Rotate(Vector3.right * Time.deltaTime * 1000f * _local_rbVelocity.z);
          Wheel_Z_Rotate[3].transform.Rotate(Vector3.right * Time.deltaTime * (-1000f) * _local_rbVelocity.z);
        }


        if (b_AutoAcceleration)
        {
          float multi2 = 1f;
          // Steering is cut to 70 percent while no wheel is on the ground.
          if (NumberOfWheelThatTouchGround < 1)
          {
            if (b_AutoAcceleration)
            {

              multi2 = 0.7f;
            }
          }

          if (b_CarMoveForward)
          {
            Quaternion deltaRotation;
            // A Cop-tagged car turns at 0.9 instead of 0.75 while the Car-tagged object's
            // controller has setCop false. That object is searched every step and must exist.
            if (gameObject.tag == "Cop" && !GameObject.FindWithTag("Car").GetComponent<CarController>().setCop)
            {
              // The yaw per step is the product of these terms. With eulerAngleVelocity (0, 100,
              // 0), full steer, factors of 1 and a 0.02 s step, that is 100 * 0.02 * 0.9 = 1.8
              // degrees.
              deltaRotation = Quaternion.Euler(eulerAngleVelocity * tmpCoeffZ * tmprotate * Time.fixedDeltaTime * 0.900f * btn_Rotation * DirBackward_ * multi2);
            }
            else
            {
              // Same example at 0.75 gives 1.5 degrees per step.
              deltaRotation = Quaternion.Euler(eulerAngleVelocity * tmpCoeffZ * tmprotate * Time.fixedDeltaTime * 0.750f * btn_Rotation * DirBackward_ * multi2);
            }
            rb.MoveRotation(rb.rotation * deltaRotation);
          }
          else
          {
            // With b_CarMoveForward false, the car yaws right each step by RotateSensitivity of
            // the 90 degrees to its right, about 4.5 degrees.
            Vector3 newDir = Vector3.Slerp(transform.forward, transform.right, RotateSensitivity * 1f);
            Quaternion rotation = Quaternion.LookRotation(newDir, Vector3.up);
            rb.rotation = rotation;
          }
        }
        else
        if (NumberOfWheelThatTouchGround >= 2)
        {
          // In mouse steering, the drag updates Direction, the car turns toward it, and a sharp
          // reversal triggers a short side push.
          UpdateMousePosition();
          UpdateController();
          float multi2 = 1f;
          if (NumberOfWheelThatTouchGround < 1)
          {
            if (b_AutoAcceleration)
            {

              multi2 = 0.7f;
            }
          }

          Vector3 dir = Direction;
          if (dir.magnitude > 0)
          {
            // The heading slerps 5 percent toward Direction and is flattened to the ground plane.
            // The rotation then blends 80 percent toward it each step, but only while roll is
            // within 45 degrees.
            Vector3 newDir = Vector3.Slerp(transform.forward, dir, RotateSensitivity);
            newDir.y = 0;
            Quaternion rotation = Quaternion.LookRotation(newDir, Vector3.up);

            if (rb.rotation.eulerAngles.z < 45f || rb.rotation.eulerAngles.z > 315f)
            {
              rb.rotation = Quaternion.Lerp(rb.rotation, rotation, rotationValue);
            }

            // Asking for more than 135 degrees starts a drift of 0.5 that decays at 2 per second,
            // so it lasts 0.25 s.
            float att = Vector3.Angle(transform.forward, dir);
            if (att > 135f)
            {
              driftPower = 0.5f;
              drift = Vector3.Cross(transform.forward, dir);
            }

            if (driftPower > 0)
            {
              driftPower -= Time.fixedDeltaTime * 2;
            }

            if (driftPower <= 0)
            {
              driftPower = 0;
            }

            if (driftPower > 0 && driftPower < 1)
            {
              // A positive Cross(forward, dir).y means dir lies to the right, and the push goes to
              // -right; otherwise it goes to +right.
              if (drift.y <= 0)
              {
                rb.AddForceAtPosition(Force * tmpmulti * transform.right * CarSpeedRate * curveAcceleration.Evaluate(ReachMaxRotationAcc) * Input_Acceleration, t_ApplyForce.position, ForceMode.Force);
              }
              else
              {
                rb.AddForceAtPosition(Force * tmpmulti * -transform.right * CarSpeedRate * curveAcceleration.Evaluate(ReachMaxRotationAcc) * Input_Acceleration, t_ApplyForce.position, ForceMode.Force);
              }
            }
          }
        }
        // The speed cap is MaxSpeed + randomSpeedOffset + offsetSpeedDifficultyManager +
        // offsetSpeedForMobile, which is 3 with defaults. Direction is kept and only the magnitude
        // is clamped.
        if (rb.velocity.magnitude > MaxSpeed + randomSpeedOffset + offsetSpeedDifficultyManager + offsetSpeedForMobile)
        {
          rb.velocity = rb.velocity.normalized * (MaxSpeed + randomSpeedOffset + offsetSpeedDifficultyManager + offsetSpeedForMobile);
        }

        // Speed power holds velocity at twice the cap (6 by default) for value/10 seconds, 0.3 s
        // from AddSpeedForce, and moves the center of mass to the origin.
        if (isSpeedPower > 0)
        {
          isSpeedPower -= Time.fixedDeltaTime * 10;
          rb.velocity = rb.velocity.normalized * (MaxSpeed + randomSpeedOffset + offsetSpeedDifficultyManager + offsetSpeedForMobile) * 2;
          rb.centerOfMass = Vector3.zero;
        }
      }

      // CoeffZ eases toward CoeffZWhenCarIsSlow at 40 per second only when b_CarAccelerate is
      // false and speed is below 0.5.
      if (!b_CarAccelerate)
      {
        if (rb.velocity.magnitude < 0.5f)
        {

          CoeffZ = Mathf.MoveTowards(CoeffZ, CoeffZWhenCarIsSlow, Time.fixedDeltaTime * 40);
        }
      }
      
    }

    /// <summary>
    /// Returns which side of _forward the target lies on around _up: 1 or -1, or 0 when the two are
    /// parallel or opposite.
    /// </summary>
    float AngleDir(Vector3 _forward, Vector3 _targetDir, Vector3 _up)
    {
      Vector3 t_perpendicular = Vector3.Cross(_forward, _targetDir);
      float t_dir = Vector3.Dot(t_perpendicular, _up);

      if (t_dir > 0f)
      {
        return 1f;
      }
      else if (t_dir < 0f)
      {
        return -1f;
      }
      else
      {
        return 0f;
      }
    }

	/// <summary>
	/// Stores the direction string in isAutoTurn.
	/// </summary>
	public void TurnDirection(string direc)
	{
		isAutoTurn = direc;
	}

    private void UpdateMousePosition()
    {
      // Press and release are told from the held state, as a frame with no physics step misses
      // the one-frame down and up events.
      bool mouseHeld = Input.GetMouseButton(0);
      bool mouseDown = mouseHeld && !wasMouseHeld;
      bool mouseUp = !mouseHeld && wasMouseHeld;
      wasMouseHeld = mouseHeld;

      // A press seeds both positions so the first delta is zero. While held, prevPos takes the
      // previous sample. A release sets them equal so no delta remains.
      if (mouseDown)
      {
        currentPos = Input.mousePosition;
        prevPos = currentPos;
      }
      if (mouseHeld)
      {
        prevPos = currentPos;
        currentPos = Input.mousePosition;
      }
      if (mouseUp)
      {
        prevPos = currentPos;
      }
    }

	private Vector3 prevPos = Vector3.zero;
    private bool wasMouseHeld;
    private Vector3 currentPos = Vector3.zero;
    private Vector3 direction = Vector3.zero;

    /// <summary>
    /// Gets the direction.
    /// </summary>
    /// <value>The direction.</value>
    public Vector3 Direction
    {
      get { return direction; }
      // The setter clamps the length to 1, so accumulated drag keeps its heading but not its size.
      protected set
      {
        direction = value;
        if (direction.magnitude > 1)
          direction = direction.normalized;
      }
    }

    /// <summary>
    /// The stun countdown read by FixedUpdate; a value of 7.5 is 0.75 s of physics time.
    /// </summary>
    float isHitPower = 0f;
    Vector3 hitPower = new Vector3();

    /// <summary>
    /// Sets isProtect at once and clears it 2 s later via a FairyGUI timer, even when already
    /// stunned. Knockback applies only if no stun is running: effect objects are toggled off then
    /// on to restart them, and velocity is replaced by force times 1.5. With isEffect, a PeopleNum
    /// component is required.
    /// </summary>
    public void AddHitForce(Vector3 force,bool isEffect)
    {
      isProtect = true;
      FairyGUI.Timers.inst.Add(2, 1, resetProtect);

      if (isHitPower <= 0)
      {
        if (isEffect && this.gameObject.GetComponent<PeopleNum>().num > 0)
        {
          this.gameObject.transform.Find("ren").gameObject.SetActive(false);
          this.gameObject.transform.Find("ren").gameObject.SetActive(true);
        }
        if (skinName == "Big")
        {
          BigYan.SetActive(false);
          if (isEffect)
          {
            this.gameObject.transform.Find("Big/chebao").gameObject.SetActive(false);
            this.gameObject.transform.Find("Big/chebao").gameObject.SetActive(true);
          }
        }
        else if (skinName == "Mid")
        {
          MidYan.SetActive(false);
          if (isEffect)
          {
            this.gameObject.transform.Find("Mid/chebao").gameObject.SetActive(false);
            this.gameObject.transform.Find("Mid/chebao").gameObject.SetActive(true);
          }
        }
        else if (skinName == "Small")
		{
		  SmallYan.SetActive(false);
			if (isEffect)
			{
				this.gameObject.transform.Find("Small/chebao").gameObject.SetActive(false);
				this.gameObject.transform.Find("Small/chebao").gameObject.SetActive(true);
			}
		}
        isHitPower = 7.5f;
        rb.velocity = force * 1.5f;
      }
    }

    /// <summary>
    /// isProtect is set by AddHitForce and cleared, together with isCopProtect, by resetProtect.
    /// </summary>
    public bool isProtect = false;
    public bool isCopProtect = false;
    public bool setCop = false;
    public void setCopTarget(bool value)
    {
        setCop = value;
    }

    void resetProtect(object data)
    {
      isProtect = false;
      isCopProtect = false;
    }

    /// <summary>
    /// A lighter knockback: sets velocity to force and stuns for 0.25 s, with no protection or
    /// effects.
    /// </summary>
    public void AddHitForce2(Vector3 force)
    {
      if (isHitPower <= 0)
      {
        isHitPower = 2.5f;
        rb.velocity = force;
      }
    }

    /// <summary>
    /// The thrust multiplier: 5 during AddSpeed and 1 otherwise. FixedUpdate resyncs the smoke only
    /// at 1.
    /// </summary>
    float hitOtherSpeed = 1f;
    /// <summary>
    /// Gives five times ground thrust for 1 s, after which the FairyGUI timer calls resetRate.
    /// </summary>
    public void AddSpeed()
    {
      hitOtherSpeed = 5;
      if (skinName == "Big")
      {
        BigYan.SetActive(false);
        BigYan2.SetActive(true);
      }
      else if (skinName == "Mid")
      {
          MidYan.SetActive(false);
          MidYan2.SetActive(true);
      }
      else if (skinName == "Small")
      {
        SmallYan.SetActive(false);
        SmallYan2.SetActive(true);
      }
      FairyGUI.Timers.inst.Add(1, 1, resetRate);
    }

    /// <summary>
    /// Rank 0 keeps the *Yan2 object shown, matching the rule in FixedUpdate.
    /// </summary>
    void resetRate(object data)
    {
      hitOtherSpeed = 1;
      if (rank != 0)
      {
        if (skinName == "Big")
        {
          BigYan.SetActive(true);
          BigYan2.SetActive(false);
        }
        else if (skinName == "Mid")
        {
            MidYan.SetActive(true);
            MidYan2.SetActive(false);
        }
        else if (skinName == "Small")
        {
          SmallYan.SetActive(true);
          SmallYan2.SetActive(false);
        }
      }
    }

    Vector3 speedPower = new Vector3();
    float isSpeedPower = 0f;

    /// <summary>
    /// Starts 0.3 s of velocity held at twice the cap.
    /// </summary>
    public void AddSpeedForce(Vector3 force)
    {
      isSpeedPower = 3.0f;
      speedPower = force;
    }

    /// <summary>
    /// Replaces the axis names; Respawn is set empty whatever is passed.
    /// </summary>
    public void InitPlayerButton(string _Input_Left, string _Input_Right, string _Input_Accelerator, string _Input_Break, string _Respawn)
    {
      Input_Left = _Input_Left;
      Input_Right = _Input_Right;
      Input_Accelerator = _Input_Accelerator;
      Input_Break = _Input_Break;
      Respawn = string.Empty;
    }
    public void RespawnTheCar()
    {
    }
    /// <summary>
    /// Freezes the body and hides the wheel ray objects, colliders and visible body; ActivateCar
    /// reverses each step.
    /// </summary>
    public void DeactivateCar()
    {
      rb.isKinematic = true;
      for (int i = 0; i < RayCastWheels.Length; i++)
      {
        RayCastWheels[i].gameObject.SetActive(false);
      }
      Capsule_Rear.SetActive(false);
      Capsule_Front.SetActive(false);
      BodyCollider.SetActive(false);
      ColliderCarOnBack.GetComponent<BoxCollider>().enabled = false;
      Grp_BodyPlusBlobShadow.SetActive(false);

    }
    public void ActivateCar()
    {
      StartCoroutine("I_ActivateCar");
    }

    /// <summary>
    /// Checks once per unpaused frame until no other Car-tagged collider overlaps a box with
    /// half-size 0.1 by 1 by 1.5 around the car. It then restores physics and parts. Paused frames
    /// skip the check.
    /// </summary>
    IEnumerator I_ActivateCar()
    {
      bool collisionCheck = true;

      while (collisionCheck)
      {
        if (!b_Pause)
        {
          int nbrOfCollidingCar = 0;

          Collider[] hitColliders = Physics.OverlapBox(this.transform.position,
            new Vector3(0.1f, 1f, 1.5f),
            this.transform.rotation);
          for (int i = 0; i < hitColliders.Length; i++)
          {
            if (hitColliders[i].gameObject.tag == "Car" && hitColliders[i].gameObject != this.gameObject)
            {
              nbrOfCollidingCar++;
            }
          }
          if (nbrOfCollidingCar == 0)
          {
            collisionCheck = false;
          }
        }
        yield return null;
      }
      rb.isKinematic = false;
      for (int i = 0; i < RayCastWheels.Length; i++)
      {
        RayCastWheels[i].gameObject.SetActive(true);
      }
      Capsule_Rear.SetActive(true);
      Capsule_Front.SetActive(true);
      BodyCollider.SetActive(true);
      ColliderCarOnBack.GetComponent<BoxCollider>().enabled = true;
      Grp_BodyPlusBlobShadow.SetActive(true);
    }

    /// <summary>
    /// Toggles pause. Pausing saves velocity and freezes the body and sounds. Unpausing resumes the
    /// sounds but restores physics and velocity only when the car is not respawning.
    /// </summary>
    public void Pause()
    {
      if (b_Pause)
      {
        b_Pause = false;
        audio_.UnPause();
        objSkid_Sound.UnPause();
        obj_CarImpact_Sound.UnPause();
        if (!b_CarIsRespawning)
        {
          rb.isKinematic = false;
          rb.velocity = tmpVelocity;
        }
      }
      else
      {
        tmpVelocity = rb.velocity;
        rb.isKinematic = true;
        audio_.Pause();
        objSkid_Sound.Pause();
        obj_CarImpact_Sound.Pause();
        b_Pause = true;
      }
    }

    /// <summary>
    /// The forward component of velocity in the car's own frame, negative when reversing.
    /// </summary>
    public float _localVelocity()
    {
      return rb.transform.InverseTransformDirection(rb.velocity).z;
    }

    /// <summary>
    /// Randomizes the AI values, then keeps b_allowRandomCarValue false for 1 s of unpaused time;
    /// carAI must be set.
    /// </summary>
    IEnumerator I_AllowRandomCarValue()
    {
      b_allowRandomCarValue = false;
      if(carAI.enabled)
      {
        carAI.F_RandomCarValues();
      }
      t = 0;
      float timeToMove = 1;

      while (t < 1)
      {
        if (!b_Pause)
        {
          t = Mathf.MoveTowards(t, 1, Time.deltaTime / timeToMove);
        }
        yield return null;
      }
      b_allowRandomCarValue = true;
    }
  /// <summary>
  /// Selects the drive rate and effect objects; only Big, Mid and Small are recognized.
  /// </summary>
  public string skinName = "Small";

  /// <summary>
  /// Converts screen pixels to Direction units: a 50 pixel drag adds 0.5.
  /// </summary>
  private float sensitivity = 0.01f;

    private float RotateSensitivity = 0.05f;

	private Vector3 angleOffset = new Vector3 (0, 360, 0);
	/// <summary>
	/// The share of the way the rotation moves toward the mouse heading each step.
	/// </summary>
	private float rotationValue = 0.8f;

	private string isAutoTurn = "Null";
    public int rank = 999;
    public bool isMyCar = false;
    
    /// <summary>
    /// Shows the matching child and passes the name to HitScript and PeopleNum; any other name
    /// changes only skinName.
    /// </summary>
    public void ChangeSkinModel(string skinName)
    {
      this.skinName = skinName;
      if (skinName == "Big")
      {
        this.transform.Find("Small").gameObject.SetActive(false);
        this.transform.Find("Big").gameObject.SetActive(true);
        this.transform.Find("Mid").gameObject.SetActive(false);
        this.transform.Find("HeadCollider").GetComponent<HitScript>().skin = "Big";
        this.gameObject.GetComponent<PeopleNum>().skin = "Big";
      }
      else if(skinName == "Small")
      {
        this.transform.Find("Small").gameObject.SetActive(true);
        this.transform.Find("Big").gameObject.SetActive(false);
        this.transform.Find("Mid").gameObject.SetActive(false);
        this.transform.Find("HeadCollider").GetComponent<HitScript>().skin = "Small";
        this.gameObject.GetComponent<PeopleNum>().skin = "Small";
      }
      else if(skinName == "Mid")
      {
          this.transform.Find("Small").gameObject.SetActive(false);
          this.transform.Find("Big").gameObject.SetActive(false);
          this.transform.Find("Mid").gameObject.SetActive(true);
          this.transform.Find("HeadCollider").GetComponent<HitScript>().skin = "Mid";
          this.gameObject.GetComponent<PeopleNum>().skin = "Mid";
      }
    }
    private void UpdateController()
    {
      Vector3 deltaMove = prevPos - currentPos; // Velocity the mouse moved from last position

      // Screen y becomes world z, and y is dropped. prev minus current reverses the drag: moving
      // from x 100 to 150 gives -50, adding -0.5 to Direction.x.
      deltaMove.z = deltaMove.y;
      deltaMove.y = 0;

      Direction += deltaMove * sensitivity;
    }

    void OnTriggerEnter(Collider other)
    {
    }
  }
