/*
 * Builds and plays a scrolling 3D credits roll. On Awake it resets the world state and stacks text
 * meshes, and two existing logo objects, as children of this object, each one further down by a
 * running offset. Each frame Update moves the whole roll upward and keeps the last logo from
 * rising above a fixed height. Once the roll passes a threshold and the end-scene audio has
 * finished, it asks for a fade to the main menu and grants an achievement. OnGUI draws a back
 * button that starts the same fade at any time, and the fading flag stops either path from firing
 * twice.
 */
using UnityEngine;

public class Credits3D : Script {
    
    public Texture2D backTexture;
    /// <summary>
    /// Back button area for 4:3 screens, in the percentage form that
    /// GUIScaleUtility.GetRectFromPercentage turns into a pixel rect in CalculateRectangles; the
    /// 16:10 field below works the same way.
    /// </summary>
    public Rect backRectangle4x3;
    public Rect backRectangle16x10;
    /// <summary>
    /// The button is drawn with empty text, so everything it shows comes from this style.
    /// </summary>
    public GUIStyle backButtonStyle = new GUIStyle();
    public GameObject titlePrefab;
    public GameObject namePrefab;
    /// <summary>
    /// Upward scroll speed in world units per second; Move multiplies it by Time.deltaTime, so the
    /// speed does not depend on frame rate.
    /// </summary>
    public float creditSpeed = 10f;
    /// <summary>
    /// Gap added after every entry, with each call's extraOffset on top. With the default 2, a
    /// title passing 0.5 moves the next entry down 2.5.
    /// </summary>
    public float creditsSpacing = 2f;
    /// <summary>
    /// World height that the point lastYOffset below the roll's origin must rise above before
    /// Update can start the automatic fade.
    /// </summary>
    public float lastHeight = 0;
    public GameObject welletixLogo;
    public GameObject companyLogo;
    /// <summary>
    /// Pixel rect of the back button, recomputed on every OnGUI call from the rect that matches the
    /// current aspect.
    /// </summary>
    private Rect internalBackRectangle;
    /// <summary>
    /// Set equal to currentOffset after every placement, so once GenerateCredits has run it holds
    /// the total stacked height of the roll.
    /// </summary>
    private float lastYOffset;
    /// <summary>
    /// Distance below this object's position where the next entry is placed; every placement method
    /// reads it and then advances it.
    /// </summary>
    private float currentOffset;
    /// <summary>
    /// Set by both fade paths; it stops Update from triggering again and stops the back button from
    /// being drawn.
    /// </summary>
    private bool fading;
    SceneFader sceneFader;
    EndSceneDoorOpener endSceneDoorOpener;

    /// <summary>
    /// Builds the whole roll here, so lastYOffset is final before the first Update compares against
    /// it.
    /// </summary>
    private void Awake() {
        WorldState.ResetAllStates();
        fading = false;
        currentOffset = 0.0f;
        GenerateCredits();
        // Needs a child named SceneFade under the main camera with a SceneFader on it; Update and
        // GoBack both write to that component.
        sceneFader = Camera.main.transform.FindChild("SceneFade").GetComponent<SceneFader>();
        // Update reads this object's fields every frame once the end threshold is crossed, so the
        // scene needs one.
        endSceneDoorOpener = FindObjectOfType<EndSceneDoorOpener>();
    }

    /// <summary>
    /// Sets the button rect once before GUI drawing begins; OnGUI recomputes it on every call, so
    /// later resolution or aspect changes are picked up.
    /// </summary>
    void Start() {
        CalculateRectangles();
    }


    /// <summary>
    /// Call order is the on-screen order, because each call places its entry at the current offset
    /// and then advances it. Inside a group, names use no extra offset. Titles pass 0.5 and the
    /// last name of a group passes 1. With spacing 2, a title sits at 0, its name at 2.5, and the
    /// next title at 5.5.
    /// </summary>
    void GenerateCredits() {

        CreateText(titlePrefab, "Game Director", 0.5f);
        CreateText(namePrefab, "Anvik Quillby", 1f);
        CreateText(titlePrefab, "Game Designer", 0.5f);
        CreateText(namePrefab, "Belro Quillby", 1f);
        CreateText(titlePrefab, "Level Designers", 0.5f);
        CreateText(namePrefab, "Corla Quillby");
        CreateText(namePrefab, "Dorvu Quillby", 1f);
        CreateText(titlePrefab, "Lead Programmer", 0.5f);
        CreateText(namePrefab, "Emrin Quillby", 1f);
        CreateText(titlePrefab, "Programmers", 0.5f);
        CreateText(namePrefab, "Falko Quillby");
        CreateText(namePrefab, "Gavra Quillby");
        CreateText(namePrefab, "Hesko Quillby");
        CreateText(namePrefab, "Ilvo Quillby");
        CreateText(namePrefab, "Jorla Quillby");
        CreateText(namePrefab, "Kemra Quillby");
        CreateText(namePrefab, "Lubo Quillby");
        CreateText(namePrefab, "Marvo Quillby");
        CreateText(namePrefab, "Nelka Quillby", 1f);
        CreateText(titlePrefab, "Art Director", 0.5f);
        CreateText(namePrefab, "Orvid Quillby", 1f);
        CreateText(titlePrefab, "CG Artists", 0.5f);
        CreateText(namePrefab, "Pelna Quillby");
        CreateText(namePrefab, "Quorin Quillby", 1f);
        CreateText(titlePrefab, "Animators", 0.5f);
        CreateText(namePrefab, "Pelna Quillby");
        CreateText(namePrefab, "Rasko Quillby");
        CreateText(namePrefab, "Selvi Quillby", 1f);
        CreateText(titlePrefab, "Project Manager", 0.5f);
        CreateText(namePrefab, "Torva Quillby", 1f);
        CreateText(titlePrefab, "Audio Designer and Composer", 0.5f);
        CreateText(namePrefab, "Anvik Renwold", 1f);
        CreateText(titlePrefab, "Quality Assurance", 0.5f);
        CreateText(namePrefab, "Belro Renwold");
        CreateText(namePrefab, "Corla Renwold", 1f);
        CreateText(titlePrefab, "Voice Acting", 0.5f);
        CreateText(namePrefab, "Dorvu Renwold", 1f);
        CreateText(titlePrefab, "Voice Recording", 0.5f);
        CreateText(namePrefab, "Emrin Renwold", 1f);
        CreateText(titlePrefab, "Voice Editing", 0.5f);
        CreateText(namePrefab, "Falko Renwold", 1f);
        CreateText(titlePrefab, "Student Business Developer", 0.5f);
        CreateText(namePrefab, "Gavra Renwold", 1f);
        CreateText(titlePrefab, "Special Thanks", 1f);
    
        CreateText(titlePrefab, "Boomerang Backers", 0.5f);
        // Each three-column call fills one row and advances the offset once, like a single line.
        CreateThreeCollumnText(namePrefab, "Hesko Renwold", "WELLETIX", "ilvo21");
        CreateThreeCollumnText(namePrefab, "jorla22", "kemra23", "lubo24");
        CreateThreeCollumnText(namePrefab, "MARVO25", "nelka26", "Orvid Renwold");
        CreateThreeCollumnText(namePrefab, "pelna_27", "Quorin R", "rasko28");
        CreateThreeCollumnText(namePrefab, "selvi29","Torva Renwold","anvik30");
        CreateThreeCollumnText(namePrefab, "Belro Starrow","corla31","Dorvu");
        CreateThreeCollumnText(namePrefab, "gavra33","hesko34","Emrin Starrow");
        CreateThreeCollumnText(namePrefab, "ilvo35","jorla36","Kemra");
        CreateThreeCollumnText(namePrefab, "lubo37","Falko Starrow","Gavra Starrow");
        CreateThreeCollumnText(namePrefab, "marvo1080","torva32","nelka38");
        // The empty third string leaves that column blank; the 1 adds the usual gap after the
        // group's last row.
        CreateThreeCollumnText(namePrefab, "orvid39","Pelna",string.Empty,1f);

        CreateText(titlePrefab, "Kickstarter Backers", 0.5f);
        CreateThreeCollumnText(namePrefab, "QuorinX","Hesko Starrow","Ilvo Starrow");
        CreateThreeCollumnText(namePrefab, "Jorla Starrow","Brightwick","Kemra Starrow");
        CreateThreeCollumnText(namePrefab, "Lubo Starrow","Marvo Starrow","Nelka Starrow");
        CreateThreeCollumnText(namePrefab, "Orvid Starrow","Pelna Starrow","Quorin Starrow");
        CreateThreeCollumnText(namePrefab, "Selvo","WELLETIX","Rasko Starrow");
        CreateThreeCollumnText(namePrefab, "Selvi Starrow","Torva Starrow","Anvik Tevlund");
        CreateThreeCollumnText(namePrefab, "Belro Tevlund","Corla Tevlund","Dorvu Tevlund");
        CreateThreeCollumnText(namePrefab, "Emrin Tevlund","falko40","Skyvaulter");
        CreateThreeCollumnText(namePrefab, "Gravelpate","Sir Gavra","Hesko- QrT");
        CreateThreeCollumnText(namePrefab, "Ilvo Tevlund","Ilvara","Jorla Tevlund");
        CreateThreeCollumnText(namePrefab, "Kemra Tevlund","Lubo Tevlund","Marvo Tevlund");
        CreateThreeCollumnText(namePrefab, "Nelka \"GrumpyMoth\" Tevlund","Orvid Tevlund","Pelna Tevlund");
        CreateThreeCollumnText(namePrefab, "Guest","Quorin Tevlund","Rasko Tevlund");
        CreateThreeCollumnText(namePrefab, "Selvi Tevlund","Torva Tevlund","Anvik Umbersk");
        CreateThreeCollumnText(namePrefab, "Belro Umbersk","Corla Umbersk","dorvu41");
        CreateThreeCollumnText(namePrefab, "EmrinFella","Falko Umbersk","Gavra Umbersk");
        CreateThreeCollumnText(namePrefab, "hesko4242","Ilvo Umbersk","Jorla Umbersk");
        CreateThreeCollumnText(namePrefab, "Kemra Umbersk","Lubo K. Umbersk II","Marvo Umbersk");
        CreateThreeCollumnText(namePrefab, "Nelka Umbersk","Orvid Umbersk","Pelna Umbersk");
        CreateThreeCollumnText(namePrefab, "Quorix","Quorin Umbersk","Green Door Grey Door");
        CreateThreeCollumnText(namePrefab, "Rasko Umbersk","Selvi Umbersk - QoPLX","Torva Umbersk");
        CreateThreeCollumnText(namePrefab, "Anvik Varnholt","Belro Varnholt","Corla Varnholt");
        CreateThreeCollumnText(namePrefab, "Pebblenomics","☜☆QVX☆☞","D.V. Varnholt");
        CreateThreeCollumnText(namePrefab, "Emrin Varnholt","Falko","Gavra Varnholt");
        CreateThreeCollumnText(namePrefab, "Hesko Varnholt","Ilvo Varnholt-Wexley","Jorla V.");
        CreateThreeCollumnText(namePrefab, "Kemra Varnholt","Lubo Varnholt","Marvo");
        CreateThreeCollumnText(namePrefab, "Nelka Varnholt","Orvid Varnholt","Pelna Varnholt");
        CreateThreeCollumnText(namePrefab, "Quorin Varnholt","Rasko Varnholt","Selvi Varnholt");
        CreateThreeCollumnText(namePrefab, "Vellin","Torva Varnholt","Anvik Wexley");
        CreateThreeCollumnText(namePrefab, "Belro Wexley","qvorn","Corla Wexley");
        CreateThreeCollumnText(namePrefab, "Dorvu Wexley","RedHarrier","sidestep");
        CreateThreeCollumnText(namePrefab, "lado","Emrin Wexley","Falko R Wexley");
        CreateThreeCollumnText(namePrefab, "Gavra Wexley","Hesko Tarn Wexley","Ilvo Wexley");
        CreateThreeCollumnText(namePrefab, "Jorla Wexley","marmosine","Kemra Wexley");
        CreateThreeCollumnText(namePrefab, "Lubo Wexley","Marvo Wexley","Nelka Wexley");
        CreateThreeCollumnText(namePrefab, "Orvid Wexley","Pelna Wexley","Quorin Wexley");
        CreateThreeCollumnText(namePrefab, "Rasko Wexley","Selvi Wexley","Torva Wexley");
        CreateThreeCollumnText(namePrefab, "Vesra","Anvik Yarrowby","Brelko!");
        CreateThreeCollumnText(namePrefab, "Belro Yarrowby","Corla Yarrowby","Dorvu Yarrowby");
        CreateThreeCollumnText(namePrefab, "Emrin Yarrowby","DocBreezy","Falko Yarrowby");
        CreateThreeCollumnText(namePrefab, "Gavra Yarrowby","Hesko Yarrowby","Ilvo Yarrowby");
        CreateThreeCollumnText(namePrefab, "QaRul","Jorla Yarrowby","Kemra Yarrowby");
        CreateThreeCollumnText(namePrefab, "Lubo Yarrowby","Marvo Yarrowby","Vorn27");
        CreateThreeCollumnText(namePrefab, "PlayWisher","Nelka Yarrowby","Orvid Yarrowby");
        CreateThreeCollumnText(namePrefab, "Pelna Yarrowby","Quorin Yarrowby","Rasko Yarrowby");
        CreateThreeCollumnText(namePrefab, "Selvi Yarrowby","Torva Yarrowby","Anvik Zellmor");
        CreateThreeCollumnText(namePrefab, "Belro Zellmor","Corla Zellmor","Dorvu Zellmor");
        CreateThreeCollumnText(namePrefab, "Emrin Zellmor","Falko Zellmor","Gavra Zellmor");
        CreateThreeCollumnText(namePrefab, "HeskoV","Ilvo Zellmor","Jorla Zellmor");
        CreateThreeCollumnText(namePrefab, "Kemra Zellmor","Lubo Zellmor","Marvo Zellmor");
        CreateThreeCollumnText(namePrefab, "Nelka Zellmor","Orvid Zellmor","Pelna Zellmor");
        CreateThreeCollumnText(namePrefab, "Quorin Zellmor","Rasko Zellmor","Selvi Zellmor");
        CreateThreeCollumnText(namePrefab, "Torva Zellmor","Anvik Ashgrove","Belro Ashgrove");
        CreateThreeCollumnText(namePrefab, "Corla Ashgrove","Dorvu Ashgrove","Emrin Ashgrove");
        CreateThreeCollumnText(namePrefab, "Falko Ashgrove","Gavra Ashgrove","Hesko Ashgrove");
        CreateThreeCollumnText(namePrefab, "Ilvo Ashgrove","Jorla Ashgrove","Kemra Ashgrove");
        CreateThreeCollumnText(namePrefab, "Lubo","Lubo Ashgrove","Marvo Ashgrove");
        CreateThreeCollumnText(namePrefab, "Nelka Ashgrove","Orvid Ashgrove","Pelna Ashgrove");
        CreateThreeCollumnText(namePrefab, "Qelvrin","Quorin Ashgrove","Rasko Ashgrove");
        CreateThreeCollumnText(namePrefab, "Selvi Ashgrove","Torva Ashgrove","Anvik Brindle");
        CreateThreeCollumnText(namePrefab, "Belro Brindle","Corla Brindle","QX2700");
        CreateThreeCollumnText(namePrefab, "Dorvu Brindle","Emrin Brindle","Stone Orchard Works");
        CreateThreeCollumnText(namePrefab, "Kemra Quillby","velrado","Falko Brindle");
        CreateThreeCollumnText(namePrefab, "Gavra Brindle","Hesko Brindle","Ilvo Brindle");
        CreateThreeCollumnText(namePrefab, "Jorla Brindle","Kemra Brindle","Nelka");
        CreateThreeCollumnText(namePrefab, "Lubo Brindle","Marvo Brindle","Nelka Brindle");
        CreateThreeCollumnText(namePrefab, "Orvid Brindle","Pelna Brindle","Quorin Brindle");
        CreateThreeCollumnText(namePrefab, "Tarvo","Rasko Brindle","Orvid");
        CreateThreeCollumnText(namePrefab, "Selvi Brindle","Q.V.","Torva Brindle");
        CreateThreeCollumnText(namePrefab, "Anvik Corrbeck","Belro","Belro Corrbeck");
        CreateThreeCollumnText(namePrefab, "Corla Corrbeck","Dorvu Corrbeck","startlix");
        CreateThreeCollumnText(namePrefab, "Emrin Corrbeck","Falko Corrbeck","Gavra Corrbeck");
        CreateThreeCollumnText(namePrefab, "Hesko Corrbeck","Ilvo Corrbeck","Jorla Corrbeck");
        CreateThreeCollumnText(namePrefab, "Kemra Corrbeck","Lubo Corrbeck","Marvo Corrbeck");
        CreateThreeCollumnText(namePrefab, "torva32","Nelka Corrbeck","Orvid Corrbeck");
        CreateThreeCollumnText(namePrefab, "Pelna Corrbeck","Quorin Corrbeck","Rasko Corrbeck");
        CreateThreeCollumnText(namePrefab, "Rasko","Selvi Corrbeck","Torva Corrbeck");
        CreateThreeCollumnText(namePrefab, "Anvik Dunmere","Rarefold Works","Belro Dunmere");
        CreateThreeCollumnText(namePrefab, "Quvarin Games","zelvorin","QVT");
        CreateThreeCollumnText(namePrefab, "Corla Dunmere","PennyBillions","Vrabbleton");
        CreateThreeCollumnText(namePrefab, "Dorvu Dunmere","Qelxo","Emrin Dunmere");
        CreateThreeCollumnText(namePrefab, "Falko Dunmere","Gavra Dunmere","Hesko Dunmere");
        CreateThreeCollumnText(namePrefab, "Ilvo Dunmere","Jorla Dunmere","Kemra Dunmere");
        CreateThreeCollumnText(namePrefab, "Lubo Dunmere","Marvo Dunmere","Nelka Dunmere");
        CreateThreeCollumnText(namePrefab, "qorvi","Orvid Dunmere","pelnavtorn");
        CreateThreeCollumnText(namePrefab, "Pelna Dunmere","Quorin Dunmere","Rasko Dunmere");
        CreateThreeCollumnText(namePrefab, "Selvi Dunmere","Selvi","Torva Dunmere");
        CreateThreeCollumnText(namePrefab, "Anvik Elderhorn","Belro Elderhorn","Corla Elderhorn");
        CreateThreeCollumnText(namePrefab, "Dorvu Elderhorn","Emrin Elderhorn","Falko Elderhorn");
        CreateThreeCollumnText(namePrefab, "Gavra Elderhorn","Gavra","hollowblooms");
        CreateThreeCollumnText(namePrefab, "Hesko Elderhorn","Ilvo Elderhorn","Jorla Elderhorn");
        CreateThreeCollumnText(namePrefab, "Kemra Elderhorn","Lubo Elderhorn","Marvo Elderhorn");
        CreateThreeCollumnText(namePrefab, "qorl","Nelka Elderhorn","Orvid Elderhorn");
        CreateThreeCollumnText(namePrefab, "Pelna Elderhorn","Quorin Elderhorn","Rasko Elderhorn");
        CreateThreeCollumnText(namePrefab, "Selvi Elderhorn","Torva Elderhorn","Anvik Fallowick");
        CreateThreeCollumnText(namePrefab, "Emrin Starrow","Belro Fallowick","Corla Fallowick");
        CreateThreeCollumnText(namePrefab, "Dorvu Fallowick","vell","Emrin Fallowick");
        CreateThreeCollumnText(namePrefab, "Falko Fallowick","Hesko","Gavra Fallowick");
        CreateThreeCollumnText(namePrefab, "Hesko Fallowick","Ilvo Fallowick","Jorla Fallowick");
        CreateThreeCollumnText(namePrefab, "Jorla","Kemra Fallowick","Lubo Fallowick");
        CreateThreeCollumnText(namePrefab, "Marvo Fallowick","Nelka Fallowick","Orvid Fallowick");
        CreateThreeCollumnText(namePrefab, "Pelna Fallowick","Quorin Fallowick","Rasko Fallowick");        
        CreateThreeCollumnText(namePrefab, "Selvi Fallowick","Torva Fallowick","Anvik Grenmark");
        CreateThreeCollumnText(namePrefab, "Belro Grenmark","Corla Grenmark","Dorvu Grenmark");
        CreateThreeCollumnText(namePrefab, "Emrin Grenmark","Falko Grenmark","Gavra Grenmark");
        CreateThreeCollumnText(namePrefab, "Hesko Grenmark","Ilvo Grenmark","QQMuffins");
        CreateThreeCollumnText(namePrefab, "blattleser","Jorla Grenmark","Kemra Grenmark");
        CreateThreeCollumnText(namePrefab, "Lubo Grenmark","Marvo Grenmark","Nelka Grenmark");
        CreateThreeCollumnText(namePrefab, "Orvid Grenmark","Vio","Pelna Grenmark");
        CreateThreeCollumnText(namePrefab, "Quorin Grenmark","Rasko Grenmark","Grovvik");
        CreateThreeCollumnText(namePrefab, "Selvi Grenmark","Torva Grenmark","TheQuv");
        CreateThreeCollumnText(namePrefab, "Anvik Halvorne","Belro Halvorne","Corla Halvorne");
        // The larger extra offset of 2 leaves more room before the logo that follows.
        CreateThreeCollumnText(namePrefab, "Dorvu Halvorne", "Emrin Halvorne", "Falko Halvorne", 2f);

        // Moves an existing scene object into the roll instead of instantiating a copy, then
        // advances the offset like a text line.
        SetObject(welletixLogo, 2f);
        CreateText(namePrefab, "Everyone else who helped us release this game!", 2f);
        CreateText(namePrefab, "All characters and events appearing in this game are fictitious.");
        CreateText(namePrefab, "Any resemblance to real persons, living or dead,");
        CreateText(namePrefab, "or events is purely coincidental.", 0.5f);
        CreateText(namePrefab, "No train whales, dogs or sleepwalkers were hurt");
        CreateText(namePrefab, "during the production of this game.", 2f);

        // Placed last. From then on Move sets this logo's position every frame, so where it lands
        // here only matters until the first Update.
        SetObject(companyLogo, 2f);
    }

    void Update() {
        // Moves first, so the end check below sees this frame's position.
        Move();

        // Children move with the roll, so position.y minus lastYOffset is the world height of the
        // point just below the final entry. The fade starts only after that point passes
        // lastHeight and the door opener has set fadeOutSounds with its audio stopped. Until then
        // the roll keeps scrolling, and only the back button leaves the scene.
        if(!fading)
            if (Transform.position.y - lastYOffset > lastHeight)
                if(endSceneDoorOpener.fadeOutSounds && !endSceneDoorOpener.Audio.isPlaying) { 
                    sceneFader.load = SceneFader.Load.MainMenu;
                    WorldState.SetState(WorldState.State.FadeOut);
                    fading = true;

                    // Granted only on this automatic ending; GoBack does not grant it.
                    AchievementManager.Instance.ActivateAchievement(AchievementType.PatienceIsAVirtue);
                }
    }

    void OnGUI() {
        // Runs before CalculateRectangles so the rect uses the current GUI scale and aspect.
        GUIScaleUtility.Update();

        CalculateRectangles();

        // On the two TV platforms flagged in GlobalVariables the back button is never drawn, so
        // the automatic ending is the only way out.
        if(!GlobalVariables.isAndroidTV && !GlobalVariables.IsAppleTV) {
            BackButton();
        }

    }

    void BackButton() {
        // True only while the left mouse button is held inside the button. The mouse position
        // comes from GUIScaleUtility so it is in the same scaled space as the rect.
        bool mouseDown =
            Input.GetMouseButton(0) &&
            internalBackRectangle.Contains(GUIScaleUtility.GetMousePosition());

        // Held presses draw the button 10% larger as visual feedback; the click test below uses
        // this enlarged rect.
        Rect scaledRect =
            mouseDown ?
            Scale(internalBackRectangle, 1.1f) :
            internalBackRectangle;
        // Skipped once a fade has started from either path or the world state is already FadeOut,
        // so GoBack cannot run twice.
        if(!fading && WorldState.CurrentState != WorldState.State.FadeOut) {
            if(GUI.Button(scaledRect, string.Empty, backButtonStyle)) {
                GoBack();
            }
        }
    }

    /// <summary>
    /// Grows the rect about its center by moving each edge outward by half the added size. A 100x40
    /// rect at (10,20) scaled by 1.1 gives deltaX 5 and deltaY 2, so the result is (5,18,110,44).
    /// </summary>
    Rect Scale(Rect rect, float scale) {
        float deltaX = (rect.width * scale - rect.width) * 0.5f;
        float deltaY = (rect.height * scale - rect.height) * 0.5f;
        return new Rect(
            rect.xMin - deltaX,
            rect.yMin - deltaY,
            rect.width * scale,
            rect.height * scale);
    }

    /// <summary>
    /// Public entry to the same fade as the automatic ending, except that it first sets the fader's
    /// time type to Real and grants no achievement.
    /// </summary>
    public void GoBack() {
        sceneFader.time = SceneFader.TimeType.Real;
        sceneFader.load = SceneFader.Load.MainMenu;
        WorldState.SetState(WorldState.State.FadeOut);
        fading = true;
    }

    void CalculateRectangles() {
        // Only the 4:3 and 16:10 aspects are handled. Any other value leaves internalBackRectangle
        // as it was, which before any match is an empty rect.
        switch(GUIScaleUtility.Aspect) {
            case SupportedAspect.A4x3:
                internalBackRectangle = GUIScaleUtility.GetRectFromPercentage(
                    backRectangle4x3);
                break;
            case SupportedAspect.A16x10:
                internalBackRectangle = GUIScaleUtility.GetRectFromPercentage(
                    backRectangle16x10);
                break;
        }
    }

    void Move() {

        // Only the parent moves; every entry follows because it was parented here when created.
        Transform.position += new Vector3(0, creditSpeed * Time.deltaTime, 0f);

        // Puts the last logo lastYOffset below the roll's origin, like the other entries, but caps
        // its height at 2.5. With lastYOffset 300, the logo rises with the roll until position.y
        // reaches 302.5 and then stays at 2.5 while the rest scrolls away.
        companyLogo.transform.position = Transform.position.ReplaceY(Mathf.Min(2.5f, Transform.position.y - lastYOffset));
    }

    GameObject CreateText(GameObject gameObject, string text) {
        return CreateText(gameObject, text, 0f);
    }

    /// <summary>
    /// The prefab must carry a TextMesh, which receives the text. The copy keeps this object's
    /// rotation and is parented here so it scrolls with the roll. Callers ignore the returned
    /// object.
    /// </summary>
    GameObject CreateText(GameObject gameObject, string text, float extraOffset) {
        GameObject gO = Instantiate(gameObject, Transform.position - new Vector3(0f, currentOffset, 0f), Transform.rotation) as GameObject;
        gO.transform.parent = Transform;
        gO.GetComponent<TextMesh>().text = text;
        currentOffset += creditsSpacing + extraOffset;
        lastYOffset = currentOffset;
        return gO;
    }

    void CreateThreeCollumnText(GameObject gameObject, string text1, string text2, string text3) {
        CreateThreeCollumnText(gameObject, text1, text2, text3, 0f);
    }

    /// <summary>
    /// Three copies of the prefab sit at the same height. Subtracting the z offsets puts the
    /// columns at +6.26, +1.4 and -3 along z from this object. Font size 25 and a LowerLeft anchor
    /// make each text start at its own column point.
    /// </summary>
    void CreateThreeCollumnText(GameObject gameObject, string text1, string text2, string text3, float extraOffset) {
        GameObject gO = Instantiate(gameObject, Transform.position - new Vector3(0f, currentOffset, -6.26f), Transform.rotation) as GameObject;
        gO.transform.parent = Transform;
        gO.GetComponent<TextMesh>().text = text1;
        gO.GetComponent<TextMesh>().fontSize = 25;
        gO.GetComponent<TextMesh>().anchor = TextAnchor.LowerLeft;

        GameObject gO1 = Instantiate(gameObject, Transform.position - new Vector3(0f, currentOffset, -1.4f), Transform.rotation) as GameObject;
        gO1.transform.parent = Transform;
        gO1.GetComponent<TextMesh>().text = text2;
        gO1.GetComponent<TextMesh>().fontSize = 25;
        gO1.GetComponent<TextMesh>().anchor = TextAnchor.LowerLeft;

        GameObject gO2 = Instantiate(gameObject, Transform.position - new Vector3(0f, currentOffset, 3f), Transform.rotation) as GameObject;
        gO2.transform.parent = Transform;
        gO2.GetComponent<TextMesh>().text = text3;
        gO2.GetComponent<TextMesh>().fontSize = 25;
        gO2.GetComponent<TextMesh>().anchor = TextAnchor.LowerLeft;
        currentOffset += creditsSpacing + extraOffset;
        lastYOffset = currentOffset;
    }


    GameObject SetObject(GameObject value) {
        return SetObject(value, 0f);
    }

    /// <summary>
    /// Reuses the given object instead of copying it. Its world position is set before it is
    /// parented, so it lands at the current offset.
    /// </summary>
    GameObject SetObject(GameObject value, float extraOffset) {
        value.transform.position = Transform.position - new Vector3(0f, currentOffset, 0f);
        value.transform.parent = Transform;
        currentOffset += creditsSpacing + extraOffset;
        lastYOffset = currentOffset;
        return value;
    }   
}
