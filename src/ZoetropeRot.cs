using UnityEngine;
using Valve.VR;
using Valve.VR.InteractionSystem;


public class ZoetropeRot : MonoBehaviour {

	public float accellMax = 1f;
	public float accellStep = 0.1f;
	public float speedMax = 8f;

	public GameObject myDriver;
	private CircularDrive driverCD;
	private float driveRot;
	public GameObject myRotator;
	private AudioSource rotSound;
	private bool rotSoundOn;
	public GameObject myShakeSound;
	private AudioSource shakeSound;
	private float myAccell;

	// Used for screen left
	public GameObject ProjScreenLeft;
	public Animator myFilmLeft;
	private Animator ProjScrnLeftAnim;
	[Header ("Screen Left Stuff")]
	public float ProjScrnLeftPercent = 50f;
	private float myProjScrnLftSpeed;
	private bool ProjScrnLftIsDown;
	[SerializeField] private GameObject myProjLeft;
	[SerializeField] private float myProjLeftDelay = 2f;
	private bool ProjLeftIsOn;
	private float myProjLeftDelayTime;
	[SerializeField] private Light myProjLightLeft;
	
	// Used for screen right
	public GameObject ProjScreenRight;
	public Animator myFilmRight;
	private Animator ProjScrnRightAnim;
	[Header ("Screen Right Stuff")]
	public float ProjScrnRightPercent = 50f;
	private float myProjScrnRgtSpeed;
	private bool ProjScrnRgtIsDown;
	[SerializeField] private GameObject myProjRight;
	[SerializeField] private float myProjRightDelay = 2f;
	private bool ProjRightIsOn;
	private float myProjRightDelayTime;
	[SerializeField] private Light myProjLightRight;
	
	// Alert for no return after reaching target speed
	[Header ("Point of No Return")]
	public float noReturnPercentage = 65f;
	private float noReturNorm;
	public float noRclickDistance = 0.1f;
	public AudioSource noReturnAudio;
	
	// Used for the shake
	[Header ("Shake It")]
	public float speedShakePercent = 70f;
	private float myShakeSpeed;
	private float myShakeSpeedRange;
	public float myShakeTempo = 10f;
	public float shakeMax = 0.2f;
	private Vector3 myRotPos;

	// Used for going too fast
	public GameObject myWarn;
	private Animator warnAnim;
	[Header ("High Speed Warning")]
	public float speedWarnPercent = 80f;
	private float myWarnSpeed;
	private bool isWarned;

	// Breaking apart
	[Header ("Break it!")]
	public float speedBreakPercent = 90f;
	private float myBreakSpeed;
	public Animator lightsAnim;
	public string lightsClip = "LightsOut";
	private bool isBroken;

	// Other stuff
	[Header ("Test and Debug stuff")]
	public bool directDrive;	// for lever testing only
	public int debugRate = 30;
	private int debugged;

	void Start () {
		// My Lever Stuff
		driverCD = myDriver.GetComponent<CircularDrive>();

		// Point of no rewind Speed percentage
		noReturNorm = noReturnPercentage / 100f;

		// Shake percentage
		myShakeSpeed = speedMax * (speedShakePercent/100f) ;
		myShakeSpeedRange = speedMax - myShakeSpeed;
		
		// High Speed Warning as a percentage
		myWarnSpeed = speedMax * (speedWarnPercent/100f) ;
		warnAnim = myWarn.GetComponent<Animator>();
		myWarn.GetComponentInChildren<Light>().intensity = 0f;
		
		// Breaking speed limit
		myBreakSpeed = speedMax * (speedBreakPercent/100f) ;

		// Reset Rotator Position
		myRotPos = myRotator.transform.position;

		// Setup the sound
		rotSound = myRotator.GetComponent<AudioSource>();
        rotSound.volume = 0f;
        shakeSound = myShakeSound.GetComponent<AudioSource>();
		
		if (Progress.ZTspeed > 0) 
		{	// We got the lever back at a saved position!
			myDriver.transform.localEulerAngles = new Vector3 (Progress.ZTleverPos, 0f, 0f);
			driverCD.startAngle = Progress.ZTleverPos;
			driverCD.outAngle = Progress.ZTleverPos;
			
			// Maps the lever's -75..75 degree sweep onto 0..1; a saved angle of 15 gives
			// (15+75)/150 = 0.6.
			float levNorm = (Progress.ZTleverPos + 75f)/150f;
			// Restores the notch lock: a lever saved past the no-return point cannot be pulled
			// below its saved angle, and the next click moves one step further on.
			if (levNorm > noReturNorm) 
			{
				driverCD.minAngle = Progress.ZTleverPos;
				
				noReturNorm = levNorm + noRclickDistance;
			}
		}
		
		// Setup Screen Left
		myProjScrnLftSpeed = speedMax * (ProjScrnLeftPercent/100f) ;
		ProjScrnLeftAnim = ProjScreenLeft.GetComponent<Animator>();
		myProjLightLeft.intensity = 0f;

		// Setup Screen Right
		myProjScrnRgtSpeed = speedMax * (ProjScrnRightPercent/100f) ;
		ProjScrnRightAnim = ProjScreenRight.GetComponent<Animator>();
		myProjLightRight.intensity = 0f;
		
		// Brought them down already
		if (Progress.ZTscrLeftDown) {
			Debug.Log("Left Screen already down");
			ProjScrnLeftAnim.Play("GoDownFast");
			ProjScrnLftIsDown = true;
		}
		if (Progress.ZTscrRightDown) {
			Debug.Log("Right Screen already down");
			ProjScrnRightAnim.Play("GoDownFast");
			ProjScrnRgtIsDown = true;
		}
	}

	void Update () 
	{
		// Only allow operation if we haven't broken yet!
		if (!isBroken) { 
			driveRot = driverCD.outAngle;
			// Keeps running with the lever at rest while saved speed remains, so inertia can wind
			// down after a scene change.
			if (driveRot > -75f || Progress.ZTspeed > 0) 
			{	// We are moving (lever or artificial inertia)
				
				// Same mapping as in Start; the -75 and 150 figures must stay in step with the one
				// there.
				float driveNorm = (driveRot + 75f) / 150f;		// Convert lever position into 0 to 1 range
				float speedGoal = Mathf.Lerp(0, speedMax, driveNorm); // Find the speed we want

				if (speedGoal - Progress.ZTspeed > 0) {	// Accellerate
					// Acceleration itself ramps up by accellStep per second and is capped at
					// accellMax, so speed changes ease in instead of jumping.
					myAccell = Mathf.Min(accellMax, myAccell + accellStep * Time.deltaTime);
					if (myAccell > 0) {
						// Lerp toward the goal by a fraction of the gap each frame; with accell
						// 0.5 at 90 fps the speed closes about 0.55% of the gap per frame.
						Progress.ZTspeed = Mathf.Lerp(Progress.ZTspeed, speedGoal, myAccell * Time.deltaTime);
					} else {
						myAccell = 0;
					}
				} else {	// Deccellerate
					myAccell = Mathf.Max(-accellMax, myAccell - accellStep * Time.deltaTime);
					if (myAccell < 0) {
						Progress.ZTspeed = Mathf.Lerp(Progress.ZTspeed, speedGoal, -myAccell * Time.deltaTime);
					} else {
						myAccell = 0;
					}
				}

				// This bypasses the decceleration and speed if we want full lever control of it (Debug)
				if (directDrive) {
					Progress.ZTspeed = speedGoal;
				}

				// Rotate the Rotator
				myRotator.transform.Rotate(0 ,Progress.ZTspeed, 0, Space.Self);

				// Play the cranking sound / change pitch as it spins faster
				if (!rotSoundOn) 
                {	// Turns on at 0.0 so it doesn't squeal on activation
                    rotSound.Play();
					rotSoundOn = true;
				} else {	// Handles pitch and volume during operation
                    float spinningPitch = Mathf.Lerp(0.5f, 2f, Progress.ZTspeed / speedMax);
					rotSound.pitch = spinningPitch;
					// Near-zero pitch fades volume in: pitch 0.505 gives (0.005*100)=0.5, so
					// volume 0.1275; at 0.51 and above volume is pitch/2.
					if (spinningPitch < 0.51) {
						rotSound.volume = Mathf.Lerp(0f, 0.255f, ((spinningPitch-0.5f)*100));
					} else {
						rotSound.volume = spinningPitch/2;
					}
				}

				// Activate the no return clicks along the way
				if (driveNorm > noReturNorm) 
                {	// Lock the Lever Notches
					driverCD.minAngle = driveRot;
					noReturnAudio.Play();
					noReturNorm += noRclickDistance;
				}

				// Start Shaking if we are going too fast
				if (Progress.ZTspeed > myShakeSpeed) 
                {	// We want a nice shake
					// First get the shake percentage
					float shakeAmount = Mathf.Lerp (0f, shakeMax, (Progress.ZTspeed-myShakeSpeed)/myShakeSpeedRange);
					// Add the fluctuation 
					float tempo = (Time.time + shakeAmount * Time.deltaTime) * myShakeTempo;
					// Calculate the spread on both axis
					float setX = Mathf.Sin(tempo) * shakeAmount;
					// Sin and cos of the same tempo trace a circle around the stored rest position
					// instead of a straight-line jitter.
					float setY = Mathf.Cos(tempo) * shakeAmount;
					// Move the rotator there
					myRotator.transform.position = myRotPos + new Vector3(setX, 0f, setY);
					// Adjust the shake volume to match
					shakeSound.volume = shakeAmount / shakeMax;
				} else {	// Back below the shake speed, rest again
					myRotator.transform.position = myRotPos;
					shakeSound.volume = 0f;
				}

				// Start Warning if we are going even faster
				if (!isWarned) 
				{	// Not yet warned
					if (Progress.ZTspeed > myWarnSpeed) 
					{	// Now we do!
						warnAnim.Play ("TurnOn");
						isWarned = true;
						Debug.Log ("WARNING!");
					}
				} else 
				{ // Already warned
					// A speed exactly equal to myWarnSpeed neither raises nor cancels the warning.
					if (Progress.ZTspeed < myWarnSpeed) 
					{	// But we decceled below warning speed
						warnAnim.Play ("TurnOff");
						isWarned = false;
						Debug.Log ("Warning Cancelled");
					}
				}

				// Start Bringing Projection Screens LEFT down
				if (!ProjScrnLftIsDown && Progress.ZTspeed > myProjScrnLftSpeed) {	// Bring Screen down
					ProjScrnLeftAnim.Play ("GoDown");
					ProjScreenLeft.GetComponentInChildren<AudioSource>().Play();
					ProjScrnLftIsDown = true;
					// Stored in Progress so the next scene lowers the screen instantly with
					// GoDownFast.
					Progress.ZTscrLeftDown = true;
					Debug.Log("Left Screen coming down");
				}
				if (ProjScrnLftIsDown) {	// Turn on / delay projector
					// Projectors follow speed each frame once the screen is down, unlike the
					// screen, which never rises again.
					if (Progress.ZTspeed < myProjScrnLftSpeed) {	// Too slow, turn projector left off
						if (ProjLeftIsOn) {
							myProjLeft.GetComponent<Animator>().Play("Stop");
							myProjLeft.GetComponent<AudioSource>().Stop();
							myProjLightLeft.GetComponent<LightFlicker>().StopFlickering = true;
							myFilmLeft.Play("FilmOff");
							ProjLeftIsOn = false;
							Debug.Log("Projector Left Off");
						}
					} else {	// fast enough, turn projector left on
						if (!ProjLeftIsOn) {
							// The delay timer is never reset, so after the first start the
							// projector returns immediately whenever speed recovers.
							if (myProjLeftDelayTime > myProjLeftDelay) {
								myProjLeft.GetComponent<Animator>().Play("Run");
								myProjLeft.GetComponent<AudioSource>().Play();
								myProjLightLeft.GetComponent<LightFlicker>().StopFlickering = false;
								myFilmLeft.Play ("FilmOn");
								ProjLeftIsOn = true;
								Debug.Log("Projector Left On");
							}
							else {
								myProjLeftDelayTime += Time.deltaTime;
							}
						}
					}
				}

				// Start Bringing Projection Screens RIGHT down
				if (!ProjScrnRgtIsDown && Progress.ZTspeed > myProjScrnRgtSpeed) {	// Bring Screen down
					ProjScrnRightAnim.Play("GoDown");
					ProjScreenRight.GetComponentInChildren<AudioSource>().Play();
					Progress.ZTscrRightDown = true;
					ProjScrnRgtIsDown = true;
					Debug.Log("Right Screen coming down");
				}
				if (ProjScrnRgtIsDown) {	// Turn on / delay projector
					if (Progress.ZTspeed < myProjScrnRgtSpeed)
					{	// Too slow, turn projector right off
						if (ProjRightIsOn)
						{
							myProjRight.GetComponent<Animator>().Play("Stop");
							myProjRight.GetComponent<AudioSource>().Stop();
							myProjLightRight.GetComponent<LightFlicker>().StopFlickering = true;
							myFilmRight.Play ("FilmOff");
							ProjRightIsOn = false;
							Debug.Log("Projector Right Off");
						}
					}
					else
					{	// fast enough, turn projector right on
						if (!ProjRightIsOn)
						{
							if (myProjRightDelayTime > myProjRightDelay)
							{
								myProjRight.GetComponent<Animator>().Play("Run");
								myProjRight.GetComponent<AudioSource>().Play();
								myProjLightRight.GetComponent<LightFlicker>().StopFlickering = false;
								myFilmRight.Play ("FilmOn");
								ProjRightIsOn = true;
								Debug.Log("Projector Right On");
							}
							else
							{
								myProjRightDelayTime += Time.deltaTime;
							}
						}
					}
				}

				// Start Breaking! Send message to all products so they can break
				if (Progress.ZTspeed > myBreakSpeed && !isBroken) {
					// Calls Break on every component of this object and its children.
					BroadcastMessage("Break");
					Progress.ZTbreak = true;
					// Setting this stops all further Update work, so speed, sound and projectors
					// freeze as they are.
					isBroken = true;
					// Also break the lights
					rotSound.Stop();
					shakeSound.Stop();
					lightsAnim.Play(lightsClip);
					// The warning animator is given the lights clip name too, so both animators
					// need a state with that name.
					warnAnim.Play(lightsClip);
					Debug.Log ("Break!");
				}
	
				// debug to show relevant datas
				if (debugged >= debugRate) {
					Debug.Log("Driver = " + driveNorm.ToString() + " SpeedGoal = " + speedGoal.ToString() + " Speed = " + Progress.ZTspeed.ToString() + " - Accelleration = " + myAccell.ToString());
					debugged = 0;
				} else {
					debugged ++;
				}
			}
			
		}
	}
	
	/// <summary>
	/// Stores the lever angle for Start to restore on the next load; it reads outAngle, so the
	/// CircularDrive must already be set up.
	/// </summary>
	public void saveAngle() {
		Progress.ZTleverPos = driverCD.outAngle;
		Debug.Log("Stored Lever Rotation = " + Progress.ZTleverPos.ToString());
		}
}
