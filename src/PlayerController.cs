using UnityEngine;
using UnityEngine.UI;
using System.Collections;

/// <summary>
/// Player ship: flight through thrusters, the drag toggle, alternating guns, heat sink gauges,
/// enemy targeting and the death penalty.
/// </summary>
public class PlayerController: MonoBehaviour {
	
	//Editor Variables
	
	//Movement
	public float acceleration;          //rate of acceleration
	public float deceleration;          //rate of deceleration
	public int maxSpeed;                //maximum velocity in one direction
	public float turnSpeed;             //maximum turn speed

	//Weapons
	public GameObject shot;             //shot to instansiate
	public Transform shotSpawnLeft;     //where the shot byu the left gun spawns
	public Transform shotSpawnRight;    //where the shot from the right gun spawns
	public float fireRate;              //length between shots fired
	public float throttleChangeSpeed;   //rate of throttle change

	//Connection to thrusters
	public ApplyForces thrusters;       //the Apply Forces script

	//Overheating
	public Image heatSinkBorder;        //The border of all the head sinks
	public RawImage heatSink1;			//heat sink one
	public Image heatSink1Border;		//heat sink one's border
	public RawImage heatSink2;			//heat sink two
	public Image heatSink2Border;		//heat sink two's border
	public RawImage heatSink3;			//heat sink three
	public Image heatSink3Border;		//heat sink three's border

	/// <summary>
	/// Str values are cooling per second. Sink one's Frc is heat added per shot, so 0.075 fills it
	/// from empty in about 14 shots, ignoring cooling. Sink two's Frc is heat per second while
	/// throttling up.
	/// </summary>
	private float heatSink1Str = .25f;	//rate of cooling for heat sink one
	private float heatSink1Frc = .075f;	//rate of heating for heat sink one
	private float heatSink2Str = .12f;	//rate of cooling for heat sink two
	private float heatSink2Frc = .2f;	//rate of heating for heat sink two
	private float heatSink3Str = .25f;	//rate of cooling for heat sink three
	public Color stableColor;			//Color of heat sink normally
	public Color overheatingColor;		//Color of heat sink when overheating

	//Targeting
	public GameObject targetingPrefab;  //Targeting canvas to instantiate
	public float targetResetTime;       //length to reset targeting after holding target button
	public float targetRange;           //the radius to find a new target


	//Script Variables
	[HideInInspector]
	public float throttle;			// ship's throttle [0 - Max]

	//Weapons
	private float nextFire;			// time until soonest time a shot can be fired
	private Rigidbody playerBody;	// player's rigidbody

	//Movement
	private float throttleInput;    // the input for changing speed

	//Weapons
	private bool shotRight;         // if shooting from the right gun

	//Overheating
	private bool heatSink1Ovr;      // if heat sink one is overheating
	private bool heatSink2Ovr;      // if heat sink two is overheating
	private bool heatSink3Ovr;      // if heat sink three is overheating
	private bool sinkDec;           // if there is overheating of the weapons

	//Mouse Input
	private bool rightMouseButtonDown;  //activated movement with the right clicking and not activated by clicking
	private bool dragAxisToggle;		//seeing if the drag button has been pressed and has let-go
	private int dragFrame = -1;			//the frame whose drag button press was handled, so Update and FixedUpdate toggle once
	private Vector2 mousePos;       // tracking the last position of the mouse for mouse pivoting

	//Targeting
	private bool targetHeld;            // if the targeting button is currently being pressed
	private bool hasTarget;             // if there is an enemy being tracked currently
	private float targetTimer;          // length of time that the targeting button has been held
	/// <summary>
	/// Element 0 is the current target. The other elements are enemies already cycled past, and
	/// TargetEnemy skips them.
	/// </summary>
	private ArrayList targetList;       // list of potential enemies to target
	private GameObject targetingCanvas; // canvas that is instantiated that is the canvas for the targeting
	private int targetFrame = -1;       // the frame whose targeting button press was handled, so Update and FixedUpdate take one target
    
	//Death
	private bool isDead;                // determines if player is dead or not


	//End of Variables

	void Awake () {
		playerBody = GetComponent<Rigidbody> ();
		throttle = 0;
		mousePos = Vector2.zero;

		// The y scale of each gauge is the only stored heat level. Every step reads it back,
		// changes it and writes it again, so gauges start empty at 0.
		heatSink1.rectTransform.localScale = new Vector3 (1.0f, 0.0f, 1.0f);
		heatSink2.rectTransform.localScale = new Vector3 (1.0f, 0.0f, 1.0f);
		heatSink3.rectTransform.localScale = new Vector3 (1.0f, 0.0f, 1.0f);
		
		targetList = new ArrayList ();

		if(GameManager.instance != null)
		{
			// Upgrade level n speeds things up by a factor of 1 + 0.1n. At level 3, fireRate
			// becomes fireRate / 1.3 and both movement rates become 1.3 times larger.
			fireRate /= (1+(.1f*GameManager.instance.GetUpgrades()[1]));
			acceleration *= (1+(.1f*GameManager.instance.GetUpgrades()[2]));
			deceleration *= (1+(.1f*GameManager.instance.GetUpgrades()[2]));
		}

	}

	/// <summary>
	/// Update and FixedUpdate repeat the input, targeting, heat and firing logic. Only FixedUpdate
	/// moves the ship.
	/// </summary>
	void Update () {
		if (!isDead) {
			//Mouse Input

			if(Input.GetMouseButtonDown(1)) 	// setting local vars if right mouse button was pressed
			{
				rightMouseButtonDown = true;
				mousePos = Input.mousePosition;
			}
			if(Input.GetMouseButtonUp(1)) 		// seeting local vars if right mouse buttonw as let go
			{
				rightMouseButtonDown = false;
			}


			//Universal Mouse and Xbox		

			if((Input.GetButtonDown("Drag") && dragFrame != Time.frameCount) || (!dragAxisToggle && Input.GetAxis("Drag") < 0)) 
			{
				// Drag only switches between 0 and 2. Any other drag set on the Rigidbody becomes
				// 0 on the first toggle.
				playerBody.drag = (playerBody.drag == 0) ? 2 : 0;
				dragAxisToggle = true;
				dragFrame = Time.frameCount;
			}

			// The latch makes a held trigger (axis below 0) toggle only once. It clears only when
			// the axis returns to 0 or above.
			if(dragAxisToggle) 
			{
				if(Input.GetAxis("Drag") >= 0) 
				{
					dragAxisToggle = false;
				}
			}


			//Targeting

			if(Input.GetButtonDown("Target") && targetFrame != Time.frameCount) 
			{
				targetHeld = true;
				targetFrame = Time.frameCount;
				
				// Each press moves to another in-range enemy that is not already in the list, so
				// repeated presses cycle through enemies. When none are left, the list restarts.
				// If there is still no enemy, all targeting state is reset.
				GameObject target = TargetEnemy();
				
				if(target != null) 
				{
					targetList.Insert(0, target);
				} 
				else 
				{
					targetList.Clear();
					target = TargetEnemy();

					if(target != null) 
					{
						targetList.Add(target);
					} 
					else 
					{
						targetHeld = false;
						targetTimer = 0.0f;
						hasTarget = false;
					}
				}

				if(targetingCanvas != null) 
				{
					Destroy (targetingCanvas);
				}
				
				if(targetList.Count > 0) 
				{
					targetingCanvas = Instantiate(targetingPrefab);
					targetingCanvas.transform.SetParent((targetList[0] as GameObject).transform, false);
					targetingCanvas.GetComponent<TargetCanvasController>().SetEnemy((targetList[0] as GameObject));
					hasTarget = true;
				}
			}

			if(targetHeld) 
			{
				targetTimer += Time.deltaTime;	//update length of time target button has been held

				// Holding the button for targetResetTime seconds drops the target entirely.
				if(targetTimer >= targetResetTime) 		//resetting targeting and local variables
				{
					targetHeld = false;
					targetTimer = 0.0f;

					if(targetingCanvas != null) 
					{
						Destroy (targetingCanvas);
					}

					targetList.Clear();
					hasTarget = false;
					
				}
			}

			if(Input.GetButtonUp("Target")) 
			{
				targetHeld = false;
				targetTimer = 0.0f;
			}

			// The canvas is parented to the enemy, so destroying the enemy also destroys the
			// canvas. While hasTarget is set, a new enemy is then acquired automatically.
			if(targetingCanvas == null && hasTarget) 
			{
				targetList.Clear();
				
				GameObject target = TargetEnemy();
				
				if(target != null) 
				{
					targetList.Add(target);
					targetingCanvas = Instantiate(targetingPrefab);
					targetingCanvas.transform.SetParent((targetList[0] as GameObject).transform, false);
					targetingCanvas.GetComponent<TargetCanvasController>().SetEnemy((targetList[0] as GameObject));
				} 
				else 
				{
					hasTarget = false;
				}
			}

			if(targetingCanvas != null) 
			{
				// Turns the canvas so its forward points from the player toward the target.
				targetingCanvas.transform.rotation = Quaternion.FromToRotation(Vector3.forward, (targetingCanvas.transform.position - transform.position));
			}


			//Displaying Heat Sink Temperature - this is pre-applying it both in FixedUpdate and Update for Overheating Variables
			
			Vector3 heatSink1Scale = heatSink1.rectTransform.localScale;
			Vector3 heatSink2Scale = heatSink2.rectTransform.localScale;
			Vector3 heatSink3Scale = heatSink3.rectTransform.localScale;
			
			// Overheated sinks cool at half rate. Sink one cools at 0.25 per second normally and
			// 0.125 while overheated.
			heatSink1Scale.y -= (heatSink1Str * Time.deltaTime)/(heatSink1Ovr ? 2 : 1);
			heatSink2Scale.y -= (heatSink2Str * Time.deltaTime)/(heatSink2Ovr ? 2 : 1);
			heatSink3Scale.y -= (heatSink3Str * Time.deltaTime)/(heatSink3Ovr ? 2 : 1);

			//Fireing Weapons
			
			if(!heatSink1Ovr) 
			{
				if(Input.GetButton("Fire1") || Input.GetAxis("Fire1") != 0) 
				{
					// nextFire is an absolute time, and fireRate is the number of seconds between
					// shots.
					if (Time.time > nextFire) 
					{
						nextFire = Time.time + fireRate;
						(Instantiate(shot, (shotRight ? shotSpawnRight.position : shotSpawnLeft.position), shotSpawnRight.rotation) as GameObject).GetComponent<OnCollide>().SetShotFrom(gameObject);
						shotRight = !shotRight;
						heatSink1Scale.y += heatSink1Frc;
						GetComponent<AudioSource>().Play ();
					}
				}
			}
			
			//Heat Up Heat Sinks
			
			if(throttleInput > 0) 
			{
				heatSink2Scale.y += heatSink2Frc * Time.deltaTime;
			}
			
			//Overheating

			if(heatSink1Scale.y >= 1) 
			{
				heatSink1Ovr = true;
			}
			
			if(heatSink2Scale.y >= 1) 
			{
				heatSink2Ovr = true;
			}
			
			if(heatSink3Scale.y >= 1) 
			{
				// This check runs before the clamp below, so any value that reached 1 or more this
				// step counts.
				heatSink3Ovr = true;
			}
			
			if(heatSink1Ovr || heatSink2Ovr || heatSink3Ovr) 
			{
				Overheating();
			} 
			else 
			{
				heatSinkBorder.color = stableColor;
			}
			
			//Clamping and Displaying Heat Sinks
			
			heatSink1Scale.y = Mathf.Clamp01(heatSink1Scale.y);
			heatSink2Scale.y = Mathf.Clamp01(heatSink2Scale.y);
			heatSink3Scale.y = Mathf.Clamp01(heatSink3Scale.y);

			// The uvRect height tracks the same fraction as the y scale, so the gauge texture is
			// cropped, not stretched.
			heatSink1.uvRect = new Rect (heatSink1.uvRect.x, heatSink1.uvRect.y, heatSink1.uvRect.width, heatSink1Scale.y);
			heatSink2.uvRect = new Rect (heatSink2.uvRect.x, heatSink2.uvRect.y, heatSink2.uvRect.width, heatSink2Scale.y);
			heatSink3.uvRect = new Rect (heatSink3.uvRect.x, heatSink3.uvRect.y, heatSink3.uvRect.width, heatSink3Scale.y);

			heatSink1.rectTransform.localScale = heatSink1Scale;
			heatSink2.rectTransform.localScale = heatSink2Scale;
			heatSink3.rectTransform.localScale = heatSink3Scale;
		}
	}

	void FixedUpdate () {
		if (!isDead) {
			//Mouse Input (This and the Update have same code in order to read all inputs while in testing)

			if(Input.GetMouseButtonDown(1)) 	// setting local vars if right mouse button was pressed
			{
				rightMouseButtonDown = true;
				mousePos = Input.mousePosition;
			}
			if(Input.GetMouseButtonUp(1)) 		// seeting local vars if right mouse buttonw as let go
			{
				rightMouseButtonDown = false;
			}


			//Universal Mouse and Xbox		
			
			if((Input.GetButtonDown("Drag") && dragFrame != Time.frameCount) || (!dragAxisToggle && Input.GetAxis("Drag") < 0)) 
			{
				playerBody.drag = (playerBody.drag == 0) ? 2 : 0;
				dragAxisToggle = true;
				dragFrame = Time.frameCount;
			}
			
			if(dragAxisToggle) 
			{
				if(Input.GetAxis("Drag") >= 0) 
				{
					dragAxisToggle = false;
				}
			}
			
			
			//Targeting
			
			if(Input.GetButtonDown("Target") && targetFrame != Time.frameCount) 
			{
				targetHeld = true;
				targetFrame = Time.frameCount;
				
				GameObject target = TargetEnemy();
				
				if(target != null) 
				{
					targetList.Insert(0, target);
				} 
				else 
				{
					targetList.Clear();
					target = TargetEnemy();
					
					if(target != null) 
					{
						targetList.Add(target);
					} 
					else 
					{
						targetHeld = false;
						targetTimer = 0.0f;
						hasTarget = false;
					}
				}
				
				if(targetingCanvas != null) 
				{
					Destroy (targetingCanvas);
				}
				
				if(targetList.Count > 0) 
				{
					targetingCanvas = Instantiate(targetingPrefab);
					targetingCanvas.transform.SetParent((targetList[0] as GameObject).transform, false);
					targetingCanvas.GetComponent<TargetCanvasController>().SetEnemy((targetList[0] as GameObject));
					hasTarget = true;
				}
			}
			
			if(targetHeld) 
			{
				targetTimer += Time.deltaTime;
				
				if(targetTimer >= targetResetTime) 
				{
					targetHeld = false;
					targetTimer = 0.0f;
					
					if(targetingCanvas != null) 
					{
						Destroy (targetingCanvas);
					}
					
					targetList.Clear();
					hasTarget = false;
					
				}
			}
			
			if(Input.GetButtonUp("Target")) 
			{
				targetHeld = false;
				targetTimer = 0.0f;
			}
			
			if(targetingCanvas == null && hasTarget) 
			{
				targetList.Clear();
				
				GameObject target = TargetEnemy();
				
				if(target != null) 
				{
					targetList.Add(target);
					targetingCanvas = Instantiate(targetingPrefab);
					targetingCanvas.transform.SetParent((targetList[0] as GameObject).transform, false);
					targetingCanvas.GetComponent<TargetCanvasController>().SetEnemy((targetList[0] as GameObject));
				} 
				else 
				{
					hasTarget = false;
				}
			}
			
			if(targetingCanvas != null) 
			{
				targetingCanvas.transform.rotation = Quaternion.FromToRotation(Vector3.forward, (targetingCanvas.transform.position - transform.position));
			}
			
			
			//Displaying Heat Sink Temperature - this is pre-applying it both in FixedUpdate and Update for Overheating Variables
			
			Vector3 heatSink1Scale = heatSink1.rectTransform.localScale;
			Vector3 heatSink2Scale = heatSink2.rectTransform.localScale;
			Vector3 heatSink3Scale = heatSink3.rectTransform.localScale;
			
			heatSink1Scale.y -= (heatSink1Str * Time.deltaTime)/(heatSink1Ovr ? 2 : 1);
			heatSink2Scale.y -= (heatSink2Str * Time.deltaTime)/(heatSink2Ovr ? 2 : 1);
			heatSink3Scale.y -= (heatSink3Str * Time.deltaTime)/(heatSink3Ovr ? 2 : 1);
			
			//Fireing Weapons
			
			if(!heatSink1Ovr) 
			{
				if(Input.GetButton("Fire1") || Input.GetAxis("Fire1") != 0) 
				{
					if (Time.time > nextFire) 
					{
						nextFire = Time.time + fireRate;
						(Instantiate(shot, (shotRight ? shotSpawnRight.position : shotSpawnLeft.position), shotSpawnRight.rotation) as GameObject).GetComponent<OnCollide>().SetShotFrom(gameObject);
						shotRight = !shotRight;
						heatSink1Scale.y += heatSink1Frc;
						GetComponent<AudioSource>().Play ();
					}
				}
			}
			
			//Heat Up Heat Sinks
			
			if(throttleInput > 0) 
			{
				heatSink2Scale.y += heatSink2Frc * Time.deltaTime;
			}
			
			//Overheating
			
			if(heatSink1Scale.y >= 1) 
			{
				heatSink1Ovr = true;
			}
			
			if(heatSink2Scale.y >= 1) 
			{
				heatSink2Ovr = true;
			}
			
			if(heatSink3Scale.y >= 1) 
			{
				heatSink3Ovr = true;
			}
			
			if(heatSink1Ovr || heatSink2Ovr || heatSink3Ovr) 
			{
				Overheating();
			} 
			else 
			{
				heatSinkBorder.color = stableColor;
			}
			
			//Clamping and Displaying Heat Sinks
			
			heatSink1Scale.y = Mathf.Clamp01(heatSink1Scale.y);
			heatSink2Scale.y = Mathf.Clamp01(heatSink2Scale.y);
			heatSink3Scale.y = Mathf.Clamp01(heatSink3Scale.y);
			
			heatSink1.uvRect = new Rect (heatSink1.uvRect.x, heatSink1.uvRect.y, heatSink1.uvRect.width, heatSink1Scale.y);
			heatSink2.uvRect = new Rect (heatSink2.uvRect.x, heatSink2.uvRect.y, heatSink2.uvRect.width, heatSink2Scale.y);
			heatSink3.uvRect = new Rect (heatSink3.uvRect.x, heatSink3.uvRect.y, heatSink3.uvRect.width, heatSink3Scale.y);
			
			heatSink1.rectTransform.localScale = heatSink1Scale;
			heatSink2.rectTransform.localScale = heatSink2Scale;
			heatSink3.rectTransform.localScale = heatSink3Scale;
			

			//Player Movement

			float horizInput = Input.GetAxis ("Horizontal");		// X Axis
			float vertInput = Input.GetAxis ("Vertical");			// Z Axis

		//Turning
			float horizMouseInput = Input.GetAxis ("Mouse X");		// mouse X changed because of right mouse clicking
			float vertMouseInput = Input.GetAxis ("Mouse Y");		// mouse Y changed because of right mouse clicking

			if(rightMouseButtonDown) //Check if clicking with the right mouse button		
			{
				// This is the displacement from where the right button was pressed. Moving half
				// the screen gives 1, clamped to 1.2. On a 1920-wide screen, 576 px gives 0.6.
				float horizMove = 2 * (Input.mousePosition.x - mousePos.x) / Screen.width;   //Calculation for mouse X to rotate right or left
				float vertMove = 2 * (Input.mousePosition.y - mousePos.y) / Screen.height;  //Calculation for mouse Y to rotate up or down
				
				if(horizMove > 0) 	//Rotate right
				{
					RForceYN ((Mathf.Clamp(horizMove, 0.0f, 1.2f)) * turnSpeed);
				}
				if(horizMove < 0) //Rotate left
				{
					RForceYP ((Mathf.Clamp(-horizMove, 0.0f, 1.2f)) * turnSpeed);
				}
				if(vertMove > 0) //Rotate up
				{
					RForceXN ((Mathf.Clamp(vertMove, 0.0f, 1.2f)) * turnSpeed);
				}
				if(vertMove < 0) //Rotate down
				{
					RForceXP ((Mathf.Clamp(-vertMove, 0.0f, 1.2f)) * turnSpeed);
				}
				
			}

			if (horizMouseInput > 0) 	//Rotate right
			{
				RForceYN (horizMouseInput * turnSpeed);
			} 
			if (horizMouseInput < 0) 	//Rotate left
			{
				// horizMouseInput is negative here, so multiplying by -turnSpeed gives a positive
				// strength.
				RForceYP (horizMouseInput *-turnSpeed);
			}
			if (vertMouseInput > 0) 	//Rotate up
			{
				RForceXN (vertMouseInput * turnSpeed);
			} 
			if (vertMouseInput < 0) 	//Rotate down;
			{
				RForceXP (vertMouseInput*-turnSpeed);
			}

			if (horizInput > 0) // Roll Right
			{
				RForceZP (horizInput);
			} 
			else if (horizInput < 0) // Roll Left
			{
				RForceZN (- horizInput);
			}

		//Acceleration and Deceleration

			if (!heatSink2Ovr && vertInput > 0) //Positive Acceleration
			{
				// The (drag * 2 + 1) factor offsets drag: 1 with drag off, 5 with drag at 2.
				playerBody.velocity += transform.forward * acceleration * Time.deltaTime * (playerBody.drag * 2.0f + 1.0f) * vertInput;
				throttleInput = vertInput;
			} 
			else 
			{								//Reverse Acceleration
				// -1 whenever the ship is not accelerating, including while sink two is
				// overheated. This lowers the throttle and stops sink two from heating.
				throttleInput = -1;
			}

			if (vertInput < 0) //Deceleration
			{						
				ForceZN (- vertInput);
				playerBody.velocity += transform.forward * -deceleration * Time.deltaTime * (playerBody.drag * 2.0f + 1.0f) * (-vertInput);
			}

		//Jump

			if (Input.GetAxis ("Jump") > 0) //Positive Jump
			{
				// Vertical movement uses the deceleration rate.
				playerBody.velocity += transform.up * deceleration * Time.deltaTime * (playerBody.drag * 2.0f + 1.0f) * Input.GetAxis ("Jump");
				ForceYP (0.0f);
				
			}
			
			else if (Input.GetAxis ("Jump") < 0) //Reverse Jump
			{
				playerBody.velocity += -transform.up * deceleration * Time.deltaTime * (playerBody.drag * 2.0f + 1.0f) * (-Input.GetAxis ("Jump"));
				ForceYN (0.0f);	
			}

		//Clamp Speed to Max Speed

			playerBody.velocity = Vector3.ClampMagnitude (playerBody.velocity, maxSpeed);

		//Throttle Calcualion

			if (throttle <= vertInput) //Throttle is less than movement, accelerate to the throttle
			{
				// The throttle rises toward the stick but never past it. With throttleChangeSpeed
				// 2, a 0.02 s step and full stick, it gains 0.04 per step and reaches 1 in 25
				// steps.
				throttle = Mathf.Clamp (throttle + throttleInput * Time.deltaTime * throttleChangeSpeed, 0, vertInput);
			} 
			else //Throttle is greater than movement, decelerate to the throttle
			{
				// Kept within 0..1. While throttleInput is -1, it falls at throttleChangeSpeed per
				// second.
				throttle = Mathf.Clamp01 (throttle + (throttleInput * Time.deltaTime * throttleChangeSpeed));
			}

		}	//End of if(!isDead)
	
	}	//End of FixedUpdate

	public void Death() 
	{
		isDead = true;
		// AddCredits receives -5% of GetResource(Neutral, Shop). A value of 1000 there costs 50
		// credits.
		if (GameManager.instance != null)
			GameManager.instance.AddCredits(GameManager.instance.GetResource(GameManager.Owner.Neutral, GameManager.Significance.Shop) * -0.05f);
		// Destroy takes effect at the end of the frame. isDead stops any later Update or
		// FixedUpdate in that frame from acting.
		Destroy (gameObject);
	}

	//Override colors when overheating

	private void Overheating() 
	{
		// Pulses the overheated borders between the two colors at 1 unit per second per channel.
		// sinkDec is true while fading back toward stableColor. The clamps assume stable red is at
		// most overheating red and overheating green is at most stable green.
		if(sinkDec) 
		{
			heatSinkBorder.color = new Color(Mathf.Clamp(heatSinkBorder.color.r - Time.deltaTime, stableColor.r, overheatingColor.r),Mathf.Clamp(heatSinkBorder.color.g + Time.deltaTime, overheatingColor.g, stableColor.g), heatSinkBorder.color.b, heatSinkBorder.color.a);
			
			if(heatSink1Ovr) {
				heatSink1Border.color = new Color(Mathf.Clamp(heatSink1Border.color.r - Time.deltaTime, stableColor.r, overheatingColor.r),Mathf.Clamp(heatSink1Border.color.g + Time.deltaTime, overheatingColor.g, stableColor.g), heatSink1Border.color.b, heatSink1Border.color.a);
			}
			
			if(heatSink2Ovr) {
				heatSink2Border.color = new Color(Mathf.Clamp(heatSink2Border.color.r - Time.deltaTime, stableColor.r, overheatingColor.r),Mathf.Clamp(heatSink2Border.color.g + Time.deltaTime, overheatingColor.g, stableColor.g), heatSink2Border.color.b, heatSink2Border.color.a);
			}

			if(heatSink3Ovr) {
				heatSink3Border.color = new Color(Mathf.Clamp(heatSink3Border.color.r - Time.deltaTime, stableColor.r, overheatingColor.r),Mathf.Clamp(heatSink3Border.color.g + Time.deltaTime, overheatingColor.g, stableColor.g), heatSink3Border.color.b, heatSink3Border.color.a);
			}

			// The direction flips only on an exact match of all four channels. Blue and alpha are
			// carried over unchanged, so they must already match both colors.
			if(heatSinkBorder.color.Equals(stableColor)) 
			{
				sinkDec = false;
			}
			
		} 
		else 
		{
			heatSinkBorder.color = new Color(Mathf.Clamp(heatSinkBorder.color.r + Time.deltaTime, stableColor.r, overheatingColor.r),Mathf.Clamp(heatSinkBorder.color.g - Time.deltaTime, overheatingColor.g, stableColor.g), heatSinkBorder.color.b, heatSinkBorder.color.a);
			
			if(heatSink1Ovr) {
				heatSink1Border.color = new Color(Mathf.Clamp(heatSink1Border.color.r + Time.deltaTime, stableColor.r, overheatingColor.r),Mathf.Clamp(heatSink1Border.color.g - Time.deltaTime, overheatingColor.g, stableColor.g), heatSink1Border.color.b, heatSink1Border.color.a);
			}
			
			if(heatSink2Ovr) {
				heatSink2Border.color = new Color(Mathf.Clamp(heatSink2Border.color.r + Time.deltaTime, stableColor.r, overheatingColor.r),Mathf.Clamp(heatSink2Border.color.g - Time.deltaTime, overheatingColor.g, stableColor.g), heatSink2Border.color.b, heatSink2Border.color.a);
			}
			
			if(heatSink3Ovr) {
				heatSink3Border.color = new Color(Mathf.Clamp(heatSink3Border.color.r + Time.deltaTime, stableColor.r, overheatingColor.r),Mathf.Clamp(heatSink3Border.color.g - Time.deltaTime, overheatingColor.g, stableColor.g), heatSink3Border.color.b, heatSink3Border.color.a);
			}
			
			if(heatSinkBorder.color.Equals(overheatingColor)) 
			{
				sinkDec = true;
			}
		}

		// The overheat clears only once heat falls below 0.2. Sink three trips at 1, so there is a
		// wide gap before it can be used again.
		if (heatSink1.rectTransform.localScale.y < .20) 
		{
			heatSink1Ovr = false;
			heatSink1Border.color = stableColor;
		}
		
		if (heatSink2.rectTransform.localScale.y < .20) 
		{
			heatSink2Ovr = false;
			heatSink2Border.color = stableColor;
		}
		
		if (heatSink3.rectTransform.localScale.y < .20) 
		{
			heatSink3Ovr = false;
			heatSink3Border.color = stableColor;
		}
	}

	/// <summary>
	/// Returns the first "Enemy"-tagged object, in FindGameObjectsWithTag order, that is within
	/// targetRange, has a Rigidbody and is not already listed. This is not necessarily the nearest.
	/// Returns null if none qualify.
	/// </summary>
	private GameObject TargetEnemy() 
	{
		foreach(GameObject f in GameObject.FindGameObjectsWithTag("Enemy")) 
		{
			if(Vector3.Distance(transform.position, f.transform.position) < targetRange && f.GetComponent<Rigidbody>() != null && !targetList.Contains(f)) 
			{
				return f;
			}
		}

		return null;
	}

	//pitches down!
	private void RForceXP(float strength = 1.0f) 
	{
		// The numbers are indices into the ApplyForces thruster set. Pitch and vertical movement
		// share thrusters.
		int[] thrusters2Use = {1, 9, 10};
		thrusters.ApplyForce(thrusters2Use, strength, ForceMode.Force);
	}

	//pitches up!
	private void RForceXN(float strength = 1.0f) 
	{
		int[] thrusters2Use = {2, 7, 8};
		thrusters.ApplyForce(thrusters2Use, strength, ForceMode.Force);
	}

	//rolls to the right!
	private void RForceZP(float strength = 1.0f) 
	{
		int[] thrusters2Use = {3, 5};
		thrusters.ApplyForce(thrusters2Use, strength, ForceMode.Force);
	}

	//rolls to the left!
	private void RForceZN(float strength = 1.0f) 
	{
		int[] thrusters2Use = {4, 6};
		thrusters.ApplyForce(thrusters2Use, strength, ForceMode.Force);
	}

	//rotates to the left!
	private void RForceYP(float strength = 1.0f) 
	{
		int[] thrusters2Use = {13, 16};
		thrusters.ApplyForce(thrusters2Use, strength, ForceMode.Force);
	}

	//rotates to the right!
	private void RForceYN(float strength = 1.0f) 
	{
		int[] thrusters2Use = {14, 15};
		thrusters.ApplyForce(thrusters2Use, strength, ForceMode.Force);
	}

	private void ForceZP(float strength = 1.0f) 
	{
		int[] thrusters2Use = {0};
		thrusters.ApplyForce(thrusters2Use, strength, ForceMode.Force);
	}

	//slows the ship down!
	private void ForceZN(float strength = 1.0f) 
	{
		int[] thrusters2Use = {11, 12};
		thrusters.ApplyForce(thrusters2Use, strength, ForceMode.Force);
	}

	//moves the ship up!
	private void ForceYP(float strength = 1.0f) 
	{
		// Shares thruster 2 with pitch-up and thrusters 9 and 10 with pitch-down.
		int[] thrusters2Use = {2, 9, 10};
		thrusters.ApplyForce(thrusters2Use, strength, ForceMode.Force);
	}

	//moves the ship down!
	private void ForceYN(float strength = 1.0f) 
	{
		int[] thrusters2Use = {1, 7, 8};
		thrusters.ApplyForce(thrusters2Use, strength, ForceMode.Force);
	}
}
