/*
 * Fills a scroll view with achievement and progress rows: a GameCenter button pinned to the top of
 * the scroll content, an achievements header with one row per visible achievement, then collected
 * totals and per-level counts. Rows are made by two factories that share a stripe counter and
 * record each row in statObjects for later teardown. When the language changes, the rows are
 * destroyed and rebuilt two frames later. The GameCenter button is created once and survives
 * rebuilds; only its navigation links are reapplied.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.Events;
using System.Collections;
using System.Collections.Generic;
using I2.Loc;
using SVGImporter;

public class StatisticsPanel : MonoBehaviour {
  public  CanvasControl control;

  public ScrollRectEx scrollrect;
  public AutoScrollContent autoScrollContent;

  protected Button gameCenterButton;
  protected Selectable categoryButton;
  public GameObject GameCenterPrefab;

  protected List<GameObject> 

  statObjects = new List<GameObject>();
  public GameObject statsUINameValuePrefab;
  public GameObject statsUIAchievementPrefab;


  /// <summary>
  /// Wires keyboard and gamepad navigation from top to bottom as category button, then GameCenter
  /// button, then list content, with left and right copied from the list.
  /// </summary>
  private void CreateGameCenter() {

    // Create the GameCenter links
    if (gameCenterButton == null) {
      GameObject gc = GameObject.Instantiate(GameCenterPrefab) as GameObject;
      RectTransform goRect = gc.transform as RectTransform;
      goRect.SetParent(scrollrect.content);
      goRect.SetSiblingIndex(0);
      goRect.localScale = Vector3.one;
      gameCenterButton = gc.GetComponent<Button>();

      // Get the category selectable for navigation purposes
      EventTrigger trigger = gc.GetComponent<EventTrigger>(); 
      var entry = new EventTrigger.Entry(); 
      entry.eventID = EventTriggerType.Select; 
      // Selecting the button, for example by navigating up to it, scrolls the list so the button
      // is visible.
      entry.callback.AddListener((eventData) => { 
        scrollrect.ScrollToVertical(goRect);
      }); 
      trigger.triggers.Add(entry);


      // This is read only on first creation, while the list's up-link still points at the
      // category; afterwards that link points at the GameCenter button.
      categoryButton = autoScrollContent.navigation.selectOnUp;
    }

    // Fix navigation
    Navigation gcNav = gameCenterButton.navigation;
    gcNav.selectOnLeft = autoScrollContent.navigation.selectOnLeft;
    gcNav.selectOnRight = autoScrollContent.navigation.selectOnRight;
    gcNav.selectOnDown = autoScrollContent;
    gcNav.selectOnUp = categoryButton;
    gameCenterButton.navigation = gcNav;

    Navigation catNav = categoryButton.navigation;
    catNav.selectOnDown = gameCenterButton;
    categoryButton.navigation = catNav;

    Navigation autoNav = autoScrollContent.navigation;
    autoNav.selectOnUp = gameCenterButton;
    autoScrollContent.navigation = autoNav;
  }



  /// <summary>
  /// Shared by both row factories and never reset, so the stripes alternate across header, value
  /// and achievement rows alike.
  /// </summary>
  private int itemIndex;

  /// <summary>
  /// Creates a statistic item for displaying.
  /// </summary>
  /// <returns>The statistic item.</returns>
  /// <param name="name">Name.</param>
  /// <param name="value">Value.</param>
  private StatsUIItemNameValue CreateStatsItem(string name = null, string value = null) {

    //Instantiate prefab
    GameObject go = GameObject.Instantiate(statsUINameValuePrefab) as GameObject;
    RectTransform goRect = go.transform as RectTransform;
    goRect.SetParent(autoScrollContent.transform);
    // SetParent keeps world scale by default, which can change local scale; resetting it keeps
    // rows at prefab size.
    goRect.localScale = Vector3.one;
    StatsUIItemNameValue script = go.GetComponent<StatsUIItemNameValue>();
    script.nameLabel = name;
    script.valueLabel = value;
    // Even counts get a faint 0.1 black band and odd counts none, so rows 0, 1, 2 come out dark,
    // clear, dark.
    if (itemIndex % 2 == 0) {
      script.bgColor = new Color(0f, 0f, 0f, 0.1f);
    } else {
      script.bgColor = new Color(0f, 0f, 0f, 0f);
    }
    itemIndex ++;
    statObjects.Add(go);

    return script;
  }
  /// <summary>
  /// Creates an achievement item for displaying
  /// </summary>
  /// <returns>The achievement item.</returns>
  /// <param name="guid">GUID.</param>
  private StatsUIItemAchievement CreateAchievementItem(string guid) {
    
    Achievement achievement = AchievementManager.GetAchievement(guid);
    // Unknown ids, and hidden achievements not yet earned, produce no row; because they return
    // before the increment, the stripe sequence stays unbroken.
    if (achievement == null) {
      return null;
    }

    // Check achievement
    bool achieved = SaveManager.HasAchievement(achievement);

    // Hide if hidden
    if (achievement.hidden && !achieved) {
      return null;
    }

    //Instantiate prefab
    GameObject go = GameObject.Instantiate(statsUIAchievementPrefab) as GameObject;
    RectTransform goRect = go.transform as RectTransform;
    goRect.SetParent(autoScrollContent.transform);
    goRect.localScale = Vector3.one;
    StatsUIItemAchievement script = go.GetComponent<StatsUIItemAchievement>();
    script.icon = achievement.icon;
    script.achievementGUID = guid;
    if (achieved) {
      // Earned achievements show at full opacity and unearned ones are faded to 0.2.
      script.alpha = 1f;
    } else {
      script.alpha = 0.2f;
    }

    script.nameLabel = ScriptLocalization.Get(achievement.captionKey);
    script.descriptionLabel = ScriptLocalization.Get(achievement.descriptionKey);
    if (itemIndex % 2 == 0) {
      script.bgColor = new Color(0f, 0f, 0f, 0.1f);
    } else {
      script.bgColor = new Color(0f, 0f, 0f, 0f);
    }
    itemIndex ++;
    statObjects.Add(go);

    return script;
  }

  private void CreateAchievements() {
    CreateGameCenter();

    // Get achievements in progress order
    string[] achievements = AchievementsConstants.array;

    // Instantiate a stat prefab.
    StatsUIItemNameValue statsCategory = CreateStatsItem(ScriptLocalization.UI_STATS.ACHIEVEMENTS);
    // Headers override the stripe with a darker 0.25 band.
    statsCategory.bgColor = new Color(0f, 0f, 0f, 0.25f);

    // Create achievement objects
    for (int i = 0; i < achievements.Length; i++) {

      // Create all the achievements
      CreateAchievementItem(achievements[i]);
    }

    statsCategory = CreateStatsItem(ScriptLocalization.UI_STATS.STATS);
    statsCategory.bgColor = new Color(0f, 0f, 0f, 0.25f);

    // Let's gather statistics on this bitch.
    LevelAsset[] levels = GameAsset.Instance.levels;
    // Available counts are summed from every level's item arrays, so levels with 3 and 5 bones
    // give a "collected/8" bones total.
    int bonesAvailable = 0;
    int bulbsAvailable = 0;
    int skinsAvailable = 0;

    for (int l = 0; l < levels.Length; l++) {
      bonesAvailable += levels[l].bones.Length;
      bulbsAvailable += levels[l].bulbs.Length;
      skinsAvailable += levels[l].skins.Length;
    }

    statsCategory = CreateStatsItem(ScriptLocalization.UI_STATS.ALL_BONES, SaveManager.GetBonesTotal().ToString() + "/" + bonesAvailable.ToString());
    // Total rows set fixed bands, overriding what the stripe counter chose.
    statsCategory.bgColor = new Color(0f, 0f, 0f, 0.1f);
    statsCategory = CreateStatsItem(ScriptLocalization.UI_STATS.ALL_BULBS, SaveManager.GetBulbsTotal().ToString() + "/" + bulbsAvailable.ToString());
    statsCategory.bgColor = new Color(0f, 0f, 0f, 0f);
    statsCategory = CreateStatsItem(ScriptLocalization.UI_STATS.ALL_SKINS, SaveManager.GetSkinsTotal().ToString() + "/" + skinsAvailable.ToString());
    statsCategory.bgColor = new Color(0f, 0f, 0f, 0.1f);

    for (int l = 0; l < levels.Length; l++) {
      int bones = SaveManager.GetBonesInLevel(levels[l]);
      int bonesAvail = levels[l].bones.Length;
      int bulbs = SaveManager.GetBulbsInLevel(levels[l]);
      int bulbsAvail = levels[l].bulbs.Length;
      int skins = SaveManager.GetSkinsInLevel(levels[l]);
      int skinsAvail = levels[l].skins.Length;

      // Each level adds a header with an empty value and three tab-indented rows that compare
      // saved counts with the lengths of that level's arrays.
      statsCategory = CreateStatsItem("Level " + levels[l].levelName, string.Empty);
      statsCategory.bgColor = new Color(0f, 0f, 0f, 0.25f);
      CreateStatsItem("\t" + ScriptLocalization.UI_STATS.BONES, bones.ToString() + "/" + bonesAvail.ToString());
      CreateStatsItem("\t" + ScriptLocalization.UI_STATS.BULBS, bulbs.ToString() + "/" + bulbsAvail.ToString());
      CreateStatsItem("\t" + ScriptLocalization.UI_STATS.SKINS, skins.ToString() + "/" + skinsAvail.ToString());
    
    }
  }


  private void DestroyAchievements() {
    // Removes from the front until the list is empty; the GameCenter button is not in this list,
    // so it is kept.
    while (statObjects.Count > 0) {
      Destroy(statObjects[0]);
      statObjects.RemoveAt(0);
    }
  }

  void Awake ()  {
    CreateAchievements();

    // Add localization callback
    LocalizationManager.OnLocalizeEvent += OnLocalize;
  }

  void OnLocalize ()  {
    Coroutiner.Add(OnLocalizeDelayed());
  }

  IEnumerator OnLocalizeDelayed() {

    // Stale rows go at once, so the old language is not shown while waiting.
    DestroyAchievements();

    yield return new WaitForEndOfFrame();
    yield return new WaitForEndOfFrame();

    // An earlier rebuild may have created its rows meanwhile; they go before these are made.
    DestroyAchievements();
    CreateAchievements();
  }

  void OnDestroy () {
    // Removing the handler keeps the localization event from calling into a destroyed panel.
    LocalizationManager.OnLocalizeEvent -= OnLocalize;
  }
}
