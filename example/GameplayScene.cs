/*
 * Builds the whole gameplay scene in one pass of Build: four cameras, a room whose hidden objects
 * are laid out from the hiddenObjects table, a scaled canvas with the gameplay panel, a Managers
 * object carrying GameplayManager, LevelControler and SoundManager, popups under a MenuManager
 * canvas, and the prefabs the level instantiates. Each piece the game scripts use is written into
 * a field of those managers as soon as it is made. The managers exist before any button, because
 * the buttons bind directly to their methods. StoryCanvas.Build runs last, and its canvas is
 * stored on the level controller.
 */
using UnityEngine;
using UnityEngine.UI;
using static SceneTools;

/// <summary>
/// The gameplay scene as the editor holds it: cameras, the room with its hidden objects, the
/// gameplay interface with every mode's panels, popups, and the story canvas.
/// </summary>
public static class GameplayScene
{
    // Hidden objects: name, word shown, has a sprite, is a silhouette, has an idle sound.
    static readonly (string name, string word, bool sprite, bool silhouette, bool idleSound)[] hiddenObjects =
    {
        ("key", "Key", true, true, false), ("clock", "Clock", true, true, true),
        ("lamp", "Lamp", true, true, false), ("book", "Book", true, true, false),
        ("cup", "Cup", true, true, false), ("vase", "Vase", true, true, false),
        ("shoe", "Shoe", true, true, false), ("hat", "Hat", true, true, false),
        ("ball", "Ball", true, false, false), ("chair", "Chair", true, false, false),
        ("apple", "Apple", false, false, false), ("bell", "Bell", false, false, false),
        ("brush", "Brush", false, false, false), ("candle", "Candle", false, false, false),
    };

    public static void Build()
    {
        // One shared texture backs every hidden-object sprite, and each sprite cuts a different
        // rectangle from it.
        Texture2D spriteSheet = new Texture2D(512, 512);

        // The MainCamera tag makes this the camera Camera.main returns, which Host.TapPoint uses
        // to turn an object's world position into a screen point.
        GameObject mainCamera = Make("Main Camera", null, typeof(Camera), typeof(CameraZoom), typeof(Animator));
        mainCamera.tag = "MainCamera";
        // At z -10 the camera sits in front of the room objects, which are placed at z 0.
        mainCamera.transform.position = new Vector3(0f, 0f, -10f);
        mainCamera.GetComponent<Camera>().orthographicSize = 5f;

        GameObject secondCamera = Make("SecondCamera", null, typeof(Camera));
        secondCamera.transform.position = new Vector3(0f, 0f, -10f);
        secondCamera.GetComponent<Camera>().orthographicSize = 5f;
        // The viewport rect covers the right half of the screen (x from 0.5, width 0.5, full
        // height); this camera is handed to the gameplay manager as findTheDifferenceCamera.
        secondCamera.GetComponent<Camera>().rect = new Rect(0.5f, 0f, 0.5f, 1f);

        GameObject textureCamera = Make("TextureRenderCamera", null, typeof(Camera));
        // Renders into a 1080 by 1080 texture with a 24-bit depth buffer instead of to the screen.
        textureCamera.GetComponent<Camera>().targetTexture = new RenderTexture(1080, 1080, 24);

        Camera interfaceCamera = Make("InterfaceCamera", null, typeof(Camera)).GetComponent<Camera>();
        interfaceCamera.orthographicSize = 5f;

        // The room and its hidden objects, seven on each side of the centre.
        GameObject sceneHolder = Make("SceneHolder", null);
        GameObject objectsHolder = Make("ObjectsHolder", sceneHolder.transform);
        for (int i = 0; i < hiddenObjects.Length; i++)
        {
            var properties = hiddenObjects[i];
            // The object is named by its shown word, so a path such as
            // "SceneHolder/ObjectsHolder/Key" finds it, not one using the lower-case name.
            GameObject hiddenObject = Make(properties.word, objectsHolder.transform, typeof(ObjectProperties));
            float side = i % 2 == 0 ? 1f : -1f;
            // Even indices go right of centre and odd ones left; i / 2 picks the column, wrapping
            // after four, and the row. For example, i = 0 gives (0.6, 2), i = 1 gives (-0.6, 2), i
            // = 8 gives (0.6, -2) and i = 13 gives (-2.8, -2). The top row therefore holds eight
            // objects and the bottom row six.
            hiddenObject.transform.localPosition = new Vector3(side * (0.6f + (i / 2 % 4) * 1.1f), i / 2 < 4 ? 2f : -2f, 0f);

            ObjectProperties objectProperties = hiddenObject.GetComponent<ObjectProperties>();
            objectProperties.objectName = properties.name;
            objectProperties.translation = properties.word;
            // Copies the local position set just above, so it must come after that line.
            objectProperties.objectPosition = hiddenObject.transform.localPosition;
            objectProperties.isSilhouette = properties.silhouette;
            if (properties.sprite)
            {
                // Each rectangle grows with the index. For the last entry with a sprite, i = 9, it
                // starts at x 270 and is 150 wide and 85 high, ending at 420, inside the 512-pixel
                // sheet.
                objectProperties.objectSprite = Sprite.Create(spriteSheet, new Rect(i * 30f, 0f, 60f + i * 10f, 40f + i * 5f), new Vector2(0.5f, 0.5f));
                objectProperties.objectSprite.name = properties.word;
            }

            GameObject animationHolder = Make("AnimationHolder", hiddenObject.transform);
            GameObject objectSprite = Make("ObjectSprite", animationHolder.transform, typeof(SpriteRenderer), typeof(BoxCollider2D));
            // Entries without a sprite leave objectSprite unset, so their renderer gets no sprite.
            objectSprite.GetComponent<SpriteRenderer>().sprite = objectProperties.objectSprite;
            objectSprite.GetComponent<BoxCollider2D>().size = new Vector2(0.8f, 0.8f);
            // The collider starts disabled, so a physics tap cannot hit the object until it is
            // enabled. Host.TapPoint still uses its position when tapping by name.
            objectSprite.GetComponent<BoxCollider2D>().enabled = false;
            Make("Shadow", objectSprite.transform, typeof(SpriteRenderer));
            GameObject particles = Make("ParticlesHolder", animationHolder.transform);
            Make("Sparkles", particles.transform, typeof(ParticleSystem));
            if (properties.idleSound)
            {
                // One second of mono audio: 44100 samples at 44100 Hz.
                objectProperties.soundIdle = AudioClip.Create(properties.name + "Idle", 44100, 1, 44100, false);
                Make("AudioHolder", animationHolder.transform, typeof(AudioSource)).GetComponent<AudioSource>().clip = objectProperties.soundIdle;
            }
        }
        GameObject flashLightHolder = Make("FlashLightHolder", sceneHolder.transform, typeof(SpriteRenderer));
        GameObject ambientSounds = Make("AmbientSoundsHolder", sceneHolder.transform);
        Make("Rain", ambientSounds.transform, typeof(AudioSource));

        // The gameplay interface; the canvas maps its 1080 units of height onto the camera's view.
        GameObject scenePrefab = Make("ScenePrefab", null);
        GameObject canvas = MakeUI("Canvas", scenePrefab.transform);
        // With orthographic size 5 the camera sees 10 world units of height. A scale of 5/540 maps
        // 1080 canvas units onto those 10 units, since 540 × 5/540 = 5 on each side of the centre.
        canvas.transform.localScale = new Vector3(5f / 540f, 5f / 540f, 1f);
        GameObject gameplayPanel = MakeUI("GameplayPanel", canvas.transform);
        MakeUI("ScenePartsHolder", gameplayPanel.transform);

        // The three managers share one object, and later lines fill their fields from the objects
        // built here.
        GameObject managers = Make("Managers", null, typeof(GameplayManager), typeof(LevelControler), typeof(SoundManager));
        GameplayManager gameplayManager = managers.GetComponent<GameplayManager>();
        LevelControler level = managers.GetComponent<LevelControler>();
        SoundManager soundManager = managers.GetComponent<SoundManager>();
        soundManager.buttonClickSound = Make("ButtonClick", managers.transform, typeof(AudioSource)).GetComponent<AudioSource>();
        soundManager.hintInactiveSound = Make("HintInactive", managers.transform, typeof(AudioSource)).GetComponent<AudioSource>();

        // The button binds to PauseGame on the manager instance made above, so the managers must
        // exist before any button.
        MakeButton("PauseButton", gameplayPanel.transform, gameplayManager.PauseGame);

        Button hintButton = MakeButton("HintButton", gameplayPanel.transform, gameplayManager.UseHint);
        hintButton.gameObject.AddComponent<Animator>();
        level.hintButton = hintButton;
        level.hintButtonAnimator = hintButton.GetComponent<Animator>();
        level.hintButtonIcon = MakeUI("Icon", hintButton.transform, typeof(Image)).GetComponent<Image>();
        level.hintProgressImage = MakeUI("HintProgress", hintButton.transform, typeof(Image)).GetComponent<Image>();
        level.hintHolder = MakeUI("HintHolder", gameplayPanel.transform);
        // The hint holder starts 2200 units left of its anchor.
        level.hintHolder.GetComponent<RectTransform>().anchoredPosition = new Vector2(-2200f, 0f);
        MakeUI("HintCircle", level.hintHolder.transform, typeof(Image), typeof(Animator));

        level.timerHolder = MakeUI("TimerHolder", gameplayPanel.transform);
        GameObject timeAttackTimer = MakeUI("TimeAttackTimerHolder", gameplayPanel.transform, typeof(TimeAttackTimer));
        MakeUI("Clock", timeAttackTimer.transform, typeof(Image), typeof(Animator));
        level.timeAttackTimerHolder = timeAttackTimer.GetComponent<TimeAttackTimer>();
        level.timeAttackTimerHolder.timerText = MakeText("TimerText", timeAttackTimer.transform);

        GameObject bonusBarHolder = MakeUI("BonusBarHolder", gameplayPanel.transform);
        // Host.Show prints this LayoutElement's minWidth whenever it is above zero.
        GameObject bonusBar = MakeUI("BonusPointsTimeBar", bonusBarHolder.transform, typeof(Image), typeof(LayoutElement));
        // The glow starts hidden.
        MakeUI("Glow", bonusBar.transform, typeof(Image)).SetActive(false);
        MakeUI("Particles", bonusBar.transform, typeof(ParticleSystem));
        MakeUI("Space", bonusBarHolder.transform, typeof(LayoutElement));
        level.bonusPointsTimeBar = bonusBar.GetComponent<Image>();
        level.bonusProgressHolder = MakeUI("BonusProgressHolder", gameplayPanel.transform, typeof(Image));

        level.textHOHolder = MakeUI("TextHOHolder", gameplayPanel.transform);
        level.picturesHOHolder = MakeUI("PicturesHOHolder", gameplayPanel.transform);
        level.silhouettesHOHolder = MakeUI("SilhouettesHOHolder", gameplayPanel.transform);
        level.scenePartsHOHolder = MakeUI("ScenePartsHOHolder", gameplayPanel.transform);
        // All four list holders, one for each style of hidden-object list, start inactive.
        level.textHOHolder.SetActive(false);
        level.picturesHOHolder.SetActive(false);
        level.silhouettesHOHolder.SetActive(false);
        level.scenePartsHOHolder.SetActive(false);

        level.findTheDifferenceFrameHolder = MakeUI("FindTheDifferenceFrameHolder", gameplayPanel.transform);
        // The find-the-difference frame holds its own progress image and two texts, one for the
        // found count and one for the requirement.
        level.findTheDifferenceBonusProgressImage = MakeUI("DifferenceProgress", level.findTheDifferenceFrameHolder.transform, typeof(Image)).GetComponent<Image>();
        level.findTheDifferenceText = MakeText("FoundText", level.findTheDifferenceFrameHolder.transform);
        level.findTheDifferenceRequirementText = MakeText("RequirementText", level.findTheDifferenceFrameHolder.transform);
        GameObject mosaicPanel = MakeUI("MosaicGamePanel", gameplayPanel.transform);
        level.mosaicGamePanelHolder = MakeUI("MosaicGamePanelHolder", mosaicPanel.transform);
        GameObject cardGamePanel = MakeUI("CardGamePanelHolder", gameplayPanel.transform);
        level.interfaceCamera = interfaceCamera;

        // Popups, opened through the menu manager.
        GameObject menuCanvas = MakeUI("MenuCanvas", null, typeof(MenuManager));
        // MakePanel leaves the panel inactive until the menu manager opens it.
        level.pausePanel = MakePanel("PausePanel", menuCanvas.transform);
        GameObject continueHolder = MakeUI("ContinueHolder", level.pausePanel.transform, typeof(Animator));
        level.continueButtonHolder = MakeUI("ContinueButtonHolder", continueHolder.transform);
        // Continue sits two levels inside the pause panel and calls UnpauseGame on the same
        // gameplay manager that the pause button uses.
        MakeButton("ContinueButton", level.continueButtonHolder.transform, gameplayManager.UnpauseGame);
        level.shopPopup = MakePanel("ShopPopup", menuCanvas.transform);
        // The level-complete popup belongs to the gameplay manager, while the pause and shop
        // panels belong to the level controller.
        gameplayManager.levelCompletePopup = MakePanel("LevelCompletePopup", menuCanvas.transform);
        gameplayManager.levelCompleteScoreText = MakeText("ScoreText", gameplayManager.levelCompletePopup.transform);
        gameplayManager.levelCompleteStarsText = MakeText("StarsText", gameplayManager.levelCompletePopup.transform);

        // Hands the gameplay manager the menu manager and the room, flashlight, second camera,
        // texture camera and card panel objects built above.
        gameplayManager.menuManager = menuCanvas.GetComponent<MenuManager>();
        gameplayManager.sceneHolderObject = sceneHolder;
        gameplayManager.flashLightHolder = flashLightHolder;
        gameplayManager.findTheDifferenceCamera = secondCamera;
        gameplayManager.textureRenderCamera = textureCamera;
        gameplayManager.cardGamePanelHolder = cardGamePanel;

        // Prefabs the level instantiates.
        GameObject tutorial = MakeUI("Tutorial", null);
        MakeText("TutorialText", tutorial.transform, "Tap the objects from the list.");
        // The built object goes through Engine.MakePrefab, and its result is stored as the
        // tutorial prefab.
        gameplayManager.tutorialPrefab = Engine.MakePrefab(tutorial);

        // The text list entry carries both a Text and an Image on its HiddenObjectInterface.
        GameObject textEntry = MakeUI("TextEntry", null, typeof(Animator), typeof(HiddenObjectInterface));
        HiddenObjectInterface textInterface = textEntry.GetComponent<HiddenObjectInterface>();
        textInterface.hiddenObjectText = MakeText("Text", textEntry.transform);
        textInterface.imagesGameplayHolder = MakeUI("ImagesGameplayHolder", textEntry.transform, typeof(Image));
        level.textHOInterfacePrefab = Engine.MakePrefab(textEntry);
        // Picture and silhouette entries share one layout, built by MakePictureEntry.
        level.picturesHOInterfacePrefab = MakePictureEntry("PictureEntry");
        level.silhouettesHOInterfacePrefab = MakePictureEntry("SilhouetteEntry");

        GameObject partEntry = MakeUI("ScenePartEntry", null, typeof(Animator), typeof(HiddenObjectInterface));
        // Scene-part entries show their object through a RawImage instead of an Image.
        partEntry.GetComponent<HiddenObjectInterface>().hiddenObjectRawImage = MakeUI("RawImage", partEntry.transform, typeof(RawImage)).GetComponent<RawImage>();
        level.scenePartsHOInterfacePrefab = Engine.MakePrefab(partEntry);

        GameObject scenePart = MakeUI("ScenePart", null);
        GameObject partAnimation = MakeUI("AnimationHolder", scenePart.transform, typeof(Animator));
        GameObject rawImageHolder = MakeUI("RawImageHolder", partAnimation.transform);
        GameObject partImage = MakeUI("ScenePartImage", rawImageHolder.transform, typeof(RawImage), typeof(BoxCollider2D));
        // The size is given as fractions of 1080 canvas units: about 293.8 by 99.4.
        partImage.GetComponent<BoxCollider2D>().size = new Vector2(0.272f * 1080f, 0.092f * 1080f);
        partImage.GetComponent<BoxCollider2D>().enabled = false;
        level.scenePartPrefab = Engine.MakePrefab(scenePart);

        // Besides the canvas, StoryCanvas.Build registers the character prefabs as resources.
        level.storyCanvas = StoryCanvas.Build();
    }

    /// <summary>
    /// Builds a list entry whose Animator and HiddenObjectInterface sit on the root, with a 150 by
    /// 150 Image child set as hiddenObjectImage, and returns it as a prefab.
    /// </summary>
    static GameObject MakePictureEntry(string name)
    {
        GameObject entry = MakeUI(name, null, typeof(Animator), typeof(HiddenObjectInterface));
        RectTransform image = MakeUI("Image", entry.transform, typeof(Image)).GetComponent<RectTransform>();
        image.sizeDelta = new Vector2(150f, 150f);
        entry.GetComponent<HiddenObjectInterface>().hiddenObjectImage = image.GetComponent<Image>();
        return Engine.MakePrefab(entry);
    }
}
