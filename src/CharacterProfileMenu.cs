/*
 * Shows one gallery character's profile and lets the player spend resources on it. Reset reads the
 * current gallery character from the persistent data manager, spawns its car and avatar, and fills
 * the header, stats, ability slots, fragment progress and tabs; it runs on Start and after every
 * character switch. Three actions each pay first, then update the character, refresh the affected
 * UI and start an animation coroutine: a soft-coin level-up, a fragment-based sub-rarity upgrade
 * and an ability upgrade that also consumes objects. The improvingSubRarity and improvingHability
 * flags block overlapping actions and character switching until their coroutines end. Counters and
 * flags gathered along the way are sent to GameAnalytics in OnDestroy.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class CharacterProfileMenu : MonoBehaviour
{
	/// <summary>
	/// Parent of the spawned car. Its first child is destroyed when the character changes, and its
	/// sprite and mesh renderers are flashed by the level-up and upgrade animations.
	/// </summary>
	[SerializeField]
	private GameObject CharacterInstance;

	/// <summary>
	/// Header root, searched by child name for Level, Class Color, Badge, Character Name, Fill and
	/// Exp.
	/// </summary>
	[SerializeField]
	private GameObject CharacterUIInstance;

	/// <summary>
	/// SetUpUI and UpgradeAnimation index its first five children, each of which needs a Button and
	/// an Image.
	/// </summary>
	[SerializeField]
	private GameObject StarHolder;

	/// <summary>
	/// Ability slots. SetUpSkills reads indices 0 to 4, so at least five are expected; each needs a
	/// Button, an Image and children named Level, Lock, Selected, Arrow and Notification.
	/// </summary>
	[SerializeField]
	private GameObject[] Habilities;

	[SerializeField]
	private GameObject SkillPanel;

	/// <summary>
	/// Object requirement slots for the selected ability; SetUpObjects fills the first
	/// Constants.OBJ_PER_HABILITY_LEVEL_QUANTITY of them.
	/// </summary>
	[SerializeField]
	private GameObject[] Objects;

	/// <summary>
	/// Fragment area with children Piece, _Upgrade, _MaxSub, _Slider, Fill and Number, switched
	/// between three states by SetUpFragments.
	/// </summary>
	[SerializeField]
	private GameObject Fragments;

	/// <summary>
	/// Taken from the data manager's GalleryCharacter in Reset; every upgrade in this class is
	/// applied to this object.
	/// </summary>
	private Character character;

	/// <summary>
	/// GetSpriteForHability reads indices 0 to 14.
	/// </summary>
	[SerializeField]
	private Sprite[] buffsSprites;

	[SerializeField]
	private TextMeshProUGUI MoneyToLevelUp;

	[SerializeField]
	private TextMeshProUGUI MoneyToLevelUpHability;

	[SerializeField]
	private Button[] PanelTabs;

	/// <summary>
	/// Parallel to PanelTabs: SelectTab shows entry j only when tab j is selected.
	/// </summary>
	[SerializeField]
	private GameObject[] PanelContent;

	/// <summary>
	/// Maps each tab's GameObject to its index. Reset creates a new one before SetUpPanels adds to
	/// it, because adding the same tabs again would throw on duplicate keys.
	/// </summary>
	private Dictionary<GameObject, int> keys;

	/// <summary>
	/// Maps each object slot to its index for the search click handlers; SetUpObjects rebuilds it
	/// each time.
	/// </summary>
	private Dictionary<GameObject, int> keysObjects;

	[SerializeField]
	private TextMeshProUGUI[] StatText;

	[SerializeField]
	private TextMeshProUGUI[] StatTextNextLevel;

	[SerializeField]
	private TextMeshProUGUI LevelText;

	[SerializeField]
	private TextMeshProUGUI LevelTextNext;

	[SerializeField]
	private Image DescriptionBadge;

	[SerializeField]
	private TextMeshProUGUI DescriptionText;

	[SerializeField]
	private Button ButtonLevelUp;

	[SerializeField]
	private Button ButtonImproveHability;

	[SerializeField]
	private DALVIVAN_MainBarController mainbarController;

	[SerializeField]
	private GameObject FX_LevelUp;

	[SerializeField]
	private GameObject FX_UpgradeCharacter;

	[SerializeField]
	private GameObject FX_UpgradeStar;

	[SerializeField]
	private GameObject FX_UpgradeHability;

	[SerializeField]
	private GameObject PopUp_Level;

	[SerializeField]
	private Button PieceFinder;

	[SerializeField]
	private GameObject PieceFinderSearch;

	/// <summary>
	/// Set when the player can afford a level-up while their level equals the character's. Only
	/// Reset clears it, and it selects which counter OnDestroy reports.
	/// </summary>
	private bool canLevelUp;

	/// <summary>
	/// Set once SetUpFragments finds enough fragments for an upgrade; read only by OnDestroy.
	/// </summary>
	private bool canSubrarityUp;

	/// <summary>
	/// Counters for the analytics in OnDestroy. Reset zeroes them, so after a character switch they
	/// count only the character shown last.
	/// </summary>
	private int counterLevelUp;

	private int counterHabilityUp;

	private int counterSubrarityUp;

	/// <summary>
	/// Keeps PopUpLevel from running twice at once.
	/// </summary>
	private bool isShowingPopUpLevel;

	/// <summary>
	/// True only when SetUpFragments last found enough fragments for another upgrade. It is sent
	/// with the sub-rarity notification after the recount.
	/// </summary>
	private bool hasFragmentsToUpgrade;

	/// <summary>
	/// True from UpgradeSubRarity until the end of UpgradeAnimation. It blocks a second upgrade and
	/// character switching.
	/// </summary>
	private bool improvingSubRarity;

	/// <summary>
	/// Number of required objects the player holds in full, as returned by SetUpObjects for the
	/// selected ability.
	/// </summary>
	private int objectsAvailable;

	/// <summary>
	/// Soft-coin price of the selected ability's next level. ManageSetUpImproveButton sets it and
	/// PressImproveHability spends it.
	/// </summary>
	private int money;

	private Dictionary<GameObject, int> habilitiesKeys;

	/// <summary>
	/// True from PressImproveHability until FXHability ends. SelectHability, further upgrades and
	/// character switching are ignored meanwhile.
	/// </summary>
	private bool improvingHability;

	/// <summary>
	/// Whether the improve button was last enabled, sent with the ability upgrade notification.
	/// </summary>
	private bool hasObjectsToUpgradeObject;

	private bool functionality = true;

	/// <summary>
	/// Guards AdvanceCharacterAvailable against re-entry while Reset rebuilds the screen.
	/// </summary>
	private bool isChangingCharacter;

	private void Start()
	{
		Reset();
	}

	/// <summary>
	/// Rebuilds the whole screen for the current gallery character. The character must be read
	/// before any SetUp call, since they all read it. CheckButtonLevelUp, reached through
	/// SetUpGeneral, may set canLevelUp again right after it is cleared here.
	/// </summary>
	private void Reset()
	{
		canLevelUp = canSubrarityUp = false;
		counterLevelUp = counterHabilityUp = counterSubrarityUp = 0;
		keys = new Dictionary<GameObject, int>();
		keysObjects = new Dictionary<GameObject, int>();
		character = DALVIVAN_PersistentDataManager.Instance.GalleryCharacter;
		SetUpGeneral();
		SetUpSkills();
		SetUpStats();
		SetUpPanels();
		FX_LevelUp.SetActive(false);
		DALVIVAN_CharacterDataSender sender = new DALVIVAN_CharacterDataSender(character);
		DALVIVAN_EventManager.Instance.PostNotification(EVENT_TYPE.IGN_ENTER_CHARACTER_PROFILE, this, sender);
	}

	private void SetUpPanels()
	{
		// Every tab is made interactable and wired to SelectTab. RemoveAllListeners stops
		// listeners from piling up across repeated Resets, and copying the tab into current gives
		// each closure its own tab.
		for (int j = 0; j < PanelTabs.Length; j++)
		{
			PanelTabs[j].interactable = true;
			keys.Add(PanelTabs[j].gameObject, j);
			GameObject current = PanelTabs[j].gameObject;
			PanelTabs[j].onClick.RemoveAllListeners();
			PanelTabs[j].onClick.AddListener(delegate
			{
				SelectTab(keys[current]);
			});
		}
	}

	/// <summary>
	/// Marks one tab as active and shows its panel. The sprite is swapped only when needed, judged
	/// by the name UI_ChTab_Ac: the chosen tab takes its pressed sprite unless it already shows
	/// that name, and other tabs showing it fall back to their disabled sprite. The chosen tab's
	/// label is also taller (65 vs 50) and white instead of grey.
	/// </summary>
	private void SelectTab(int index)
	{
		DALVIVAN_EventManager.Instance.PostNotification(EVENT_TYPE.ON_CLICK_CHARACTER_TAB, this, null);
		for (int j = 0; j < PanelTabs.Length; j++)
		{
			if (j == index)
			{
				if (PanelTabs[j].GetComponent<Image>().sprite.name != "UI_ChTab_Ac")
				{
					PanelTabs[j].GetComponent<Image>().sprite = PanelTabs[j].spriteState.pressedSprite;
				}
			}
			else if (PanelTabs[j].GetComponent<Image>().sprite.name == "UI_ChTab_Ac")
			{
				PanelTabs[j].GetComponent<Image>().sprite = PanelTabs[j].spriteState.disabledSprite;
			}
			PanelContent[j].SetActive(j == index);
			TransformUtils.RecursiveFindChild(PanelTabs[j].transform, "Text").GetComponent<RectTransform>().sizeDelta = new Vector2(250f, (j == index) ? 65 : 50);
			TransformUtils.RecursiveFindChild(PanelTabs[j].transform, "Text").GetComponent<TextMeshProUGUI>().color = ((j == index) ? Color.white : new Color(0.69803923f, 0.6745098f, 0.654902f));
		}
	}

	/// <summary>
	/// Shows current stats and a preview of the next level. The preview is computed on a second
	/// Character built from the current one, given exactly ExperienceToNextLevel experience with an
	/// int.MaxValue cap, rather than on character itself.
	/// </summary>
	public void SetUpStats()
	{
		LevelText.text = "LEVEL " + character.Level;
		StatText[0].text = character.Stats["Attack"].ToString();
		StatText[1].text = character.Stats["Defense"].ToString();
		StatText[2].text = character.Stats["Health"].ToString();
		StatText[3].text = character.Stats["Speed"].ToString();
		StatText[4].text = character.Stats["Critical"].ToString();
		Character nextCharacter = new Character(character);
		nextCharacter.AddExp(DALVIVAN_PersistentDataManager.Instance.GetData().GlobalVariablesCollection, nextCharacter.ExperienceToNextLevel, int.MaxValue);
		LevelTextNext.text = nextCharacter.Level.ToString();
		StatTextNextLevel[0].text = nextCharacter.Stats["Attack"].ToString();
		StatTextNextLevel[1].text = nextCharacter.Stats["Defense"].ToString();
		StatTextNextLevel[2].text = nextCharacter.Stats["Health"].ToString();
		StatTextNextLevel[3].text = nextCharacter.Stats["Speed"].ToString();
		StatTextNextLevel[4].text = nextCharacter.Stats["Critical"].ToString();
		DescriptionBadge.sprite = character.Class.Badge;
		// Chooses the description from the class name; any other name leaves the text empty.
		switch (character.Class.Name)
		{
		case "Berserk":
			DescriptionText.text = LocalizationTexts.BERSERK_DESCRIPTION;
			break;
		case "Technologist":
			DescriptionText.text = LocalizationTexts.TECHNOLOGIST_DESCRIPTION;
			break;
		case "Scientist":
			DescriptionText.text = LocalizationTexts.SCIENTIST_DESCRIPTION;
			break;
		case "Pilot":
			DescriptionText.text = LocalizationTexts.PILOT_DESCRIPTION;
			break;
		case "Lunatic":
			DescriptionText.text = LocalizationTexts.LUNATIC_DESCRIPTION;
			break;
		default:
			DescriptionText.text = string.Empty;
			break;
		}
	}

	/// <summary>
	/// Spawns the character's car under CharacterInstance and puts the avatar on the car's child
	/// named Avatar. The car becomes CharacterInstance's first child, which
	/// AdvanceCharacterAvailable destroys later.
	/// </summary>
	private void SetUpGeneral()
	{
		SetUpUI();
		GameObject car = Object.Instantiate(character.Car, Vector3.zero, Quaternion.identity, CharacterInstance.transform);
		// Uses the prefab's own position as the local offset under the holder.
		car.transform.localPosition = character.Car.transform.position;
		GameObject avatar = Object.Instantiate(character.Avatar);
		avatar.transform.parent = TransformUtils.RecursiveFindChild(car.transform, "Avatar");
		// Set after parenting, so this local x scale of -1 mirrors the avatar relative to the car.
		avatar.transform.localScale = new Vector3(-1f, 1f, 1f);
		avatar.transform.localPosition = new Vector3(0f, 0f, 0f);
		DALVIVAN_EventManager.Instance.PostNotification(EVENT_TYPE.MENU_HAS_CAR, this, car.transform);
	}

	/// <summary>
	/// Fills the header and stars. When buttonFunctionality is false the existing level-up listener
	/// is kept, which still works because it reads character and player data at click time.
	/// </summary>
	private void SetUpUI(bool buttonFunctionality = true)
	{
		TransformUtils.RecursiveFindChild(CharacterUIInstance.transform, "Level").GetComponent<TextMeshProUGUI>().text = character.Level.ToString();
		TransformUtils.RecursiveFindChild(CharacterUIInstance.transform, "Class Color").GetComponent<Image>().sprite = character.Class.Icon;
		TransformUtils.RecursiveFindChild(CharacterUIInstance.transform, "Badge").GetComponent<Image>().sprite = character.Class.Badge;
		TransformUtils.RecursiveFindChild(CharacterUIInstance.transform, "Character Name").GetComponent<TextMeshProUGUI>().text = character.Name;
		// The bar is experience over the level's total. For example, 30 experience with 70 to go
		// gives a fill of 0.3 and the text "30/100 EXP".
		TransformUtils.RecursiveFindChild(CharacterUIInstance.transform, "Fill").GetComponent<Image>().fillAmount = (float)character.Experience / (character.ExperienceToNextLevel + character.Experience);
		TransformUtils.RecursiveFindChild(CharacterUIInstance.transform, "Exp").GetComponent<TextMeshProUGUI>().text = character.Experience + "/" + (character.ExperienceToNextLevel + character.Experience) + " EXP";
		CheckButtonLevelUp(buttonFunctionality);
		MoneyToLevelUp.text = character.MoneyToNextLevel.ToString();
		// Shows 3 + MinimumSubRarity stars and makes the first SubRarity + MinimumSubRarity of
		// them interactable. With MinimumSubRarity 1 and SubRarity 2, four stars are shown and the
		// first three are interactable.
		for (int i = 0; i < 5; i++)
		{
			StarHolder.transform.GetChild(i).gameObject.SetActive(i < 3 + character.Rarity.MinimumSubRarity);
			StarHolder.transform.GetChild(i).GetComponent<Button>().interactable = i < character.SubRarity + character.Rarity.MinimumSubRarity;
			StarHolder.transform.GetChild(i).GetComponent<Image>().sprite = character.Rarity.Star;
		}
	}

	/// <summary>
	/// The button is clickable whenever the player holds at least MoneyToNextLevel soft coin. It is
	/// fully opaque only when the player's level is above the character's and dimmed to 0.75
	/// otherwise. The design event fires on every call that finds enough coin.
	/// </summary>
	private void CheckButtonLevelUp(bool buttonFunctionality)
	{
		if (DALVIVAN_PersistentDataManager.Instance.GetData().Player.SoftCoin >= character.MoneyToNextLevel)
		{
			GameAnalyticsSDK.GameAnalytics.NewDesignEvent("CharacterProfile:LevelUpAvailable");
			ButtonLevelUp.interactable = true;
			ButtonLevelUp.GetComponent<CanvasGroup>().alpha = ((DALVIVAN_PersistentDataManager.Instance.GetData().Player.Level > character.Level) ? 1f : 0.75f);
			if (buttonFunctionality)
			{
				ButtonLevelUp.onClick.RemoveAllListeners();
				ButtonLevelUp.onClick.AddListener(delegate
				{
					// When the player's level equals the character's, a click only shows the
					// pop-up. Otherwise it pays, levels up and refreshes before saving.
					// SetUpUI(false) keeps this handler from replacing itself while it runs.
					if (DALVIVAN_PersistentDataManager.Instance.GetData().Player.Level == character.Level)
					{
						StartCoroutine(PopUpLevel());
					}
					else
					{
						DALVIVAN_PersistentDataManager.Instance.RemoveCurrency(ShopItemBase.ShopCoin.SOFTCOIN, character.MoneyToNextLevel);
						GameAnalyticsSDK.GameAnalytics.NewResourceEvent(GameAnalyticsSDK.GAResourceFlowType.Sink, "Softcoin", character.MoneyToNextLevel, "Character", "LevelUpC");
						character.LevelUpWithMoney(DALVIVAN_PersistentDataManager.Instance.GetData().GlobalVariablesCollection);
						SetUpUI(false);
						mainbarController.UpdateData();
						SetUpStats();
						StartCoroutine(LevelUp());
						DALVIVAN_EventManager.Instance.PostNotification(EVENT_TYPE.ON_CHARACTER_LEVEL_UP, this, null);
						DALVIVAN_PersistentDataManager.Instance.SavePlayerData();
					}
				});
			}
			if (DALVIVAN_PersistentDataManager.Instance.GetData().Player.Level == character.Level)
			{
				canLevelUp = true;
			}
		}
		else
		{
			ButtonLevelUp.interactable = false;
			ButtonLevelUp.GetComponent<CanvasGroup>().alpha = 0.5f;
		}
	}

	/// <summary>
	/// Shows the level pop-up for three seconds. Child 1's scale is stored beforehand, and both it
	/// and Advisor Alpha are reset afterwards, so scale changes made while the pop-up was shown do
	/// not carry into the next showing.
	/// </summary>
	private IEnumerator PopUpLevel()
	{
		if (isShowingPopUpLevel)
		{
			yield break;
		}
		isShowingPopUpLevel = true;
		Vector3 localScale = PopUp_Level.transform.GetChild(1).localScale;
		PopUp_Level.SetActive(true);
		yield return new WaitForSeconds(3f);
		PopUp_Level.SetActive(false);
		TransformUtils.RecursiveFindChild(PopUp_Level.transform, "Advisor Alpha").localScale = Vector3.one;
		PopUp_Level.transform.GetChild(1).localScale = localScale;
		isShowingPopUpLevel = false;
	}

	/// <summary>
	/// UpdateHabilities runs first so the slots reflect the current list. Slot i is locked when i
	/// is at least SubRarity + MinimumSubRarity: with MinimumSubRarity 1 and SubRarity 1, slots 0
	/// and 1 are open and 2 to 4 locked. Slot 0 is then selected, which assumes the character has
	/// at least one ability.
	/// </summary>
	public void SetUpSkills()
	{
		character.UpdateHabilities();
		for (int i = 0; i < 5; i++)
		{
			Habilities[i].SetActive(i < character.Habilities.Count);
			if (i < character.Habilities.Count)
			{
				SetUpHability(Habilities[i], character.Habilities[i], character.SubRarity + character.Rarity.MinimumSubRarity <= i, i);
				SetUpHabilityNotification(Habilities[i], DALVIVAN_IGNotificationManager.Instance.HasCharacterHabilityAt(character.Name, i), character.Habilities[i].Level >= 5);
			}
		}
		SelectHability(0);
		SetUpFragments();
	}

	/// <summary>
	/// A negative value from player data means the manager's own figure is used. There are three
	/// states: the maximum sub-rarity is reached; fragments are short, so the slider and a search
	/// shortcut are shown (12 of 30 gives a fill of 0.4); or enough are held, so the upgrade is
	/// offered.
	/// </summary>
	private void SetUpFragments()
	{
		int fragmentsOwned = DALVIVAN_PersistentDataManager.Instance.GetData().Player.Fragments.QuantityOf(character.Name);
		int fragmentsNeeded = DALVIVAN_PersistentDataManager.Instance.GetData().Player.FragmentsToUpgradeCharacter(character.Name);
		if (fragmentsNeeded < 0)
		{
			fragmentsNeeded = DALVIVAN_PersistentDataManager.Instance.FragmentsToUpgradeCharacter(character.Name);
		}
		TransformUtils.RecursiveFindChild(Fragments.transform, "Piece").GetComponent<Image>().sprite = character.SmallIcon;
		if (character.SubRarity == character.Rarity.SubRarityQuantity)
		{
			TransformUtils.RecursiveFindChild(Fragments.transform, "_Upgrade").gameObject.SetActive(false);
			TransformUtils.RecursiveFindChild(Fragments.transform, "_MaxSub").gameObject.SetActive(true);
			TransformUtils.RecursiveFindChild(Fragments.transform, "_Slider").gameObject.SetActive(false);
			PieceFinder.onClick.RemoveAllListeners();
			PieceFinderSearch.SetActive(false);
			hasFragmentsToUpgrade = false;
		}
		else if (fragmentsOwned < fragmentsNeeded)
		{
			TransformUtils.RecursiveFindChild(Fragments.transform, "_Upgrade").gameObject.SetActive(false);
			TransformUtils.RecursiveFindChild(Fragments.transform, "_MaxSub").gameObject.SetActive(false);
			TransformUtils.RecursiveFindChild(Fragments.transform, "_Slider").gameObject.SetActive(true);
			// Here fragmentsOwned < fragmentsNeeded holds, so the fill ratio stays below 1.
			TransformUtils.RecursiveFindChild(Fragments.transform, "Fill").GetComponent<Image>().fillAmount = (float)fragmentsOwned / fragmentsNeeded;
			TransformUtils.RecursiveFindChild(Fragments.transform, "Number").GetComponent<TextMeshProUGUI>().text = fragmentsOwned + "/" + fragmentsNeeded;
			PieceFinder.onClick.RemoveAllListeners();
			// Registers a fragment search for this character and changes to the SearchItems scene.
			PieceFinder.onClick.AddListener(delegate
			{
				DALVIVAN_PersistentDataManager.Instance.Search(DALVIVAN_PersistentDataManager.SearchType.FRAGMENT, character.Name);
				DALVIVAN_EventManager.Instance.PostNotification(EVENT_TYPE.CHANGE_SCENE, this, new DALVIVAN_ChangeSceneSender
				{
					sceneName = "SearchItems"
				});
			});
			PieceFinderSearch.SetActive(true);
			hasFragmentsToUpgrade = false;
		}
		else
		{
			canSubrarityUp = true;
			GameAnalyticsSDK.GameAnalytics.NewDesignEvent("CharacterProfile:SubrarityUpAvailable");
			TransformUtils.RecursiveFindChild(Fragments.transform, "_Upgrade").gameObject.SetActive(true);
			TransformUtils.RecursiveFindChild(Fragments.transform, "_MaxSub").gameObject.SetActive(false);
			TransformUtils.RecursiveFindChild(Fragments.transform, "_Slider").gameObject.SetActive(false);
			PieceFinder.onClick.RemoveAllListeners();
			PieceFinderSearch.SetActive(false);
			hasFragmentsToUpgrade = true;
		}
	}

	/// <summary>
	/// Pays fragments, advances the sub-rarity and starts the unlock animation. SetUpFragments runs
	/// before the notification, so hasFragmentsToUpgrade tells whether a further upgrade is already
	/// affordable.
	/// </summary>
	public void UpgradeSubRarity()
	{
		if (!improvingSubRarity)
		{
			improvingSubRarity = true;
			// The cost is read again from player data. If that value is negative, the manager's
			// default amount used for the display is taken, as in SetUpFragments.
			int cost = DALVIVAN_PersistentDataManager.Instance.GetData().Player.FragmentsToUpgradeCharacter(character.Name);
			DALVIVAN_PersistentDataManager.Instance.GetData().Player.Fragments.RemoveObjects(character.Name, (cost < 0) ? DALVIVAN_PersistentDataManager.Instance.FragmentsToUpgradeCharacter(character.Name) : cost);
			character.SubRarityAdvance(DALVIVAN_PersistentDataManager.Instance.GetData().GlobalVariablesCollection);
			SetUpFragments();
			StartCoroutine(UpgradeAnimation());
			DALVIVAN_EventManager.Instance.PostNotification(EVENT_TYPE.IGN_UPGRADE_SUBRARITY, this, new DALVIVAN_IGN_UpgradeSubRaritySender(character, hasFragmentsToUpgrade));
			counterSubrarityUp++;
		}
	}

	/// <summary>
	/// Plays the sub-rarity animation and unlocks the newly earned ability. Reading material gives
	/// each renderer its own material instance, whose _BlendColor is ramped from clear to white
	/// over 0.75 s and back. Meanwhile the character rises 0.5 units over 1 s and drops back after
	/// a 1 s delay.
	/// </summary>
	private IEnumerator UpgradeAnimation()
	{
		DALVIVAN_EventManager.Instance.PostNotification(EVENT_TYPE.ON_ANIMATION_IMPROVE_SUBRARITY, this, null);
		FX_UpgradeCharacter.SetActive(true);
		SpriteRenderer[] avatarRenderers = CharacterInstance.GetComponentsInChildren<SpriteRenderer>();
		MeshRenderer[] avatarMeshRenderers = CharacterInstance.GetComponentsInChildren<MeshRenderer>();
		foreach (SpriteRenderer spriteRenderer in avatarRenderers)
		{
			spriteRenderer.material.SetColor("_BlendColor", Color.clear);
		}
		foreach (MeshRenderer meshRenderer in avatarMeshRenderers)
		{
			meshRenderer.material.SetColor("_BlendColor", Color.clear);
		}
		CharacterInstance.transform.DOMoveY(0.5f, 1f).SetRelative();
		CharacterInstance.transform.DOMoveY(-0.5f, 1f).SetRelative().SetDelay(1f);
		float delta = 0f;
		while (delta < 0.75f)
		{
			foreach (SpriteRenderer spriteRenderer in avatarRenderers)
			{
				spriteRenderer.material.SetColor("_BlendColor", Color.Lerp(Color.clear, Color.white, delta / 0.75f));
			}
			foreach (MeshRenderer meshRenderer in avatarMeshRenderers)
			{
				meshRenderer.material.SetColor("_BlendColor", Color.Lerp(Color.clear, Color.white, delta / 0.75f));
			}
			delta += Time.deltaTime;
			yield return null;
		}
		// Color.Lerp clamps its factor, so once delta falls to zero or below the colour is exactly
		// clear and this loop ends. It reads the first sprite renderer, so at least one is
		// expected.
		while (avatarRenderers[0].material.GetColor("_BlendColor") != Color.clear)
		{
			foreach (SpriteRenderer spriteRenderer in avatarRenderers)
			{
				spriteRenderer.material.SetColor("_BlendColor", Color.Lerp(Color.clear, Color.white, delta / 0.75f));
			}
			foreach (MeshRenderer meshRenderer in avatarMeshRenderers)
			{
				meshRenderer.material.SetColor("_BlendColor", Color.Lerp(Color.clear, Color.white, delta / 0.75f));
			}
			delta -= Time.deltaTime;
			yield return null;
		}
		DALVIVAN_EventManager.Instance.PostNotification(EVENT_TYPE.ON_ANIMATION_IMPROVE_STAR, this, null);
		TransformUtils.RecursiveFindChild(FX_UpgradeStar.transform, "UI_Star").GetComponent<Image>().sprite = character.Rarity.Star;
		// SubRarity + MinimumSubRarity - 1 is the star just earned and also the ability slot just
		// unlocked. If MinimumSubRarity is 1 and SubRarity went from 1 to 2, that index is 2, and
		// slot 2 is no longer below the lock limit of 3 used in SetUpSkills.
		FX_UpgradeStar.transform.position = StarHolder.transform.GetChild(character.SubRarity + character.Rarity.MinimumSubRarity - 1).position;
		FX_UpgradeStar.SetActive(true);
		yield return new WaitForSeconds(0.5f);
		FX_UpgradeCharacter.SetActive(false);
		yield return new WaitForSeconds(1f);
		StarHolder.transform.GetChild(character.SubRarity + character.Rarity.MinimumSubRarity - 1).GetComponent<Button>().interactable = true;
		FX_UpgradeStar.SetActive(false);
		SelectTab(0);
		// The ability is marked active before it is selected, so SetUpImproveHabilityButton's
		// Activated check already passes. SelectHability still runs here because only
		// improvingHability blocks it.
		character.Habilities[character.SubRarity + character.Rarity.MinimumSubRarity - 1].Activated = true;
		DALVIVAN_PersistentDataManager.Instance.CheckIGNAfterObject();
		SelectHability(character.SubRarity + character.Rarity.MinimumSubRarity - 1);
		FX_UpgradeHability.transform.position = Habilities[character.SubRarity + character.Rarity.MinimumSubRarity - 1].transform.position;
		DALVIVAN_EventManager.Instance.PostNotification(EVENT_TYPE.ON_ANIMATION_UNLOCK_ABILITY, this, null);
		FX_UpgradeHability.SetActive(true);
		yield return new WaitForSeconds(0.75f);
		Habilities[character.SubRarity + character.Rarity.MinimumSubRarity - 1].GetComponent<Button>().interactable = true;
		Habilities[character.SubRarity + character.Rarity.MinimumSubRarity - 1].GetComponent<Image>().color = Color.white;
		TransformUtils.RecursiveFindChild(Habilities[character.SubRarity + character.Rarity.MinimumSubRarity - 1].transform, "Lock").gameObject.SetActive(false);
		TransformUtils.RecursiveFindChild(Habilities[character.SubRarity + character.Rarity.MinimumSubRarity - 1].transform, "Level").gameObject.SetActive(true);
		yield return new WaitForSeconds(0.75f);
		FX_UpgradeHability.SetActive(false);
		// All slots are redrawn with the new lock limit before the flag is cleared.
		for (int i = 0; i < character.Habilities.Count; i++)
		{
			SetUpHability(Habilities[i], character.Habilities[i], character.SubRarity + character.Rarity.MinimumSubRarity <= i, i);
			SetUpHabilityNotification(Habilities[i], DALVIVAN_IGNotificationManager.Instance.HasCharacterHabilityAt(character.Name, i), character.Habilities[i].Level >= 5);
		}
		improvingSubRarity = false;
	}

	/// <summary>
	/// Draws one ability slot and makes a click select it. The level label is one-based and shows
	/// MAX at stored level 5: level 0 shows 1, level 4 shows 5.
	/// </summary>
	private void SetUpHability(GameObject habilitySlot, Hability hability, bool locked, int i)
	{
		// The button's EventTrigger is added on the first call and reused by later ones, so a
		// click fires one entry.
		EventTrigger eventTrigger = habilitySlot.GetComponent<EventTrigger>();
		if (eventTrigger == null)
		{
			eventTrigger = habilitySlot.GetComponent<Button>().gameObject.AddComponent<EventTrigger>();
		}
		EventTrigger.Entry entry = new EventTrigger.Entry
		{
			eventID = EventTriggerType.PointerClick
		};
		// Captures the slot index i, so each slot selects its own ability.
		entry.callback.AddListener(delegate
		{
			SelectHability(i);
			DALVIVAN_EventManager.Instance.PostNotification(EVENT_TYPE.ON_CLICK_ABILITY, this, null);
		});
		eventTrigger.triggers.Clear();
		eventTrigger.triggers.Add(entry);
		habilitySlot.GetComponent<Button>().interactable = !locked;
		habilitySlot.GetComponent<Image>().sprite = hability.Icon;
		habilitySlot.GetComponent<Image>().color = (locked ? new Color(0.39607844f, 0.40784314f, 0.44313726f) : Color.white);
		TransformUtils.RecursiveFindChild(habilitySlot.transform, "Level").GetComponent<TextMeshProUGUI>().text = ((hability.Level + 1 < 6) ? (hability.Level + 1).ToString() : "MAX");
		TransformUtils.RecursiveFindChild(habilitySlot.transform, "Level").gameObject.SetActive(!locked);
		TransformUtils.RecursiveFindChild(habilitySlot.transform, "Lock").gameObject.SetActive(locked);
	}

	private void SetUpHabilityNotification(GameObject habilitySlot, bool notification, bool isMaxLevel)
	{
		// The badge is hidden for abilities at level 5 even when a notification exists.
		TransformUtils.RecursiveFindChild(habilitySlot.transform, "Notification").gameObject.SetActive(notification && !isMaxLevel);
	}

	/// <summary>
	/// Clearing the EventSystem selection before Select makes the highlight follow the new slot
	/// even when it was already selected. Only the chosen slot shows its Selected and Arrow
	/// markers.
	/// </summary>
	private void SelectHability(int index)
	{
		if (!improvingHability)
		{
			EventSystem.current.SetSelectedGameObject(null);
			Habilities[index].GetComponent<Button>().Select();
			for (int i = 0; i < Habilities.Length; i++)
			{
				TransformUtils.RecursiveFindChild(Habilities[i].transform, "Selected").gameObject.SetActive(index == i);
				TransformUtils.RecursiveFindChild(Habilities[i].transform, "Arrow").gameObject.SetActive(index == i);
			}
			SkillPanel.GetComponent<DALVIVAN_SkillInfoController>().SetUpFromHability(character.Habilities[index], character.Name, SkillPanel.transform.position.x);
			ManageSetUpImproveButton(index);
		}
	}

	/// <summary>
	/// Below level 5 the object slots and improve button are shown and priced. The price is looked
	/// up by slot index and current level: slot 2 at level 3 reads HabilityLevel[2].Money[3]. At
	/// level 5 they are hidden and a max-level notification is posted.
	/// </summary>
	private void ManageSetUpImproveButton(int index)
	{
		if (character.Habilities[index].Level < 5)
		{
			foreach (GameObject objectSlot in Objects)
			{
				objectSlot.SetActive(true);
			}
			ButtonImproveHability.gameObject.SetActive(true);
			objectsAvailable = SetUpObjects(character.Habilities[index]);
			money = DALVIVAN_PersistentDataManager.Instance.GetData().GlobalVariablesCollection.HabilityLevel[index].Money[character.Habilities[index].Level];
			MoneyToLevelUpHability.text = money.ToString();
			SetUpImproveHabilityButton(index);
		}
		else
		{
			ButtonImproveHability.gameObject.SetActive(false);
			foreach (GameObject objectSlot in Objects)
			{
				objectSlot.SetActive(false);
			}
			DALVIVAN_EventManager.Instance.PostNotification(EVENT_TYPE.IGN_HABILITY_MAX_LEVEL, this, new DALVIVAN_IGN_UpgradeHabilitySender(character, false, index));
		}
	}

	/// <summary>
	/// Enables the upgrade only when every required object is held in full, the coin suffices and
	/// the ability is active. Clicks go through the button's existing EventTrigger, which is
	/// cleared to hold a single entry. In the other case the trigger is disabled along with the
	/// button, since an EventTrigger receives pointer clicks on its own.
	/// </summary>
	private void SetUpImproveHabilityButton(int index)
	{
		if (objectsAvailable == Constants.OBJ_PER_HABILITY_LEVEL_QUANTITY && DALVIVAN_PersistentDataManager.Instance.GetData().Player.SoftCoin >= money && character.Habilities[index].Activated)
		{
			ButtonImproveHability.interactable = true;
			ButtonImproveHability.GetComponent<CanvasGroup>().alpha = 1f;
			EventTrigger eventTrigger = ButtonImproveHability.GetComponent<EventTrigger>();
			eventTrigger.enabled = true;
			EventTrigger.Entry entry = new EventTrigger.Entry
			{
				eventID = EventTriggerType.PointerClick
			};
			entry.callback.AddListener(delegate
			{
				PressImproveHability(index);
			});
			eventTrigger.triggers.Clear();
			eventTrigger.triggers.Add(entry);
			hasObjectsToUpgradeObject = true;
		}
		else
		{
			ButtonImproveHability.interactable = false;
			ButtonImproveHability.GetComponent<CanvasGroup>().alpha = 0.5f;
			ButtonImproveHability.GetComponent<EventTrigger>().enabled = false;
			hasObjectsToUpgradeObject = false;
		}
	}

	/// <summary>
	/// Each object key is paired with the quantity at the same position, in the order SetUpObjects
	/// shows. Costs are read from the ability's tier and its level before LevelUpHability, so the
	/// player pays for the level being bought. ManageSetUpImproveButton then reprices for the next
	/// level when the new level is below 5.
	/// </summary>
	public void PressImproveHability(int i)
	{
		if (improvingHability)
		{
			return;
		}
		improvingHability = true;
		DALVIVAN_EventManager.Instance.PostNotification(EVENT_TYPE.UPDATE_MAIN_BAR_DATA, this, null);
		DALVIVAN_PersistentDataManager.Instance.RemoveCurrency(ShopItemBase.ShopCoin.SOFTCOIN, money);
		GameAnalyticsSDK.GameAnalytics.NewResourceEvent(GameAnalyticsSDK.GAResourceFlowType.Sink, "Softcoin", money, "Ability", "LevelUpC");
		int objectIndex = 0;
		foreach (string key in character.Habilities[i].ObjectsToLevelUp[character.Habilities[i].Level].Keys)
		{
			int quantity = DALVIVAN_PersistentDataManager.Instance.GetData().GlobalVariablesCollection.HabilityObjectInformation[character.Habilities[i].Tier].Levels[character.Habilities[i].Level].ObjectQuantity[objectIndex];
			DALVIVAN_PersistentDataManager.Instance.GetData().Player.Objects.RemoveObjects(key, quantity);
			objectIndex++;
		}
		character.LevelUpHability(i);
		ManageSetUpImproveButton(i);
		SkillPanel.GetComponent<DALVIVAN_SkillInfoController>().SetUpFromHability(character.Habilities[i], character.Name, SkillPanel.transform.position.x);
		mainbarController.UpdateData();
		StartCoroutine(FXHability(i, character.Habilities[i].Level));
		DALVIVAN_PersistentDataManager.Instance.SavePlayerData();
		counterHabilityUp++;
		DALVIVAN_EventManager.Instance.PostNotification(EVENT_TYPE.IGN_UPGRADE_HABILITY, this, new DALVIVAN_IGN_UpgradeHabilitySender(character, hasObjectsToUpgradeObject, i));
		// i has already been passed to FXHability and the notification, so it can be reused as the
		// loop counter.
		for (i = 0; i < character.Habilities.Count; i++)
		{
			SetUpHabilityNotification(Habilities[i], DALVIVAN_IGNotificationManager.Instance.HasCharacterHabilityAt(character.Name, i), character.Habilities[i].Level >= 5);
		}
	}

	/// <summary>
	/// level is the new stored level. The label first shows that number, which equals the old
	/// label, then switches to level + 1 or MAX after 0.75 s. Going from level 2 to 3, it shows 3,
	/// then 4. improvingHability clears 1 s after the click.
	/// </summary>
	private IEnumerator FXHability(int index, int level)
	{
		DALVIVAN_EventManager.Instance.PostNotification(EVENT_TYPE.ON_ANIMATION_IMPROVE_ABILITY, this, null);
		TransformUtils.RecursiveFindChild(Habilities[index].transform, "Level").GetComponent<TextMeshProUGUI>().text = level.ToString();
		FX_UpgradeHability.transform.position = Habilities[index].transform.position;
		FX_UpgradeHability.SetActive(true);
		yield return new WaitForSeconds(0.75f);
		TransformUtils.RecursiveFindChild(Habilities[index].transform, "Level").GetComponent<TextMeshProUGUI>().text = ((level + 1 < 6) ? (level + 1).ToString() : "MAX");
		yield return new WaitForSeconds(0.25f);
		FX_UpgradeHability.SetActive(false);
		improvingHability = false;
	}

	/// <summary>
	/// Fills each requirement slot with icon, frame, owned/needed count and a search shortcut, and
	/// returns how many are fully held. With three slots and two satisfied it returns 2, and the
	/// improve button stays disabled.
	/// </summary>
	private int SetUpObjects(Hability h)
	{
		keysObjects.Clear();
		keysObjects = new Dictionary<GameObject, int>();
		PlayerData player = DALVIVAN_PersistentDataManager.Instance.GetData().Player;
		int objectsEnough = 0;
		for (int i = 0; i < Constants.OBJ_PER_HABILITY_LEVEL_QUANTITY; i++)
		{
			TransformUtils.RecursiveFindChild(Objects[i].transform, "Object").GetComponent<Image>().sprite = GetSpriteForKey(h.ObjectsToLevelUp[h.Level].Keys[i]);
			TransformUtils.RecursiveFindChild(Objects[i].transform, "Holder").GetComponent<Image>().sprite = GetFrameForObject(h.ObjectsToLevelUp[h.Level].Keys[i], player);
			int quantityNeeded = DALVIVAN_PersistentDataManager.Instance.GetData().GlobalVariablesCollection.HabilityObjectInformation[h.Tier].Levels[h.Level].ObjectQuantity[i];
			if (player.Objects.QuantityOf(h.ObjectsToLevelUp[h.Level].Keys[i]) >= quantityNeeded)
			{
				TransformUtils.RecursiveFindChild(Objects[i].transform, "Object").GetComponent<Image>().color = Color.white;
				TransformUtils.RecursiveFindChild(Objects[i].transform, "Holder").GetComponent<Image>().color = Color.white;
				TransformUtils.RecursiveFindChild(Objects[i].transform, "Search").gameObject.SetActive(false);
				objectsEnough++;
			}
			else
			{
				TransformUtils.RecursiveFindChild(Objects[i].transform, "Object").GetComponent<Image>().color = new Color(0.39607844f, 0.40784314f, 0.44313726f, 0.6f);
				TransformUtils.RecursiveFindChild(Objects[i].transform, "Holder").GetComponent<Image>().color = new Color(0.39607844f, 0.40784314f, 0.44313726f, 0.6f);
				TransformUtils.RecursiveFindChild(Objects[i].transform, "Search").gameObject.SetActive(true);
			}
			TransformUtils.RecursiveFindChild(Objects[i].transform, "Number").GetComponent<TextMeshProUGUI>().text = player.Objects.QuantityOf(h.ObjectsToLevelUp[h.Level].Keys[i]) + "/" + quantityNeeded;
			keysObjects.Add(Objects[i], i);
			GameObject current = Objects[i];
			Objects[i].GetComponent<Button>().onClick.RemoveAllListeners();
			// The handler reads h.Level when clicked and uses keysObjects to find this slot's
			// index.
			Objects[i].GetComponent<Button>().onClick.AddListener(delegate
			{
				DALVIVAN_PersistentDataManager.Instance.Search(DALVIVAN_PersistentDataManager.SearchType.OBJECT, h.ObjectsToLevelUp[h.Level].Keys[keysObjects[current]]);
				DALVIVAN_EventManager.Instance.PostNotification(EVENT_TYPE.CHANGE_SCENE, this, new DALVIVAN_ChangeSceneSender
				{
					sceneName = "SearchItems"
				});
			});
		}
		return objectsEnough;
	}

	/// <summary>
	/// Linear search by name over the object catalogue; returns null when nothing matches.
	/// </summary>
	private Sprite GetSpriteForKey(string key)
	{
		foreach (ObjectData objectData in DALVIVAN_PersistentDataManager.Instance.GetData().Objects.ToArray())
		{
			if (key == objectData.Name)
			{
				return objectData.Icon;
			}
		}
		return null;
	}

	/// <summary>
	/// Returns the player's frame for the object's category, or null for an unknown name.
	/// </summary>
	private Sprite GetFrameForObject(string key, PlayerData player)
	{
		foreach (ObjectData objectData in DALVIVAN_PersistentDataManager.Instance.GetData().Objects.ToArray())
		{
			if (key == objectData.Name)
			{
				return player.ObjectFrames[objectData.Category];
			}
		}
		return null;
	}

	/// <summary>
	/// Increase effects use even indices 0 to 6 and decrease effects the odd ones 1 to 7. Activate
	/// and deactivate share the status icons 8 to 14, and any other combination returns null.
	/// </summary>
	private Sprite GetSpriteForHability(Hability h)
	{
		switch (h.ActionType)
		{
		case Hability.ActionEnum.INCREASE:
			switch (h.AttributeType)
			{
			case Hability.AttributtesEnum.ATTACK:
				return buffsSprites[0];
			case Hability.AttributtesEnum.DEFENSE:
				return buffsSprites[2];
			case Hability.AttributtesEnum.SPEED:
				return buffsSprites[4];
			case Hability.AttributtesEnum.CRITICAL:
				return buffsSprites[6];
			}
			break;
		case Hability.ActionEnum.DECREASE:
			switch (h.AttributeType)
			{
			case Hability.AttributtesEnum.ATTACK:
				return buffsSprites[1];
			case Hability.AttributtesEnum.DEFENSE:
				return buffsSprites[3];
			case Hability.AttributtesEnum.SPEED:
				return buffsSprites[5];
			case Hability.AttributtesEnum.CRITICAL:
				return buffsSprites[7];
			}
			break;
		case Hability.ActionEnum.ACTIVATE:
		case Hability.ActionEnum.DEACTIVATE:
			switch (h.StatusType)
			{
			case Hability.StatesEnum.STUN:
				return buffsSprites[8];
			case Hability.StatesEnum.HEMORRHAGE:
				return buffsSprites[9];
			case Hability.StatesEnum.HEALING:
				return buffsSprites[10];
			case Hability.StatesEnum.PROVOCATION:
				return buffsSprites[11];
			case Hability.StatesEnum.DOUBLE_ATTACK:
				return buffsSprites[12];
			case Hability.StatesEnum.COUNTER_ATTACK:
				return buffsSprites[13];
			case Hability.StatesEnum.INMUNITY:
				return buffsSprites[14];
			}
			break;
		}
		return null;
	}

	/// <summary>
	/// Ignored while switching, or while an upgrade animation runs. The gallery is saved before
	/// moving to the next or previous character. The old car is child 0, and Object.Destroy removes
	/// it only at the end of the frame, so it still exists while Reset spawns the new one.
	/// </summary>
	public void AdvanceCharacterAvailable(bool next)
	{
		if (!isChangingCharacter && !improvingSubRarity && !improvingHability)
		{
			DALVIVAN_EventManager.Instance.PostNotification(EVENT_TYPE.ON_CLICK_ARROW, this, null);
			isChangingCharacter = true;
			DALVIVAN_PersistentDataManager.Instance.SaveCharacterGallery();
			if (next)
			{
				DALVIVAN_PersistentDataManager.Instance.GetNextGalleryCharacter();
			}
			else
			{
				DALVIVAN_PersistentDataManager.Instance.GetPreviousGalleryCharacter();
			}
			Object.Destroy(CharacterInstance.transform.GetChild(0).gameObject);
			Reset();
			isChangingCharacter = false;
		}
	}

	/// <summary>
	/// StartCoroutine runs this body up to its first yield at once, so the button disable here
	/// comes after SetUpUI in the click handler. The flash takes 0.15 s each way, with a 1-unit hop
	/// up and back and a 0.3 s scale shake. After 0.5 s more SetUpUI re-enables the button if still
	/// affordable, and the blend colour is forced back to clear.
	/// </summary>
	private IEnumerator LevelUp()
	{
		counterLevelUp++;
		FX_LevelUp.SetActive(true);
		ButtonLevelUp.interactable = false;
		SpriteRenderer[] avatarRenderers = CharacterInstance.GetComponentsInChildren<SpriteRenderer>();
		MeshRenderer[] avatarMeshRenderers = CharacterInstance.GetComponentsInChildren<MeshRenderer>();
		foreach (SpriteRenderer spriteRenderer in avatarRenderers)
		{
			spriteRenderer.material.SetColor("_BlendColor", Color.clear);
		}
		foreach (MeshRenderer meshRenderer in avatarMeshRenderers)
		{
			meshRenderer.material.SetColor("_BlendColor", Color.clear);
		}
		CharacterInstance.transform.DOMoveY(1f, 0.15f).SetRelative();
		CharacterInstance.transform.DOMoveY(-1f, 0.15f).SetRelative().SetDelay(0.15f);
		CharacterInstance.transform.DOShakeScale(0.3f, 1f, 10);
		float delta = 0f;
		while (delta < 0.15f)
		{
			foreach (SpriteRenderer spriteRenderer in avatarRenderers)
			{
				spriteRenderer.material.SetColor("_BlendColor", Color.Lerp(Color.clear, Color.white, delta / 0.15f));
			}
			foreach (MeshRenderer meshRenderer in avatarMeshRenderers)
			{
				meshRenderer.material.SetColor("_BlendColor", Color.Lerp(Color.clear, Color.white, delta / 0.15f));
			}
			delta += Time.deltaTime;
			yield return null;
		}
		while (avatarRenderers[0].material.GetColor("_BlendColor") != Color.clear)
		{
			foreach (SpriteRenderer spriteRenderer in avatarRenderers)
			{
				spriteRenderer.material.SetColor("_BlendColor", Color.Lerp(Color.clear, Color.white, delta / 0.15f));
			}
			foreach (MeshRenderer meshRenderer in avatarMeshRenderers)
			{
				meshRenderer.material.SetColor("_BlendColor", Color.Lerp(Color.clear, Color.white, delta / 0.15f));
			}
			delta -= Time.deltaTime;
			yield return null;
		}
		yield return new WaitForSeconds(0.5f);
		FX_LevelUp.SetActive(false);
		SetUpUI(false);
		foreach (SpriteRenderer spriteRenderer in avatarRenderers)
		{
			spriteRenderer.material.SetColor("_BlendColor", Color.clear);
		}
		foreach (MeshRenderer meshRenderer in avatarMeshRenderers)
		{
			meshRenderer.material.SetColor("_BlendColor", Color.clear);
		}
	}

	/// <summary>
	/// Reports at most one counter, chosen in priority order: level, then sub-rarity, then ability.
	/// The flags record that an action was available, not that it was taken, so a reported count
	/// can be zero. The Enter event is always sent.
	/// </summary>
	private void OnDestroy()
	{
		if (canLevelUp)
		{
			GameAnalyticsSDK.GameAnalytics.NewDesignEvent("CharacterProfile:Level", counterLevelUp);
		}
		else if (canSubrarityUp)
		{
			GameAnalyticsSDK.GameAnalytics.NewDesignEvent("CharacterProfile:SubRarity", counterSubrarityUp);
		}
		else if (counterHabilityUp > 0)
		{
			GameAnalyticsSDK.GameAnalytics.NewDesignEvent("CharacterProfile:Hability", counterHabilityUp);
		}
		GameAnalyticsSDK.GameAnalytics.NewDesignEvent("CharacterProfile:Enter");
	}
}
