// Prefab templates: the horses (Resources "horses/<type>"), their deco rig and stroke-game
// hitboxes, the stable box, the stroke game, the riding horse, the challenges ("challenges/<name>")
// and the news banners (Resources "news_cache/<picture>").
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
	public static partial class Scenes
	{
		/// <summary>
		/// Each entry gets one prefab, registered as "horses/" plus the type name; a HorseType not
		/// in this list has no resource.
		/// </summary>
		static readonly HorseType[] HorseTypes =
		{
			HorseType.BigBrownHorse, HorseType.BigWhiteHorse, HorseType.PremiumPony, HorseType.Appaloosa, HorseType.ShireHorse, HorseType.Quarterhorse,
			HorseType.Clydesdale, HorseType.Mustang, HorseType.Knabstrupper, HorseType.Unicorn, HorseType.Tinker,
		};

		/// <summary>
		/// Expands to 15 names: each of the 5 gaits plus its "_l" and "_r" variants, such as trot,
		/// trot_l and trot_r. These are the names Run assigns to animLeft, animCenter and
		/// animRight.
		/// </summary>
		static readonly string[] RideClips = new[] { "idle", "back", "walk", "trot", "gallop" }.SelectMany(a => new[] { a, a + "_l", a + "_r" }).ToArray();

		/// <summary>
		/// Boot calls this inside a prefab scope. The deco rig and the stroke-game object are built
		/// once and shared by every horse prefab.
		/// </summary>
		static void Templates()
		{
			// Deco rig: one model per deco item, animated in step with the horse.
			GameObject rig = Obj("DecoRig");
			// The rig gets the same looping ride clips and one-shot jump as each horse's ride
			// object, so any clip the horse plays also exists on the rig.
			Anim(rig, 1, WrapMode.Loop, RideClips);
			Anim(rig, 1, WrapMode.Once, "jump");
			// Adds one child per Decos entry, named by DecoModel from the item's id and tab.
			foreach (var deco in Decos) Add<SkinnedMeshRenderer>(Obj(DecoModel(deco.id, deco.tab), rig.transform));

			// Stroke games: the hitbox is the "hitboxes" object itself, seen from cam_body.
			GameObject stuff = Obj("StrokeGameStuff");
			// The name "hitboxes" and the camera target "cam_body" match the hitboxNames and
			// cameraName that Variation gives every minigame.
			BoxCollider hitbox = Add<BoxCollider>(Obj("hitboxes", stuff.transform));
			hitbox.center = new Vector3(0, 1.5f, 0);
			hitbox.size = new Vector3(8, 6, 0.5f);
			Target("cam_body", stuff.transform, new Vector3(0, 1.5f, -3), Vector3.zero);

			foreach (HorseType type in HorseTypes)
			{
				HorsePrefab horse = Add<HorsePrefab>(Obj(type.ToString()));
				horse.horseType = type;
				GameObject ride = Obj("ride", horse.transform);
				Anim(ride, 1, WrapMode.Loop, RideClips);
				Anim(ride, 1, WrapMode.Once, "jump");
				horse.horseRide = ride.transform;
				// Only the rider object is listed as an object to hide.
				horse.hideObjects = new[] { Obj("rider", ride.transform).transform };
				GameObject stable = Obj("stable", horse.transform);
				Anim(stable, 2, WrapMode.Once, "idle", "groom", "brush", "wash", "water", "feed", "feet_up", "feet_clean", "feet_down");
				// The queue has a single set, "feet_clean", whose one animation has speed 0.
				Add<AnimationQueue>(stable).animationSets = new[] { new AnimationSet { name = "feet_clean", animations = new[] { new AnimationInstance("feet_clean") { speed = 0 } } } };
				horse.horseStable = stable.transform;
				GameObject ghost = Obj("ghost", horse.transform);
				Anim(ghost, 2, WrapMode.Loop, "idle");
				horse.ghostHorse = ghost.transform;
				// Every horse points to the same rig and stroke-game object; they are not copied
				// per horse.
				horse.pimpItemsPrefab = rig;
				horse.strokeGameStuff = stuff;
				horse.iconTexture = Tex(64, 64);
				EngineHost.RegisterResource("horses/" + type, horse.gameObject);
			}

			boxPrefab = Obj("Box");
			BoxCollider box = Add<BoxCollider>(boxPrefab);
			box.center = new Vector3(0, 1.5f, 0);
			box.size = new Vector3(4, 3, 4);
			Add<CameraTarget>(boxPrefab);
			Add<ClickBehaviorZoomTo>(boxPrefab);
			GameObject tag = Obj("barn_nametag", boxPrefab.transform);
			Add<HorseNametag>(tag);
			Add<InputField>(UiObj("NameInput", tag.transform));
			// The bucket's "full" clip is on the "feed_bucket" child, the name the Feed variation
			// gives as its static model.
			Anim(Obj("feed_bucket", boxPrefab.transform), 1, WrapMode.Once, "full");

			strokePrefab = Obj("StrokeGame");
			StrokeMinigame game = Add<StrokeMinigame>(strokePrefab);
			Add<AudioSource>(strokePrefab);
			// The info button calls OnInfoClicked on the stroke game root itself.
			game.infoButton = Btn("InfoButton", strokePrefab.transform, 890, 640, strokePrefab, "OnInfoClicked", 0, 40);
			game.progressBar = Bar("ProgressBar", strokePrefab.transform, 412, 720, 40);
			// One brush element with no parent is shared by all six variations.
			UIElement brush = Ui("Brush", null, 0, 0, 50);
			Add<GUITexture>(brush.gameObject).texture = Tex(64, 64);
			// Wash names Water as its follow-up, and Water names Wash as its parent. Only Feed has
			// a static model, and only ScratchFeet sets the feet flag. Required XP is 0 except for
			// Brush (40) and ScratchFeet (10).
			game.gameVariations = new[]
			{
				Variation(MinigameType.Groom, 0, "groom", brush),
				Variation(MinigameType.Brush, 40, "brush", brush),
				Variation(MinigameType.Wash, 0, "wash", brush, followUp: MinigameType.Water),
				Variation(MinigameType.Water, 0, "water", brush, parent: MinigameType.Wash),
				Variation(MinigameType.Feed, 0, "feed", brush, staticModel: "feed_bucket"),
				Variation(MinigameType.ScratchFeet, 10, "feet", brush, feet: true),
			};

			ridingHorsePrefab = RidingHorsePrefab();
			Challenges();
			// Each banner name is registered as a blank 768 by 256 texture under "news_cache/".
			foreach (string banner in new[] { "banner_ponyranch", "banner_ponyranch_de", "banner_dogpark", "banner_catvilla" })
				EngineHost.RegisterResource("news_cache/" + banner, Tex(768, 256));
		}

		/// <summary>
		/// Every variation gets the same rewards (10 XP, 10 energy) and a 60 second cooldown.
		/// followUp is true exactly when a follow-up type other than NONE is given. The sound name
		/// is the type plus "Sound", so Wash gives "WashSound".
		/// </summary>
		static MinigameVariation Variation(MinigameType type, int requiredXP, string animSet, UIElement brush, string staticModel = "",
			MinigameType followUp = MinigameType.NONE, MinigameType parent = MinigameType.NONE, bool feet = false)
		{
			return new MinigameVariation
			{
				minigameType = type, parentType = parent, requiredXP = requiredXP, rewardXP = 10, rewardEnergy = 10,
				cooldownSeconds = 60, brushImage = brush, infoImage = Tex(256, 256),
				maxStroke = 1.5f, cameraName = "cam_body", hitboxNames = new[] { "hitboxes" }, staticModelName = staticModel,
				staticAni = new AnimationClip("fill", 1), horseAnimSetName = animSet, followUp = followUp != MinigameType.NONE,
				followUpType = followUp, sound = Sound(type + "Sound", 1), stopSoundOnFingerHalt = true, scratchFeetHack = feet,
			};
		}

		/// <summary>
		/// The vertical shake is 0.001 times the absolute speed: gallop at 8 gives 0.008, reverse
		/// at -2 gives 0.002, and idle gives 0.
		/// </summary>
		static RunMode Run(WalkType type, float speed, string anim)
		{
			return new RunMode
			{
				walkType = type, speed = speed, slowdownDistance = 3, texture = Blank, shakeInfo = new SinusShakeInfo { maxMovement = new Vector3(0, 0.001f * Mathf.Abs(speed), 0) },
				animLeft = anim + "_l", animCenter = anim, animRight = anim + "_r", sound = Sound(anim + "Sound", 2),
			};
		}

		/// <summary>The ridden horse with its cameras and riding controls (gear slider, jump, camera
		/// switch, gate message, lap and penalty time).</summary>
		static GameObject RidingHorsePrefab()
		{
			GameObject root = Obj("RidingHorse");
			CameraSwitch cameras = Add<CameraSwitch>(root);
			GameObject go = Obj("Horse", root.transform);
			Add<CharacterController>(go);
			RidingHorse horse = Add<RidingHorse>(go);
			horse.audioSrc = Add<AudioSource>(go);
			horse.triggerPoint = Obj("TriggerPoint", go.transform).transform;
			horse.triggerPoint.localPosition = new Vector3(0, 0, 0.5f);
			Camera first = Add<Camera>(Obj("HorseCamera", go.transform));
			first.transform.localPosition = new Vector3(0, 2.2f, 0.3f);
			Add<SinusShake>(first.gameObject);
			Camera follow = Add<Camera>(Obj("FollowCamera", go.transform));
			follow.transform.localPosition = new Vector3(0, 4, -6);
			follow.transform.localRotation = Quaternion.Euler(20, 0, 0);
			// The first-person camera is index 0 and the follow camera index 1. CameraButton calls
			// OnNextCam on the root, which holds the CameraSwitch.
			cameras.cameras = new[] { first, follow };
			Transform ui = Ui("HorseUI", go.transform).transform;
			horse.horseUi = ui.gameObject;
			horse.jumpButton = Btn("JumpButton", ui, 880, 150, go, "OnJump", 0, 30);
			Add<JumpButton>(horse.jumpButton.gameObject);
			horse.gearSlider = Add<UIButtonSlider>(Pic("GearSlider", ui, 20, 100, Tex(60, 300), 30).gameObject);
			horse.gearIndicator = Icon("GearIndicator", ui, 90, 100, 30);
			horse.gateMessage = Txt("GateMessage", ui, 312, 600, "", 30);
			horse.timeText = Txt("TimeText", ui, 800, 700, "", 30);
			horse.penaltyText = Txt("PenaltyText", ui, 800, 660, "", 30);
			Btn("CameraButton", ui, 880, 300, root, "OnNextCam", 0, 30);
			// The modes are ordered from reverse to gallop, with speeds -2, 0, 2, 4 and 8.
			horse.runModes = new[] { Run(WalkType.Reverse, -2, "back"), Run(WalkType.Idle, 0, "idle"), Run(WalkType.Strode, 2, "walk"), Run(WalkType.Trod, 4, "trot"), Run(WalkType.Gallop, 8, "gallop") };
			return root;
		}

		/// <summary>Two challenges per riding hall group (the first unlocks the second) and one of
		/// the challenge pack; ids run from 0 without gaps.</summary>
		static void Challenges()
		{
			// One coin template with a particle child is passed to every challenge as its coin
			// prefab.
			Transform coin = Obj("Coin").transform;
			Add<ParticleSystem>(Obj("particle_collect", coin));
			int id = 0;
			// Each group takes two consecutive ids, and the pack takes one at the end. With two
			// hall groups the ids are 0 (unlocks 1), 1 (needs unlocking), 2 (unlocks 3), 3, and
			// then 4 for the pack. Only the first challenge of a group, and the pack, have the
			// tutorial.
			foreach (ChallengeGroup group in Halls.Select(h => h.group).Concat(new[] { ChallengeGroup.ChallengePack }))
			{
				Challenge(id, group, false, group == ChallengeGroup.ChallengePack ? -1 : id + 1, "NPC_TutorialRide", coin);
				id++;
				if (group == ChallengeGroup.ChallengePack) continue;
				Challenge(id, group, true, -1, "", coin);
				id++;
			}
		}

		/// <summary>A course along z: start gate, gate, jump gate with its landing zone, finish gate,
		/// and three coin spots (two get a coin).</summary>
		static void Challenge(int id, ChallengeGroup group, bool needsUnlock, int unlockId, string tutorial, Transform coin)
		{
			// Registered as "challenges/Challenge" plus the id, for example
			// "challenges/Challenge3".
			GateChallenge c = Add<GateChallenge>(Obj("Challenge" + id));
			c.challengeGroup = group;
			c.id = id;
			c.unlockId = unlockId;
			c.needsUnlock = needsUnlock;
			c.overviewImage = Blank;
			c.rewardXP = 10;
			c.targetTimeSeconds = 20;
			c.energyCost = 10;
			c.tutorialLocaId = tutorial;
			Gate(c, "gate01", 0);
			Gate(c, "gate02", 15);
			// The cast holds because passing true makes Gate add a JumpGate.
			JumpGate jump = (JumpGate)Gate(c, "gate03", 30, true);
			// The landing zone sits 9 units past the jump gate, at z 39 of the course, and is 10
			// units deep.
			jump.landingZone = Trigger("LandingZone", jump.transform, new Vector3(0, 1, 9), new Vector3(8, 4, 10));
			jump.messageLocaId = "GATE_JUMP";
			jump.tumbleSound = Add<AudioSource>(jump.gameObject);
			jump.tumbleSound.clip = Sound("TumbleSound", 1);
			jump.tumbleObjects = new[] { new TumbleAnimObject { animObject = Anim(Obj("Bar", jump.transform), 1, WrapMode.Once, "tumble"), animName = "tumble" } };
			Gate(c, "gate04", 45);
			// The coin spots are at z 8, 22 and 40 and are named coin0 to coin2.
			c.coins = new[] { 8f, 22f, 40f }.Select((z, i) => { Transform t = Obj("coin" + i, c.transform).transform; t.localPosition = new Vector3(0, 0.5f, z); return t; }).ToArray();
			c.coinPrefab = coin;
			EngineHost.RegisterResource("challenges/" + c.name, c.gameObject);
		}

		static Gate Gate(GateChallenge challenge, string name, float z, bool jump = false)
		{
			GameObject go = Obj(name, challenge.transform);
			go.transform.localPosition = new Vector3(0, 0, z);
			Gate gate = jump ? Add<JumpGate>(go) : Add<Gate>(go);
			// A jump gate's trigger is 8 units deep, twice the 4 of a normal gate.
			gate.triggerBox = Trigger("Trigger", go.transform, new Vector3(0, 1, 0), new Vector3(8, 4, jump ? 8 : 4));
			gate.allowedWalkTypes = new[] { WalkType.All };
			gate.soundPassedGate = ESound.RidingGatePassed;
			gate.soundFailedGate = ESound.RidingGateFailed;
			gate.arrowsToGate = Obj("hint_arrows", go.transform);
			return gate;
		}
	}
}
