/*
 * Builds the game's objects in code and sets their private serialized fields by reflection,
 * keeping the references the driver uses to press buttons, read state and find cells. The server
 * and audio objects are created active, so they wake first. Everything else goes under a canvas
 * root that stays inactive until every field is set, so no component wakes with its fields unset.
 * Prefabs are inactive objects without a parent. Collide and EnterKillZone deliver by SendMessage
 * the callbacks the physics engine would.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Core.Audio;
using UI;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The host's part: builds the game's scene from its real classes, as the editor's scene file would,
/// and sends what the player and the physics engine would. Serialized fields are set as the scene
/// sets them; prefabs are inactive objects; art is blank.
/// </summary>
public class Scene
{
    public FalafelServer server;
    public AudioManager audio;
    public Kitty kitty;
    public LevelManager levelManager;
    public Gameplay gameplay;
    /// <summary>
    /// Both cannons, in the order Gameplay and Upgrades are given them; the driver reads the first
    /// one's angle.
    /// </summary>
    public Cannon[] cannons;
    public Pin[] pins;
    public GameObject wall;
    public Bumper bumper;
    public BallKiller killZone;
    public RectTransform ballContainer;
    public PhysicsMaterial2D ballMaterial;
    public PowerUps powerUps;
    public RectTransform powerUpCounters;
    public Upgrades upgrades;
    public Prestige prestige;
    public FTUE ftue;
    public ScrollRect upgradesView;
    public ScrollRect powerUpsView;
    public ScrollRect prestigeView;
    public Button upgradesButton;
    public Button powerUpsButton;
    public Button prestigeButton;
    public GameObject[] stars;
    public UIAnimator hand;
    public GameObject multiplierGraphic;

    /// <summary>
    /// The server starts first, then the rest of the scene wakes at once.
    /// </summary>
    public static Scene Build()
    {
        Scene s = new Scene();
        // Created active, so its Awake runs now, before any object under the canvas wakes.
        s.server = new GameObject("Server").AddComponent<FalafelServer>();
        s.audio = new GameObject("Audio").AddComponent<AudioManager>();

        GameObject root = new GameObject("Canvas", typeof(RectTransform));
        // Kept inactive while children are added and wired; the Awake of the components below
        // waits until the root is activated at the end of Build.
        root.SetActive(false);
        Transform canvas = root.transform;

        s.kitty = Add<Kitty>("Kitty", canvas);
        // Starts hidden; Kitty.SetMultiplierGraphic shows it only when double revenue is owned.
        s.multiplierGraphic = Node("Multiplier", s.kitty.transform, false);
        Set(s.kitty, "m_cashText", Add<Text>("Cash", canvas), "m_kittyText", Add<Text>("KittyAmount", s.kitty.transform), "m_multiplierGraphic", s.multiplierGraphic);
        // The score text copies from the very Text just set as the kitty's cash text, read back
        // with Get.
        Set(Add<Text>("ScoreCash", canvas).gameObject.AddComponent<CopyTextValue>(), "m_input", Get<Text>(s.kitty, "m_cashText"));
        s.levelManager = Add<LevelManager>("Level", canvas);

        s.ballContainer = (RectTransform)Node("Balls", canvas).transform;
        s.gameplay = Add<Gameplay>("Gameplay", canvas);
        // The cannons stand at x -200 and 200, y -400, turned 30 and 60 degrees; each spout sits
        // 50 up along its cannon's own turned axis.
        s.cannons = new[] { MakeCannon(canvas, s.gameplay, -200, 30), MakeCannon(canvas, s.gameplay, 200, 60) };
        // The ball prefab is an inactive object with no parent, which Gameplay.CreateBall clones
        // into the ball container.
        Set(s.gameplay, "m_ballPrefab", MakeBall(), "m_ballContainer", s.ballContainer, "m_cannons", s.cannons);

        // Pin i stands at x = -150 + 150·i, so the three pins are at -150, 0 and 150.
        s.pins = Enumerable.Range(0, 3).Select(i => MakePin(canvas, i)).ToArray();
        s.wall = Node("Wall", canvas);
        ((RectTransform)s.wall.transform).sizeDelta = new Vector2(20, 1000);
        s.wall.AddComponent<BoxCollider2D>();
        s.wall.AddComponent<FitBoxCollider>();
        RectTransform track = (RectTransform)Node("BumperTrack", canvas).transform;
        track.sizeDelta = new Vector2(600, 40);
        s.bumper = Add<Bumper>("Bumper", track);
        ((RectTransform)s.bumper.transform).sizeDelta = new Vector2(120, 20);
        Set(s.bumper, "m_offset", 0.5f, "m_collider", s.bumper.gameObject.AddComponent<BoxCollider2D>());
        s.killZone = Add<BallKiller>("KillZone", canvas);

        GameObject effects = Node("Effects", canvas);
        effects.AddComponent<BiggerBalls>();
        s.ballMaterial = new PhysicsMaterial2D { name = "Ball" };
        Set(effects.AddComponent<BouncyBalls>(), "m_ballPhysicsMaterial", s.ballMaterial);
        effects.AddComponent<DoubleDamage>();
        effects.AddComponent<DoubleFire>();
        effects.AddComponent<DoubleProfit>();
        RectTransform[] spawnPoints = Enumerable.Range(0, 3).Select(i => (RectTransform)Node("Spawn" + i, canvas).transform).ToArray();
        for (int i = 0; i < spawnPoints.Length; i++)
        {
            // Spawn point i is at x = -200 + 200·i, y 500, giving -200, 0 and 200.
            spawnPoints[i].localPosition = new Vector3(-200 + 200 * i, 500);
        }
        Set(effects.AddComponent<MakeItRain>(), "m_spawnPoints", spawnPoints, "m_gameplay", s.gameplay);

        s.upgradesView = Add<ScrollRect>("UpgradesView", canvas);
        s.powerUpsView = Add<ScrollRect>("PowerUpsView", canvas);
        s.prestigeView = Add<ScrollRect>("PrestigeView", canvas);
        foreach (ScrollRect view in new[] { s.upgradesView, s.powerUpsView, s.prestigeView })
        {
            // Only the upgrades content starts active; the other two stay hidden until their tab
            // is pressed.
            view.content = (RectTransform)Node("Content", view.transform, view == s.upgradesView).transform;
        }
        s.upgradesButton = Add<Button>("UpgradesTab", canvas);
        s.powerUpsButton = Add<Button>("PowerUpsTab", canvas);
        s.prestigeButton = Add<Button>("PrestigeTab", canvas);

        s.powerUpCounters = (RectTransform)Node("PowerUpCounters", canvas).transform;
        s.powerUps = Add<PowerUps>("PowerUps", canvas);
        // MULTIPLIER shares its value with IAP_DOUBLE_REVENUE, so Enum.GetValues lists that value
        // twice; Distinct leaves one asset per value, seven in all.
        Set(s.powerUps, "m_powerUpCounters", s.powerUpCounters, "m_barPrefab", MakePowerUpBar(), "m_cellPrefab", MakePowerUpCell(), "m_contents", s.powerUpsView.content,
            "m_upgrades", Enum.GetValues<ScriptablePowerUp.Type>().Distinct().Select(MakePowerUp).ToList());

        s.upgrades = Add<Upgrades>("Upgrades", canvas);
        // One asset for each of the eight upgrade types, titled Upgrade.Cannon,
        // Upgrade.CannonMovement and so on.
        Set(s.upgrades, "m_cellPrefab", MakeUpgradeCell(), "m_contents", s.upgradesView.content, "m_cannons", s.cannons,
            "m_upgrades", Enum.GetValues<ScriptableUpgrade.Type>().Select(type => Asset(new ScriptableUpgrade { type = type }, "Upgrade.", type.ToString())).ToList());

        s.prestige = Add<Prestige>("Prestige", canvas);
        s.stars = Enumerable.Range(0, 5).Select(i => Node("Star" + i, s.prestige.transform)).ToArray();
        // Each prestige asset carries its own inactive ball prefab, and the prestige cells get the
        // same ball container as Gameplay.
        Set(s.prestige, "m_cellPrefab", MakeCell<PrestigeCell>("PrestigeCell"), "m_contents", s.prestigeView.content, "m_ballContainer", s.ballContainer, "m_stars", s.stars,
            "m_tabAnimator", s.prestigeButton.gameObject.AddComponent<UIAnimator>(),
            "m_balls", Enum.GetValues<ScriptablePrestigeBall.Type>().Select(type => Asset(new ScriptablePrestigeBall { type = type, ball = MakePrestigeBall() }, "Prestige.", type.ToString())).ToList());

        s.ftue = Add<FTUE>("FTUE", canvas);
        s.hand = Add<UIAnimator>("Hand", s.ftue.transform);
        // Six hint objects start hidden; the hand is a child of the tutorial object.
        Set(s.ftue, "m_tuts", Enumerable.Range(0, 6).Select(i => Node("Hint" + i, s.ftue.transform, false)).ToArray(), "m_hand", s.hand, "m_handTransform", s.hand.transform,
            "m_upgrades", s.upgrades, "m_powerUps", s.powerUps, "m_powerUpsButton", s.powerUpsButton, "m_prestigeButton", s.prestigeButton, "m_upgradesButton", s.upgradesButton,
            "m_upgradesScrollView", s.upgradesView, "m_powerUpScrollView", s.powerUpsView);

        // The tabs show their panel; the tutorial hears of the power-ups and upgrades tabs.
        s.upgradesButton.onClick.AddListener(() => { s.ShowPanel(s.upgradesView); s.ftue.UpgradesPressed(); });
        s.powerUpsButton.onClick.AddListener(() => { s.ShowPanel(s.powerUpsView); s.ftue.PowerUpsPressed(); });
        s.prestigeButton.onClick.AddListener(() => s.ShowPanel(s.prestigeView));

        // Activating the root wakes every component below it in one pass, now that all fields are
        // set.
        root.SetActive(true);
        return s;
    }

    void ShowPanel(ScrollRect panel)
    {
        // Exactly one content stays active when panel is one of the three; any other argument
        // hides all three.
        foreach (ScrollRect view in new[] { upgradesView, powerUpsView, prestigeView })
        {
            view.content.gameObject.SetActive(view == panel);
        }
    }

    public T[] Cells<T>(ScrollRect view) where T : Component
    {
        // Includes inactive children, so cells in a hidden panel are still found.
        return view.content.GetComponentsInChildren<T>(true);
    }

    public BallStandard[] Balls()
    {
        // Without the inactive flag, only balls whose objects are active are returned.
        return ballContainer.GetComponentsInChildren<BallStandard>();
    }

    /// <summary>
    /// As the physics engine would: each of the two objects hears of the other.
    /// </summary>
    public static void Collide(GameObject a, GameObject b, Vector2 point, Vector2 normal)
    {
        // SendMessage calls OnCollisionEnter2D on each script of the object, private methods
        // included; the second object gets the normal reversed, so (0, 1) becomes (0, -1).
        a.SendMessage("OnCollisionEnter2D", new Collision2D(b, new ContactPoint2D(point, normal)));
        b.SendMessage("OnCollisionEnter2D", new Collision2D(a, new ContactPoint2D(point, -1 * normal)));
    }

    public void EnterKillZone(GameObject other)
    {
        // The trigger callback gets the entering object's Collider2D; GetComponent gives null when
        // the object has none, and that null is what is sent.
        killZone.gameObject.SendMessage("OnTriggerEnter2D", other.GetComponent<Collider2D>());
    }

    public static GameObject Node(string name, Transform parent, bool active = true)
    {
        // Every node gets a RectTransform, and its active state is set before parenting; SetParent
        // with false keeps the local position, rotation and scale rather than the world ones.
        GameObject node = new GameObject(name, typeof(RectTransform));
        node.SetActive(active);
        node.transform.SetParent(parent, false);
        return node;
    }

    public static T Add<T>(string name, Transform parent) where T : Component
    {
        // The node itself is active, but under an inactive parent its component does not wake
        // until that parent is activated.
        return Node(name, parent).AddComponent<T>();
    }

    /// <summary>
    /// Sets serialized fields by name, as the scene file does: name, value, name, value...
    /// </summary>
    public static void Set(object target, params object[] namesAndValues)
    {
        // Arguments go in name, value pairs; each name must be a string and each value assignable
        // to its field, or SetValue throws, and an odd count fails on the last, missing value.
        for (int i = 0; i < namesAndValues.Length; i += 2)
        {
            Field(target.GetType(), (string)namesAndValues[i]).SetValue(target, namesAndValues[i + 1]);
        }
    }

    public static T Get<T>(object target, string name)
    {
        return (T)Field(target.GetType(), name).GetValue(target);
    }

    static FieldInfo Field(Type type, string name)
    {
        // GetField does not return private fields declared on a base class, so the search walks up
        // BaseType until some class declares the name.
        return type.GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic) ?? Field(type.BaseType, name);
    }

    /// <summary>
    /// Each underscore-separated word keeps its first letter and lowers the rest before the words
    /// are joined, so the prefix Upgrade. with CANNON_MOVEMENT gives Upgrade.CannonMovement; the
    /// asset's name stays the raw type name.
    /// </summary>
    static T Asset<T>(T asset, string prefix, string typeName) where T : ScriptableItemBase
    {
        // MAKE_IT_RAIN is titled by the key PowerUp.MakeItRain, and so on.
        asset.titleKey = prefix + string.Concat(typeName.Split('_').Select(w => w[0] + w.Substring(1).ToLower()));
        asset.name = typeName;
        asset.image = new Texture();
        asset.colour = new Color(0.2f, 0.6f, 0.9f);
        return asset;
    }

    static ScriptablePowerUp MakePowerUp(ScriptablePowerUp.Type type)
    {
        // The paid cell takes its title key from the fixed name DOUBLE_REVENUE, giving
        // PowerUp.DoubleRevenue, and it is the only power-up given a description key.
        bool paid = type == ScriptablePowerUp.Type.MULTIPLIER;
        // Client IDs and reward placements use the lower-cased type name, for example make_it_rain
        // and reward_make_it_rain.
        ScriptablePowerUp powerUp = Asset(new ScriptablePowerUp { type = type, border = new Sprite(), clientID = type.ToString().ToLower(), rewardPlacement = "reward_" + type.ToString().ToLower() },
            "PowerUp.", paid ? "DOUBLE_REVENUE" : type.ToString());
        powerUp.descriptionKey = paid ? "PowerUp.DoubleRevenue.Description" : null;
        return powerUp;
    }

    static Cannon MakeCannon(Transform parent, Gameplay gameplay, float x, float angle)
    {
        Cannon cannon = Add<Cannon>("Cannon", parent);
        cannon.transform.localPosition = new Vector3(x, -400);
        cannon.transform.localEulerAngles = new Vector3(0, 0, angle);
        Transform spout = Node("Spout", cannon.transform).transform;
        spout.localPosition = new Vector3(0, 50);
        Set(cannon, "m_spout", spout, "m_gameplay", gameplay);
        return cannon;
    }

    static Pin MakePin(Transform parent, int index)
    {
        Pin pin = Add<Pin>("Pin" + index, parent);
        pin.gameObject.tag = "pin";
        pin.transform.localPosition = new Vector3(-150 + 150 * index, 0);
        pin.gameObject.AddComponent<CircleCollider2D>().radius = 20;
        Set(pin, "m_animator", pin.gameObject.AddComponent<UIAnimator>());
        return pin;
    }

    static BallStandard MakeBall()
    {
        // Parentless and inactive, so the prefab itself is never in play; only its clones are.
        GameObject ball = Node("Ball", null, false);
        ball.tag = "ball";
        ((RectTransform)ball.transform).sizeDelta = new Vector2(40, 40);
        ball.AddComponent<Image>();
        BallStandard script = ball.AddComponent<BallStandard>();
        // The seven colours run from (0, 1, 0.5) at i = 0 to about (0.857, 0.143, 0.5) at i = 6,
        // and seven hidden trail nodes hang under the ball; the bounce effect is its own
        // parentless node.
        Set(script, "m_rigidBody", ball.AddComponent<Rigidbody2D>(), "m_collider", ball.AddComponent<CircleCollider2D>(), "m_vfx", Node("BounceVfx", null, false), "m_maxVelocity", 15f,
            "colourList", Enumerable.Range(0, 7).Select(i => new Color(i / 7f, 1 - i / 7f, 0.5f)).ToArray(),
            "trail", Enumerable.Range(0, 7).Select(i => Node("Trail" + i, ball.transform, false)).ToArray());
        return script;
    }

    static BallPrestige MakePrestigeBall()
    {
        GameObject ball = Node("PrestigeBall", null, false);
        ball.tag = "ball";
        BallPrestige script = ball.AddComponent<BallPrestige>();
        Set(script, "m_rigidBody", ball.AddComponent<Rigidbody2D>(), "m_collider", ball.AddComponent<CircleCollider2D>());
        return script;
    }

    static T MakeCell<T>(string name) where T : BaseItemCell
    {
        // Every cell gets a title, description, image and button image as children; the cell
        // builders below add their own fields on top.
        GameObject cell = Node(name, null, false);
        T script = cell.AddComponent<T>();
        Set(script, "m_title", Add<Text>("Title", cell.transform), "m_description", Add<Text>("Description", cell.transform),
            "m_image", Add<RawImage>("Image", cell.transform), "m_buttonImage", Add<Image>("Button", cell.transform));
        return script;
    }

    static PowerUpCell MakePowerUpCell()
    {
        PowerUpCell cell = MakeCell<PowerUpCell>("PowerUpCell");
        Transform t = cell.transform;
        UIAnimator video = Add<UIAnimator>("VideoIcon", t);
        // The button goes on the object of the button image MakeCell just set, read back with Get;
        // the video icon serves as both the animator and the shown object.
        Set(cell, "m_button", Get<Image>(cell, "m_buttonImage").gameObject.AddComponent<Button>(), "m_border", Add<Image>("Border", t), "m_gradient", Add<Image>("Gradient", t),
            "m_cost", Add<Text>("Cost", t), "m_animator", cell.gameObject.AddComponent<UIAnimator>(), "m_vidAnimator", video, "m_videoIcon", video.gameObject,
            "m_iapIconColour", new Color(1, 0.8f, 0));
        return cell;
    }

    static UpgradeCell MakeUpgradeCell()
    {
        UpgradeCell cell = MakeCell<UpgradeCell>("UpgradeCell");
        Set(cell, "m_button", Get<Image>(cell, "m_buttonImage").gameObject.AddComponent<Button>(), "m_level", Add<Text>("Level", cell.transform), "m_cost", Add<Text>("Cost", cell.transform));
        return cell;
    }

    static PowerUpBar MakePowerUpBar()
    {
        GameObject bar = Node("PowerUpBar", null, false);
        FillBar fill = Add<FillBar>("Fill", bar.transform);
        Set(fill, "m_bar", fill.gameObject.AddComponent<Image>());
        PowerUpBar script = bar.AddComponent<PowerUpBar>();
        Set(script, "m_time", Add<Text>("Time", bar.transform), "m_fillBar", fill);
        return script;
    }
}
