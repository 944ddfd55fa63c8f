/*
 * Runs one platform: SetType chooses its sprite and resets its motion, FixedUpdate slides moving
 * platforms side to side and drops broken ones, and PlayerController calls Contacted when the
 * player lands on it.
 */
using UnityEngine;

[System.Serializable]
public class Platform : MonoBehaviour
{
	private exSprite platformSprite;
	private exSpriteAnimation platformSpriteAnimation;
	
	private	 int [] platformsIndex;
	
	private GameObject myGameObject;
	private Transform myTransform;
	
	private bool moveLeft;
	private bool isDropDown;
	
	public	 int type;
	
	public virtual void Awake()
	{
		myGameObject = gameObject;
		myTransform = transform;
		
		platformSprite = GetComponent(typeof (exSprite)) as exSprite;
		platformSpriteAnimation = GetComponent(typeof (exSpriteAnimation)) as exSpriteAnimation;
		
		int totalPlatforms = 3;
		platformsIndex = new int[totalPlatforms];
		for(int i = 0; i < totalPlatforms; i++) {
			// Sprites "platform1" to "platform3" are looked up once; SetType indexes this array
			// with typeNum % 3.
			platformsIndex[i] = platformSprite.atlas.GetIndexByName("platform" + (i+1));
		}
	}
	
	public virtual void FixedUpdate()
	{
		// Checked in addition to timeScale so platforms stay put while the game is paused.
		if(GloVar.isPause) {
			return;
		}
		
		Vector3 pos;
		if(type == (int)PlatformType.move) {
			if(moveLeft) {
				// Moving platforms travel between x -330 and 330 at 5 units per physics step; the
				// direction flips on the step that reaches a bound, with no movement that step.
				if(myTransform.position.x <= -330) {
					moveLeft = false;
				} else {
					pos = myTransform.position;
					pos.x -= 5;
					myTransform.position = pos;
				}
			} else {
				if(myTransform.position.x >= 330) {
					moveLeft = true;
				} else {
					pos = myTransform.position;
					pos.x += 5;
					myTransform.position = pos;
				}
			}
		}
		
		if(isDropDown) {
			pos = myTransform.position;
			// Falls 20 * 1.778 ≈ 35.6 units per step; nothing here stops the fall.
			pos.y -= (20 * GloVar.aspectRatio);
			myTransform.position = pos;
		}
	}
	
	public virtual void SetType(int typeNum)
	{
		// Resets motion state so a platform given a new type starts moving left and is not
		// falling.
		moveLeft = true;
		isDropDown = false;
		
		platformSprite.SetSprite(platformSprite.atlas, platformsIndex[typeNum % 3], false);
		type = typeNum;
	}
	
	public virtual void Contacted()
	{
		// A breakable platform starts falling on first contact only; a removable one plays its
		// bounce animation on every contact.
		if(!isDropDown && type == (int)PlatformType.breakable) {
			isDropDown = true;
		} else if(type == (int)PlatformType.removable) {
			platformSpriteAnimation.Play("PlatformBounce");
		}
	}
}
