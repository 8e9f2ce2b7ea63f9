/*
 * Plays a pet as a full-screen, frame-by-frame sprite animation whose frames, sounds and touch
 * regions come from a JSON config under Resources. Awake loads the config, queues the intro
 * animation (or default one if there is none) and starts the AnimationUpdate coroutine, which
 * swaps in a new frame every 0.1 seconds. Touch input in Update, voice repeater events and
 * ShowPetAnimation never switch animations directly: they queue one through SetNextPetAnimation,
 * and the coroutine applies it on its next tick via SetupNewAnimation. SetupNewAnimation resets
 * the frame counters, raises the touch events, pauses or resumes the voice repeater and starts the
 * animation's sound.
 */
using System.Collections;
using UnityEngine;
using HedgehogTeam.EasyTouch;
using System.Collections.Generic;

/// <summary>
/// Root object for JsonUtility, so its field names must match the keys in the config JSON.
/// </summary>
[System.Serializable]
public class AnimationConfigurationRecords
{
	public FrameAnimationRecord[] frameAnimations;
	public TouchAnimationRecord[] touchLocations;
}

/// <summary>
/// One animation entry; animationName is the lookup key, and animationPrefix names both the frame
/// folder and the frame file prefix under Animations.
/// </summary>
[System.Serializable]
public class FrameAnimationRecord
{
	public string animationName;
	public string animationPrefix;
	public int numberOfFrames;
	/// <summary>
	/// A value of 0 is turned into 1 the first time SetNextPetAnimation queues this record, and
	/// that change stays on the shared record.
	/// </summary>
	public int numberOfRepetitions;
	public bool touchEnabled;
	/// <summary>
	/// A non-empty value makes taps on this animation's region count toward the punch threshold in
	/// HandleTouch instead of simply replaying it.
	/// </summary>
	public string continuesTouchAnimation;
	public bool listeningEnabled;
	public string soundFile;
}

/// <summary>
/// Clickable rectangle in texture pixels; GetTouchAnimationRecord tests converted touch positions
/// against it with Rect.Contains.
/// </summary>
[System.Serializable]
public class TouchAnimationRecord
{
	public string touchAnimation;
	public int x;
	public int y;
	public int width;
	public int height;
}

[RequireComponent(typeof(SpriteRenderer))]
public class PetAnimationController : MonoBehaviour
{
	/// <summary>
	/// All four events are static, so every subscriber hears them from whichever controller raises
	/// them.
	/// </summary>
	public delegate void OnStartingAnimationWithTouchEnabledDelegate();
	public static event OnStartingAnimationWithTouchEnabledDelegate OnStartingAnimationWithTouchEnabled;

	public delegate void OnStartingAnimationWithTouchDisabledDelegate();
	public static event OnStartingAnimationWithTouchDisabledDelegate OnStartingAnimationWithTouchDisabled;

	public delegate void OnIntroAnimationStartedDelegate();
	public static event OnIntroAnimationStartedDelegate OnIntroAnimationStarted;

	public delegate void OnIntroAnimationEndedDelegate();
	public static event OnIntroAnimationEndedDelegate OnIntroAnimationEnded;

	private const string introAnimationName = "introAnimation";
	private const string defaultAnimationOneName = "defaultAnimationOne";
	private const string defaultAnimationTwoName = "defaultAnimationTwo";
	private const string defaultAnimationThreeName = "defaultAnimationThree";
	private const string listeningAnimationName = "listeningAnimation";
	private const string talkingAnimationName = "talkingAnimation";
	private const string pettingAnimationName = "pettingAnimation";
	private const string fetchingAnimationName = "fetchingAnimation";
	private const string hungryAnimationName = "hungryAnimation";
	private const string feedingAnimationName = "feedOneAnimation";
	/// <summary>
	/// Must exist in the config, because HandleTouch queues it by name and the dictionary lookup
	/// throws when the key is missing.
	/// </summary>
	private const string continuesTouchAnimationName = "fallingDownAnimation";

	private const string animationFolderName = "Animations";
	private const string animationConfigFileName = "animation_config";
	private const string soundFolderName = "Sounds";

	private SpriteRenderer backgroundSpriteRenderer;

	private float petImageTextureWidth;
	private float petImageTextureHeight;

	/// <summary>
	/// Keyed by animationName; every name queued by the constants above must be present here.
	/// </summary>
	private Dictionary<string, FrameAnimationRecord> frameAnimationRecords;
	private List<TouchAnimationRecord> touchAnimationRecords;
	/// <summary>
	/// Holds one clip per animation name that has a soundFile; SetupNewAnimation reads it only when
	/// soundFile is non-empty.
	/// </summary>
	private Dictionary<string, AudioClip> frameAnimationSoundRecords;

	/// <summary>
	/// Frame shown on the current tick. SetupNewAnimation sets it to -1 so the next increment shows
	/// frame 0; for the talking animation OnTalkingEvent sets it instead.
	/// </summary>
	private int currentAnimationIndex;
	private int currentAnimationRepetitionCount;

	private FrameAnimationRecord currentFrameAnimationRecord;
	/// <summary>
	/// Pending animation, applied on the next coroutine tick; null means nothing is queued, which
	/// the swipe and long-tap branches check before queuing petting.
	/// </summary>
	private FrameAnimationRecord nextFrameAnimationRecord;

	/// <summary>
	/// Height-based scale from texture pixels to screen pixels, so the texture fills the screen
	/// height and is cropped evenly at the sides.
	/// </summary>
	private float screenPixelRatioAgaintsPetImageTexture;
	/// <summary>
	/// Texture pixels hidden on each side. Example: texture 1500x1000 on a 1080x2160 screen gives
	/// ratio 2160/1000 = 2.16, visible width 1080/2.16 = 500, difference (1500 - 500)/2 = 500.
	/// </summary>
	private float screenAndPetImageTextureWidthDifference;

	private bool isInteractable = true;

	[SerializeField] private int maxAllowedFetchingBeforeFeeding;
	[SerializeField] private int continuesTouchAnimationThreshold;
	/// <summary>
	/// Taps counted on animations with continuesTouchAnimation set; reset only when an animation
	/// without that field is set up.
	/// </summary>
	private int punchCount = 0;

	[SerializeField] private VoiceRepeater voiceRepeater;

	/// <summary>
	/// Starts at -1 so the first talking frame never counts as a repeat.
	/// </summary>
	private int lastShownTalkingAnimationIndex = -1;
	private int fetchingAnimationCountSinceLastFeedingAnimation;

	private void Awake()
	{
		// RequireComponent guarantees this renderer exists; every frame sprite is assigned to it.
		this.backgroundSpriteRenderer = this.gameObject.GetComponent<SpriteRenderer>();

		// The FullscreenSpriteScaler must be on the same object, since GetComponent returns null
		// otherwise and the next line would fail.
		FullscreenSpriteScaler potentialFullscreenSpriteScaler = this.gameObject.GetComponent<FullscreenSpriteScaler>();
		Vector2 textureSize = potentialFullscreenSpriteScaler.GetTextureSize();
		this.petImageTextureWidth = textureSize.x;
		this.petImageTextureHeight = textureSize.y;

		this.screenPixelRatioAgaintsPetImageTexture = Screen.height / this.petImageTextureHeight;
		this.screenAndPetImageTextureWidthDifference = (this.petImageTextureWidth - (Screen.width / screenPixelRatioAgaintsPetImageTexture)) / 2;

		// The config must be loaded before the intro check below and before any
		// SetNextPetAnimation call.
		this.LoadAnimationConfigurationRecords();

		if (this.frameAnimationRecords.ContainsKey(introAnimationName))
		{
			if(OnIntroAnimationStarted != null)
			{
				OnIntroAnimationStarted();
			}
			this.SetNextPetAnimation(introAnimationName);
		}
		else
		{
			/* If we're stating default animation one we have to start the
			 * voice repeater service. (Since this is not the intro animation.)
			 * For the intro animation this is done when the intro animation
			 * ends in the AnimationUpdate coroutine. */
			this.SetNextPetAnimation(defaultAnimationOneName);
			this.voiceRepeater.StartService();
		}
		// The coroutine starts with an animation already queued, so its first tick runs
		// SetupNewAnimation while currentFrameAnimationRecord is still null.
		StartCoroutine("AnimationUpdate");
	}

	/// <summary>
	/// Subscribes to the static voice repeater events only while enabled; OnDisable removes exactly
	/// the same handlers.
	/// </summary>
	private void OnEnable() 
	{
		VoiceRepeater.OnStartListeningEvent += OnStartListeningEvent;
		VoiceRepeater.OnStartTalkingEvent += OnStartTalkingEvent;
		VoiceRepeater.OnTalkingEvent += OnTalkingEvent;
		VoiceRepeater.OnMuteLevelTalkingEvent += OnMuteLevelTalkingEvent;
		VoiceRepeater.OnEndTalkingEvent += OnEndTalkingEvent;
	}

	private void OnDisable() 
	{
		VoiceRepeater.OnStartListeningEvent -= OnStartListeningEvent;
		VoiceRepeater.OnStartTalkingEvent -= OnStartTalkingEvent;
		VoiceRepeater.OnTalkingEvent -= OnTalkingEvent;
		VoiceRepeater.OnMuteLevelTalkingEvent -= OnMuteLevelTalkingEvent;
		VoiceRepeater.OnEndTalkingEvent -= OnEndTalkingEvent;
	}

	private void Update()
	{
		if(this.isInteractable)
		{
			this.HandleTouch();
		}
	}

	/// <summary>
	/// Disabling mutes sound, pauses a started voice service and sends listening, talking or
	/// petting back to default one; enabling resumes the voice only if the current animation
	/// listens and the service is paused.
	/// </summary>
	public void SetIsInteractable(bool isEnabled)
	{
		this.isInteractable = isEnabled;

		if(this.isInteractable)
		{
			if(this.currentFrameAnimationRecord.listeningEnabled && this.voiceRepeater.currentServiceStatus == VoiceRepeater.ServiceStatus.Paused)
			{
				this.voiceRepeater.ResumeService();
			}

			SoundManager.SharedSoundManager.UnMuteSound();
		}
		else
		{			
			SoundManager.SharedSoundManager.MuteSound();

			if(this.voiceRepeater.currentServiceStatus == VoiceRepeater.ServiceStatus.Started)
			{
				this.voiceRepeater.PauseService();
			}

			if(currentFrameAnimationRecord.animationName == listeningAnimationName
				|| currentFrameAnimationRecord.animationName == talkingAnimationName
				|| currentFrameAnimationRecord.animationName == pettingAnimationName)
			{
				this.SetNextPetAnimation(defaultAnimationOneName);
			}
		}
	}

	/// <summary>
	/// Reads the current EasyTouch gesture every frame. On touch-enabled animations, taps queue the
	/// tapped region's animation, and swipes or long taps over a region queue petting. On other
	/// animations it only ends petting.
	/// </summary>
	private void HandleTouch()
	{
		Gesture currentInput = EasyTouch.current;

		if(this.currentFrameAnimationRecord.touchEnabled)
		{
			if(currentInput.type == EasyTouch.EvtType.On_SimpleTap)
			{
				TouchAnimationRecord potentialCurrentTouchRecord = this.GetTouchAnimationRecordForCurrentTouch();
				if(potentialCurrentTouchRecord != null)
				{
					// The region's animation name must be a config key, or this lookup throws.
					FrameAnimationRecord resultFrameAnimation = this.frameAnimationRecords[potentialCurrentTouchRecord.touchAnimation];
					if(string.IsNullOrEmpty(resultFrameAnimation.continuesTouchAnimation))
					{
						this.SetNextPetAnimation(potentialCurrentTouchRecord.touchAnimation);
					}
					else
					{
						// Example with threshold 3: taps 1 and 2 replay the region animation, tap
						// 3 has a 2-in-3 chance of falling down (Range(1, 4) yields 1 to 3 and 1
						// or 2 pass), and tap 4 onward always falls down until the count is reset.
						punchCount++;
						if (punchCount == continuesTouchAnimationThreshold)
						{
							int multipliedRand = UnityEngine.Random.Range(1, 4);
							if (multipliedRand < 3)
								this.SetNextPetAnimation (continuesTouchAnimationName);
							else
								this.SetNextPetAnimation(potentialCurrentTouchRecord.touchAnimation);
						}
						else if (punchCount > continuesTouchAnimationThreshold)
							this.SetNextPetAnimation (continuesTouchAnimationName);
						else
							this.SetNextPetAnimation(potentialCurrentTouchRecord.touchAnimation);
					}
				}
			}
			else if(currentInput.type == EasyTouch.EvtType.On_SwipeStart || 
				currentInput.type == EasyTouch.EvtType.On_LongTapStart)
			{
				TouchAnimationRecord potentialCurrentTouchRecord = this.GetTouchAnimationRecordForCurrentTouch();
				// Checking for a queued animation keeps petting from overriding an animation
				// already chosen for the next tick.
				if(potentialCurrentTouchRecord != null && this.nextFrameAnimationRecord == null)
				{
					this.SetNextPetAnimation(pettingAnimationName);
				}
			}
			else if(currentInput.type == EasyTouch.EvtType.On_Swipe)
			{
				TouchAnimationRecord potentialCurrentTouchRecord = this.GetTouchAnimationRecordForCurrentTouch();
				if(potentialCurrentTouchRecord != null && this.nextFrameAnimationRecord == null)
				{
					this.SetNextPetAnimation(pettingAnimationName);
				}
			}
		}
		else
		{
			if(currentInput.type == EasyTouch.EvtType.On_Swipe)
			{
				// A swipe that leaves every touch region while petting goes back to default one.
				if(this.currentFrameAnimationRecord.animationName == pettingAnimationName)
				{
					TouchAnimationRecord potentialCurrentTouchRecord = this.GetTouchAnimationRecordForCurrentTouch();
					if(potentialCurrentTouchRecord == null)
					{
						this.SetNextPetAnimation(defaultAnimationOneName);
					}
				}
			}
			else if(currentInput.type == EasyTouch.EvtType.On_SwipeEnd || 
				currentInput.type == EasyTouch.EvtType.On_LongTapEnd ||
				currentInput.type == EasyTouch.EvtType.None)
			{
				// Ends petting only after at least one full loop, so a short touch still shows the
				// whole petting cycle.
				if(this.currentFrameAnimationRecord.animationName == pettingAnimationName && this.currentAnimationRepetitionCount > 0)
				{
					this.SetNextPetAnimation(defaultAnimationOneName);
				}
			}
		}
	}

	/// <summary>
	/// Maps the touch from screen pixels to texture pixels; with ratio 2.16 and difference 500, a
	/// touch at (540, 1080) gives x = 250 + 500 = 750 and y = 1000 - 500 = 500.
	/// </summary>
	private TouchAnimationRecord GetTouchAnimationRecordForCurrentTouch()
	{
		Gesture touchGesture = EasyTouch.current;
		Vector2 currentTouchPosition = touchGesture.position;
		float x = (currentTouchPosition.x / this.screenPixelRatioAgaintsPetImageTexture) + this.screenAndPetImageTextureWidthDifference;
		// Subtracting from the texture height measures y from the texture edge opposite to the
		// screen's y origin, which is the frame the configured rectangles use.
		float y = this.petImageTextureHeight - (currentTouchPosition.y / this.screenPixelRatioAgaintsPetImageTexture);
		Vector2 convertedTouchPosition = new Vector2(x, y);

		TouchAnimationRecord result = this.GetTouchAnimationRecord(convertedTouchPosition);

		return result;
	}

	/// <summary>
	/// Runs for the controller's lifetime. Each tick frees the previous frame, applies any queued
	/// animation, picks the next frame index, then decodes and shows that frame.
	/// </summary>
	IEnumerator AnimationUpdate()
	{
		while (true)
		{
			if(this.backgroundSpriteRenderer.sprite != null)
			{
				// Every frame creates a new texture and sprite, so the previous pair must be
				// destroyed here. The texture goes first because it is reached through the sprite.
				DestroyImmediate(this.backgroundSpriteRenderer.sprite.texture, true);
				DestroyImmediate(this.backgroundSpriteRenderer.sprite, true);
			}
			
			if(nextFrameAnimationRecord != null)
			{
				this.SetupNewAnimation();
			}

			// Talking frames follow the sound level set by OnTalkingEvent. The index is clamped to
			// the frame range and, if it matches the last shown frame, moved by one so the mouth
			// keeps moving (last 2 and current 2 give 1; 0 and 0 give 1).
			if(this.currentFrameAnimationRecord.animationName == talkingAnimationName)
			{
				if(this.currentAnimationIndex < 0)
				{
					this.currentAnimationIndex = 0;
				}
				else if(this.currentAnimationIndex >= currentFrameAnimationRecord.numberOfFrames)
				{
					this.currentAnimationIndex = currentFrameAnimationRecord.numberOfFrames - 1;
				}

				if(this.currentAnimationIndex == this.lastShownTalkingAnimationIndex)
				{
					if(this.currentAnimationIndex == 0)
					{
						this.currentAnimationIndex += 1;
					}
					else
					{
						this.currentAnimationIndex--;
					}
				}

				this.lastShownTalkingAnimationIndex = this.currentAnimationIndex;
			}
			else
			{
				// At the end of the frames a repetition is counted. Listening and petting loop
				// without limit; other animations loop until numberOfRepetitions is reached and
				// are then replaced on this same tick.
				this.currentAnimationIndex++;
				if(this.currentAnimationIndex >= currentFrameAnimationRecord.numberOfFrames)
				{
					this.currentAnimationRepetitionCount++;
					if(this.currentFrameAnimationRecord.animationName == listeningAnimationName 
						|| this.currentFrameAnimationRecord.animationName == pettingAnimationName)
					{
						this.currentAnimationIndex = 0;
					}
					else if(this.currentAnimationRepetitionCount >= this.currentFrameAnimationRecord.numberOfRepetitions)
					{
						if(this.currentFrameAnimationRecord.animationName == introAnimationName)
						{
							if(OnIntroAnimationEnded != null)
							{
								OnIntroAnimationEnded();
							}							
							// The voice service starts here only after the intro; Awake starts it
							// directly when there is no intro. The intro then falls through to
							// default one below.
							this.voiceRepeater.StartService();
						}
						if(this.currentFrameAnimationRecord.animationName == defaultAnimationOneName)
						{
							// Two-in-three chance of default two, otherwise default three. The
							// immediate SetupNewAnimation sets the index to -1 and the += 1 makes
							// it 0, so the new animation's first frame shows on this tick.
							int multipliedRand = UnityEngine.Random.Range(1,4);
							if(multipliedRand < 3)
							{
								this.SetNextPetAnimation(defaultAnimationTwoName);
								this.SetupNewAnimation();
								this.currentAnimationIndex += 1;
							}
							else
							{
								this.SetNextPetAnimation(defaultAnimationThreeName);
								this.SetupNewAnimation();
								this.currentAnimationIndex += 1;
							}							
						}
						else
						{
							this.SetNextPetAnimation(defaultAnimationOneName);
							this.SetupNewAnimation();
							this.currentAnimationIndex += 1;
						}					
					}
					else
					{
						this.currentAnimationIndex = 0;
					}
				}
			}

			// Frames are numbered with three digits, so prefix "pet" at index 7 loads
			// "Animations/pet/pet_007".
			string imageName = this.currentFrameAnimationRecord.animationPrefix + "_" + this.currentAnimationIndex.ToString("D3");
			string imagePath = PetAnimationController.animationFolderName + "/" + this.currentFrameAnimationRecord.animationPrefix + "/" + imageName;

			// Frames are stored as raw image bytes in TextAssets; LoadImage resizes the 2x2
			// texture to the decoded image before it is compressed.
			TextAsset imageAsset = Resources.Load<TextAsset>(imagePath);
			Texture2D textureFromBytes = new Texture2D(2, 2, TextureFormat.ETC_RGB4, false);
			textureFromBytes.LoadImage(imageAsset.bytes);
			textureFromBytes.Compress(false);
			Sprite imageSprite = Sprite.Create(textureFromBytes, new Rect(0f, 0f, textureFromBytes.width, textureFromBytes.height), new Vector2(0.5f, 0.5f), 100f);

			this.backgroundSpriteRenderer.sprite = imageSprite;
			// About ten frames a second; a queued animation waits at most this long to start.
			yield return new WaitForSeconds(0.1f);
		}
	}

	/// <summary>
	/// Reads Animations/animation_config. A duplicate animationName makes Dictionary.Add throw, and
	/// each sound is loaded once from the Sounds folder at startup.
	/// </summary>
	private void LoadAnimationConfigurationRecords()
	{
		TextAsset animationConfigJson = Resources.Load<TextAsset>(PetAnimationController.animationFolderName + "/" + PetAnimationController.animationConfigFileName);
		AnimationConfigurationRecords animationRecords = JsonUtility.FromJson<AnimationConfigurationRecords>(animationConfigJson.text);

		this.frameAnimationRecords = new Dictionary<string, FrameAnimationRecord>();
		this.frameAnimationSoundRecords = new Dictionary<string, AudioClip>();
		for(int i = 0; i < animationRecords.frameAnimations.Length; i++)
		{
			this.frameAnimationRecords.Add(animationRecords.frameAnimations[i].animationName, animationRecords.frameAnimations[i]);
			if(!string.IsNullOrEmpty(animationRecords.frameAnimations[i].soundFile) &&
				!this.frameAnimationSoundRecords.ContainsKey(animationRecords.frameAnimations[i].animationName))
			{
				string soundFilePath = PetAnimationController.soundFolderName + "/" + animationRecords.frameAnimations[i].soundFile;
				AudioClip sound = Resources.Load<AudioClip>(soundFilePath);
				this.frameAnimationSoundRecords.Add(animationRecords.frameAnimations[i].animationName, sound);
			}
		}

		this.touchAnimationRecords = new List<TouchAnimationRecord>();
		// Regions keep config order, and GetTouchAnimationRecord returns the first match, so
		// earlier entries win where rectangles overlap.
		for(int i = 0; i < animationRecords.touchLocations.Length; i++)
		{
			this.touchAnimationRecords.Add(animationRecords.touchLocations[i]);
		}
	}

	/// <summary>
	/// Only queues the animation; if several calls come before the next tick, the last one wins.
	/// </summary>
	private void SetNextPetAnimation(string animationName)
	{
		FrameAnimationRecord frameAnimationRecord = this.frameAnimationRecords[animationName];
		frameAnimationRecord.numberOfRepetitions = frameAnimationRecord.numberOfRepetitions == 0 ? 1 : frameAnimationRecord.numberOfRepetitions;
		this.nextFrameAnimationRecord = frameAnimationRecord;
	}

	/// <summary>
	/// Runs only from the coroutine. It stops the outgoing animation's audio (talking pauses the
	/// voice service instead of stopping the sound), promotes the queued record and resets the
	/// counters, then raises the touch events, updates the fetch count, voice state and sound.
	/// </summary>
	private void SetupNewAnimation()
	{
        if(this.currentFrameAnimationRecord != null)
        {
            if(this.currentFrameAnimationRecord.animationName == talkingAnimationName)
			{
				if(this.voiceRepeater.currentServiceStatus == VoiceRepeater.ServiceStatus.Started)
				{
					this.voiceRepeater.PauseService();
				}
			}
			else
			{
                SoundManager.SharedSoundManager.StopSound();
			}
        }

		/* Clear the punch count, only when we're not going to 
		 * shorten the anim this allow the anim to finish */
		if (string.IsNullOrEmpty(this.nextFrameAnimationRecord.continuesTouchAnimation))
		{
			this.punchCount = 0;
		}
		this.currentFrameAnimationRecord = this.nextFrameAnimationRecord;
		this.nextFrameAnimationRecord = null;
		// Talking keeps its index because OnTalkingEvent may already have set it from the sound
		// level.
		if(this.currentFrameAnimationRecord.animationName != talkingAnimationName)
		{
			this.currentAnimationIndex = -1;
		}
		this.currentAnimationRepetitionCount = 0;

		if(this.currentFrameAnimationRecord.touchEnabled)
		{
			if(OnStartingAnimationWithTouchEnabled != null)
			{
				OnStartingAnimationWithTouchEnabled();
			}
		}
		else
		{
			if(OnStartingAnimationWithTouchDisabled != null)
			{
				OnStartingAnimationWithTouchDisabled();
			}
		}

		// Counts fetches since the last feeding; ShowPetAnimation compares this count with
		// maxAllowedFetchingBeforeFeeding.
		if(this.currentFrameAnimationRecord.animationName == fetchingAnimationName)
		{
			this.fetchingAnimationCountSinceLastFeedingAnimation++;
		}
		else if(this.currentFrameAnimationRecord.animationName == feedingAnimationName)
		{
			this.fetchingAnimationCountSinceLastFeedingAnimation = 0;
		}

		// Listening animations resume a paused service only while interactable; other animations
		// pause a started service unless they are the listening or talking animations driven by
		// that service.
		if(this.currentFrameAnimationRecord.listeningEnabled)
		{
			if(this.isInteractable && this.voiceRepeater.currentServiceStatus == VoiceRepeater.ServiceStatus.Paused)
			{
				this.voiceRepeater.ResumeService();
			}
		}
		else if(this.voiceRepeater.currentServiceStatus == VoiceRepeater.ServiceStatus.Started
				&& currentFrameAnimationRecord.animationName != listeningAnimationName
				&& currentFrameAnimationRecord.animationName != talkingAnimationName)
		{
			this.voiceRepeater.PauseService();
		}

		if(!string.IsNullOrEmpty(this.currentFrameAnimationRecord.soundFile))
		{
			// Petting passes true as the last PlaySound argument; every other sound passes false.
			if(this.currentFrameAnimationRecord.animationName == pettingAnimationName)
			{
				SoundManager.SharedSoundManager.PlaySound(false, this.frameAnimationSoundRecords[this.currentFrameAnimationRecord.animationName], true);
			}
			else
			{
				SoundManager.SharedSoundManager.PlaySound(false, this.frameAnimationSoundRecords[this.currentFrameAnimationRecord.animationName], false);
			}
		}
	}

	/// <summary>
	/// Linear scan that returns the first containing rectangle, or null when the point is in none.
	/// </summary>
	private TouchAnimationRecord GetTouchAnimationRecord(Vector2 touchPositionOnImage)
	{
		for(int i = 0; i < touchAnimationRecords.Count; i++)
		{
			Rect rect = new Rect(touchAnimationRecords[i].x, touchAnimationRecords[i].y, touchAnimationRecords[i].width, touchAnimationRecords[i].height);
			if(rect.Contains(touchPositionOnImage))
			{
				return touchAnimationRecords[i];
			}
		}
		return null;
	}

	/// <summary>
	/// Public entry for other scripts. With maxAllowedFetchingBeforeFeeding 3, after three fetch
	/// setups with no feeding set up in between, a fetch request shows hungry instead.
	/// </summary>
	public void ShowPetAnimation(string animationName)
	{
		if(animationName == fetchingAnimationName && fetchingAnimationCountSinceLastFeedingAnimation >= this.maxAllowedFetchingBeforeFeeding)
		{
			animationName = hungryAnimationName;
		}
		this.SetNextPetAnimation(animationName);
	}

	private void OnStartListeningEvent()
	{
		this.SetNextPetAnimation(listeningAnimationName);
	}

	private void OnStartTalkingEvent()
	{
		this.SetNextPetAnimation(talkingAnimationName);
	}

	/// <summary>
	/// Maps the level to a frame by dividing by 1.25 and truncating: 4.0 gives 3, and with 5 frames
	/// 9.0 gives 7, clamped to 4. The coroutine shows it on its next tick.
	/// </summary>
	private void OnTalkingEvent(float sound)
	{
		if(this.currentFrameAnimationRecord.animationName == talkingAnimationName)
		{
			int sectionIndexForSound = (int)(sound / 1.25f);
			
			if(sectionIndexForSound < 0)
			{
				sectionIndexForSound = 0;
			}
			else if(sectionIndexForSound >= this.currentFrameAnimationRecord.numberOfFrames)
			{
				sectionIndexForSound = currentFrameAnimationRecord.numberOfFrames - 1;
			}

			this.currentAnimationIndex = sectionIndexForSound;
		}
	}

	private void OnMuteLevelTalkingEvent(float sound)
	{
	}

	/// <summary>
	/// When talking ends, default one is queued, and SetupNewAnimation then pauses the voice
	/// repeater because the outgoing animation is talking.
	/// </summary>
	private void OnEndTalkingEvent()
	{
		this.SetNextPetAnimation(defaultAnimationOneName);
	}
}
