/*
 * Controls the player character: jumping on collisions, horizontal movement from the accelerometer
 * and keyboard, screen-edge wrapping, power-ups and death. OnCollisionEnter only records a hit,
 * and the next Update applies the jump. Acorns, fruit and protection are reported by other objects
 * through the Eat methods, which use Invoke timers for flight, combo and shield durations.
 * InitGame resets all of this for a new run and is called from Start and by GameUI on restart.
 * Game over is reported to GameUI once the player falls below the lower bound.
 */
using UnityEngine;

[System.Serializable]
public class PlayerController : MonoBehaviour
{
	private Transform myTransform;
	private GameObject myGameObject;
	
	private Rigidbody myRigidBody;
	private Collider myCollider;
	
	private exSprite bodyComponent;
	private exSpriteAnimation bodyAnimation;
   
	private GameObject protectionEffect;
	private exSprite protectionEffectSprite;
	
	/// <summary>
	/// Horizontal wrap: leaving past x ±401 puts the player at ∓400, just inside the opposite edge,
	/// so it is not moved back on the next frame.
	/// </summary>
	private float transferLimit = 401;
	private float transferPoint = 400;
	
	private float movementSpeed	= 850;
	
	private float[] jumpForce;
	
	private bool isCollide;
	private bool isTriggerDead;
	
	[HideInInspector]
	public  bool isDead;
	
	private int collideType;
	private int playerSize;

	private int fruitCombo;
	
	private Vector3 playerDefaultPosition;
	
	private ParticleSystem _smokeParticle;
	private GameUI gameUI;
	
	private int playerExtendLimit;
	
	public PlayerController()
	{
		// Field initializers run before this body, so the factor is (1/60) / 0.02 ≈ 0.833, the
		// weight each new accelerometer sample gets in the filter.
		LowPassFilterFactor = AccelerometerUpdateInterval / LowPassKernelWidthInSeconds;
	}
	
	public virtual void Awake()
	{
		myGameObject = gameObject;
		myTransform	 = transform;
		
		myRigidBody	 = rigidbody;
		myCollider = collider;
		
		isCollide	= false;
		
		isDead = false;
		
		protectionEffect = myTransform.Find("/Character/ProtectionEffect").gameObject;
		protectionEffectSprite = protectionEffect.GetComponent(typeof(exSprite)) as exSprite;
		
		Transform characterTransform = myTransform.Find("/Character/Body");
		bodyComponent	 = characterTransform.GetComponent(typeof(exSprite)) as exSprite;
		bodyAnimation = characterTransform.GetComponent(typeof(exSpriteAnimation)) as exSpriteAnimation;
		
		gameUI = GameObject.Find("/MainScript").GetComponent(typeof(GameUI)) as GameUI;
		
		_smokeParticle = GameObject.Find("/Character/SmokeParticle").GetComponent(typeof(ParticleSystem)) as ParticleSystem;
	}
	
	public virtual void Start()
	{
		// Base forces indexed by platform type % 3 and scaled by the aspect ratio: 330 becomes
		// about 586.7.
		jumpForce = new float[]{330f, 245f, 525f};
		for(int i = 0; i < jumpForce.Length; i++) {
			jumpForce[i] *= GloVar.aspectRatio;
		}
		
		playerDefaultPosition = myTransform.position;
		playerDefaultPosition.y *= GloVar.aspectRatio;
		
		// round(1.778 * 200) = 356, so the player dies below y -683 - 356 = -1039.
		playerExtendLimit = (int)Mathf.Round(GloVar.aspectRatio * 200);
		
		InitGame();
	}
	
	public virtual void InitGame()
	{
		// Seeding the filter with the current reading keeps it from easing in from zero at the
		// start of each run.
		lowPassValue = Input.acceleration;
		playerSize = 0;
		
		gameUI.UpdateDisplayAcorn(playerSize);
		Quaternion rotation = myTransform.localRotation;
		rotation.x = 0;
		myTransform.localRotation = rotation;
		
		GloVar.isFlying = false;
		GloVar.isProtected = false;
		
		isCollide 	  = false;
		isTriggerDead = false;
		isDead = false;
		
		myCollider.enabled = true;
		myRigidBody.velocity = Vector3.zero;
		
		myTransform.position = playerDefaultPosition;
		
		bodyAnimation.Stop();
		bodyAnimation.SetDefaultSprite();
		
		fruitCombo = 0;
		// Pending timers from the previous run are cancelled so a late FinishFly, FinishProtect or
		// combo reset cannot change the new run.
		CancelInvoke("ClearFruitComboFast");
		CancelInvoke("ClearFruitCombo");
		CancelInvoke("FinishFly");
		CancelInvoke("FinishProtect");
		
		myGameObject.SetActiveRecursively(true);
		protectionEffect.active = false;
		
		// Base gravity for size 0; EatAcorn adds 150 per acorn before scaling.
		Physics.gravity = new Vector3(0, -750 * GloVar.aspectRatio, 0);
		
		_smokeParticle.Stop();
	}
	
	private float AccelerometerUpdateInterval = 1.0f / 60.0f;
	// The greater the value of LowPassKernelWidthInSeconds, the slowly the
	// filtered value will converge towards current input sample (and vice versa).
	private float LowPassKernelWidthInSeconds = 0.02f;
	
	private float LowPassFilterFactor;
	private Vector3 lowPassValue = Vector3.zero;
	
	public virtual Vector3 LowPassFilterAccelerometer()
	{
		// Each call moves the stored value about 83% of the way toward the new reading; z is
		// always 0.
		lowPassValue = new Vector3(Mathf.Lerp(lowPassValue.x, Input.acceleration.x, LowPassFilterFactor),
    							Mathf.Lerp(lowPassValue.y, Input.acceleration.y, LowPassFilterFactor),
    							0);
    	return lowPassValue;
	}
	
	public virtual void Update()
	{
		// The object is deactivated right after, so Update stops running; the sound plays here
		// only if PlayerDead has not already played it.
		if(myTransform.position.y < (-GloVar.platformLimit - playerExtendLimit)) {
			if(!isDead) {
				AudioManager.PlaySound("gameOver");
			}
			isDead = true;
			myGameObject.SetActiveRecursively(false);
			gameUI.GameOver();
		}
		
		if(!isDead) {
			// A hit recorded in OnCollisionEnter becomes a jump here: velocity is cleared so each
			// bounce from a type reaches the same height, and the collider is disabled so the
			// player rises through platforms above.
			if(isCollide) {
				isTriggerDead = false;
				isCollide = false;
				
				myRigidBody.velocity = Vector3.zero;
				myRigidBody.AddForce(Vector3.up * jumpForce[collideType % 3]);
				myCollider.enabled = false;
			} else {
				// A trigger hit kills only when no platform or bird hit arrived before this frame;
				// a bounce clears it instead.
				if(isTriggerDead) {
					PlayerDead();
					return;
				}
			}
			
			Vector3 pos;
			if(myTransform.position.x < -transferLimit) {
				pos = myTransform.position;
				pos.x = transferPoint;
				myTransform.position = pos;
			} else if(myTransform.position.x > transferLimit) {
				pos = myTransform.position;
				pos.x = -transferPoint;
				myTransform.position = pos;
			}
			
			// Only vertical velocity is kept; horizontal motion comes from Translate below, not
			// from physics.
			myRigidBody.velocity = Vector3.up * myRigidBody.velocity.y;
			
			// The collider is on only while falling, so platforms are one-way: the player passes
			// up through them and lands on them from above.
			if(myRigidBody.velocity.y < 0 && !myCollider.enabled) {
				myCollider.enabled = true;
			} else if(myRigidBody.velocity.y > 0 && myCollider.enabled) {
				myCollider.enabled = false;
			}
			
			float accelMovement = LowPassFilterAccelerometer().x;
			// Tilt moves 2.5 times faster than keyboard input: a filtered x of 0.2 at 60 fps moves
			// 0.2 * (1/60) * 850 * 2.5 ≈ 7.1 units per frame.
			myTransform.Translate(accelMovement * Time.deltaTime * movementSpeed * 2.5f,0,0);

			myTransform.Translate(Input.GetAxis("Horizontal") * Time.deltaTime * movementSpeed, 0, 0);
		}
		
	}
	
	public virtual void OnCollisionEnter(Collision collision)
	{
		// Each platform or bird contact sets isCollide; collideType keeps the type of the last
		// matching contact.
		foreach (ContactPoint contact in collision.contacts) {
			if(contact.otherCollider.tag == "Platform") {
				Platform touchedPlatform = contact.otherCollider.GetComponent(typeof(Platform)) as Platform;
				
				collideType = touchedPlatform.type;
				if(collideType == (int)PlatformType.breakable || collideType == (int)PlatformType.removable) {
					touchedPlatform.Contacted();
				}
				
				isCollide = true;
				
				PlayBounce();
				// Type % 3 selects one of the sounds platform0 to platform2 loaded by MainUI.
				AudioManager.PlaySound("platform" + (collideType % 3));
				
			} else if(contact.otherCollider.tag == "Bird") {
				Bird collideBird = contact.otherCollider.GetComponent(typeof(Bird)) as Bird;
				
				collideBird.Contacted();
				
				// Birds bounce the player with the normal-platform force.
				collideType = (int)PlatformType.normal;
				isCollide = true;
				
				PlayBounce();
				AudioManager.PlaySound("bird");
			}
		}
	}
	
	public virtual void PlayBounce()
	{
		// Does not interrupt the growth animation started by EatAcorn.
		if(!bodyAnimation.IsPlaying("SquirrelTurnBig")) {
			if(playerSize == 0) {
				bodyAnimation.Play("SquirrelBounce");
			} else {
				bodyAnimation.Play("SquirrelBounceBig");
			}
		}
	}
	
	public virtual void EatAcorn()
	{
		// Acorns are ignored while flying, so playerSize stays 0 until FinishFly.
		if(GloVar.isFlying) {
			return;
		}
		
		playerSize++;
		gameUI.UpdateDisplayAcorn(playerSize);
		
		// The third acorn triggers flight: the display is left full until FinishFly redraws it,
		// the size resets, and a force of 2030 * 1.778 ≈ 3609 launches the player with the
		// collider off for 4.2 seconds.
		if(playerSize >= 3) {
			playerSize = 0;
			
			isCollide = false;
			GloVar.isFlying = true;
			
			myRigidBody.velocity = Vector3.zero;
			myRigidBody.AddForce(Vector3.up * 2030 * GloVar.aspectRatio);
			myCollider.enabled = false;
			Invoke("FinishFly", 4.2f);
			
			_smokeParticle.Play();
			AudioManager.PlaySound("specialJump");
			bodyAnimation.SetFrame("SquirrelBounceBig",3);
		} else {
			bodyAnimation.SetFrame("SquirrelTurnBig",0);
		}
		// Gravity grows with size: size 2 gives (-750 - 300) * 1.778 ≈ -1867, and after the third
		// acorn size 0 brings back -750 * 1.778.
		Physics.gravity = new Vector3(0, (-750-playerSize*150) * GloVar.aspectRatio, 0);
		
		AudioManager.PlaySound("acorn");
	}
	
	public virtual void EatFruit()
	{
		// The combo counts 1 to 7 and picks sounds fruit1 to fruit7; it stays at 7 after the
		// seventh fruit.
		fruitCombo = Mathf.Clamp(fruitCombo + 1, 1, 7);
		
		CancelInvoke("ClearFruitComboFast");
		// Both timers restart on every fruit: after 0.5 seconds without fruit a maxed-out combo
		// resets, and after 1.3 seconds any combo resets.
		Invoke("ClearFruitComboFast", 0.5f);
		
		CancelInvoke("ClearFruitCombo");
		Invoke("ClearFruitCombo", 1.3f);
		
		AudioManager.PlaySound("fruit" + fruitCombo);

		// During flight fruit only plays its sound; otherwise it gives the small jump of platform
		// type 0.
		if(GloVar.isFlying) {
			return;
		}
		
		myRigidBody.velocity = Vector3.zero;
		myRigidBody.AddForce(Vector3.up * jumpForce[0]);
		myCollider.enabled = false;
	}
	
	public virtual void ClearFruitComboFast()
	{
		if(fruitCombo >= 7) {
			fruitCombo = 0;
		}
	}
	
	public virtual void ClearFruitCombo()
	{
		fruitCombo = 0;
	}
	
	public virtual void EatProtection()
	{
		GloVar.isProtected = true;
		
		// Stopping the blink animation and restoring full alpha resets a shield that was already
		// blinking.
		protectionEffect.animation.Stop();
		protectionEffect.active = true;

		Color effectColor = protectionEffectSprite.color;
		effectColor.a = 1;
		protectionEffectSprite.color = effectColor;
		
		CancelInvoke("BlinkProtect");
		// Blinks from 3 seconds as a warning and ends at 5 seconds in FinishProtect; both timers
		// restart if another shield is picked up.
		Invoke("BlinkProtect", 3f);
		
		CancelInvoke("FinishProtect");
		Invoke("FinishProtect", 5f);
		
		AudioManager.PlaySound("protection");
	}
	
	public virtual void BlinkProtect()
	{
		protectionEffect.animation.Play();
	}
	

	public virtual void FinishProtect()
	{
		GloVar.isProtected = false;
		protectionEffect.active = false;
	}
	
	public virtual void FinishFly()
	{
		// After flight playerSize is 0, so this clears the acorn display that EatAcorn left full.
		gameUI.UpdateDisplayAcorn(playerSize);
		
		bodyAnimation.SetDefaultSprite();
		
		GloVar.isFlying = false;
	}

	
	public virtual void TriggerContact()
	{
		// Only sets a flag; Update kills the player on its next frame unless a bounce clears it
		// first.
		isTriggerDead = true;
	}

	public virtual void PlayerDead()
	{	
		isDead = true;
		myCollider.enabled = false;
		
		Quaternion rotation = myTransform.localRotation;
		rotation.x = 180;
		myTransform.localRotation = rotation;
		// Launches the player upward at 260 * 1.778 ≈ 462 with the collider off, so it falls
		// through everything until the bound checked in Update ends the game.
		myRigidBody.velocity = new Vector3(0, 260 * GloVar.aspectRatio, 0);
		AudioManager.PlaySound("gameOver");
	}
	
}
