// The game's levels: farm, stable, saddle house, the ride selections and the riding halls, each
// with the objects and components its code looks up.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Host
{
	public static partial class Scenes
	{
		// Riding halls: level, challenge group, first-visit text, selection level that lists it
		// (build index) and the in-app its icon needs.
		static readonly (string level, ChallengeGroup group, string firstVisit, int selection, InAppType inApp, string inAppId)[] Halls =
		{
			("_lvl_ridinghall", ChallengeGroup.Ridinghall, "NPC_FirstVisitRidinghall", 8, InAppType.ChallangePack, "ChallengePack"),
			("_lvl_outdoor", ChallengeGroup.Outdoor, "NPC_FirstVisitOutdoor", 7, InAppType.Outdoor, "Outdoor"),
			("_lvl_outdoor2", ChallengeGroup.Outdoor_iApp01, "NPC_FirstVisitOutdoor", 7, InAppType.Outdoor2, "Outdoor2"),
			("_lvl_outdoor3", ChallengeGroup.Outdoor_iApp02, "NPC_FirstVisitOutdoor", 7, InAppType.Outdoor3, "Outdoor3"),
			("_lvl_freeride", ChallengeGroup.Freeride, "NPC_FirstVisitFreeride", 6, InAppType.Freeride, "Freeride"),
			("_lvl_freeride_beach", ChallengeGroup.FreerideBeach, "NPC_FirstVisitFreeride", 6, InAppType.Freeride, "Freeride"),
			("_lvl_freeride_western", ChallengeGroup.FreerideWestern, "NPC_FirstVisitFreeride", 6, InAppType.Freeride, "Freeride"),
			("_lvl_freeride_winter", ChallengeGroup.FreerideWinter_Large, "NPC_FirstVisitFreeride", 6, InAppType.Freeride, "Freeride"),
			("_lvl_freeride_mountain", ChallengeGroup.Freeride_Mountain, "NPC_FirstVisitFreeride", 6, InAppType.MountainRide, "MountainRide"),
			("_lvl_freeride_desert", ChallengeGroup.Freeride_Desert, "NPC_FirstVisitFreeride", 6, InAppType.DesertRide, "DesertRide"),
		};

		/// <summary>
		/// StableLevel makes one button per entry at x = 80 + 180 * i, so these five sit at x 80,
		/// 260, 440, 620 and 800.
		/// </summary>
		static readonly MinigameType[] Minigames = { MinigameType.Groom, MinigameType.Brush, MinigameType.Wash, MinigameType.Feed, MinigameType.ScratchFeet };

		// Templates shared by the levels, made by Boot.
		static GameObject strokePrefab, boxPrefab, ridingHorsePrefab;

		static void Farm()
		{
			// The atmosphere player is made first so it has started when the farm switches it on.
			AtmoSoundPlayer atmo = Add<AtmoSoundPlayer>(Obj("Atmo"));
			// A clip of 20 * 44100 = 882000 mono samples at 44100 Hz.
			atmo.defaultAtmo = Sound("FarmAtmo", 20);
			// randomSounds and soundAreas can take Add right away because Add<T> fills unset
			// serialized lists with empty lists instead of null.
			atmo.randomSounds.Add(Sound("Birds", 2));
			// The rect spans -15..-5 on its first axis and -30..0 on its second; the stable house
			// at x = -10 falls inside the first range.
			atmo.soundAreas.Add(new AtmoSoundArea { rects = new List<Rect> { new Rect(-15, -30, 10, 30) }, clip = Sound("StableAtmo", 20), volume = 1 });
			GameObject root = Obj("Farm");
			// The object is parented only after it exists, so it stays the first object made while
			// still ending up under Farm.
			atmo.transform.SetParent(root.transform, false);
			HouseSelection farm = Add<HouseSelection>(root);
			// A local centre of (0, 12, -18) and a size of (30, 8, 16) span x -15..15, y 8..16 and
			// z -26..-10.
			farm.cameraArea = Trigger("CameraArea", root.transform, new Vector3(0, 12, -18), new Vector3(30, 8, 16));
			farm.saddleHouseLockGfx = Obj("SaddleHouseLock", root.transform);
			// Houses stand 5 apart from x = -10 to 10; null means the house needs no in-app,
			// otherwise the tuple gives its in-app, its id and the types that unlock it.
			farm.houses = new[]
			{
				House(root, "Stable", "_lvl_stable", -10, null),
				House(root, "RidingHall", "_lvl_ridinghall", -5, null),
				House(root, "RideSelection", "_lvl_rideselection", 0, (InAppType.Pony, "Freeride", new[] { InAppType.Freeride, InAppType.MountainRide, InAppType.DesertRide })),
				House(root, "Outdoor", "_lvl_outdoor_selection", 5, (InAppType.Outdoor, "Outdoor", new[] { InAppType.Outdoor, InAppType.Outdoor2, InAppType.Outdoor3 })),
				House(root, "SaddleHouse", "_lvl_saddlehouse", 10, null),
			};

			// The gift's body makes a tap on its collider reach the gift.
			Gift gift = Add<Gift>(Obj("Gift", root.transform, typeof(Rigidbody)));
			gift.transform.position = new Vector3(3, 0.5f, -4);
			gift.id = 1;
			gift.modelNormal = Obj("Normal", gift.transform).transform;
			gift.modelCollected = Obj("Collected", gift.transform).transform;
			// The collider sits on a child object, apart from the Normal and Collected models.
			Add<BoxCollider>(Obj("Collider", gift.transform));
			Add<ParticleSystem>(Obj("Sparkle", gift.transform));
		}

		/// <summary>A house: the building that is tapped (collider, zoom) and the House object the
		/// camera flies to, which the farm checks and hides while the store is shown.</summary>
		static House House(GameObject farm, string name, string level, float x, (InAppType type, string id, InAppType[] required)? inApp)
		{
			// The object is named after the house, e.g. "StableHouse", and levelName is the level
			// it leads to.
			House house = Add<House>(name + "House", farm.transform);
			house.levelName = level;
			house.transform.position = new Vector3(x, 3, -8);
			// The house object is set 5 units behind its building and pitched 15 degrees about x,
			// the view the camera flies to.
			house.transform.rotation = Quaternion.Euler(15, 0, 0);
			// The target sits on the House's own object, so zooming to it brings the camera to
			// this house.
			CameraTarget target = Add<CameraTarget>(house.gameObject);
			if (inApp != null)
			{
				InAppConnection c = Add<InAppConnection>(house.gameObject);
				c.inAppType = inApp.Value.type;
				c.inAppID = inApp.Value.id;
				c.requiredInAppType = inApp.Value.required;
				// The quick-buy ids come from the Catalogue entries whose type is in the required
				// list, in Catalogue order; with no match the array is empty.
				c.displayQuickBuyInAppID = Catalogue.Where(i => inApp.Value.required.Contains(i.type)).Select(i => i.id).ToArray();
			}
			// The tapped building is a separate object from the House, with a 4x4x4 box collider
			// whose click zooms to the target above.
			GameObject building = Obj(name + "Building", farm.transform);
			building.transform.position = new Vector3(x, 0.5f, -1.6f);
			Add<BoxCollider>(building).size = new Vector3(4, 4, 4);
			Add<ClickBehaviorZoomTo>(building).target = target;
			return house;
		}

		/// <summary>
		/// The position is local to parent, and the box starts as a trigger; callers that need a
		/// solid box clear isTrigger afterwards.
		/// </summary>
		static BoxCollider Trigger(string name, Transform parent, Vector3 position, Vector3 size)
		{
			BoxCollider box = Add<BoxCollider>(name, parent);
			box.transform.localPosition = position;
			box.size = size;
			box.isTrigger = true;
			return box;
		}

		static CameraTarget Target(string name, Transform parent, Vector3 position, Vector3 euler)
		{
			CameraTarget t = Add<CameraTarget>(name, parent);
			t.transform.localPosition = position;
			t.transform.localRotation = Quaternion.Euler(euler);
			return t;
		}

		/// <summary>
		/// The stroke and box templates must exist before this runs, since their references are
		/// copied as they stand.
		/// </summary>
		static void StableLevel()
		{
			GameObject root = Obj("Stable");
			Stable stable = Add<Stable>(root);
			stable.strokePrefab = strokePrefab;
			stable.boxPrefab = boxPrefab;
			Obj("_Stable", root.transform);
			// The overview looks at the boxes from the aisle; the current horse's box is in the middle.
			stable.startCamera = Target("StartCamera", root.transform, new Vector3(4, 1.5f, 0), new Vector3(0, -90, 0));
			// This target is not kept in any field; it lives only as the named child storeCamera
			// under root.
			Target("storeCamera", root.transform, new Vector3(4, 5, 25), new Vector3(30, -90, 0));
			using (EngineHost.PrefabScope())
			{
				// The popup is built and registered inside the prefab scope, before the scope is
				// disposed.
				GameObject popup = PopupObj(PopupType.MinigameSelection);
				for (int i = 0; i < Minigames.Length; i++)
				{
					// Each button calls OnStartStroking on root with data 0 and z 110; the
					// MinigameButton added next carries which minigame it starts.
					UIButton b = Btn("Minigame" + Minigames[i], popup.transform, 80 + 180 * i, 120, root, "OnStartStroking", 0, 110);
					Add<MinigameButton>(b.gameObject).minigameType = Minigames[i];
					// The cooldown bar hangs 25 units below its button at z 111, one above the
					// button's 110.
					Bar("Cooldown", b.transform, 0, -25, 111);
				}
				Register(popup);
			}
		}

		static void SaddleHouseLevel()
		{
			GameObject root = Obj("SaddleHouse");
			SaddleHouse house = Add<SaddleHouse>(root);
			// The five targets sit at x -1, -0.5, 0, 0.5 and 1 and are named by casting the index
			// to DecoTab.
			house.cameraTargets = Enumerable.Range(0, 5).Select(t => Target("Camera" + (DecoTab)t, root.transform, new Vector3(-1 + 0.5f * t, 1.5f, -4), Vector3.zero)).ToArray();
			// Index 3 is the target at x 0.5.
			house.startCamera = house.cameraTargets[3];
			house.horseContainer = Obj("HorseContainer", root.transform).transform;
			// All eight equip-button states share the one ButtonArt texture.
			house.m_EquipButtonActive = house.m_EquipButtonSelected = house.m_EquipButtonDisabled = house.m_EquipButtonInapp = house.m_EquipButtonInappPressed =
				house.m_EquipButtonBuyHorseshoe = house.m_EquipButtonBuyHorseshoePressed = house.m_EquipButtonDisabledHorseshoe = ButtonArt;
			house.showBackToFarmButton = false;
			using (EngineHost.PrefabScope())
			{
				GameObject popup = PopupObj(PopupType.PimpMyHorse);
				Btn("button_prevItem", popup.transform, 40, 360, root, "OnPrev", 0, 110);
				Btn("button_nextItem", popup.transform, 864, 360, root, "OnNext", 0, 110);
				UIButton equip = Btn("button_equip", popup.transform, 452, 120, root, "OnEquip", 0, 110);
				Txt("button_equip_price", equip.transform, 20, 10, "", 111);
				// Tabs sit at x 40, 170, 300, 430 and 560; each passes its index as the listener's
				// intData to OnSelectType.
				for (int tab = 0; tab < 5; tab++) Btn("Tab" + (DecoTab)tab, popup.transform, 40 + 130 * tab, 690, root, "OnSelectType", tab, 110);
				Register(popup);
			}
		}

		/// <summary>A ride selection: one icon per riding hall it lists, each a House with the in-app it needs.</summary>
		static void Selection<T>(string name, int buildIndex) where T : HouseInside
		{
			GameObject root = Obj(name);
			Add<T>(root).showProgressBars = false;
			int i = 0;
			// Build index 6 lists the five freeride halls, 7 the three outdoor halls and 8 the
			// single riding hall.
			foreach (var hall in Halls.Where(h => h.selection == buildIndex))
			{
				// Icons fill rows of three: x = 80, 380 and 680, y = 450, then 300 for the fourth
				// and later icons. Substring(4) keeps the underscore, giving names such as
				// "Icon_freeride".
				UIButton icon = Btn("Icon" + hall.level.Substring(4), root.transform, 80 + 300 * (i % 3), 450 - 150 * (i / 3), root, "OnIconClicked", 0, 30);
				icon.textureDisabled = Tex(120, 48);
				Add<House>(icon.gameObject).levelName = hall.level;
				// Only the type and id are set; other serialized fields of the connection keep
				// what Add gave them.
				InAppConnection c = Add<InAppConnection>(icon.gameObject);
				c.inAppType = hall.inApp;
				c.inAppID = hall.inAppId;
				i++;
			}
		}

		static void RidingHallLevel(string level, ChallengeGroup group, string firstVisit)
		{
			// Dropping the five-character "_lvl_" prefix names the root, e.g. "ridinghall".
			GameObject root = Obj(level.Substring(5));
			RidingHall hall = Add<RidingHall>(root);
			hall.challengeGroup = group;
			hall.firstVisitLocaId = firstVisit;
			hall.horsePrefab = ridingHorsePrefab;
			// The walk area spans x -20..20, y -5..5 and z -15..65.
			hall.walkArea = Trigger("WalkArea", root.transform, new Vector3(0, 0, 25), new Vector3(40, 10, 80));
			// The same helper builds the ground, then clears isTrigger so the box is solid; its
			// top face lies at y = 0.
			Trigger("Ground", root.transform, new Vector3(0, -0.5f, 25), new Vector3(100, 1, 100)).isTrigger = false;
			hall.startCamera = Target("StartCamera", root.transform, new Vector3(0, 10, -14), new Vector3(30, 0, 0));
			hall.showBackToFarmButton = false;
			hall.showProgressBars = false;
			// Only the Ridinghall group gets a banner index, the single value 1.
			if (group == ChallengeGroup.Ridinghall) hall.m_BannerAppearAfterChallengesIndex = new[] { 1 };
		}
	}
}
